/*
 * Builds a race track's pieces from the GameManager cell arrays and follows lap progress through
 * checkpoints for the player and AI cars. generateTrack instantiates one piece per cell inside the
 * track's bounding box plus a two-cell margin. It registers those pieces with AiManager and
 * trackChecker and places the cars. setCheckpointsSorted fills the checkpoint arrays and their
 * grid positions from a sorted piece list whose first entry is the finish line. During a race,
 * getCheckpoint and getAiCheckPoint advance each racer's CurrentCheckpoint in the shared
 * GameManager.RaceHighScore entries and point its controller at the next target.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using RaceCentral;

public class TrackManager : MonoBehaviour {
    private static TrackManager _instance;

    /// <summary>
    /// Lazily resolved with FindObjectOfType on first access and cached.
    /// </summary>
    public static TrackManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<TrackManager>();
            return _instance;
        }
    }

    /// <summary>
    /// Player checkpoints in driving order. setCheckpointsSorted rebuilds this array together with
    /// AiCheckPoints, CheckpointPositions and AiCheckpointPositions, all at the same length.
    /// </summary>
    public GameObject[] CheckPoints;
    public GameObject[] AiCheckPoints;
    /// <summary>
    /// Centre of each checkpoint's grid cell with y negated; getCheckpointPosition indexes this
    /// array directly.
    /// </summary>
    public Vector2[] CheckpointPositions;
    public Vector2[] AiCheckpointPositions;
    GameObject finishLine;
    /// <summary>
    /// Centre of the first sorted piece, used as the last target once a racer is done.
    /// </summary>
    Vector2 finishlinePosition;
    public GameObject[] trackBlocks;
    public GameObject[] gravelTrackBlocks;
    public GameObject[] decorationBlocks;
    public GameObject[] blockSpecials;

    /// <summary>
    /// Track bounding box found by CalculateGenerateTrackWidth. Start values begin at
    /// TRACK_WIDTH_CELLS_MAX and end values at 0, so the first counted cell lowers the starts and
    /// raises the ends.
    /// </summary>
    int trackstartY = Enums.TRACK_WIDTH_CELLS_MAX, trackendY;
    int trackstartX = Enums.TRACK_WIDTH_CELLS_MAX, trackendX;
    /// <summary>
    /// Number of player checkpoints currently inactive, recounted from scratch by
    /// isAllCheckpointsDriven.
    /// </summary>
    int checkPointsDriven;

    void Start ()
    {
        setUp();
	}

    void setUp()
    {
        // Finds the finish line by name and hides it until every checkpoint is driven; if no such
        // object exists, finishLine stays null.
        if (GameObject.Find("Finishline"))
        {
            finishLine = GameObject.Find("Finishline");
            finishLine.SetActive(false);
        }
    }

    /// <summary>
    /// Re-arms a lap: every checkpoint becomes active again and the finish line is hidden, so the
    /// inactive count restarts from zero.
    /// </summary>
    public void setUpLap()
    {
        for (int i = 0; i < CheckPoints.Length; i++)
        {
            CheckPoints[i].SetActive(true);
        }
        if (finishLine != null)
        {
            finishLine.SetActive(false);
        }
        checkPointsDriven = 0;
    }

    /// <summary>
    /// Updates only the RaceHighScore entry whose Name equals GameManager.Nickname. A checkpoint
    /// counts only if it is the one at that entry's CurrentCheckpoint, so one reached out of order
    /// changes nothing; a counted one is hidden and CurrentCheckpoint moves to its index + 1.
    /// </summary>
    public void getCheckpoint(GameObject CP)
    {
        for (int i = 0; i < GameManager.RaceHighScore.Count; i++)
        {
            if (GameManager.RaceHighScore[i].Name == GameManager.Nickname)
            {
                if (CheckPoints[GameManager.RaceHighScore[i].CurrentCheckpoint] == CP)
                {
                    GameManager.RaceHighScore[i].totalCheckPointsDriven++;
                    CP.SetActive(false);
                    isAllCheckpointsDriven();
                    // Linear search for CP's index. With 5 checkpoints, reaching index 4 sets
                    // CurrentCheckpoint to 5, which equals the length and selects the
                    // wrap-or-finish branch below.
                    for (int j = 0; j < CheckPoints.Length; j++)
                    {
                        if (CheckPoints[j] == CP)
                        {
                            GameManager.RaceHighScore[i].CurrentCheckpoint = j + 1;
                        }
                    }
                }
                // Runs for the player's entry on every call, even when CP wasn't the expected
                // checkpoint, so the controller is re-aimed at the current target each time.
                if (GameManager.RaceHighScore[i].CurrentCheckpoint != CheckPoints.Length)
                {
                    PlayerControl.instance.setTargetCheckpoint(getCheckpointPosition(GameManager.RaceHighScore[i].CurrentCheckpoint));
                }
                else
                {
                    // On the first lap the index wraps to 0 for another round; otherwise the
                    // finish line becomes the target.
                    if (GameManager.isFirstLap)
                    {
                        GameManager.RaceHighScore[i].CurrentCheckpoint = 0;
                        PlayerControl.instance.setTargetCheckpoint(getCheckpointPosition(GameManager.RaceHighScore[i].CurrentCheckpoint));
                    }
                    else
                    {
                        PlayerControl.instance.setTargetCheckpoint(finishlinePosition);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides every checkpoint and the finish line; setUpLap makes the checkpoints active again.
    /// </summary>
    public void DisapleAllCheckpointsAndStartline()
    {
        for (int i = 0; i < CheckPoints.Length; i++)
        {
            CheckPoints[i].SetActive(false);
        }
        finishLine.SetActive(false);
    }

    /// <summary>
    /// checkpointIndex stays 0 if paramCheckpoint isn't in AiCheckPoints. An AI's entry advances
    /// only when checkpointIndex is at least its CurrentCheckpoint, so checkpoints behind the car
    /// are ignored. Because CurrentCheckpoint already points one past the last one reached,
    /// touching that same checkpoint again doesn't count twice.
    /// </summary>
    public void getAiCheckPoint(string aiName, GameObject paramCheckpoint)
    {
        GameObject newAiPoint = paramCheckpoint;

        int checkpointIndex = 0;
        for (int current = 0; current < AiCheckPoints.Length; current++)
        {
            if (AiCheckPoints[current] == paramCheckpoint)
            {
                checkpointIndex = current;
            }
        }

        for (int i = 0; i < GameManager.RaceHighScore.Count; i++)
        {
            if (GameManager.RaceHighScore[i].Name.Equals(aiName) && checkpointIndex >= GameManager.RaceHighScore[i].CurrentCheckpoint)
            {
                GameManager.RaceHighScore[i].checkPointsDriven++;
                GameManager.RaceHighScore[i].totalCheckPointsDriven++;
                // Walks CheckPoints.Length indices but compares AiCheckPoints, so it depends on
                // both arrays having the same length, as setCheckpointsSorted builds them.
                for (int j = 0; j < CheckPoints.Length; j++)
                {
                    if (AiCheckPoints[j] == paramCheckpoint)
                    {
                        GameManager.RaceHighScore[i].CurrentCheckpoint = j + 1;
                        // The next AI point wraps from the last entry back to AiCheckPoints[0].
                        if (j + 1 != AiCheckPoints.Length)
                        {
                            newAiPoint = AiCheckPoints[j + 1];
                        }
                        else {
                            newAiPoint = AiCheckPoints[0];
                        }
                    }
                }
                if (GameManager.RaceHighScore[i].CurrentCheckpoint != CheckPoints.Length)
                {
                    // The controller object is named after the AI's suffix: for aiName "AiCar2",
                    // Substring(5) gives "2", so the lookup is "AiControl2".
                    GameObject.Find("AiControl" + aiName.Substring("AiCar".Length)).GetComponent<AiController>().setTargetCheckpoint(getCheckpointPosition(GameManager.RaceHighScore[i].CurrentCheckpoint));
                }
                else
                {
                    // After the last checkpoint the AI wraps back to 0 while its
                    // totalCheckPointsDriven is under 3; otherwise it heads for the finish line.
                    if (GameManager.RaceHighScore[i].totalCheckPointsDriven < 3)
                    {
                        GameManager.RaceHighScore[i].CurrentCheckpoint = 0;
                        GameObject.Find("AiControl" + aiName.Substring("AiCar".Length)).GetComponent<AiController>().setTargetCheckpoint(getCheckpointPosition(GameManager.RaceHighScore[i].CurrentCheckpoint));
                    }
                    else
                    {
                        GameObject.Find("AiControl" + aiName.Substring("AiCar".Length)).GetComponent<AiController>().setTargetCheckpoint(finishlinePosition);
                    }
                }
                // Passes the parent of the next AI point, meaning the track piece holding it, to
                // the AiControl on the object named aiName.
                GameObject.Find(aiName).GetComponent<AiControl>().setCurrentAiPoint(newAiPoint.transform.parent.gameObject);
                // Once checkPointsDriven reaches the checkpoint count, getTime is set on the entry
                // and the search stops.
                if (GameManager.RaceHighScore[i].checkPointsDriven == CheckPoints.Length)
                {
                    GameManager.RaceHighScore[i].getTime = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Counts inactive checkpoints from scratch on each call and shows the finish line once all of
    /// them are inactive.
    /// </summary>
    void isAllCheckpointsDriven()
    {
        checkPointsDriven = 0;
        for (int i = 0; i < CheckPoints.Length; i++)
        {
            if (!CheckPoints[i].activeSelf)
            {
                checkPointsDriven++;
            }
        }
        if (checkPointsDriven == CheckPoints.Length)
        {
            finishLine.SetActive(true);
        }
    }

    /// <summary>
    /// Expects Track_rotates, Track_Block_Type and Track_Block_Special to be at least as long as
    /// GameManager.Track. It also needs an AiManager in the scene, a trackChecker and
    /// GridLayoutGroup on this object, and objects named Track, Car and GameManager. Cells are
    /// scanned in index order, 14 per row, and each cell in range produces one piece.
    /// </summary>
    public void generateTrack()
    {
        Quaternion trackRotation = new Quaternion(0, 0, 0, 0);
        int currentTrackPosition = 0;
        int gridWidth = 0;
        List<int> _twoByTwoExceptions =new List<int>();
        string firstTrackPeace = "Right";
        CalculateGenerateTrackWidth();
        // Called after the bounding box is computed, because the grid width is derived from it.
        // gridWidth + 1 is the grid's column count and is also what the car placement below
        // receives.
        gridWidth = SetTrackGrid();

        // Copies let the 2x2 handling below clear cells without touching GameManager's arrays,
        // which later steps still read for the original ids and rotations.
        int[] trackTemp = new int[GameManager.Track.Length];
        int[] rotatesTemp = new int[GameManager.Track_rotates.Length];
        int[] blockTypesTemp = new int[GameManager.Track_Block_Type.Length];
        int[] blockSpecialTemp = new int[GameManager.Track_Block_Special.Length];

        // store current data in temp arrays
        for (int i = 0; i < trackTemp.Length; ++i)
        {
            trackTemp[i] = GameManager.Track[i];
            rotatesTemp[i] = GameManager.Track_rotates[i];
            blockTypesTemp[i] = GameManager.Track_Block_Type[i];
            blockSpecialTemp[i] = GameManager.Track_Block_Special[i];
        }
        //-------------------------------------------

        AiManager aiManager = FindObjectOfType<AiManager>();
        trackChecker trackValidityChecker = GetComponent<trackChecker >();
        int maxWidth = 0;
        int maxHeight = 0;
        var map2dArray = AiUtil.Reshape1DTo2D(trackTemp, 14, 14, ref maxWidth, ref maxHeight);

        for (int i = 0; i < 14; i++)
        {
            string rowText = string.Empty;
            for (int j = 0; j < 14; j++)
            {
                rowText += map2dArray[j, i].ToString();
                rowText += " ";
            }
          
        }

        int count = 0;
        // Only cells within two rows and columns of the bounding box are instantiated. Example:
        // startX 3 and endX 8 give columns 1 to 10, ten columns, which matches the 8 - 3 + 4 + 1 =
        // 10 columns SetTrackGrid gives the layout, so each scanned row fills one grid row.
        for(int i = 0; i < trackTemp.Length; i++)
        {
            //if track exist is in 2 block boundries
            if (i/14 >= trackstartY-2 && i%14 >= trackstartX-2 && i/14 <= trackendY+2 && i%14 <= trackendX+2)
            {
                trackRotation = RotationToQuaternion(rotatesTemp[i]);
                // A non-decoration cell with id 2 fixes the cars' spawn: its index among
                // instantiated pieces and its facing. If several exist the last one wins; with
                // none, the spawn stays at position 0 facing Right.
                if (trackTemp[i] == 2 && blockTypesTemp[i] != 2)
                {
                    currentTrackPosition = count;
                    // Direction names follow RotationToQuaternion's counterclockwise quarter turns
                    // about z: code 1 turns Right by 90 degrees, giving Up.
                    if(rotatesTemp[i] == 0)
                    {
                        firstTrackPeace = "Right";
                    }
                    else if (rotatesTemp[i] == 1)
                    {
                        firstTrackPeace = "Up";
                    }
                    else if (rotatesTemp[i] == 2)
                    {
                        firstTrackPeace = "Left";
                    }
                    else if (rotatesTemp[i] == 3)
                    {
                        firstTrackPeace = "Down";
                    }

                }
                

                // Every cell in the region yields exactly one instantiated piece below, track or
                // decoration, so count equals the number of pieces created before this one.
                count++;

                // The 2x2 test reads GameManager.Track, not trackTemp, so it sees a cell's
                // original id even after the cell has been cleared below.
                int[] neededSpace = Enums.BLOCK1X1;
                //check if blocktype exists in 2by2 blocks
                for (int j = 0; j < Enums.Blocks2x2.Length; j++)
                {
                    if (GameManager.Track[i] == Enums.Blocks2x2[j])
                    {
                        neededSpace = Enums.BLOCK2X2;
                    }
                }

                //somehow checking if BLOCK2X2 is already in track
                bool alreadyExist = false;
                // _twoByTwoExceptions holds every index already covered by a handled 2x2 block, so
                // only the first footprint cell reached in scan order triggers the clearing.
                for(int j = 0; j < _twoByTwoExceptions.Count; j++)
                {
                    if(_twoByTwoExceptions[j] == i)
                    {
                        alreadyExist = true;
                    }
                }


                //recalculate tracktmep array, so you can place blocks in 1x1 spot to two times 1x1 spot, so when you place block at track original track map.
                //So when you place block that takes 1x1 spot, it will know that blockpositions told in original map, where track is 2by2 size.
                if (!alreadyExist && neededSpace == Enums.BLOCK2X2)
                {
                    // The footprint is i + k + j * 14, with j as row and k as column, so for 2 by
                    // 2 it covers i, i+1, i+14 and i+15. Rotation picks the one cell kept: 0 keeps
                    // i, 1 keeps i+14, 2 keeps i+15 and 3 keeps i+1. The rest get id, rotation and
                    // type 0 in the temp arrays. Example: a rotation-1 block first met at i = 30
                    // keeps 44 and clears 30, 31 and 45.
                    int rotates = rotatesTemp[i];
                    for (int j = 0; j < Enums.BLOCK2X2[0]; j++)
                    {
                        for(int k = 0; k < Enums.BLOCK2X2[1]; k++)
                        {
                            if (rotates == 0)
                            {
                                if (!(j == 0 && k == 0))
                                {
                                    trackTemp[i + k + j * 14] = 0;
                                    rotatesTemp[i + k + j * 14] = 0;
                                    blockTypesTemp[i + k + j * 14] = 0;
                                }
                            }
                            if (rotates == 1)
                            {
                                if (!(j == 1 && k == 0))
                                {
                                    trackTemp[i + k + j * 14] = 0;
                                    rotatesTemp[i + k + j * 14] = 0;
                                    blockTypesTemp[i + k + j * 14] = 0;
                                }
                            }
                            if (rotates == 2)
                            {
                                if (!(j == 1 && k == 1))
                                {
                                    trackTemp[i + k + j * 14] = 0;
                                    rotatesTemp[i + k + j * 14] = 0;
                                    blockTypesTemp[i + k + j * 14] = 0;
                                }
                            }
                            if (rotates == 3)
                            {
                                if (!(j == 0 && k == 1))
                                {
                                    trackTemp[i + k + j * 14] = 0;
                                    rotatesTemp[i + k + j * 14] = 0;
                                    blockTypesTemp[i + k + j * 14] = 0;
                                }
                            }

                            int exceptionIndex = i + k + j * 14;
                           
                            // Every footprint index is recorded, including i itself, so later
                            // cells of the same block skip this step.
                            _twoByTwoExceptions.Add(exceptionIndex);
               
                        }
                    }                    
                }
                //-------------------------------------------

                if (blockTypesTemp[i] != 2)
                {
                    // Type 2 cells go to the decoration branch below. Type 0 uses a trackBlocks
                    // prefab and any other type a gravelTrackBlocks prefab, both indexed by the
                    // temp id, so a cleared footprint cell becomes trackBlocks[0].
                    GameObject tempTrackPiece;
                    if (blockTypesTemp[i] == 0)
                    {
                        tempTrackPiece = Instantiate(trackBlocks[ trackTemp[i] ], new Vector3(0, 0, 0.6f), trackRotation);
                    }
                    else
                    {
                        tempTrackPiece = Instantiate(gravelTrackBlocks[ trackTemp[i] ], new Vector3(0, 0, 0.6f), trackRotation);
                    }
                    
                    // Pieces are parented under Track in scan order and scaled to 0.6.
                    tempTrackPiece.transform.SetParent(GameObject.Find("Track").transform);
                    tempTrackPiece.GetComponent<RectTransform>().localScale = new Vector3(0.6f, 0.6f, 0.6f);

                    // A nonzero special id adds that blockSpecials prefab as a child, centred on
                    // the piece at unit scale with the piece's rotation.
                    if (blockSpecialTemp[i] != 0)
                    {
                        GameObject bs = Instantiate(blockSpecials[blockSpecialTemp[i]]);
                        bs.transform.localRotation = trackRotation;
                        bs.transform.SetParent(tempTrackPiece.transform);
                        bs.transform.localPosition = new Vector3(0, 0, 0);
                        bs.transform.localScale = new Vector3(1, 1, 1);
                    }

                    // Background cells are never registered with AiManager or trackChecker; other
                    // cells are registered only when TryFindPlace accepts their 2D coordinates.
                    if (trackTemp[i] != Enums.DEFAULT_BACKGROUND_BLOCK0 && trackTemp[i] != Enums.DEFAULT_BACKGROUND_BLOCK1)
                    {
                        var blockPositionIn2d = AiUtil.Get2DCoordinates(i);        
                        if(trackValidityChecker.TryFindPlace((int) blockPositionIn2d.x, (int) blockPositionIn2d.y))
                        {
                            // A Blocks2x2[0] piece is registered once per footprint cell, each
                            // with that cell's original id from GameManager.Track but with the
                            // rotation and type of the cell being processed. The offsets walk over
                            // the footprint from the kept corner: rotation 0 goes right and down,
                            // 1 right and up, 2 left and up, 3 left and down. These mirror the
                            // corners chosen when clearing: the rotation-1 block kept at 44
                            // registers cells 44, 45, 30 and 31.
                            if (trackTemp[i] == Enums.Blocks2x2[0])
                            {
                          
                                if (GameManager.Track_rotates[i] == 0)
                                {
                                    for (int j = 0; j < Enums.BLOCK2X2[0]; j++)
                                    {
                                        for (int k = 0; k < Enums.BLOCK2X2[1]; k++)
                                        {
                                            int trackIndexToPlace = i + k + 14 * j;
                                            aiManager.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x + k, (int) blockPositionIn2d.y + j, GameManager.Track[trackIndexToPlace], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                            trackValidityChecker.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x + k, (int) blockPositionIn2d.y + j, GameManager.Track[trackIndexToPlace], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                        }
                                    }
                                }
                                else if (GameManager.Track_rotates[i] == 1)
                                {
                                    for (int j = 0; j < Enums.BLOCK2X2[0]; j++)
                                    {
                                        for (int k = 0; k < Enums.BLOCK2X2[1]; k++)
                                        {
                                            int trackIndexToPlace = i + k - 14 * j;
           
                                            aiManager.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x + k, (int) blockPositionIn2d.y - j, GameManager.Track[trackIndexToPlace], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                            trackValidityChecker.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x + k, (int) blockPositionIn2d.y - j, GameManager.Track[trackIndexToPlace], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                        }
                                    }
                                }
                                else if (GameManager.Track_rotates[i] == 2)
                                {
                                    for (int j = 0; j < Enums.BLOCK2X2[0]; j++)
                                    {
                                        for (int k = 0; k < Enums.BLOCK2X2[1]; k++)
                                        {
                                            int trackIndexToPlace = i - k - 14 * j;
                                      
                                            aiManager.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x - k, (int) blockPositionIn2d.y - j, GameManager.Track[trackIndexToPlace], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                            trackValidityChecker.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x - k, (int) blockPositionIn2d.y - j, GameManager.Track[trackIndexToPlace], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                        }
                                    }
                                }
                                else if (GameManager.Track_rotates[i] == 3)
                                {
                                    for (int j = 0; j < Enums.BLOCK2X2[0]; j++)
                                    {
                                        for (int k = 0; k < Enums.BLOCK2X2[1]; k++)
                                        {
                                            int trackIndexToPlace = i - k + 14 * j;
    
                                            aiManager.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x - k, (int) blockPositionIn2d.y + j, GameManager.Track[trackIndexToPlace], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                            trackValidityChecker.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x - k, (int) blockPositionIn2d.y + j, GameManager.Track[trackIndexToPlace], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                        }
                                    }
                                }
                            }
                  
                            else if (GameManager.Track[i] != Enums.Blocks2x2[0])
                            {
                                // Any other piece is registered once, at its own cell.
                                aiManager.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x, (int) blockPositionIn2d.y, GameManager.Track[i], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                                trackValidityChecker.AddPiece(tempTrackPiece, (int) blockPositionIn2d.x, (int) blockPositionIn2d.y, GameManager.Track[i], GameManager.Track_rotates[i], blockTypesTemp[i], neededSpace);
                            }
                        }
                    }

                }
                else
                {
                    // Decoration cells index decorationBlocks by the original GameManager.Track id
                    // and get neither a special child nor registration.
                    GameObject tempTrackPiece = Instantiate(decorationBlocks[GameManager.Track[i] ], new Vector3(0, 0, 0.6f), trackRotation);
                    tempTrackPiece.transform.SetParent(GameObject.Find("Track").transform);
                    tempTrackPiece.GetComponent<RectTransform>().localScale = new Vector3(0.6f, 0.6f, 0.6f);
                }
            }
        }
        // Runs after every piece is registered; the AI track sort happens only in GameScene.
        trackValidityChecker.CalculateIsTrackReady();
        if (GameManager.IsActiveScene("GameScene"))
        {
            aiManager.SortTrack();
        }
        int spawnindex = 0;


        // In offline GameScene races, each AI car, found by the names AiCar0, AiCar1 and so on,
        // takes spawn indices 0 to n-1 first. The player's car then gets index n, or 0 when no AI
        // cars were placed.
        if (GameManager.IsActiveScene("GameScene") && !GameManager.isOnline)
        {
            for (int i = 0; i < GameObject.Find("GameManager").GetComponent<AiCars>().getNumOfAIs(); i++)
            {
                GameObject.Find("AiCar" + i.ToString()).GetComponent<CarManager>().setCarsPosition(currentTrackPosition, firstTrackPeace, GameObject.Find("GameManager").GetComponent<AiCars>().getCarControlAi(i).getCarBody(), spawnindex, gridWidth + 1, null);
                spawnindex++;
            }
        }
        // Only the player's car receives the selected car's hat object; AI cars receive null.
        GameObject.Find("Car").GetComponent<CarManager>().setCarsPosition(currentTrackPosition, firstTrackPeace, GameObject.Find("GameManager").GetComponent<CarControl>().getCarBody(), spawnindex, gridWidth + 1, GameManager.selectedCar.HatObj);
    }

    /// <summary>
    /// Row is i / TRACK_WIDTH_CELLS_MAX and column is i % TRACK_WIDTH_CELLS_MAX. Background cells
    /// and decoration cells of block type 2 are skipped, so the box covers placeable track only.
    /// The bounds are only ever widened here, never reset.
    /// </summary>
    void CalculateGenerateTrackWidth()
    {
        for (int i = 0; i < GameManager.Track.Length; i++)
        {
            // Begin -> downwards, width: 14 - length of grid up
            if (GameManager.Track[i] != Enums.DEFAULT_BACKGROUND_BLOCK0 && GameManager.Track[i] != Enums.DEFAULT_BACKGROUND_BLOCK1 && GameManager.Track_Block_Type[i] != 2)
            {
                if (i / Enums.TRACK_WIDTH_CELLS_MAX < trackstartY)
                {
                    trackstartY = i / Enums.TRACK_WIDTH_CELLS_MAX;
                }
                if (i % Enums.TRACK_WIDTH_CELLS_MAX < trackstartX)
                {
                    trackstartX = i % Enums.TRACK_WIDTH_CELLS_MAX;
                }

                if (i / Enums.TRACK_WIDTH_CELLS_MAX > trackendY)
                {
                    trackendY = i / Enums.TRACK_WIDTH_CELLS_MAX;
                }
                if (i % Enums.TRACK_WIDTH_CELLS_MAX > trackendX)
                {
                    trackendX = i % Enums.TRACK_WIDTH_CELLS_MAX;
                }
            }
        }
    }

    /// <summary>
    /// Returns the bounding-box width plus 4 and sets the layout's fixed column count to one more.
    /// Example: startX 3 and endX 8 return 9 and set 10 columns.
    /// </summary>
    int SetTrackGrid()
    {
        int trackgrid = 2;
        trackgrid = ((trackendX - trackstartX) + 4);
        GridLayoutGroup gridLayout = this.gameObject.GetComponent<GridLayoutGroup>();
        gridLayout.constraintCount = trackgrid + 1;
        return trackgrid;
    }

    /// <summary>
    /// One less than the number of player checkpoints.
    /// </summary>
    public int GetNumOfCheckpoints()
    {
        return CheckPoints.Length - 1;
    }

    /// <summary>
    /// paramSortedTrack[0] supplies only the finish line position. Each later piece k supplies its
    /// child CheckPoint and AICheckPoint at index k - 1, so every rebuilt array is one shorter than
    /// the input. blockPositionsInGrid must be index-aligned with paramSortedTrack.
    /// </summary>
    public void setCheckpointsSorted(GameObject[] paramSortedTrack, Vector2[] blockPositionsInGrid)
    {
        GridLayoutGroup gridLayout = this.gameObject.GetComponent<GridLayoutGroup>();
        AiCheckPoints = new GameObject[paramSortedTrack.Length - 1];
        CheckPoints = new GameObject[paramSortedTrack.Length - 1];
        CheckpointPositions = new Vector2[paramSortedTrack.Length - 1];
        AiCheckpointPositions = new Vector2[paramSortedTrack.Length - 1];
        for (int current = 0; current < paramSortedTrack.Length; current++)
        {
            if (current == 0)
            {
                var _position = new Vector2(blockPositionsInGrid[current].x, blockPositionsInGrid[current].y);
                // Cell coordinates map to the cell's centre with y negated: cell (2, 3) with a 100
                // by 100 cellSize gives (250, -350).
                finishlinePosition = new Vector2((_position.x * gridLayout.cellSize.x) + gridLayout.cellSize.x / 2, -((_position.y * gridLayout.cellSize.y) + gridLayout.cellSize.y / 2));
                continue;
            }
            // Each sorted piece must have children named AICheckPoint and CheckPoint.
            AiCheckPoints[current - 1] = paramSortedTrack[current].transform.FindChild("AICheckPoint").gameObject;
            CheckPoints[current - 1] = paramSortedTrack[current].transform.FindChild("CheckPoint").gameObject;

            var position = new Vector2(blockPositionsInGrid[current].x, blockPositionsInGrid[current].y);
            CheckpointPositions[current - 1] = new Vector2((position.x * gridLayout.cellSize.x) + gridLayout.cellSize.x / 2, -((position.y * gridLayout.cellSize.y) + gridLayout.cellSize.y / 2));
        }
        // After the rebuild, the player aims at checkpoint 0 and every other RaceHighScore entry
        // aims at its stored CurrentCheckpoint through its AiControl-suffix controller.
        PlayerControl.instance.setTargetCheckpoint(getCheckpointPosition(0));
        for (int i = 0; i < GameManager.RaceHighScore.Count; i++)
        {
            if (!GameManager.RaceHighScore[i].Name.Equals(GameManager.Nickname))
            {
                GameObject.Find("AiControl" + GameManager.RaceHighScore[i].Name.Substring("AiCar".Length)).GetComponent<AiController>().setTargetCheckpoint(getCheckpointPosition(GameManager.RaceHighScore[i].CurrentCheckpoint));
            }
        }
    }

    Vector2 getCheckpointPosition(int paramCheckpoint)
    {
        return CheckpointPositions[paramCheckpoint];
    }

    /// <summary>
    /// Maps rotation codes to quarter turns about z: 0 is none, 1 is 90 degrees, 2 is 180 and 3 is
    /// 270, with codes above 3 falling back to none. As written, codes 1 and 3 are not unit length;
    /// normalised, they equal the 90 and 270 degree turns.
    /// </summary>
    Quaternion RotationToQuaternion(int paramRotate)
    {
        Quaternion rotation;
        rotation = new Quaternion();
            if (paramRotate == 0)
            {
                rotation = new Quaternion(0, 0, 0, 1);
            }
            else if (paramRotate == 1)
            {
                rotation = new Quaternion(0, 0, 1, 1);
            }
            else if (paramRotate == 2)
            {
                rotation = new Quaternion(0, 0, 1, 0);
            }
            else if (paramRotate == 3)
            {
                rotation = new Quaternion(0, 0, 1, -1);
            }
        else if (paramRotate > 3)
            {
                rotation = new Quaternion(0, 0, 0, 1);
            }
        return rotation;
        }
}
