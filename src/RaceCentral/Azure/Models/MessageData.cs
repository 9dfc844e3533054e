/*
 * Base message with id, sender, title, content and a free-form Data string; ChallengeData and
 * CupResultData build on it.
 */
namespace RaceCentral.Azure.Models
{
    public class MessageData
    {
        public MessageData()
        {

        }

        public string Id { get; set; }

        public Player Sender { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string Data { get; set; }
    }
}
