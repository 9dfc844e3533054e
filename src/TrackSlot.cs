using UnityEngine;
using UnityEngine.UI;
using RaceCentral.System;

/// <summary>
/// One of the track editor's three save slots (PlayerPrefs key = SlotNum), with its preview and
/// its load and publish buttons.
/// </summary>
public class TrackSlot : MonoBehaviour {

	public int SlotNum;
	public MapPreviewManager Preview;
	public Button LoadButton;
	public Button SendButton;
	public EditorMapData mapData;

	void Start(){
		CheckTrackSlot(false);
	}

	/// <summary>
	/// Reads the slot back. An empty slot loads nothing and a published (locked) track is not sent
	/// again. True also redraws the preview.
	/// </summary>
	public void CheckTrackSlot(bool paramUpdatePreview){
		mapData = DataUtils.LoadEditorMapData(SlotNum);
		LoadButton.interactable = mapData != null;
		SendButton.interactable = mapData != null && !mapData.isLock;
		if (paramUpdatePreview) {
			Preview.UpdatePreview();
		}
	}
}
