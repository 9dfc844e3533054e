/*
 * Vehicle setup stored with a highscore: id, code, skin, and upgrade counts for grip, top speed
 * and turn speed.
 */
namespace RaceCentral.Azure.Models
{
    public class VehicleData
    {
        public VehicleData()
        {
        }

        public string VehicleId { get; set; }

        public string Code { get; set; }

        public string Skin { get; set; }

        public int GripUpgrades { get; set; }

        public int TopSpeedUpgrades { get; set; }

        public int TurnSpeedUpgrades { get; set; }
    }
}
