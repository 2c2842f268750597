using System;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace merged
{
	public sealed class PathQueue
	{

		SolutionSite dialog;

		public PathQueue()
		{
		}

		public void FormatMenuItem(SolutionSite dialogSite)
		{
			dialog = dialogSite;
			// The handler must be attached before the dialog can report a choice; a click before
			// this call has nowhere to go.
			dialog.action = new Action<AssistantInvoker>(OnAction);
		}

        /// <summary>
        /// Call the overload taking a SolutionSite first; this one uses dialog without a null
        /// check.
        /// </summary>
        public void FormatMenuItem()
		{
			AssistantType.eih.ConnectLine(WindowSite.FormatMenuItem(20849), WindowSite.FormatMenuItem(20860), "", -1);
			int num = AssistantType.fkt();
			string text = AssistantType.ConnectLine(num);
			string text2 = WindowSite.FormatMenuItem(33016) + text + WindowSite.FormatMenuItem(33077);
			bool flag2 = false;
			// Values 2 to 6 each pick their own message, and any other value falls to the last
			// branch.
			if (num == 2)
			{
				text2 += WindowSite.FormatMenuItem(33126);
				flag2 = true;
			}
			else if (num == 3)
			{
				text2 += WindowSite.FormatMenuItem(33490);
				flag2 = true;
			}
			else if (num == 4)
			{
				text2 += string.Format(WindowSite.FormatMenuItem(33609), 2, text);
				flag2 = true;
			}
			else if (num == 5)
			{
				text2 += string.Format(WindowSite.FormatMenuItem(33999), 6, text);
				flag2 = true;
			}
			else if (num == 6)
			{
				text2 += string.Format(WindowSite.FormatMenuItem(34357), 20, text);
				flag2 = false;
			}
			else
			{
				flag2 = true;
				text2 += WindowSite.FormatMenuItem(34667);
			}
			// flag2 is false only when num is 6; every other value, including ones not listed,
			// passes true.
			dialog.FormatMenuItem(text2, AssistantType.eig.fontAvailable, text, flag2, AssistantType.fkw(), AssistantType.eig.idAvailable, EditorOptions.ShowMessageView, AssistantType.flg(), AssistantType.IncreaseServer());
		}

		private void OnAction(AssistantInvoker action)
		{
			switch (action)
			{
			case AssistantInvoker.variableHandle:
			{
				AssistantType.eih.ConnectLine(WindowSite.FormatMenuItem(20860), WindowSite.FormatMenuItem(34794), "", -1);
				RegistryEditor.FormatMenuItem();
				break;
			}
			case AssistantInvoker.uriList:
			{
				LineList actionEngine = EditorOptions.ShowMessageView;
				int num = actionEngine(new DiskQueue
				{
					uriList = WindowSite.FormatMenuItem(34817),
					versionInstance = (AssistantType.eig.ekr ? WindowSite.FormatMenuItem(34957) : WindowSite.FormatMenuItem(34838)),
					dur = DiskQueue.FormatMenuItem(WindowSite.FormatMenuItem(35093), WindowSite.FormatMenuItem(35102)),
					duq = VectorContext.idAvailable
				});
				// Only a zero result counts as success; any other value leaves the dialog open and
				// does nothing more.
				bool flag = num == 0;
				if (flag)
				{
					AssistantType.eih.ConnectLine(WindowSite.FormatMenuItem(20860), WindowSite.FormatMenuItem(35109), "", -1);
					AssistantType.ExtractDeployment();
					AssistantType.BuildControl();
					// Close comes last, after the two AssistantType calls, so the dialog stays up
					// until both have run.
					dialog.Close();
				}
				break;
			}
			case AssistantInvoker.versionInstance:
				AssistantType.eih.ConnectLine(WindowSite.FormatMenuItem(20860), WindowSite.FormatMenuItem(35142), "", -1);
				AssistantType.SavePage();
				break;
			case AssistantInvoker.fontAvailable:
				AssistantType.eih.ConnectLine(WindowSite.FormatMenuItem(20860), WindowSite.FormatMenuItem(35161), "", -1);
				// When fkv() is true the page opens through fkz; otherwise urlPurchase is opened
				// through ProjectSettings.
				if (AssistantType.fkv())
				{
					AssistantType.fkz(WindowSite.FormatMenuItem(35188));
				}
				else
				{
					ProjectSettings.fgu(AssistantType.urlPurchase.get_FormatMenuItem());
				}
				break;
			case AssistantInvoker.idAvailable:
				AssistantType.eih.CheckPage(WindowSite.FormatMenuItem(20860));
				break;
			}
		}
	}
}
