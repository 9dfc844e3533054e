/*
 * A slot button in the track editor grid that places blocks when something is dropped on it. It
 * highlights itself on hover, along with its three neighbours for a 2x2 block, and a held press
 * lets the user drag the slot's block elsewhere. A press held for DRAG_TIME seconds makes Update
 * read this slot's block, put the default background block in the slot, and spawn a copy that
 * follows the mouse. The slot under the pointer then receives OnDrop and places the block. Most
 * state lives on the shared TrackEditorManager, whose isDragingSlot flag tells OnDrop to use the
 * rotation captured at drag start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RaceCentral;

public class DragSlot : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {


	/// <summary>
	/// Seconds a press must be held before Update turns it into a drag; releasing earlier clears
	/// pressingDown and cancels it.
	/// </summary>
	const float DRAG_TIME = 0.5f;


	TrackEditorManager TEM;
	bool pressingDown;
	bool DragingSlot;
	bool DragSetup;
	float pressDownTime;
	int DragBlockType;
	GameObject DragObject;

	/// <summary>
	/// Block id for the dragged copy; it starts as the default background block until it is read
	/// from the slot's sprite.
	/// </summary>
	int DragingBlock = Enums.DEFAULT_BACKGROUND_BLOCK1;


	void Start(){
		TEM = GameObject.Find ("TrackEditorGUI").GetComponent<TrackEditorManager> ();
	}

	void Update(){

		if (pressingDown == true) {

			// Dragslot works when button are pressed for x time
			if (Time.time > pressDownTime + DRAG_TIME) {
				TEM.SlotSelectRotation = this.gameObject.transform.GetChild (0).rotation;

				// Select block for Selected Block Control
				DragBlockType = TEM.track_block_type [int.Parse (this.name)];
				// Selects the default background block, so the placement below overwrites this
				// slot with it while its former block is carried away.
				TEM.selectBlock (Enums.DEFAULT_BACKGROUND_BLOCK1, TEM.BlockUsingHandler.FindTrackIntCategory (TEM.track_block_type));

				TEM.selectedBlock_rotate = this.GetComponent<TrackEditor_selectBlockControl> ().getRotate ();


				TEM.SetStartDragBlock (true);

				// Activate Selected Block For dragging
				if (this.gameObject.transform.GetChild (0).GetComponent<Image> ().sprite.name.Length > 2) {
					DragingBlock = int.Parse(this.gameObject.transform.GetChild (0).GetComponent<Image> ().sprite.name.Substring(0,2));
				} else {
					DragingBlock = int.Parse(this.gameObject.transform.GetChild (0).GetComponent<Image> ().sprite.name);
				}
				TEM.placeBlockInGrid (int.Parse (this.gameObject.name), TEM.trackBlocksTransAsphalt [TEM.selectedBlock].rotation);

				pressingDown = false;
				DragingSlot = true;
				DragSetup = false;
			}

		}

		// Also runs on the same frame the long press completes, because DragingSlot is set just
		// above.
		if (DragingSlot == true) {
			if (DragSetup == false) {
				SelectSlotBlock ();
			} 

			DragObject.transform.position = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			// Releasing the mouse ends the drag here even when no slot receives OnDrop, and it
			// re-enables scrolling on the grid.
			if (Input.GetMouseButtonUp (0)) {
				DragingSlot = false;
				if (DragObject != null) {
					DragSetup = false;
					DragingSlot = false;

					if (DragObject!=null) Destroy (DragObject);
					TEM.SetStartDragBlock (false);
					TEM.isDragingSlot = false;

					TEM.TrackGrid.GetComponentInParent<ScrollRect> ().enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Runs on the slot under the pointer when a drag is released there. Placement needs an
	/// interactable slot, at least one remaining block of the selected kind, and eraser mode off.
	/// </summary>
	public void OnDrop(PointerEventData eventData)
	{
		if (this.gameObject.GetComponent<Button> ().interactable == true
		   && TEM.BlockUsingHandler.GetRemainingBlocks(TEM.selectedBlock, TEM.selectedBlock_type) > 0
		   && TrackEditorManager.EraserMode == false) {
			// If double block is placed, reset the colour of its 3 other spots
			if (TEM.getSelectedBlockSize () == 2) {
				Transform grid = this.transform.parent;
				int slotIndex = int.Parse (this.gameObject.name);

				// Offsets 1, 14 and 15 are the right, lower and lower-right neighbours when each
				// grid row holds 14 slots; for example, slot 20 resets 21, 34 and 35.
				grid.GetChild (slotIndex + 1).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.normalColor;
				grid.GetChild (slotIndex + 14).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.normalColor;
				grid.GetChild (slotIndex + 14 + 1).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.normalColor;
	
			}

			// Give block when not dragging
			if (TEM.isDragingSlot == false) {
				if (TEM.selectedBlock_type == 0 || TEM.selectedBlock_type == 1) {
					TEM.placeBlockInGrid (int.Parse (this.gameObject.name), TEM.trackBlocksTransAsphalt [TEM.selectedBlock].rotation);
				} else if (TEM.selectedBlock_type == 2) {
					TEM.placeBlockInGrid (int.Parse (this.gameObject.name), TEM.trackBlocksTransDecoration [TEM.selectedBlock].rotation);
				}


			} else {
				TEM.placeBlockInGrid (int.Parse (this.gameObject.name), TEM.SlotSelectRotation);
			}


			// This slot's DragObject is non-null only if the drag started here; the source slot
			// destroys its own copy on mouse release in Update.
			DragSetup = false;
			DragingSlot = false;
			if (DragObject!=null) Destroy (DragObject);
			TEM.SetStartDragBlock (false);
			TEM.isDragingSlot = false;

			TEM.TrackGrid.GetComponentInParent<ScrollRect> ().enabled = true;

		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		pressingDown = true;
		pressDownTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pressingDown = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		this.gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.highlightedColor;

		// Show the entire 2x2 block when mouse entering the slot button
		if (TEM.getSelectedBlockSize () == 2 && TEM.getSelectedBlock() == Enums.Blocks2x2[0] && GetComponent<Button>().interactable == true) {
			Transform grid = this.transform.parent;
			int slotIndex = int.Parse (this.gameObject.name);
				
			grid.GetChild (slotIndex + 1).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.highlightedColor;
			grid.GetChild (slotIndex + 14).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.highlightedColor;
			grid.GetChild (slotIndex + 14 + 1).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.highlightedColor;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		this.gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.normalColor;

		// The reset checks only that some block is selected (not -1), so it clears the neighbours
		// for any size-2 block.
		if (TEM.getSelectedBlockSize () == 2 && TEM.getSelectedBlock() != -1 && GetComponent<Button>().interactable == true) {
			Transform grid = this.transform.parent;
			int slotIndex = int.Parse (this.gameObject.name);
				
			grid.GetChild (slotIndex + 1).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.normalColor;
			grid.GetChild (slotIndex + 14).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.normalColor;
			grid.GetChild (slotIndex + 14 + 1).gameObject.GetComponent<Button> ().image.color = this.gameObject.GetComponent<Button> ().colors.normalColor;
		
		}
	}


	/// <summary>
	/// Tells the manager which block is being lifted from this slot, then spawns the floating copy.
	/// </summary>
	void SelectSlotBlock (){
		TEM.SelectBlockOnSlot(DragingBlock, int.Parse (this.name), DragBlockType);

		DragSetup = true;
		TEM.isDragingSlot = true;

		DragObject = Instantiate(GetPrefab(DragingBlock.ToString()), Input.mousePosition, TEM.SlotSelectRotation) as GameObject;
		DragObject.transform.SetParent(TEM.TrackGrid.transform.parent);
		// The copy is shown at 70 percent of the grid's current scale, so it follows the zoom
		// level.
		DragObject.GetComponent<RectTransform> ().localScale = new Vector3(this.transform.parent.GetComponent<RectTransform> ().localScale.x * 0.7f, this.transform.parent.GetComponent<RectTransform> ().localScale.y * 0.7f, 1);
		// Lets raycasts pass through the copy so the slot beneath still receives hover and drop
		// events.
		DragObject.GetComponent<CanvasGroup> ().blocksRaycasts = false;

		TEM.SetStartDragBlock (true);
		TEM.TrackGrid.GetComponentInParent<ScrollRect> ().enabled = false;
	}

	/// <summary>
	/// DragBlockType picks the Resources folder: 0 is asphalt, 1 gravel and 2 decoration. Any other
	/// type returns null.
	/// </summary>
	Object GetPrefab(string paramPrefabName){
		if (DragBlockType == 1) {
			return Resources.Load ("editor/Prefabs/Gravel/" + paramPrefabName);
		}
		else if (DragBlockType == 0) {
			return Resources.Load ("editor/Prefabs/Asphalt/" + paramPrefabName);
		}
		else if (DragBlockType == 2) {
			return Resources.Load ("editor/Prefabs/Decoration/" + paramPrefabName);
		}
		return null;
	}
}
