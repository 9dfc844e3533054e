namespace Host
{
    /// <summary>
    /// The track editor (build index 2).
    /// </summary>
    public static class TrackEditorScene
    {
        public static void Build()
        {
        }
    }
}
