/*
 * Three mail preview kinds: CupResult 0, Message 1 and Challenge 2.
 */
namespace RaceCentral.Azure.Models
{
    public enum MailPreviewType
    {
        CupResult, Message, Challenge
    }
}
