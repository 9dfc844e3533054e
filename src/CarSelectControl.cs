using UnityEngine;
using UnityEngine.UI;
using static RaceCentral.Enums;
using RaceCentral.Azure.Models;

public class CarSelectControl : MonoBehaviour
{
    /// <summary>
    /// This is the starting scale for every preview; SELECT_SCALE is the scale for the centred car.
    /// </summary>
    private const float DEFAULT_SCALE = 0.7f; /// each car preview will be scaled to this value in the beginning of the game, to shring their size.
    private const float SELECT_SCALE = 1f; /// The car which will be in the middle of the screen will be scaled to this value.
    /// <summary>
    /// Contains the car preview rect transforms which are selectable.
    /// </summary>
    public RectTransform[] SelectableObjects;
    /// <summary>
    /// Contains each car preview's default rotation
    /// </summary>
    private Quaternion[] objectsDefaultRotations;

    private GameObject selectedCar; /// Stores the selected car object.
    private Transform selectedCarTransform; /// Stores the selected car transform.
  

    void Start()
    {
        objectsDefaultRotations = new Quaternion[SelectableObjects.Length];
        for(int i=0;i<SelectableObjects.Length;i++)
        {
            // Every object is set back to DEFAULT_SCALE each time the objects are replaced,
            // because SetSelectableObjects calls Start again.
            SelectableObjects[i].localScale = new Vector3(DEFAULT_SCALE, DEFAULT_SCALE, DEFAULT_SCALE);
            if (GameManager.CurrentWindow == Window.GarageMenu)
            {
                // Rotations are recorded only in the garage, and each object must have at least
                // one child.
                objectsDefaultRotations[i] = SelectableObjects[i].GetChild(0).transform.rotation;
            }
        }

    }
    void FixedUpdate()
    {
        if (selectedCarTransform != null && GameManager.CurrentWindow == Window.GarageMenu)
        {
            // FixedUpdate turns the car by one degree per physics step, so the spin speed depends
            // on the fixed timestep and not on the frame rate.
            selectedCarTransform.transform.Rotate(Vector3.forward);
        }
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (GameManager.CurrentWindow == Window.RaceMenu)
        {
            // The collider's name is used as the car code, which relies on each preview button
            // being named after its code.
            GameManager.selectedCar.Code = coll.name;
            CarSelectHandler.instance.SelectCar(CarSelectHandler.instance.GetCarValuesWithCarcode(GameManager.selectedCar.Code));
        }

        if(GameManager.CurrentWindow==Window.TrackEditor)
        {
            GameManager.selectedCar.Code = coll.name;
            Car c = CarSelectHandler.instance.GetCarValuesWithCarcode(GameManager.selectedCar.Code);
            CarSelectHandler.instance.SetCarValues(c);
            TuningManager.instance.SetUpgradeStars();
            // The last bar adds the normal minimum speed to the default normal speed, the same sum
            // that SelectCar uses.
            TuningManager.instance.RefreshBars(c.getDEF_DRIFT_SPEED(), c.getCarTurnSpeedMax(), c.getDEF_NORMAL_SPEED() + c.getCarSpeedNormalMin());

        }

    }
    /// <summary>
    /// Set's the car preview rect transforms into our array to keep track on them.
    /// </summary>
    /// <param name="paramObjects"></param>
    public void SetSelectableObjects(RectTransform[] paramObjects)
    {
        SelectableObjects = paramObjects;
        // Start is called again by hand so the new objects are scaled and their rotations
        // recorded.
        Start();
    }
}
