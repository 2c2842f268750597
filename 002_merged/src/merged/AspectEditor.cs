namespace merged
{
    /// <summary>
    /// A button of the program's alert (DeviceScope): its title and its kind (written from its callers).
    /// </summary>
    public sealed class AspectEditor
    {
        public enum AssistantProvider
        {
            lockCollection,
            cancelHandle
        }

        public readonly string lockCollection;

        public readonly AssistantProvider Kind;

        public AspectEditor(string title, AssistantProvider kind)
        {
            lockCollection = title;
            Kind = kind;
        }
    }
}
