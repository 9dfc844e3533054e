/*
 * Map preview inside a cup, adding whether the player completed that map.
 */
namespace RaceCentral.Azure.Models
{
    public class CupMapPreview : MapPreview
    {
        public CupMapPreview() { }

        public bool Completed { get; set; }
    }
}
