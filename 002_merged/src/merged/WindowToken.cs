namespace merged
{
    /// <summary>
    /// Each member returns an EditorOptions instance, so calls can be chained.
    /// </summary>
    internal interface WindowToken
    {
        EditorOptions ResolveTextFile(bool value);
        EditorOptions SplitCommand(string keyword, string idfa, bool isFirst, int currentTime, byte[] userInfo);
        EditorOptions EditProject(bool flag, int value);
        EditorOptions CheckRegistry(bool flag, int value);
        EditorOptions UncheckPlugin(int cost);
        EditorOptions AttachBitmap(int value);
        EditorOptions PrintDatabase { get; }
        EditorOptions UncheckSelection { get; }
        EditorOptions CheckMenu { get; }
    }
}
