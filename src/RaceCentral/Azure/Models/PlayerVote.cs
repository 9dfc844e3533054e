/*
 * A player's boolean vote recorded against a map id.
 */
namespace RaceCentral.Azure.Models
{
    public class PlayerVote
    {
        public PlayerVote()
        {

        }

        public bool GivenVote { get; set; }
        public string MapId { get; set; }
    }
}
