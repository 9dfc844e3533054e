/*
 * Full map definition that extends CompactMapData with four character strings for blocks,
 * rotations, types and decorations, plus a target time.
 */
namespace RaceCentral.Azure.Models
{
    public class MapData : CompactMapData
    {
        public MapData()
        {
        }

        public string BlockCharacters { get; set; }

        public string RotationCharacters { get; set; }

        public string TypeCharacters { get; set; }

        public string DecorationCharacters { get; set; }

        public float TargetTime { get; set; }
    }
}
