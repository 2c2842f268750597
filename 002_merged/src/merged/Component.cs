/*
 * Internal contract that extends BuilderAttribute with three ToolboxQueue operations and a boolean
 * JoinWindow switch.
 */
namespace merged
{
	internal interface Component : BuilderAttribute
	{
		void CloseEditor(ToolboxQueue toolbox);

		void UncheckSelection(ToolboxQueue callback);

		void SearchToolbar(ToolboxQueue toolbox);

		void JoinWindow(bool value);
	}
}
