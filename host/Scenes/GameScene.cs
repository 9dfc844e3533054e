namespace Host
{
    /// <summary>
    /// The race (build index 4).
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
        }
    }
}
