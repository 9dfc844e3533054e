/*
 * Renders a square thumbnail of a track grid, stored row by row in 196 cells, into this object's
 * Image. UpdatePreview picks the cell data: single-player tables, online or cup tracks matched by
 * this object's name, or saved editor data. It copies that data into GameManager's track arrays.
 * CalculateGenerateTrackWidth then finds the box around the non-background cells,
 * CheckTrackPreviewSize makes that box square, and SetMapBlocks paints each cell's sprite into a
 * GraphicUtils texture and shows it; the crop fields pass between these steps, so their order must
 * hold. SetMapTierPlates adds a tier badge over the preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RaceCentral;
using RaceCentral.Azure.Models;

public class MapPreviewManager : MonoBehaviour
{

    private int[] intTrackBlocks;

    /// <summary>
    /// Parallel per-cell arrays holding the block id (or, after 2x2 expansion, a sprite name), the
    /// rotation step and the block type, all as strings and sharing one flat index; setTrackBlocks
    /// or UpdatePreview replaces these 196-entry defaults wholesale.
    /// </summary>
    private string[] trackBlocks = new string[196];
    private string[] trackBlockRotation = new string[196];
    private string[] trackBlocksType = new string[196];

    private GridLayoutGroup previewGridLayout;

    /// <summary>
    /// Column and row cursor used while a preview is painted; each layout loop resets it before
    /// use.
    /// </summary>
    private int row, coll;
    /// <summary>
    /// Crop set by CalculateGenerateTrackWidth: first occupied column and row, plus the box's
    /// height and width in cells, which CheckTrackPreviewSize then makes equal.
    /// </summary>
    private int offSetColl, offSetRow, rowLength, collLength;
    /// <summary>
    /// Within this class only SetMapBlocksOLD writes and reads it, holding the larger crop side
    /// minus one.
    /// </summary>
    public int previewSize = 1;

    private int temp = 0;

    public int playerLvl = 1;

    private int[,] track = new int[Enums.TRACK_WIDTH_CELLS_MAX, Enums.TRACK_WIDTH_CELLS_MAX];

    private bool temp2 = true;

    /// <summary>
    /// run decides whether loaded data is drawn; it starts true and only the editor branch of
    /// UpdatePreview changes it, so every other branch reuses its last value. delete stays true
    /// while every editor cell seen is background or decoration.
    /// </summary>
    private bool run = true;

    private bool delete = true;
    /// <summary>
    /// Template cloned by SetMapTierPlates; TierPlates holds the badge sprites, with tiers First to
    /// Fourth at indices 0 to 3.
    /// </summary>
    [Header("Player Map Tiers")]
    public GameObject TierPlate;
    private Image TierPlateImage;
    public Sprite[] TierPlates;

    /// <summary>
    /// Builds the preview at once only when GameManager reports scene 2 active; elsewhere the
    /// preview waits for UpdatePreview or setTrackBlocks.
    /// </summary>
    void Start()
    {
        previewGridLayout = this.gameObject.GetComponent<GridLayoutGroup>();
        if(GameManager.IsActiveScene(2))
        {
            UpdatePreview();
        }
        
    }

    /// <summary>
    /// The arrays are stored by reference, so the 2x2 expansion in SetMapBlocks writes into the
    /// caller's arrays. UpdatePreview may overwrite them again from its own sources before drawing.
    /// </summary>
    public void setTrackBlocks(string[] paramBlocks, string[] paramRotations, string[] paramTypes)
    {
        this.trackBlocks = paramBlocks;
        this.trackBlockRotation = paramRotations;
        this.trackBlocksType = paramTypes;
        UpdatePreview();
    }

    /// <summary>
    /// Paints the cropped box of cells into one GraphicUtils texture and shows the result as this
    /// object's sprite. It needs the crop fields from CalculateGenerateTrackWidth and
    /// CheckTrackPreviewSize, and a GraphicUtils component on the object, which UpdatePreview adds
    /// when missing.
    /// </summary>
    void SetMapBlocks()
    {
        // The texture is sized from the crop, rowLength by collLength pieces of
        // TRACK_PREVIEW_PIECE_SIZE, and is given the crop offsets; coll and row below stay in
        // full-grid coordinates, offsets included.
        GetComponent<GraphicUtils>().CreateTexture(Constants.TRACK_PREVIEW_PIECE_SIZE, rowLength, collLength);
        GetComponent<GraphicUtils>()._offsets = new Vector2(offSetColl, offSetRow);

        // Children left over from an earlier build are removed before painting.
        List<GameObject> deletedObjects = new List<GameObject>();

        foreach (Transform t in this.gameObject.transform)
        {
            deletedObjects.Add(t.gameObject);
        }

        foreach (GameObject go in deletedObjects)
        {
            GameObject.Destroy(go);
        }

        

        coll = 0;
        row = 0;
        // Block 19 covers 2x2 cells, so its four sprites, ordered by rotation, replace the names
        // at i, i+1, i+14 and i+15, with rows 14 cells long here. A 19 must therefore not sit in
        // the last row or column of the grid.
        for (int i = 0; i < trackBlocks.Length; i++)
        {
            if(trackBlocks[i].Equals("19"))
            {
                
                Sprite[] blocks = TrackBlockSpriteHandler.SearchSprites(19, 4, int.Parse(trackBlocksType[i]));
                blocks = TrackBlockSpriteHandler.SortBlocksToRotation(int.Parse(trackBlockRotation[i]), blocks);
                // blocks[0] stays at the anchor, blocks[1] goes right, blocks[2] goes diagonally
                // down-right and blocks[3] goes below.
                trackBlocks[i] = blocks[0].name;
                trackBlocks[i + 14] = blocks[3].name;
                trackBlocks[i + 14 + 1] = blocks[2].name;
                trackBlocks[i + 1] = blocks[1].name;
                
            }
        }

        // Walks only the cropped box. Example: offSetRow 2, offSetColl 3 and collLength 4 make the
        // first pass jump l to 14*2+3 = 31 with coll 3 and row 2; cells in columns 3 to 6 are
        // drawn, then coll reaches 7 and wraps.
        for (int l = 0; l < trackBlocks.Length; l++)
        {
            
            // Runs on the first pass only, moving the loop's start to the crop's top-left cell.
            if (l == 0)
            {
                l = 14*offSetRow;
                l += offSetColl;
                coll += offSetColl;
                row += offSetRow;
                
            }
            
            // Type 1 uses the sprite from its own type's set when the set-0 lookup of the name
            // succeeds, and otherwise falls back to block 18 in that set; a cell still named "19"
            // is skipped.
            if (trackBlocksType[l] == "1")
            {
                if (!trackBlocks[l].Equals("19"))
                {
                    Sprite spritu = (TrackBlockSpriteHandler.getSprite(trackBlocks[l], 0) != null) 
                                        ? TrackBlockSpriteHandler.getSprite(trackBlocks[l], int.Parse(trackBlocksType[l])) 
                                            : TrackBlockSpriteHandler.getSprite(18.ToString(), int.Parse(trackBlocksType[l]));
                    
                    Rect source = spritu.rect; 

                    // GraphicUtils reads its source from _texture, so _texture is set just before
                    // each AddToTexture call, which then receives the sprite's rect, the cell
                    // position and the rotation.
                    GetComponent<GraphicUtils>()._texture = spritu.texture;
                    GetComponent<GraphicUtils>().AddToTexture(source, coll, row,
                        int.Parse(trackBlockRotation[l]));
                    
                }
                
            }
            else if (trackBlocksType[l] == "0")
            {
                // Type 0 uses the name's set-0 sprite, or block 18 in set 0 when the name is
                // unknown; a cell still named "19" is skipped here too.
                if (!trackBlocks[l].Equals("19"))
                {
                    Sprite spritu = (TrackBlockSpriteHandler.getSprite(trackBlocks[l], 0) != null)
                                        ? TrackBlockSpriteHandler.getSprite(trackBlocks[l], 0) 
                                            : TrackBlockSpriteHandler.getSprite(18.ToString(), 0);
                    Rect source = spritu.rect;
                    
                    GetComponent<GraphicUtils>()._texture = spritu.texture;
                    GetComponent<GraphicUtils>().AddToTexture(source, coll, row,
                        int.Parse(trackBlockRotation[l]));
                    
                }
            }
            else if(trackBlocksType[l] == "2")
            {
                // Type 2 cells are always painted with block 18 from set 0, whatever their name;
                // both branches fetch that same sprite.
                Sprite spritu;
                if (TrackBlockSpriteHandler.getSprite(18.ToString(), 0) != null)
                {
                    spritu = TrackBlockSpriteHandler.getSprite(18.ToString(), 0);
                }
                else
                {
                    print("sprite is null!");
                    spritu = TrackBlockSpriteHandler.getSprite(18.ToString(), 0);
                }

                Rect source = spritu.rect;



                GetComponent<GraphicUtils>()._texture = spritu.texture;
                GetComponent<GraphicUtils>().AddToTexture(source, coll, row,
                    int.Parse(trackBlockRotation[l]));
                
            }
            else
            {
                // Any other type paints nothing, but the column still advances, so that spot stays
                // unpainted.
                Rect source = new Rect(0, 0, Constants.TRACK_PREVIEW_PIECE_SIZE, Constants.TRACK_PREVIEW_PIECE_SIZE);
                
            }

            coll++;

            // At the end of a cropped row, wrap to the crop's first column of the next row and
            // recompute the flat index, one less for the loop's l++.
            if(coll >= collLength+offSetColl)
            {
                coll = offSetColl;
                row++;
                l = AiUtil.Get1DCoordinate(coll, row, 14)-1;
                
            }

            // Stops on reaching the row after the crop's last one, so rows beyond the box are
            // never read.
            if(row >= rowLength + offSetRow)
            {
                break;
            }
        }

        // Scales the combined texture to 256 by 256 whatever the crop size, then wraps it in a
        // sprite pivoted at the bottom-left corner and shows it.
        GetComponent<GraphicUtils>().ResizeTexture(256, 256);
        Sprite textureSprite = Sprite.Create(GetComponent<GraphicUtils>().CombinedTexture, new Rect(0, 0, GetComponent<GraphicUtils>().CombinedTexture.width, GetComponent<GraphicUtils>().CombinedTexture.height), Vector2.zero);
        textureSprite.name = "Generated sprite";
        GetComponent<Image>().sprite = textureSprite;
        GetComponent<Image>().enabled = true;

    }

    /// <summary>
    /// Builds the preview another way. For each cropped cell it instantiates the editor/Block
    /// prefab as a child, with dragging and clicks disabled, and lets the GridLayoutGroup lay it
    /// out. It also paints the cell into the GraphicUtils texture, then shows that texture and
    /// deletes the children.
    /// </summary>
    void SetMapBlocksOLD()
    {
        
        if (GetComponent<GraphicUtils>() == null)
        {
            this.gameObject.AddComponent<GraphicUtils>();
        }

        GetComponent<GraphicUtils>().CreateTexture(128, rowLength, collLength);

        GameObject slot = Resources.Load("editor/Block") as GameObject;

        List<GameObject> deletedObjects = new List<GameObject>();

        foreach (Transform t in this.gameObject.transform)
        {
            deletedObjects.Add(t.gameObject);
        }

        foreach (GameObject go in deletedObjects)
        {
            GameObject.Destroy(go);
        }

        // Each grid cell gets an equal share of the rect; for example, a 5-cell side in a
        // 250-unit-wide rect gives 50-unit cells. The -1 spacing makes neighbours overlap by one
        // unit.
        previewSize = Mathf.Max(rowLength, collLength) - 1;

        float _cellx = this.gameObject.GetComponent<RectTransform>().rect.width / (previewSize + 1);
        float _celly = this.gameObject.GetComponent<RectTransform>().rect.height / (previewSize + 1);

        previewGridLayout = this.gameObject.GetComponent<GridLayoutGroup>();

        previewGridLayout.cellSize = new Vector2(_cellx, _celly);
        previewGridLayout.spacing = new Vector2(-1, -1);

        coll = 0;
        row = 0;
        for (int i = 0; i < trackBlocks.Length; i++)
        {
            // Same 2x2 expansion as in SetMapBlocks, but always taken from set 0.
            if (trackBlocks[i].Equals("19"))
            {

                Sprite[] blocks = TrackBlockSpriteHandler.SearchSprites(19, 4, 0);
                blocks = TrackBlockSpriteHandler.SortBlocksToRotation(int.Parse(trackBlockRotation[i]), blocks);
                trackBlocks[i] = blocks[0].name;
                trackBlocks[i + 14] = blocks[3].name;
                trackBlocks[i + 14 + 1] = blocks[2].name;
                trackBlocks[i + 1] = blocks[1].name;

            }
        }

        for (int l = 0; l < trackBlocks.Length; l++)
        {
            // Here only the column starts at the offset; row counts drawn rows from 0.
            if (l == 0)
            {
                l = 14 * offSetRow;
                l += offSetColl;
                coll += offSetColl;
            }

            Rect source;
            Sprite spritu;

            // Type 1 and type 2 sprites load by block name from the Resources folders
            // editor/gravelIcons and editor/decorationIcons; type 0 goes through
            // TrackBlockSpriteHandler with an "Empty" fallback.
            if (trackBlocksType[l] == "1")
            {


                GameObject Button = Instantiate(slot);
                Button.GetComponent<DragSlot>().enabled = false;
                Button.GetComponent<Button>().enabled = false;
                Button.name = l.ToString();
                Button.transform.SetParent(this.gameObject.transform);
                Button.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                Button.GetComponent<Image>().sprite = Resources.Load<Sprite>("editor/gravelIcons/" + trackBlocks[l]);
                
                source = Button.GetComponent<Image>().sprite.rect;
                spritu = Button.GetComponent<Image>().sprite;



                // Each rotation step turns the child by 90 degrees.
                Button.transform.Rotate(new Vector3(0, 0, (90 * int.Parse(trackBlockRotation[l]))));

                for (int k = 0; k < Button.transform.childCount; k++)
                {
                    Destroy(Button.transform.GetChild(k).gameObject);
                }
            }
            else if (trackBlocksType[l] == "0")
            {

                GameObject Button = Instantiate(slot);
                Button.GetComponent<DragSlot>().enabled = false;
                Button.GetComponent<Button>().enabled = false;
                Button.name = l.ToString();
                Button.transform.SetParent(this.gameObject.transform);
                Button.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                if (!trackBlocks[l].Equals("19"))
                {

                    Button.GetComponent<Image>().sprite = (TrackBlockSpriteHandler.getSprite(trackBlocks[l], 0) != null) 
                                                            ? TrackBlockSpriteHandler.getSprite(trackBlocks[l], 0) 
                                                                : TrackBlockSpriteHandler.getSprite("Empty", 0);
                    source = Button.GetComponent<Image>().sprite.rect;
                    spritu = Button.GetComponent<Image>().sprite;

                    Button.transform.Rotate(new Vector3(0, 0, (90 * int.Parse(trackBlockRotation[l]))));
                }
                else
                {
                    // A type-0 cell still named "19", like any unknown type, paints a 128 by 128
                    // rect from a new Sprite.
                    source = new Rect(0, 0, 128, 128);
                    spritu = new Sprite();
                }

                for (int k = 0; k < Button.transform.childCount; k++)
                {
                    Destroy(Button.transform.GetChild(k).gameObject);
                }

            }
            else if(trackBlocksType[l] == "2")
            {
                GameObject Button = Instantiate(slot);
                Button.GetComponent<DragSlot>().enabled = false;
                Button.GetComponent<Button>().enabled = false;
                Button.name = l.ToString();
                Button.transform.SetParent(this.gameObject.transform);
                Button.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                Button.GetComponent<Image>().sprite = Resources.Load<Sprite>("editor/decorationIcons/" + trackBlocks[l]);
                source = Button.GetComponent<Image>().sprite.rect;
                spritu = Button.GetComponent<Image>().sprite;

                Button.transform.Rotate(new Vector3(0, 0, (90 * int.Parse(trackBlockRotation[l]))));

                for (int k = 0; k < Button.transform.childCount; k++)
                {
                    Destroy(Button.transform.GetChild(k).gameObject);
                }
            }
            else
            {
                source = new Rect(0, 0, 128, 128);
                spritu = new Sprite();
            }

            GetComponent<GraphicUtils>()._texture = spritu.texture;
            // The row is passed as rowLength - row, which counts down as row grows; SetMapBlocks
            // passes row directly instead.
            GetComponent<GraphicUtils>().AddToTexture(source, coll, rowLength - row,
                int.Parse(trackBlockRotation[l]));
            coll++;

            // With previewSize 4 this fires after five cells, while l is the row's last drawn
            // cell. Adding 13 - 4 = 9 plus the loop's l++ moves l on by 10, landing 14 cells after
            // the row's first, in the same column of the next row.
            if (coll - 1== previewSize + offSetColl)
            {
                row++;
                l += (14 - 1) - previewSize;
                coll = offSetColl;
            }
            
            // row reaches previewSize + 1 after that many rows (five for previewSize 4), and the
            // walk stops.
            if(row-1 == previewSize)
            {
               break;
            }
            
        }

        
        Sprite textureSprite = Sprite.Create(GetComponent<GraphicUtils>().CombinedTexture, new Rect(0, 0, GetComponent<GraphicUtils>().CombinedTexture.width, GetComponent<GraphicUtils>().CombinedTexture.height), Vector2.zero);
        textureSprite.name = "Generated sprite";
        GetComponent<Image>().sprite = textureSprite;
        GetComponent<Image>().enabled = true;
        // Once the texture sprite is shown, the children built above are destroyed.
        List<GameObject> deleteObject_ = new List<GameObject>();

        foreach (Transform t in this.gameObject.transform)
        {
            deleteObject_.Add(t.gameObject);
        }

        foreach (GameObject go in deleteObject_)
        {
            GameObject.Destroy(go);
        }

    }

    /// <summary>
    /// Chooses cell data from the current mode and this object's name, copies it into GameManager's
    /// track arrays and, when there is something to draw, crops and paints it.
    /// </summary>
    public void UpdatePreview()
    {
        // Image and GraphicUtils are added when missing; the GraphicUtils then has its texture
        // freed and is destroyed. Unity carries out Destroy after the current update loop rather
        // than at once.
        if (GetComponent<Image>() == null)
        {
            this.gameObject.AddComponent<Image>();
        }

        if (GetComponent<GraphicUtils>() == null)
        {
            this.gameObject.AddComponent<GraphicUtils>();
        }

        if (GetComponent<GraphicUtils>() != null)
        {
            if (this.gameObject.GetComponent<GraphicUtils>()._combinedTexture != null)
            {
                this.gameObject.GetComponent<GraphicUtils>().DestroyTexture();
            }
            Destroy(GetComponent<GraphicUtils>());
        }

        // Outside the track editor, the mode picks between code tables and downloaded lists;
        // inside it, saved editor data keyed by this object's name is used.
        if (GameManager.CurrentWindow != RaceCentral.Enums.Window.TrackEditor)
        { // In none, eg online or single player
            if (GameManager.isOnline)
            {
                // A track number of "OnlineTest" plus one last character selects single-player
                // table entries, indexed by the last character of this object's name, which must
                // be a digit.
                if (GameManager.trackNum.Substring(0, GameManager.trackNum.Length - 1).Equals("OnlineTest"))
                {
                    trackBlocks = SinglePlayerMaps.TRACKS[int.Parse(this.name.Substring(this.name.Length - 1))].Split(',');
                    trackBlockRotation = SinglePlayerMaps.TRACKSROTATION[int.Parse(this.name.Substring(this.name.Length - 1))].Split(',');
                    trackBlocksType = SinglePlayerMaps.TRACKSBLOCKTYPE[int.Parse(this.name.Substring(this.name.Length - 1))].Split(',');
                }
                else
                {
                    // Online tracks are matched by comparing this object's name with each id; the
                    // last match wins, and with no match the three arrays keep their previous
                    // contents.
                    int index = -1;
                    if (!GameManager.isCup)
                    {

                        for (int i = 0; i < OnlineTrackHandler.OnlineTracksIDs.Length; i++)
                        {
                            string trackId = OnlineTrackHandler.OnlineTracksIDs[i];
                            if (trackId != null && trackId.Equals(this.name))
                            {
                                index = i;
                            }
                        }

                        if(index != -1)
                        {
                            trackBlocks = OnlineTrackHandler.OnlineTracksBlocks[index].Split(',');
                            trackBlockRotation = OnlineTrackHandler.OnlineTracksRotations[index].Split(',');
                            trackBlocksType = OnlineTrackHandler.OnlineTracksTypes[index].Split(',');
                        }
                        
                    }
                    else
                    {
                        //Depending on cup category!
                        if (CupManager.CupCategory == RaceCentral.Azure.Models.CupCategory.Daily)
                        {
                            // In a cup, the daily or three-day list is searched the same way,
                            // depending on the category; any other category loads nothing new.
                            for (int i = 0; i < CupManager.instance.GetDailyCount(); i++)
                            {
                                string trackId = CupManager.instance.GetDailyID(i);
                                if (trackId != null && trackId.Equals(this.name))
                                {
                                    index = i;
                                }
                            }

                            if (index != -1)
                            {
                                trackBlocks = CupManager.instance.GetDailyTrackBlocks(index).Split(',');
                                trackBlockRotation = CupManager.instance.GetDailyTrackRotations(index).Split(',');
                                trackBlocksType = CupManager.instance.GetDailyTrackTypes(index).Split(',');
                            }
                        }
                        else if (CupManager.CupCategory == RaceCentral.Azure.Models.CupCategory.ThreeDay)
                        {
                            for (int i = 0; i < CupManager.instance.GetCustomCount(); i++)
                            {
                                string trackId = CupManager.instance.GetCustomID(i);
                                if (trackId != null && trackId.Equals(this.name))
                                {
                                    index = i;
                                }
                            }

                            if (index != -1)
                            {
                                trackBlocks = CupManager.instance.GetCustomTrackBlocks(index).Split(',');
                                trackBlockRotation = CupManager.instance.GetCustomTrackRotations(index).Split(',');
                                trackBlocksType = CupManager.instance.GetCustomTrackTypes(index).Split(',');
                            }
                        }
                    }

                }
            }
            else
            {
                // Offline, this object's name is the single-player track index, so it must parse
                // as an integer.
                trackBlocks = SinglePlayerMaps.TRACKS[int.Parse(this.gameObject.name)].Split(',');
                trackBlockRotation = SinglePlayerMaps.TRACKSROTATION[int.Parse(this.gameObject.name)].Split(',');
                trackBlocksType = SinglePlayerMaps.TRACKSBLOCKTYPE[int.Parse(this.gameObject.name)].Split(',');
            }
        }
        else
        {
            //In editor!
            EditorMapData mapdata = RaceCentral.System.DataUtils.LoadEditorMapData(int.Parse(this.gameObject.name));

            // Editor data is copied into fresh 196-cell arrays, converting each number to its
            // string form.
            trackBlocks = new string[196];
            trackBlockRotation = new string[196];
            trackBlocksType = new string[196];

            if (mapdata != null)
            {
                for (int i = 0; i < mapdata.TrackBlocks.Length; i++)
                {
                    trackBlocks[i] = mapdata.TrackBlocks[i].ToString();
                    trackBlockRotation[i] = mapdata.TrackRotations[i].ToString();
                    trackBlocksType[i] = mapdata.TrackTypes[i].ToString();
                }


                run = true;
                delete = true;

                
                // If every cell is one of the two background blocks or a decoration, the map
                // counts as empty: the PlayerPrefs keys Track, TrackRotation and TrackBlockType,
                // each followed by this object's name, are removed and nothing is drawn.
                for (int i = 0; i < trackBlocks.Length; i++)
                {

                    if (!trackBlocks[i].Equals(Enums.DEFAULT_BACKGROUND_BLOCK0.ToString()) && !trackBlocks[i].Equals(Enums.DEFAULT_BACKGROUND_BLOCK1.ToString()) && trackBlocksType[i] != "2")
                    {
                     
                        delete = false;
                    }

                }

                if (delete)
                {
                    PlayerPrefs.DeleteKey("Track" + this.gameObject.name);
                    PlayerPrefs.DeleteKey("TrackRotation" + this.gameObject.name);
                    PlayerPrefs.DeleteKey("TrackBlockType" + this.gameObject.name);
                    run = false;
                }

            }
            else
            {
                // With no saved data, nothing is drawn.
                print("mapdata is null!");

                run = false;
            }


        }

        // Drawing needs run set and all three arrays matching GameManager.Track in length. An
        // entry that fails to parse leaves the old GameManager value in place, so a partly bad
        // list mixes new and old cells.
        if (run && GameManager.Track.Length == trackBlocks.Length && GameManager.Track.Length == trackBlockRotation.Length && GameManager.Track.Length == trackBlocksType.Length)
        {

            int parsed = 0;

            for(int i = 0; i < GameManager.Track.Length; i++)
            {
                if(int.TryParse(trackBlocks[i], out parsed))
                {
                    GameManager.Track[i] = parsed;
                }
            }

            for (int i = 0; i < GameManager.Track_rotates.Length; i++)
            {
                if (int.TryParse(trackBlockRotation[i], out parsed))
                {
                    GameManager.Track_rotates[i] = parsed;
                }
            }

            // Bounded by trackBlocksType, whose length equals GameManager.Track's by the check
            // above, so Track_Block_Type must be at least that long.
            for (int i = 0; i < trackBlocksType.Length; i++)
            {

                if (int.TryParse(trackBlocksType[i], out parsed))
                {
                    GameManager.Track_Block_Type[i] = parsed;
                }
            }
            
            if (run && GameManager.Track.Length == trackBlocks.Length && GameManager.Track.Length == trackBlockRotation.Length && GameManager.Track.Length == trackBlocksType.Length)
            {
                // The crop must be computed and then squared before SetMapBlocks reads it.
                CalculateGenerateTrackWidth();

                CheckTrackPreviewSize();

                SetMapBlocks();
                
            }
            else
            {

                // Without drawable data, the children are cleared while the Image keeps whatever
                // sprite it had.
                List<GameObject> deleteObject = new List<GameObject>();

                foreach (Transform t in this.gameObject.transform)
                {
                    deleteObject.Add(t.gameObject);
                }

                foreach (GameObject go in deleteObject)
                {
                    GameObject.Destroy(go);
                }

            }
        }
    }

    /// <summary>
    /// Makes the crop square by growing the shorter side to match the longer, so 3 rows by 5
    /// columns becomes 5 by 5. The offsets do not move, so the added rows or columns extend past
    /// the box's last row or column.
    /// </summary>
    void CheckTrackPreviewSize()
    {
        
        if(collLength > rowLength)
        {
            rowLength = collLength;
        }
        else
        {
            collLength = rowLength;
        }
    }

    /// <summary>
    /// Finds the bounding box of cells that are neither a background block nor type 2, using
    /// TRACK_WIDTH_CELLS_MAX as the row stride. With a stride of 14, occupied cells 30 and 45 sit
    /// at rows 2 and 3 and columns 2 and 3, giving lengths of 2 and offsets of 2. With no such
    /// cell, the first values stay at the maximum and the last at 0, so the lengths come out below
    /// 1.
    /// </summary>
    void CalculateGenerateTrackWidth()
    {

        int firstRow = Enums.TRACK_WIDTH_CELLS_MAX;
        int firstColumn = Enums.TRACK_WIDTH_CELLS_MAX;
        int lastRow = 0;
        int lastColumn = 0;
        
        for (int i = 0; i < trackBlocks.Length; i++)
        {
            // Every entry of both arrays must parse as an integer, since int.Parse is used here.
            if (int.Parse(trackBlocks[i]) != Enums.DEFAULT_BACKGROUND_BLOCK0
                && int.Parse(trackBlocks[i]) != Enums.DEFAULT_BACKGROUND_BLOCK1
                && int.Parse(trackBlocksType[i]) != 2)
            {
                if ((i / Enums.TRACK_WIDTH_CELLS_MAX) < firstRow)
                {
                    firstRow = i / Enums.TRACK_WIDTH_CELLS_MAX;
                }
                if ((i % Enums.TRACK_WIDTH_CELLS_MAX) < firstColumn)
                {
                    firstColumn = i % Enums.TRACK_WIDTH_CELLS_MAX;
                }
                if ((i / Enums.TRACK_WIDTH_CELLS_MAX) > lastRow)
                {
                    lastRow = i / Enums.TRACK_WIDTH_CELLS_MAX;
                }
                if ((i % Enums.TRACK_WIDTH_CELLS_MAX) > lastColumn)
                {
                    lastColumn = i % Enums.TRACK_WIDTH_CELLS_MAX;
                }

            }
        }

        rowLength = lastRow - firstRow + 1;
        collLength = lastColumn - firstColumn + 1;
        offSetColl = firstColumn;
        offSetRow = firstRow;

    }

    /// <summary>
    /// Use this for splayer map tiers!
    /// </summary>

    public void SetMapTierPlates(RewardTier? tier)
    {
        // Each call clones TierPlate as a new child at the template's local position and unit
        // scale. It shows the clone with the First to Fourth sprite, or hides it for any other
        // tier or for null. Earlier clones stay, and TierPlateImage points to the newest one.
        Vector3 originalPosition = TierPlate.transform.localPosition;

        GameObject placerSlot = Instantiate(TierPlate);
        placerSlot.transform.SetParent(this.transform);
        placerSlot.transform.localPosition = originalPosition;
        placerSlot.transform.localScale = new Vector3(1, 1, 1);

        TierPlateImage = placerSlot.GetComponent<Image>();

        if (tier != null)
        {
            switch (tier)
            {
                case RewardTier.First:
                    placerSlot.SetActive(true);
                    TierPlateImage.sprite = TierPlates[0];
                    break;
                case RewardTier.Second:
                    placerSlot.SetActive(true);
                    TierPlateImage.sprite = TierPlates[1];
                    break;
                case RewardTier.Third:
                    placerSlot.SetActive(true);
                    TierPlateImage.sprite = TierPlates[2];
                    break;
                case RewardTier.Fourth:
                    placerSlot.SetActive(true);
                    TierPlateImage.sprite = TierPlates[3];
                    break;
                default:
                    placerSlot.SetActive(false);
                    break;
            }
        }
        else
        {
            placerSlot.SetActive(false);
        }

    }
}
