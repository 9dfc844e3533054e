namespace Host
{
    /// <summary>
    /// The test drive of an edited track (build index 3).
    /// </summary>
    public static class TrackTestScene
    {
        public static void Build()
        {
        }
    }
}
