namespace merged
{
	public sealed class ToolbarStack : OptionsHelper
	{
        public ToolbarStack(
        ) : base()
        {
        }

		internal static ToolbarStack RebuildBuilder(
			ContextStack contextStack)
		{
			var h = new ToolbarStack();
			OptionsHelper.GenerateComponent(h, contextStack);
			return h;
		}
	}
}
