using UnityEngine;
using System.Collections.Generic;
using RaceCentral;

/// <summary>
/// Helpers for the 14-wide track grid and for following a built track from its start block.
/// Exit slots of TrackPieceExits are Right, Down, Left, Up; rotation r turns a piece r quarter
/// turns counter-clockwise.
/// </summary>
public static class AiUtil
{
    const int GRID_WIDTH = 14;
    const int START_BLOCK = 2;
    const int CURVE_BLOCK = 3;

    // Grid steps for the exit slots Right, Down, Left, Up (rows grow downward).
    static int[] stepX = { 1, 0, -1, 0 };
    static int[] stepY = { 0, 1, 0, -1 };

    public static void DrawSphere(Transform t)
    {
        Gizmos.DrawSphere(t.position, 1f);
    }

    public static int Get1DCoordinate(int coll, int row, int width)
    {
        return row * width + coll;
    }

    public static Vector2 Get2DCoordinates(int index)
    {
        return new Vector2(index % GRID_WIDTH, index / GRID_WIDTH);
    }

    /// <summary>
    /// Returns the grid as [column, row]. maxWidth and maxHeight become the column and row count
    /// that the track blocks (not 0 or 18) reach.
    /// </summary>
    public static int[,] Reshape1DTo2D(int[] arr, int w, int h, ref int maxWidth, ref int maxHeight)
    {
        int[,] map = new int[w, h];
        for (int i = 0; i < arr.Length && i < w * h; i++)
        {
            map[i % w, i / w] = arr[i];
            if (arr[i] != Enums.DEFAULT_BACKGROUND_BLOCK0 && arr[i] != Enums.DEFAULT_BACKGROUND_BLOCK1)
            {
                maxWidth = Mathf.Max(maxWidth, i % w + 1);
                maxHeight = Mathf.Max(maxHeight, i / w + 1);
            }
        }
        return map;
    }

    /// <summary>
    /// Registers one grid cell of a track block. Empty blocks (0 and 18) are not track; the cells
    /// of a 2x2 block share one TrackPiece.
    /// </summary>
    public static void AddPiece(Dictionary<int, TrackPiece> cells, GameObject piece, int x, int y, int blockNum, int rotation, int blockType, int[] blockSize)
    {
        if (blockNum == Enums.DEFAULT_BACKGROUND_BLOCK0 || blockNum == Enums.DEFAULT_BACKGROUND_BLOCK1)
        {
            return;
        }
        TrackPiece trackPiece = null;
        foreach (TrackPiece p in cells.Values)
        {
            if (p.TrackPieceGO == piece)
            {
                trackPiece = p;
            }
        }
        if (trackPiece == null)
        {
            trackPiece = new TrackPiece();
            trackPiece.TrackPieceGO = piece;
            trackPiece.LocationX = x;
            trackPiece.LocationY = y;
            trackPiece.PieceType = blockNum;
            trackPiece.PieceStyle = blockType;
            trackPiece.Rotation = rotation;
            trackPiece.PieceSize = blockSize;
            trackPiece.Exits = new TrackPieceExits();
            trackPiece.Exits.TrackType = blockNum;
            trackPiece.Exits.TrackRotation = rotation;
            // A curve joins Right and Up, every other 1x1 block Right and Left.
            trackPiece.Exits.Exits = new bool[] { true, false, blockNum != CURVE_BLOCK, blockNum == CURVE_BLOCK };
            trackPiece.Exits.RotatePieceTo(rotation);
        }
        cells[Get1DCoordinate(x, y, GRID_WIDTH)] = trackPiece;
    }

    /// <summary>
    /// Follows the track from the start block in its driving direction and returns the pieces in
    /// driving order, start first, or null when the track does not lead back to the start. Where a
    /// piece's exits do not show the way, the walk tries straight on, then left, then right.
    /// </summary>
    public static List<TrackPiece> SortTrack(Dictionary<int, TrackPiece> cells)
    {
        TrackPiece start = null;
        foreach (TrackPiece p in cells.Values)
        {
            if (p.PieceType == START_BLOCK)
            {
                start = p;
            }
        }
        if (start == null)
        {
            return null;
        }
        List<TrackPiece> sorted = new List<TrackPiece>();
        sorted.Add(start);
        TrackPiece current = start;
        int heading = (4 - start.Rotation % 4) % 4;
        while (true)
        {
            int[] tries = { ExitSlot(current, heading), heading, (heading + 3) % 4, (heading + 1) % 4 };
            TrackPiece next = null;
            for (int t = 0; t < tries.Length && next == null; t++)
            {
                if (tries[t] < 0)
                {
                    continue;
                }
                foreach (KeyValuePair<int, TrackPiece> cell in cells)
                {
                    TrackPiece neighbour;
                    int x = cell.Key % GRID_WIDTH + stepX[tries[t]];
                    if (cell.Value != current || x < 0 || x >= GRID_WIDTH || !cells.TryGetValue(cell.Key + stepX[tries[t]] + stepY[tries[t]] * GRID_WIDTH, out neighbour))
                    {
                        continue;
                    }
                    if (neighbour == start && sorted.Count > 2)
                    {
                        return sorted;
                    }
                    if (neighbour != current && !sorted.Contains(neighbour))
                    {
                        next = neighbour;
                        heading = tries[t];
                    }
                }
            }
            if (next == null)
            {
                return null;
            }
            sorted.Add(next);
            current = next;
        }
    }

    /// <summary>
    /// The exit slot of a 1x1 piece entered while driving towards heading, or -1 when its exits
    /// do not fit that entry.
    /// </summary>
    static int ExitSlot(TrackPiece piece, int heading)
    {
        int entry = (heading + 2) % 4;
        if (piece.PieceSize[0] != 1 || !piece.Exits.Exits[entry])
        {
            return -1;
        }
        for (int i = 0; i < 4; i++)
        {
            if (i != entry && piece.Exits.Exits[i])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The centre of a piece in cells of the spawned grid, which starts offset cells in.
    /// </summary>
    public static Vector2 PieceCentre(Dictionary<int, TrackPiece> cells, TrackPiece piece, Vector2 offset)
    {
        Vector2 sum = Vector2.zero;
        int count = 0;
        foreach (KeyValuePair<int, TrackPiece> cell in cells)
        {
            if (cell.Value == piece)
            {
                sum += Get2DCoordinates(cell.Key);
                count++;
            }
        }
        return sum / count - offset;
    }
}
