/*
 * Player profile shown to others: the compact identity plus clan data and career counts. These
 * cover cups finished, first to third places, time attacks in total, and time attacks by gold,
 * silver, bronze and consolation tier.
 */
namespace RaceCentral.Azure.Models
{
    public class PlayerPublic : PlayerCompact
    {
        public PlayerPublic() { }

        public ClanData ClanData { get; set; }

        public int CupsFinishedTotal { get; set; }

        public int Cup1stPlaces { get; set; }

        public int Cup2ndPlaces { get; set; }

        public int Cup3rdPlaces { get; set; }

        public int TimeAttacksTotal { get; set; }

        public int TimeAttackGoldTiers { get; set; }

        public int TimeAttackSilverTiers { get; set; }

        public int TimeAttackBronzeTiers { get; set; }

        public int TimeAttackConsolationTiers { get; set; }
    }
}
