/*
 * Builds a scrollable row of preview buttons for the player's purchased cars, and swaps hat models
 * on car bodies. CreateCarPreview first clears the panel through DestroyCarPreview. It then
 * creates one button per entry in PlayerProgression.PurchasedCars and passes the same transform
 * array to the parent ScrollRectSnap and to selectControl. SetHats reads the hat index stored for
 * a purchased car and rebuilds the children of every transform named "Special" under the given
 * body.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using RaceCentral.Azure.Models;

/// <summary>
/// Handles selecting and changing car preview objects inside UI.
/// </summary>
public class CarPreviewHandler : MonoBehaviour
{
    private static CarPreviewHandler _instance;
    /// <summary>
    /// Used to select the car which is currently anchored to the center.
    /// </summary>
    public CarSelectControl selectControl;
    /// <summary>
    /// A prefab for instantiating a car preview button.
    /// </summary>
    public GameObject CarPreview;
    /// <summary>
    /// Container for car preview buttons.
    /// </summary>
    public GameObject CarPanel;
    private Vector3 ZeroPosition = new Vector3(0,0,0);
    /// <summary>
    /// Horizontal gap in anchored units between neighbouring buttons; button i sits at x = i *
    /// Distances.
    /// </summary>
    public float Distances=200f;

    public static CarPreviewHandler instance
    {
        get
        {
            if (_instance == null)
            {
                // Searches the scene on first access and caches the result; if none exists it
                // stays null and is searched again next time.
                _instance = GameObject.FindObjectOfType<CarPreviewHandler>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Creates a selectable car preview button for each purchased car.
    /// </summary>
    public void CreateCarPreview()
    {
        // Clears buttons left from an earlier call before building the new row.
        DestroyCarPreview();

        RectTransform[] SelectableCars = new RectTransform[PlayerProgression.PurchasedCars.Count];
        GameObject[] PurchasedCarObjs = CarSelectHandler.instance.GetPurchasedCarBodys();
        float defX = 0;
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            GameObject preview = Instantiate(CarPreview);
            preview.transform.SetParent(CarPanel.transform);
            preview.transform.localScale = new Vector3(1,1,1);
            // Only x depends on the index; y and z are copied from the prefab's world position.
            preview.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i * Distances, CarPreview.transform.position.y, CarPreview.transform.position.z);
            preview.name = PlayerProgression.PurchasedCars[i].Code;
            // Example: with Distances 200 and the selected car at index 2, defX becomes 400; if no
            // purchased code matches the selected car, defX stays 0.
            if (preview.name.Equals(GameManager.selectedCar.Code))
            {
                defX = preview.GetComponent<RectTransform>().anchoredPosition.x;
            }
            SelectableCars[i] = preview.GetComponent<RectTransform>();
            preview.GetComponent<Image>().sprite = CarSelectHandler.instance.GetCarValuesWithCarcode(PlayerProgression.PurchasedCars[i].Code).GetPreviewImage();

            TuningManager.instance.SetUpgradeStars();
        }
        // Passes the negated x of the selected car's button, -400 in the example above, to the
        // snap scroller.
        GetComponentInParent<ScrollRectSnap>().SetBarXposition(-defX);
        GetComponentInParent<ScrollRectSnap>().SetObjectsTransforms(SelectableCars);
        // The scroller and selectControl receive the same array; SetSelectableObjects reruns that
        // control's Start setup on it.
        selectControl.SetSelectableObjects(SelectableCars);

    }
    public void SetHats(GameObject paramCarBody,int paramCarIndex)
    {
        Transform[] trans = paramCarBody.GetComponentsInChildren<Transform>();
        Transform SpecialObjectTransform;

        // paramCarIndex indexes PurchasedCars, not the full car list; a stored index of 0 means no
        // hat.
        int selectedHat = PlayerProgression.PurchasedCars[paramCarIndex].HatIndex;
        Debug.Log("Car: " + paramCarBody.name);
        Debug.Log("Hat: " + selectedHat);

        // Index 0 only removes existing hats; any other index removes them and then adds a new
        // copy of CarSelectHandler.instance.Hats[selectedHat] under each "Special" transform.
        if (selectedHat == 0)
        {
            for (int i = 0; i < trans.Length; i++)
            {
                if (trans[i].name.Equals("Special"))
                {
                    SpecialObjectTransform = trans[i];

                    if (SpecialObjectTransform.transform.childCount > 0)
                    {
                        for (int child = 0; child < SpecialObjectTransform.transform.childCount; child++)
                        {
                            // Destroy is deferred to the end of the frame, so childCount does not
                            // shrink during the loop and every child is reached.
                            Destroy(SpecialObjectTransform.GetChild(child).gameObject);
                        }
                    }
                }
            }
            GameManager.selectedCar.HatObj = null;
        }
        else
        {
            for (int i = 0; i < trans.Length; i++)
            {
                if (trans[i].name.Equals("Special"))
                {
                    SpecialObjectTransform = trans[i];

                    if (SpecialObjectTransform.transform.childCount > 0)
                    {
                        for (int child = 0; child < SpecialObjectTransform.transform.childCount; child++)
                        {
                            Destroy(SpecialObjectTransform.GetChild(child).gameObject);
                        }
                    }

                    GameObject cilinder = Instantiate(CarSelectHandler.instance.Hats[selectedHat]);
                    cilinder.transform.SetParent(SpecialObjectTransform.transform);
                    cilinder.transform.localPosition = new Vector3(0, 0, 0);
                    cilinder.transform.localScale = new Vector3(1, 1, 1);
                    // The quaternion (1,0,0,0) is a 180 degree turn about the local x axis.
                    cilinder.transform.localRotation = new Quaternion(1,0,0,0);
                }
            }
        }
    }
    /// <summary>
    /// Destroys all the car preview buttons.
    /// </summary>
    public void DestroyCarPreview()
    {
        // An empty panel skips the loop; removal is deferred the same way as in SetHats.
        if (CarPanel.transform.childCount > 0)
        {
            for (int child = 0; child < CarPanel.transform.childCount; child++)
            {
                Destroy(CarPanel.transform.GetChild(child).gameObject);
            }
        }
       
    }
   
}
