namespace merged
{
    /// <summary>
    /// A message for the program's alert (written from its callers; DriveSerializer shows it): the title,
    /// the text, details shown in a scrolling field when set, the style that picks the icon, and the
    /// buttons in order. The alert answers the index of the button clicked.
    /// </summary>
    public sealed class DeviceScope
    {
        public string userDataList;

        public string cancelHandle;

        public string lockCollection;

        public DeploymentOptions dyt;

        public AspectEditor[] dyu = new AspectEditor[0];

        public DeviceScope()
        {
        }

        public DeviceScope(string title, string text, DeploymentOptions? style)
        {
            userDataList = title;
            cancelHandle = text;
            dyt = style ?? default(DeploymentOptions);
        }

        /// <summary>
        /// One button for each title, of the kind at the same index.
        /// </summary>
        public DeviceScope(string title, string text, DeploymentOptions? style, string[] buttons, AspectEditor.AssistantProvider[] kinds) : this(title, text, style)
        {
            dyu = new AspectEditor[buttons.Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                dyu[i] = new AspectEditor(buttons[i], kinds[i]);
            }
        }
    }
}
