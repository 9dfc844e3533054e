/*
 * List row that holds a clan's name and players strings for display.
 */
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class ClanItem : ListItem
    {
        public string Name { get; set; }
        public string Players { get; set; }

        public Text NameText;
        public Text PlayersText;
    }
}
