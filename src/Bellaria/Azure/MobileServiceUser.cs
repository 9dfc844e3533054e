namespace Bellaria.Azure
{
    /// <summary>
    /// The user the sign-in gave.
    /// </summary>
    public class MobileServiceUser
    {
        public string UserId { get; set; }
    }
}
