/*
 * Maps build indices to scene names and build delegates, and registers the block prefabs and the
 * GameManager prefab as resources. Each scene build first clears the shared roots list, so Obj,
 * Add and the UI helpers find and create root objects only among those made in the current build.
 * Add reuses a component that is already present, so the helpers can be called again on one path
 * without adding duplicate components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The build list and the Resources, and helpers that the scene contents build with.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            // These indices are what SceneManager.LoadScene takes; Main loads 0, so InitScene
            // builds first.
            Scene(0, "InitScene", InitScene.Build);
            Scene(1, "MenuScene", MenuScene.Build);
            Scene(2, "TrackEditor", TrackEditorScene.Build);
            Scene(3, "TrackTest", TrackTestScene.Build);
            Scene(4, "GameScene", GameScene.Build);
            Scene(5, "preloader", Preloader.Build);
            Blocks.Register();
            EngineHost.RegisterResource("GameManager", GameManagerPrefab());
            TrackEditorScene.RegisterResources();
        }

        static readonly List<GameObject> roots = new List<GameObject>();

        static void Scene(int index, string name, Action build)
        {
            EngineHost.RegisterScene(index, name, delegate
            {
                // Clearing first stops roots from an earlier scene's build from being found by
                // Obj.
                roots.Clear();
                build();
            });
        }

        /// <summary>
        /// The GameManager prefab that StartManager instantiates: the managers that live from the
        /// menu on, and the values of the AI cars (AiCars.Cars is the race's to fill).
        /// </summary>
        static GameObject GameManagerPrefab()
        {
            GameObject gm = EngineHost.CreatePrefab("GameManager");
            gm.AddComponent<GameManager>();
            gm.AddComponent<CarControl>();
            gm.AddComponent<GameManagerBackendHandler>();
            gm.AddComponent<CupBackendHandler>();
            gm.AddComponent<OnlineTrackHandler>();
            gm.AddComponent<TestSceneCreator>();
            gm.AddComponent<CupManager>();
            gm.AddComponent<AiCars>();
            // One child per AI slot, named AICARVALUES plus the slot number and each with its own
            // CarControl; because they are made under gm, they stay out of the roots list.
            for (int i = 0; i < RaceCentral.Enums.MAXAI; i++)
                Obj(RaceCentral.Enums.AICARVALUES + i, gm.transform).AddComponent<CarControl>();
            GameScene.SetAiCars(gm.GetComponent<AiCars>());
            return gm;
        }

        /// <summary>
        /// The object at PATH ("A/B/C") under parent, or among the roots Obj made in this scene's
        /// build when parent is null; missing parts are made.
        /// </summary>
        public static GameObject Obj(string path, Transform parent = null)
        {
            foreach (string part in path.Split('/'))
            {
                // With a parent, Transform.Find searches that parent's children for this one part;
                // without one, only the roots recorded in this build are searched.
                // Obj("Menu/Play") reuses a root "Menu" and makes "Play" under it if it is
                // missing.
                Transform found = parent != null ? parent.Find(part) : FindRoot(part);
                if (found == null)
                {
                    found = new GameObject(part).transform;
                    if (parent != null)
                        found.SetParent(parent, false);
                    else
                        roots.Add(found.gameObject);
                }
                parent = found;
            }
            return parent.gameObject;
        }

        static Transform FindRoot(string name)
        {
            foreach (GameObject root in roots)
                if (root != null && root.name == name)
                    return root.transform;
            return null;
        }

        public static T Add<T>(string path, Transform parent = null) where T : Component
        {
            GameObject go = Obj(path, parent);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        public static Text Text(string path, string text = "", Transform parent = null)
        {
            Text field = Add<Text>(path, parent);
            field.text = text;
            return field;
        }

        public static Button Button(string path, UnityAction onClick = null, Transform parent = null)
        {
            Button button = Add<Button>(path, parent);
            Add<Image>(path, parent);
            // Listeners are added, not replaced, so two Button calls with handlers on one path
            // make a click run both.
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        public static InputField Input(string path, Transform parent = null)
        {
            InputField input = Add<InputField>(path, parent);
            // The field's text child is named "Text", and Screen skips it because the field's own
            // line already shows its content.
            input.textComponent = Text("Text", "", input.transform);
            return input;
        }
    }
}
