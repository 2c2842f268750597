/*
 * Routes DeploymentCollection commands from a SolutionStack to handlers; QuoteBookmark must run
 * first, since it stores the stack, hooks DeleteBitmap as the stack's action and saves the success
 * and failure callbacks that AddDomain later invokes.
 */
using System;

namespace merged
{
	public sealed class ControlTable
	{
		private SolutionStack urlInitialized;

		private Action userDataHandle;

		private Action childOutput;

		public ControlTable ()
		{
		}

		public void QuoteBookmark ( SolutionStack stack, Action onSuccess, Action onFailure )
		{
			urlInitialized = stack;
			urlInitialized.action = DeleteBitmap;
			userDataHandle = onSuccess;
			childOutput = onFailure;
		}

		public void DeleteBitmap ( DeploymentCollection command )
		{
			// Values outside the three listed cases are ignored.
			switch (command) {
			case DeploymentCollection.urlInitialized:
				AddDomain ();
					break;
			case DeploymentCollection.userDataHandle:
				UncheckEditor ();
					break;
			case DeploymentCollection.childOutput:
				DeviceToken.alh.ToggleRegistry ();
					break;
			}
		}

		private void AddDomain ()
		{
			// fld runs only if fkv is false. If both are false, only onFailure
			// runs.
			if (((AssistantType.fkv () || AssistantType.fld ())))
			{
				EditorOptions.Tracker.ConnectLine (MemoryDesigner.PublishResource (22417), MemoryDesigner.PublishResource (22428), "", -1);
				// Invoking a null onSuccess from QuoteBookmark would throw here.
				userDataHandle ();
			}
			else
			{
				childOutput ();
			}
		}

		private void UncheckEditor ()
		{
			ControlDictionary.QuoteBookmark (AssistantType.urlPurchase.FormatMenuItem (MemoryDesigner.PublishResource(22443) + AssistantType.fku()));
			EditorOptions.Tracker.ConnectLine (MemoryDesigner.PublishResource(22417), MemoryDesigner.PublishResource(22514), "", -1);
		}

		public void LoadActivity ( ToolboxStack item )
		{
			// Needs QuoteBookmark to have run first, or the stack field is still null.
			urlInitialized.DisposeOutline (item);
		}
	}
}
