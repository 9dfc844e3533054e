using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static RaceCentral.Enums;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using RaceCentral.System;
using RaceCentral.UI;
using Bellaria.Serialization;

/// <summary>
/// The track editor's logic: the 14x14 grid (block, rotation 0-3, type 0 asphalt/1 gravel/2
/// decoration and special per cell), the selected block, the three save slots, the test drive and
/// the upload. Block 18 is the empty ground of the track's theme.
/// </summary>
public class TrackEditorManager : MonoBehaviour {

	const int EMPTY_BLOCK = 18;
	const int BLOCK_PRICE = 100;

	private static TrackEditorManager _instance;

	public static TrackEditorManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<TrackEditorManager>();
			}
			return _instance;
		}
	}

	public static bool EraserMode;

	/// <summary>
	/// The grid's parent of 196 DragSlot cells, named by index, each showing its block in child 0.
	/// </summary>
	public GameObject TrackGrid;
	/// <summary>
	/// The block bar's images by block number; their rotation is the rotation a new block gets.
	/// </summary>
	public Transform[] trackBlocksTransAsphalt;
	public Transform[] trackBlocksTransDecoration;
	public TrackSlot[] TrackSlots;
	public BlockUsingHandler BlockUsingHandler;

	public int[] track = new int[TRACK_SIZE_MAX];
	public int[] track_rotate = new int[TRACK_SIZE_MAX];
	public int[] track_block_type = new int[TRACK_SIZE_MAX];
	public int[] track_special = new int[TRACK_SIZE_MAX];

	public int selectedBlock = -1;
	public int selectedBlock_type;
	public Quaternion selectedBlock_rotate;
	public Quaternion SlotSelectRotation;

	public bool isDragingSlot;
	public bool isTrackChanged;
	public bool closingScene;

	/// <summary>
	/// The slot the grid was last saved to or loaded from; -1 for none.
	/// </summary>
	int currentSlot = -1;
	static int testedSlot = -1;
	/// <summary>
	/// The lap times of the last finished test drive, known by its ghost.
	/// </summary>
	static List<float> testedLaps;
	static string testedGhost;

	void Awake(){
		EraserMode = false;
		BlockUsingHandler = new BlockUsingHandler(this);
		GameManager.CurrentWindow = Window.TrackEditor;
		// A test drive leaves its track in GameManager; the slot previews overwrite it when they start.
		if (GameManager.isTestTrack) {
			GameManager.Track.CopyTo(track, 0);
			GameManager.Track_rotates.CopyTo(track_rotate, 0);
			GameManager.Track_Block_Type.CopyTo(track_block_type, 0);
			GameManager.Track_Block_Special.CopyTo(track_special, 0);
		}
	}

	/// <summary>
	/// Coming back from a test drive brings the tested grid back; a finished drive is recorded in
	/// the slot it was started from.
	/// </summary>
	void Start(){
		if (GameManager.isTestTrack) {
			GameManager.isTestTrack = false;
			currentSlot = testedSlot;
			isTrackChanged = true;
			if (!string.IsNullOrEmpty(GameManager.SendTrackValues.ghostData)) {
				GameManager.SendTrackValues.isReadyToDrive = true;
				testedLaps = new List<float>(GameManager.lapTimes);
				testedGhost = GameManager.SendTrackValues.ghostData;
				if (currentSlot >= 0) {
					EditorMapData saved = DataUtils.LoadEditorMapData(currentSlot);
					SaveTrack(currentSlot, saved != null && saved.isLock);
				}
			}
			ChangeTheme(BlockUsingHandler.FindTrackIntCategory(track_block_type), false);
		} else {
			ChangeTheme(0, true);
		}
	}

	public int getSelectedBlock(){
		return selectedBlock;
	}

	public int getSelectedBlockSize(){
		return IsBlock2x2(selectedBlock, selectedBlock_type) ? 2 : 1;
	}

	public void selectBlock(int paramBlock, int paramType){
		selectedBlock = paramBlock;
		selectedBlock_type = paramType;
		selectedBlock_rotate = (paramType == 2 ? trackBlocksTransDecoration : trackBlocksTransAsphalt) [paramBlock].rotation;
	}

	/// <summary>
	/// Selects the block lifted from a grid slot (already emptied), which keeps the rotation it had
	/// there.
	/// </summary>
	public void SelectBlockOnSlot(int paramBlock, int paramSlot, int paramType){
		selectedBlock = paramBlock;
		selectedBlock_type = paramType;
		selectedBlock_rotate = SlotSelectRotation;
	}

	/// <summary>
	/// The grid does not scroll while a block is dragged.
	/// </summary>
	public void SetStartDragBlock(bool paramValue){
		TrackGrid.GetComponentInParent<ScrollRect> ().enabled = !paramValue;
	}

	public void ToggleEraserMode(){
		EraserMode = !EraserMode;
	}

	/// <summary>
	/// Puts the selected block (the empty ground in eraser mode) on the slot, a 2x2 block with
	/// the slot as its top left cell. Blocks under it are removed whole. A second start line is
	/// refused.
	/// </summary>
	public void placeBlockInGrid(int paramSlot, Quaternion paramRotation){
		int block = selectedBlock;
		int type = selectedBlock_type;
		if (EraserMode) {
			block = EMPTY_BLOCK;
			type = BlockUsingHandler.FindTrackIntCategory(track_block_type);
		}
		if (closingScene || block < 0) {
			return;
		}
		int[] cells = { paramSlot };
		if (IsBlock2x2(block, type)) {
			if (paramSlot % 14 == 13 || paramSlot / 14 == 13) {
				return;
			}
			cells = new int[] { paramSlot, paramSlot + 1, paramSlot + 14, paramSlot + 15 };
		}
		if (type != 2 && block == Constants.STARTLINEBLOCKS[0]) {
			for (int i = 0; i < track.Length; i++) {
				if (i != paramSlot && track[i] == block && track_block_type[i] != 2) {
					TrackEditorUIManager.instance.Confirm(PopupTypes.Notification, null, Constants.TEXT_TRACKEDITOR_ONLY_ONE_STARTLINE);
					return;
				}
			}
		}

		// 2 * atan2(z, w) is the angle about z, also for the unnormalized quaternions of TrackManager.
		int rotation = ((int)System.Math.Round(System.Math.Atan2(paramRotation.z, paramRotation.w) * 4 / System.Math.PI) % 4 + 4) % 4;
		for (int i = 0; i < cells.Length; i++) {
			ClearCell(cells[i]);
		}
		for (int i = 0; i < cells.Length; i++) {
			SetCell(cells[i], block, rotation, type);
		}
		isTrackChanged = true;
		GameManager.SendTrackValues = new EditorMapData();
		ShowTrack();
	}

	/// <summary>
	/// Sets a new empty track in the theme (clearing it), or only the block bar and the grid's
	/// look to the theme of the track already on the grid.
	/// </summary>
	public void ChangeTheme(int paramType, bool paramClearTrack){
		if (paramClearTrack) {
			for (int i = 0; i < track.Length; i++) {
				SetCell(i, EMPTY_BLOCK, 0, paramType);
				track_special[i] = 0;
			}
			currentSlot = -1;
			isTrackChanged = false;
			GameManager.SendTrackValues = new EditorMapData();
		}
		GameObject[] barBlocks = new GameObject[trackBlocksTransAsphalt.Length];
		for (int i = 0; i < barBlocks.Length; i++) {
			barBlocks[i] = trackBlocksTransAsphalt[i].gameObject;
		}
		BlockBarControl bar = FindObjectOfType<BlockBarControl>();
		bar.SetTrackBlockSprites((TrackBlockCategory)paramType, barBlocks);
		bar.RefreshBlockBarBlockTypes(barBlocks, paramType);
		selectedBlock = -1;
		selectedBlock_type = paramType;
		ShowTrack();
		TrackEditorUIManager.instance.CloseAllDialogs();
	}

	/// <summary>
	/// A slot keeps its map id with its lock, and the results of a test drive of this very grid.
	/// </summary>
	public void SaveTrack(int paramSlot, bool paramIsLock){
		EditorMapData tested = GameManager.SendTrackValues;
		EditorMapData old = DataUtils.LoadEditorMapData(paramSlot);
		CopyToGameManager();
		DataUtils.SaveMapData(paramSlot, tested.isReadyToDrive, GameManager.Nickname + " " + (paramSlot + 1), tested.TargetTime, paramIsLock, old != null ? old.MapId : null);
		DataUtils.newMapData.ghostData = tested.ghostData;
		DataUtils.newMapData.TotalTime = tested.TotalTime;
		StoreSlot(DataUtils.newMapData);
		currentSlot = paramSlot;
		isTrackChanged = false;
		TrackSlots[paramSlot].CheckTrackSlot(true);
		TrackEditorUIManager.instance.CloseAllDialogs();
	}

	public void LoadTrack(int paramSlot){
		EditorMapData data = DataUtils.LoadEditorMapData(paramSlot);
		if (data == null) {
			return;
		}
		data.TrackBlocks.CopyTo(track, 0);
		data.TrackRotations.CopyTo(track_rotate, 0);
		data.TrackTypes.CopyTo(track_block_type, 0);
		data.TrackSpecials.CopyTo(track_special, 0);
		GameManager.SendTrackValues = data;
		currentSlot = paramSlot;
		isTrackChanged = false;
		ChangeTheme(BlockUsingHandler.FindTrackIntCategory(track_block_type), false);
	}

	/// <summary>
	/// Drives the grid in TrackTest with the car picked in the popup. The results go to the slot
	/// only when the grid is that slot's track unchanged.
	/// </summary>
	public void TestTrack(){
		CopyToGameManager();
		testedSlot = isTrackChanged ? -1 : currentSlot;
		GameManager.SendTrackValues = new EditorMapData();
		if (testedSlot >= 0) {
			GameManager.SendTrackValues.MapName = TrackSlots[testedSlot].mapData.MapName;
		}
		GameManager.isTestTrack = true;
		GameManager.isOnline = false;
		GameManager.isCup = false;
		GameManager.trackNum = DEFAULT_TEST_TRACK_NUM;
		closingScene = true;
		GameManager.NextScene = "TrackTest";
		TransitionManager.instance.CloseScene();
	}

	/// <summary>
	/// Uploads a slot's track with the lap times, car and ghost of its test drive; the slot then
	/// keeps the map id and is locked. An untested track is offered a test drive instead.
	/// </summary>
	public void SendCurrentTrackOnline(int paramSlot){
		EditorMapData data = TrackSlots[paramSlot].mapData;
		if (!GameManager.LogIn) {
			TrackEditorUIManager.instance.Confirm(PopupTypes.Notification, null, Constants.TEXT_UPLOADING_TRACK_OFFLINE);
			return;
		}
		if (!data.isReadyToDrive) {
			TrackEditorUIManager.instance.Confirm(PopupTypes.Confirmation, () => { LoadTrack(paramSlot); TestTrack(); }, Constants.TEXT_UPLOADING_TRACK_ONLINE);
			return;
		}
		// A slot tested in an earlier session has only its best lap.
		List<float> laps = data.ghostData == testedGhost ? testedLaps : new List<float> { data.TargetTime };
		VehicleData vehicle = new VehicleData { Code = GameManager.selectedCar.Code, Skin = "Default" };
		RaceCentralClient.MapDataApi.Send(data.MapName, string.Join(",", data.TrackBlocks), string.Join(",", data.TrackRotations), string.Join(",", data.TrackTypes),
			string.Join(",", data.TrackSpecials), data.TotalTime, laps, vehicle, data.ghostData, result => {
			if (result.Success) {
				data.MapId = result.Data.MapId;
				data.isLock = true;
				StoreSlot(data);
				TrackSlots[paramSlot].CheckTrackSlot(false);
				TrackEditorUIManager.instance.Confirm(PopupTypes.Notification, null, Constants.TEXT_TRACKEDITOR_SUCCESSFULLY_SEND_TRACK);
			} else {
				TrackEditorUIManager.instance.Confirm(PopupTypes.Notification, null, Constants.TEXT_TRACKEDITOR_FAIL_SEND_TRACK);
			}
		});
	}

	/// <summary>
	/// Buys one piece of the block, of the selected block's type, with coins through the hub.
	/// </summary>
	public void BuySelectedBlock(int paramBlock){
		int type = selectedBlock_type;
		if (!GameManager.LogIn || PlayerProgression.Coins < BLOCK_PRICE) {
			TrackEditorUIManager.instance.Confirm(PopupTypes.Notification, null, Constants.TEXT_TRACKEDITOR_NO_COINS);
			return;
		}
		RaceCentralClient.CurrencyApi.UseCoins(BLOCK_PRICE, result => {
			if (result.Success) {
				PlayerProgression.AddNewTrackBlock(paramBlock, type);
			} else {
				TrackEditorUIManager.instance.Confirm(PopupTypes.Notification, null, Constants.TEXT_TRACKEDITOR_NO_COINS);
			}
		});
	}

	bool IsBlock2x2(int paramBlock, int paramType){
		return paramType != 2 && System.Array.IndexOf(Blocks2x2, paramBlock) >= 0;
	}

	void SetCell(int paramSlot, int paramBlock, int paramRotation, int paramType){
		track[paramSlot] = paramBlock;
		track_rotate[paramSlot] = paramRotation;
		track_block_type[paramSlot] = paramType;
	}

	/// <summary>
	/// Empties the slot, all four cells when it is part of a 2x2 block (found from the cell's
	/// sprite, named block number and quarter).
	/// </summary>
	void ClearCell(int paramSlot){
		int type = BlockUsingHandler.FindTrackIntCategory(track_block_type);
		if (IsBlock2x2(track[paramSlot], track_block_type[paramSlot])) {
			string sprite = TrackGrid.transform.GetChild(paramSlot).GetChild(0).GetComponent<Image>().sprite.name;
			int start = TrackBlockSpriteHandler.GetBlockStart2x2(track_rotate[paramSlot], sprite, paramSlot);
			SetCell(start + 1, EMPTY_BLOCK, 0, type);
			SetCell(start + 14, EMPTY_BLOCK, 0, type);
			SetCell(start + 15, EMPTY_BLOCK, 0, type);
			paramSlot = start;
		}
		SetCell(paramSlot, EMPTY_BLOCK, 0, type);
	}

	/// <summary>
	/// Shows every cell's sprite, turned by its rotation; a 2x2 block shows its four quarters
	/// from its top left cell, the first of its cells in grid order.
	/// </summary>
	void ShowTrack(){
		bool[] done = new bool[track.Length];
		for (int i = 0; i < track.Length; i++) {
			if (done[i]) {
				continue;
			}
			int[] cells = { i };
			Sprite[] sprites = { TrackBlockSpriteHandler.getSprite(track[i].ToString(), track_block_type[i]) };
			if (IsBlock2x2(track[i], track_block_type[i])) {
				cells = new int[] { i, i + 1, i + 15, i + 14 };
				sprites = TrackBlockSpriteHandler.SortBlocksToRotation(track_rotate[i], TrackBlockSpriteHandler.SearchSprites(track[i], 4, track_block_type[i]));
			}
			for (int c = 0; c < cells.Length; c++) {
				done[cells[c]] = true;
				Transform image = TrackGrid.transform.GetChild(cells[c]).GetChild(0);
				image.GetComponent<Image>().sprite = sprites[c];
				image.localRotation = Quaternion.Euler(0, 0, 90 * track_rotate[i]);
			}
		}
	}

	void CopyToGameManager(){
		track.CopyTo(GameManager.Track, 0);
		track_rotate.CopyTo(GameManager.Track_rotates, 0);
		track_block_type.CopyTo(GameManager.Track_Block_Type, 0);
		track_special.CopyTo(GameManager.Track_Block_Special, 0);
	}

	void StoreSlot(EditorMapData paramData){
		PlayerPrefs.SetString(paramData.Slot + "", JSON.SerializeObject<EditorMapData>(paramData));
	}
}
