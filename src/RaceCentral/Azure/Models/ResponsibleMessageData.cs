namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Object holding data for a message that needs a receiver for the data to be relevant
    /// </summary>
    public class ResponsibleMessageData : MessageData
    {
        public ResponsibleMessageData()
        {
            
        }

        /// <summary>
        /// Player the message is meant for.
        /// </summary>
        public Player Receiver { get; set; }
    }
}
