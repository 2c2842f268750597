namespace merged
{
    /// <summary>
    /// Stand-in: the menu group set up at start when its switch is given (DeviceToken); it keeps
    /// the group it was made with.
    /// </summary>
    public class MenuItemLayout
    {
        public readonly ConfigService menuGroup;

        public MenuItemLayout(ConfigService menuGroup)
        {
            this.menuGroup = menuGroup;
        }
    }
}
