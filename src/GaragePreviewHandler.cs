using UnityEngine;
using UnityEngine.UI;
using RaceCentral.Azure.Models;
using static RaceCentral.Enums;
using System.Linq;

/// <summary>
/// Handles the creation of different car models for menu showcasing.
/// </summary>
public class GaragePreviewHandler : MonoBehaviour
{

    private static GaragePreviewHandler _instance;

    public static GaragePreviewHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<GaragePreviewHandler>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The UI text item which contains the name of the car showcased in the garage menu.
    /// </summary>
    public Text CarNameText;
    /// <summary>
    /// The UI text item which contains the manufacturer of the car showcased in the garage menu.
    /// </summary>
    public Text ManufacturerText;
    /// <summary>
    /// The UI text item which contains the production year of the car showcased in the garage menu.
    /// </summary>
    public Text ProductionYearText;
    /// <summary>
    /// The UI text item which contains the more descriptive lore of the car showcased in the garage menu.
    /// </summary>
    public Text DescriptionText;
    /// <summary>
    /// The UI image item which contains the car class of the car showcased in the garage menu.
    /// </summary>
    public Image CarInfoPanelImage;
    /// <summary>
    /// Sprite asset which occurs when the showcased car is of Race car class.
    /// </summary>
    public Sprite RaceClassHeader;
    /// <summary>
    /// Sprite asset which occurs when the showcased car is of Rally car class.
    /// </summary>
    public Sprite RallyClassHeader;
    /// <summary>
    /// Sprite asset which occurs when the showcased car is of Street car class.
    /// </summary>
    public Sprite StreetClassHeader;
    /// <summary>
    /// Stores the transform of the instantiated showcase car.
    /// </summary>
    private Transform CarPreviewTrans;
    /// <summary>
    /// Showcased car vector scale in the garage menu.
    /// </summary>
    public Vector3 PreviewScale = new Vector3(15, 15, 15);
    /// <summary>
    /// Showcased cars latest orientation.
    /// </summary>
    private Vector3 defaultRotation = new Vector3(280, 200, 0);
    /// <summary>
    /// Showcased cars position.
    /// </summary>
    private Vector3 defaultPosition = new Vector3(0, 0, 0);
    /// <summary>
    /// Text color when car class is Rally.
    /// </summary>
    private Color rallyClassColor = new Color(0.67f, 0.54f, 0.32f);
    /// <summary>
    /// Text color when car class is Street.
    /// </summary>
    private Color streetClassColor = new Color(0.57f, 0.76f, 0.85f);
    /// <summary>
    /// Text color when car class is Race car.
    /// </summary>
    private Color raceClassColor = new Color(0.57f, 0.81f, 0.26f);

    /// <summary>
    /// Rotates the showcased car if current window is the Garage Menu.
    /// </summary>
    void FixedUpdate()
    {
        // The showcase spins only while the garage window is open.
        if (CarPreviewTrans != null && GameManager.CurrentWindow == Window.GarageMenu)
        {
            CarPreviewTrans.transform.Rotate(Vector3.forward);
        }

    }
    /// <summary>
    /// Instantiates a clone version of the showcased car with a new car body.
    /// </summary>
    /// <param name="paramNewPreview">Parameter for the clone.</param>
    public void RefreshPreview(GameObject paramNewPreview)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // The rotation of the old preview is saved before it is destroyed, so the new car
            // keeps the angle it had reached.
            defaultRotation = transform.GetChild(i).localRotation.eulerAngles;
            Destroy(transform.GetChild(i).gameObject);
        }
        // With no previous child, the default rotation of (280, 200, 0) is used.
        GameObject preview = Instantiate(paramNewPreview, defaultPosition, Quaternion.Euler(defaultRotation));

        preview.transform.SetParent(gameObject.transform);
        // The scale is set after parenting, so PreviewScale is relative to this object.
        preview.transform.localScale = PreviewScale;
        preview.transform.localPosition = defaultPosition;
        preview.name = paramNewPreview.name;
        CarPreviewTrans = preview.transform;

        for (int i = 0; i < preview.transform.childCount; i++)
        {
            if (preview.transform.GetChild(i).name.Equals("Shadow"))
            {
                // The "Shadow" child is turned off, but only on direct children of the preview.
                preview.transform.GetChild(i).gameObject.SetActive(false);
            }

        }

        // This reads GameManager.selectedCar, so the selected car must already be set before this
        // call.
        setCarInfoTexts(GameManager.selectedCar);

        // The hat is applied last because SetHat looks up the new preview through
        // GetPreviewTransform.
        CarSelectHandler.instance.SetHat();


    }

    /// <summary>
    /// Sets the texts of the showcased cars name and manufacturer, and colors them by the car class.
    /// </summary>
    /// <param name="paramData">Latest player selected car from the game.</param>
    private void setCarInfoTexts(CarData paramData)
    {

        CarNameText.text = paramData.Name;
        ManufacturerText.text = paramData.Manufacturer;
        
        switch (paramData.CarClass)
        {
            case CarClass.Street:
                CarInfoPanelImage.sprite = StreetClassHeader;
                ManufacturerText.color = streetClassColor;
                CarNameText.color = streetClassColor;
                break;
            case CarClass.Rally:
                CarInfoPanelImage.sprite = RallyClassHeader;
                ManufacturerText.color = rallyClassColor;
                CarNameText.color = rallyClassColor;
                break;
            case CarClass.Race:
                CarInfoPanelImage.sprite = RaceClassHeader;
                ManufacturerText.color = raceClassColor;
                CarNameText.color = raceClassColor;
                break;
            // An unknown class leaves the previous header and colours in place.
            default:
                break;
        }
    }
    /// <summary>
    /// Returns the transform of the showcased car.
    /// </summary>
    /// <returns>The transform of the showcased car.</returns>
    public Transform GetPreviewTransform()
    {
        return CarPreviewTrans;
    }
}
