using RaceCentral;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The track blocks as Resources "editor/Prefabs/{Asphalt,Gravel,Decoration}/N" (the editor's
    /// drag copies) and as TrackManager's block arrays, indexed by block number. A block is a UI
    /// cell (RectTransform, CanvasGroup, Image) tagged with its surface. Track blocks hold trigger
    /// children "CheckPoint" (tag checkPoint) and "AICheckPoint" (tag aiCheckPoint); the start
    /// block (2) holds "Finishline" and "AIFinishLine" instead. Empty blocks (0, 18) and
    /// decorations hold none. Collider sizes are in block units: a block is TRACK_CELL_SIZE wide
    /// and sits in the track at TRACK_SCALE. Block 19 covers 2x2 cells right and down of its own.
    /// </summary>
    public static class Blocks
    {
        public const int TRACK_BLOCKS = 22, DECORATIONS = 14;

        public static GameObject[] Asphalt, Gravel, Decoration;

        public static void Register()
        {
            Asphalt = Category("Asphalt", Enums.RoadTags[Enums.ASPHALT], TRACK_BLOCKS);
            Gravel = Category("Gravel", Enums.RoadTags[Enums.GRAVEL], TRACK_BLOCKS);
            Decoration = Category("Decoration", Enums.RoadTags[Enums.GRASS], DECORATIONS);
        }

        static GameObject[] Category(string folder, string surface, int count)
        {
            GameObject[] blocks = new GameObject[count];
            for (int n = 0; n < count; n++)
            {
                GameObject block = EngineHost.CreatePrefab(n.ToString());
                block.AddComponent<RectTransform>();
                block.AddComponent<CanvasGroup>();
                block.AddComponent<Image>();
                block.tag = surface;
                bool track = folder != "Decoration" && n != Enums.DEFAULT_BACKGROUND_BLOCK0 && n != Enums.DEFAULT_BACKGROUND_BLOCK1;
                bool big = n == Enums.Blocks2x2[0];
                if (track && Constants.STARTLINEBLOCKS[0] == n)
                {
                    Trigger(block, "Finishline", Enums.FINISHLINE, false);
                    Trigger(block, "AIFinishLine", Enums.AIFINISHLINE, false);
                }
                else if (track)
                {
                    Trigger(block, "CheckPoint", Enums.CHECKPOINT, big);
                    Trigger(block, "AICheckPoint", Enums.AICHECKPOINT, big);
                }
                EngineHost.RegisterResource("editor/Prefabs/" + folder + "/" + n, block);
                blocks[n] = block;
            }
            return blocks;
        }

        static void Trigger(GameObject block, string name, string tag, bool big)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(block.transform, false);
            child.tag = tag;
            BoxCollider2D box = child.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            float cell = Enums.TRACK_CELL_SIZE;
            box.size = new Vector2(cell, cell) * (big ? 2 : 1);
            if (big)
                child.transform.localPosition = new Vector3(cell / 2, -cell / 2, 0);
        }
    }
}
