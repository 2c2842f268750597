namespace merged
{
    /// <summary>
    /// Generic delegates; those named with T1, T2 or T3 last in a return position return that type.
    /// </summary>
    public delegate void PcitureEditor<A,T1,T2>(A arg1, T1 arg2, T2 arg3);
    public delegate T3 BuilderInfo<A,T1,T2,T3>(A arg1, T1 arg2, T2 arg3);
    public delegate T2 DomainConverter<A,T1,T2>(A arg1, T1 arg2);
    public delegate T1 EditorManager<A,T1>(A arg);
    public delegate void PaneResolver<A>(A arg1);
    public delegate void DriveContext<A,T1>(A arg1, T1 arg2);
    public delegate void QueueEventArgs<A,T1>(A arg1, T1 arg2);
    public delegate void MenuItemContext(object sender, BitmapStack args);
    /// <summary>
    /// Sign-in callback; returnCallback receives the boolean result.
    /// </summary>
    public delegate void SolutionProvider(string email, string pass, System.Action<bool> returnCallback);
    public delegate A ProjectOptions<A>();
}
