/*
 * List row holding coin, LP and XP values, plus their text fields and a tier level text.
 */
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class RewardItem : ListItem
    {
        public Text CoinsText;
        public Text LPText;
        public Text XPText;
        public Text TierLvlText;

        public int Coins { get; set; }
        public int LP { get; set; }
        public int XP { get; set; }
    }
}
