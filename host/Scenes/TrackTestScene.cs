namespace Host
{
    /// <summary>
    /// The test drive of an edited track (build index 3): the race scene without AI cars.
    /// </summary>
    public static class TrackTestScene
    {
        public static void Build()
        {
            GameScene.BuildRace(false);
        }
    }
}
