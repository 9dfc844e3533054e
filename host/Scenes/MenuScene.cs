namespace Host
{
    /// <summary>
    /// The main menu (build index 1).
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
        }
    }
}
