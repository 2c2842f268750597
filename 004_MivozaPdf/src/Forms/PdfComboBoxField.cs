// Missing from the tree; written from its callers (PluginInfo.DisposePane, MethodList, PdfComboBoxWidget).
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents document combo box form field. Its items come from /Opt and its selection from /V.
	/// </summary>
	public class PdfComboBoxField : PdfField
	{
		internal PdfComboBoxField(string handler, PdfCosDictionary syncObjectLength, bool firstName)
			: base(handler)
		{
			Type = PdfFieldType.ComboBox;

			CopyResource = syncObjectLength;

			if (firstName)
			{
				name = handler;
				SaveStore = PluginInfo.RemoveIcon(CopyResource);
				SaveStore[PdfNames.Parent] = syncObjectLength[PdfNames.AcroForm];
			}

			QuoteNode();
		}

		/// <summary>
		/// Gets the items listed in /Opt; an entry [export, text] shows its text.
		/// </summary>
		internal List<PdfListItem> Items
		{
			get
			{
				List<PdfListItem> items = new List<PdfListItem>();
				PdfCosArray opt = CopyResource[PdfNames.GetMatchingName("/Opt")] as PdfCosArray;
				if (opt != null)
				{
					for (int i = 0; i < opt.Length; i++)
					{
						PdfCosObject entry = opt[i];
						PdfCosArray pair = entry as PdfCosArray;
						if (pair != null && pair.Length > 1)
						{
							entry = pair[1];
						}

						PdfCosString text = entry as PdfCosString;
						items.Add(new PdfListItem(text != null ? text.Value : string.Empty));
					}
				}

				return items;
			}
		}

		/// <summary>
		/// Gets the index of the item named by /V, or -1 when none is selected.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				PdfCosString value = CopyResource[PdfNames.V] as PdfCosString;
				if (value == null)
				{
					return -1;
				}

				List<PdfListItem> items = Items;
				for (int i = 0; i < items.Count; i++)
				{
					if (items[i].Name == value.Value)
					{
						return i;
					}
				}

				return -1;
			}
		}

		/// <summary>
		/// Gets the selected item, or null when none is selected.
		/// </summary>
		public PdfListItem SelectedItem
		{
			get
			{
				int index = SelectedIndex;
				return (index == -1) ? null : Items[index];
			}
		}
	}
}
