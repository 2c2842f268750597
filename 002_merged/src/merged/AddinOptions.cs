namespace merged
{
    /// <summary>
    /// The restrictions PIN recovery sheet (AddinLayout.recoverRestrictionsPinView), as the
    /// program's sheet (ViewManager) offers it: DeleteBuilder fills its content, RebuildPath shows
    /// it and ToggleActivator closes it; its two events report its buttons.
    /// </summary>
    public interface AddinOptions
    {
        event FunctionAttribute userDataHandle;

        event FunctionAttribute childOutput;

        void RebuildPath();

        void ToggleActivator();

        void DeleteBuilder(MenuItemTable state, string title, string subTitle, string topMessage, string bottomMessage, string pin, string startTitle, System.Action linkClicked);
    }
}
