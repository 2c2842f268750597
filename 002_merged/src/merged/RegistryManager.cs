/*
 * Builds Activity objects for prompt screens that carry free, paid and buy texts. Each one starts
 * from a new BaseActivity and overrides the texts, icon, count and actions it needs. All text
 * comes from numbered resources through MemoryDesigner.PublishResource. UncheckEditor is derived
 * from AddDomain rather than directly from the base.
 */
using System;

namespace merged
{
	internal sealed class RegistryManager
	{
		/// <summary>
		/// Returns a new Activity on every read, so callers can overwrite fields freely. The
		/// subtitle resource is used only when AssistantType.fkv() returns false; otherwise the
		/// subtitle is an empty string.
		/// </summary>
		private Activity BaseActivity
		{
			get
			{
				return new Activity
				{
					continueButtonText = MemoryDesigner.PublishResource(38489),
					continueAction = FileTable.urlInitialized,
					buyAction = FileTable.managerAvailable,
					topEditionSubTitle = !AssistantType.fkv() ? (MemoryDesigner.PublishResource(38506)) : ""
				};
			}
		}
		
		/// <summary>
		/// A plcCount at or below zero gives a null count and a type text ending in productType2. A
		/// positive count inserts the value produced by MethodInvoker.UncheckQueue and chooses
		/// productType1 for exactly one and productType2 for more; for example, 1 gives
		/// productType1 and 3 gives productType2. buyAction changes from the base value to
		/// FileTable.idHandle.
		/// </summary>
		public Activity JoinCommand(string productType1, string productType2, bool multipleProducts, int plcCount, Uri img)
		{
			Activity activity = this.BaseActivity;
			activity.nagTypeCount = plcCount <= 0 ? (int?)null : plcCount;
			activity.nagTypeIconSVG = img;
			activity.nagTypeText = MemoryDesigner.PublishResource(38547) + (plcCount <= 0 ? MemoryDesigner.PublishResource(38566) + productType2 : MethodInvoker.UncheckQueue(plcCount) + MemoryDesigner.PublishResource(2564) + ((plcCount > 1) ? productType2 : productType1) + MemoryDesigner.PublishResource(38603));
			activity.nagFreeText = string.Format(MemoryDesigner.PublishResource(38650), DeviceToken.all, productType2);
			activity.nagPaidText = MemoryDesigner.PublishResource(38719) + productType1 + MemoryDesigner.PublishResource(38736);
			activity.buyAction = FileTable.idHandle;
			activity.viewTitle = MemoryDesigner.PublishResource(38787);
			return activity;
		}

		
		/// <summary>
		/// Fixed-text prompt with no count. It shares the free text, continue text, buy action and
		/// view title with DeleteBitmap and QuoteBookmark.
		/// </summary>
		public Activity DisposeOutline()
		{
			Activity activity = this.BaseActivity;
			activity.nagTypeCount = null;
			activity.nagTypeIconSVG = norbera.MethodStack.UncheckEditor(MemoryDesigner.PublishResource(1626));
			activity.nagTypeText = MemoryDesigner.PublishResource(38826);
			activity.nagFreeText = MemoryDesigner.PublishResource(38941);
			activity.nagPaidText = MemoryDesigner.PublishResource(38968);
			activity.continueButtonText = MemoryDesigner.PublishResource(39033);
			activity.buyAction = FileTable.idHandle;
			activity.viewTitle = MemoryDesigner.PublishResource(38787);
			return activity;
		}

		public Activity DeleteBitmap(bool isMobile, int count)
		{
			Activity activity = this.BaseActivity;
			activity.nagTypeCount = null;
			activity.nagTypeIconSVG = norbera.MethodStack.UncheckEditor(MemoryDesigner.PublishResource(39046));
			activity.nagTypeText = MemoryDesigner.PublishResource(39183);
			activity.nagFreeText = MemoryDesigner.PublishResource(38941);
			activity.nagPaidText = MemoryDesigner.PublishResource(39280);
			activity.continueButtonText = MemoryDesigner.PublishResource(39033);
			activity.buyAction = FileTable.idHandle;
			activity.viewTitle = MemoryDesigner.PublishResource(38787);
			return activity;
		}

		/// <summary>
		/// Uses the same icon resource as DeleteBitmap; only the type text and paid text differ.
		/// </summary>
		public Activity QuoteBookmark(bool revoked, int count)
		{
			Activity activity = this.BaseActivity;
			activity.nagTypeCount = null;
			activity.nagTypeIconSVG = norbera.MethodStack.UncheckEditor(MemoryDesigner.PublishResource(39046));
			activity.nagTypeText = MemoryDesigner.PublishResource(39065);
			activity.nagFreeText = MemoryDesigner.PublishResource(38941);
			activity.nagPaidText = MemoryDesigner.PublishResource(39144);
			activity.buyAction = FileTable.idHandle;
			activity.continueButtonText = MemoryDesigner.PublishResource(39033);
			activity.viewTitle = MemoryDesigner.PublishResource(38787);
			return activity;
		}

		/// <summary>
		/// Keeps the base buyAction but replaces the continue action with FileTable.idToken. It
		/// always sets its own subtitle, whatever fkv returns.
		/// </summary>
		public Activity AddDomain
		{
			get
			{
				Activity activity = this.BaseActivity;
				activity.nagTypeCount = null;
				activity.nagTypeIconSVG = norbera.MethodStack.UncheckEditor(MemoryDesigner.PublishResource(39325));
				activity.nagTypeText = MemoryDesigner.PublishResource(39338);
				activity.topEditionSubTitle = MemoryDesigner.PublishResource(39419);
				activity.nagFreeText = MemoryDesigner.PublishResource(39472);
				activity.continueButtonText = MemoryDesigner.PublishResource(39533);
				activity.continueAction = FileTable.idToken;
				activity.nagPaidText = MemoryDesigner.PublishResource(39548);
				activity.viewTitle = MemoryDesigner.PublishResource(39609);
				return activity;
			}
		}

		
		/// <summary>
		/// Starts from AddDomain to keep its icon, type text, paid text and view title. It then
		/// restores the base continue action and subtitle and uses the continue text shared by the
		/// other prompts.
		/// </summary>
		public Activity UncheckEditor
		{
			get
			{
				Activity addDomain = this.AddDomain;
				addDomain.nagFreeText = MemoryDesigner.PublishResource(39666);
				// Reads a new BaseActivity to undo AddDomain's subtitle, so fkv is
				// called again here.
				addDomain.topEditionSubTitle = this.BaseActivity.topEditionSubTitle;
				addDomain.continueButtonText = MemoryDesigner.PublishResource(39033);
				addDomain.continueAction = FileTable.urlInitialized;
				return addDomain;
			}
		}
	}
}
