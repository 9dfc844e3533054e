/*
 * Lets the player drag a block out of the block bar. The pointer must rise above twice the bar's
 * screen height, blocks of this number and type must remain, and eraser mode must be off. Then a
 * scaled copy of the prefab follows the pointer, and BarScrollControl is told a drag is active so
 * it stops scrolling. Ending the drag undoes this and destroys the copy. blockType chooses the
 * prefab folder and which bar component is used.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RaceCentral.UI;

public class DragHandeler : MonoBehaviour, IDragHandler, IEndDragHandler
{
    private GameObject DragItem;
    private GameObject StartParent;
    private GameObject StartParentGrid;
    private GameObject BlockBar;
    private Object Prefab;
    private float startYPoint;
    private bool StartDrag;
    private bool SetUpDone;

    private TrackEditorManager TEM;
    private BarScrollControl BSC;

    private Vector3 DragStartPoint;
    private Vector3 Mousepoint;
    private Button myButton;

    private float blocksize = 0.7f;
    public int blockType;
    private int blockNum;
    public string PrefabName;

    // Use this for initialization
    void Start()
    {
        TEM = GameObject.Find("TrackEditorGUI").GetComponent<TrackEditorManager>();
        // SetPrefab must run first because it assigns BSC, which the lines below read.
        SetPrefab();
        StartParent = GameObject.Find("TrackScrollView");
        BlockBar = GameObject.Find("Blocks/Mask");
        StartParentGrid = GameObject.Find("TrackScrollView/Grid");
        // Same threshold as BarScrollControl's ScrollYLimit, so dragging begins where bar
        // scrolling stops.
        startYPoint = Camera.main.WorldToScreenPoint(BSC.MyTransform.position).y * 2;
        myButton = GetComponent<Button>();
        // PrefabName must parse as a whole number; it doubles as the block code.
        blockNum = int.Parse(PrefabName);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Input.mousePosition.y > startYPoint)
        {
            // SetUpDone makes the copy get created once per drag rather than on every drag event.
            if (SetUpDone == false && TEM.BlockUsingHandler.GetRemainingBlocks(blockNum, blockType) > 0 && TrackEditorManager.EraserMode == false)
            {
                DragItem = Instantiate(Prefab, Input.mousePosition, gameObject.transform.GetChild(0).rotation) as GameObject;
                DragItem.name = PrefabName;
                // The copy must not catch raycasts, or it would cover whatever lies under the
                // pointer.
                DragItem.GetComponent<CanvasGroup>().blocksRaycasts = false;

                TEM.selectBlock(int.Parse(PrefabName), blockType);
                TEM.SetStartDragBlock(true);

                DragItem.transform.SetParent(StartParent.transform);
                // The copy matches the grid's current scale, multiplied by 0.7.
                DragItem.GetComponent<RectTransform>().localScale = new Vector3(StartParentGrid.GetComponent<RectTransform>().localScale.x * blocksize, StartParentGrid.GetComponent<RectTransform>().localScale.y * blocksize, 1);
                BSC.setIsDrag(true);
                SetUpDone = true;
                StartDrag = true;
            }
            else if (TEM.BlockUsingHandler.GetRemainingBlocks(blockNum, blockType) <= 0)
            {
                TrackEditorUIManager.instance.BuySelectedBlockPopUp(blockNum);
            }
        }

        if (StartDrag)
        {
            Mousepoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            DragItem.transform.position = Mousepoint;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (StartDrag)
        {
            SetUpDone = false;
            StartDrag = false;
            BSC.setIsDrag(false);
            DragItem.GetComponent<CanvasGroup>().blocksRaycasts = true;
            TEM.SetStartDragBlock(false);
            Destroy(DragItem);
        }
    }

    public void UpdateBlockType(int paramType)
    {
        blockType = paramType;
        SetPrefab();
    }

    /// <summary>
    /// Types 0 and 1 share the TrackBlocks bar and type 2 uses DecorationBlocks; any other value
    /// keeps the previous Prefab and BSC.
    /// </summary>
    private void SetPrefab()
    {
        if (blockType == 1)
        {
            Prefab = Resources.Load("editor/Prefabs/Gravel/" + PrefabName);
            BSC = GameObject.Find("Blocks/Mask/TrackBlocks").GetComponent<BarScrollControl>();
        }
        else if (blockType == 0)
        {
            Prefab = Resources.Load("editor/Prefabs/Asphalt/" + PrefabName);
            BSC = GameObject.Find("Blocks/Mask/TrackBlocks").GetComponent<BarScrollControl>();
        }
        else if (blockType == 2)
        {
            Prefab = Resources.Load("editor/Prefabs/Decoration/" + PrefabName);
            BSC = GameObject.Find("Blocks/Mask/DecorationBlocks").GetComponent<BarScrollControl>();
        }
    }
}
