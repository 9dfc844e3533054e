using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// Row of the level-up dialog: the reward's picture and amount.
    /// </summary>
    public class LevelRewardItem : ListItem
    {
        public Image PreviewSprite;
        public Text ValueField;
    }
}
