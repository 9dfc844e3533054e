/*
 * Builds the first scene's long-lived objects in code: one GameObject that carries the login,
 * networking, language and ads components and holds the popup canvas; separate FacebookUtil,
 * AsyncHandler and TransitionManager objects; and a tutorial overlay whose parts start hidden.
 * Build drives the flow. BuildPopups and Popup fill the PopupManager's list, so each popup exists
 * and is registered before its buttons are wired to the manager's Confirm or Cancel.
 */
using System.Collections.Generic;
using Bellaria.Azure;
using Bellaria.Facebook;
using Bellaria.Localization;
using RaceCentral;
using RaceCentral.Azure;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Scene 0: the services that stay for the whole run.
    /// </summary>
    public static class InitScene
    {
        public static void Build()
        {
            // Every service component below goes on this one GameObject, and BuildPopups parents
            // the popup canvas under it.
            GameObject services = Scenes.Obj("InitScene");
            services.AddComponent<global::InitScene>();
            services.AddComponent<MobileServices>();
            services.AddComponent<SignalR>();
            services.AddComponent<LoginManager>();
            services.AddComponent<RaceCentralClient>();
            services.AddComponent<BellariaLanguageManager>();
            services.AddComponent<Bellaria.AdsSystem.AdsSystem>();
            BuildPopups(services.transform);

            Scenes.Add<FacebookUtil>("FacebookUtil");
            Scenes.Add<AsyncHandler>("AsyncHandler");

            TransitionManager transition = Scenes.Add<TransitionManager>("TransitionManager");
            // GoToScene is registered through OnEnter against the Animator's "Close" state name,
            // which ties scene switching to that state of the transition.
            transition.gameObject.AddComponent<Animator>().OnEnter("Close", transition.GoToScene);

            GameObject tutorialCanvas = Scenes.Obj("TutorialCanvas");
            tutorialCanvas.AddComponent<Canvas>();
            TutorialManager tutorial = tutorialCanvas.AddComponent<TutorialManager>();
            // The character is the parent of the container, the button and the continue indicator,
            // so hiding it at the end hides all of them. The mask and both pointers hang directly
            // on the canvas and are hidden one by one.
            tutorial.TutorialCharacter = Scenes.Add<RectTransform>("TutorialCharacter", tutorialCanvas.transform).gameObject;
            tutorial.Container = Scenes.Obj("Container", tutorial.TutorialCharacter.transform);
            tutorial.TextField = Scenes.Text("Text", "", tutorial.Container.transform);
            // No click handler is passed for the tutorial button here.
            tutorial.TutorialButton = Scenes.Button("TutorialButton", null, tutorial.TutorialCharacter.transform).gameObject;
            tutorial.ContinueIndicator = Scenes.Obj("ContinueIndicator", tutorial.TutorialCharacter.transform);
            tutorial.Mask = Scenes.Obj("Mask", tutorialCanvas.transform);
            tutorial.TapPointer = Scenes.Obj("TapPointer", tutorialCanvas.transform);
            tutorial.IndicatorPointer = Scenes.Obj("IndicatorPointer", tutorialCanvas.transform);
            // Only the overlay parts are switched off; the canvas and its TutorialManager stay
            // active.
            tutorial.TutorialCharacter.SetActive(false);
            tutorial.Mask.SetActive(false);
            tutorial.TapPointer.SetActive(false);
            tutorial.IndicatorPointer.SetActive(false);
        }

        /// <summary>
        /// The notification (OK runs the popup's action) and the confirmation (Yes runs it, No
        /// closes).
        /// </summary>
        static void BuildPopups(Transform parent)
        {
            PopupManager manager = Scenes.Add<PopupManager>("PopupCanvas", parent);
            // The list must exist before the Popup calls below, because each of them appends to
            // it.
            manager.Popups = new List<Popup>();
            Transform notification = Popup(manager, Enums.PopupTypes.Notification, "Notification");
            Scenes.Button("OkButton", manager.Confirm, notification);
            Transform confirmation = Popup(manager, Enums.PopupTypes.Confirmation, "Confirmation");
            Scenes.Button("YesButton", manager.Confirm, confirmation);
            Scenes.Button("NoButton", manager.Cancel, confirmation);
        }

        /// <summary>
        /// Creates a hidden popup with header and body texts under the manager, registers it in
        /// manager.Popups and returns its transform so the caller can parent its buttons there.
        /// </summary>
        static Transform Popup(PopupManager manager, Enums.PopupTypes type, string name)
        {
            Popup popup = Scenes.Add<Popup>(name, manager.transform);
            popup.Type = type;
            popup.HeaderText = Scenes.Text("Header", "", popup.transform);
            popup.TextField = Scenes.Text("Text", "", popup.transform);
            popup.gameObject.SetActive(false);
            manager.Popups.Add(popup);
            return popup.transform;
        }
    }
}
