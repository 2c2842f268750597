using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents document text box form field.
	/// </summary>
	public class PdfTextBoxField : PdfField
	{
		#region Constructors

		/// <summary>
		/// Constructs an instance of PdfTextBoxField with the specified name.
		/// </summary>
		/// <param name="name">Name of the text box field.</param>
		public PdfTextBoxField(string name)
			: base(name)
		{
			EnableToolbox(name);

			Type = PdfFieldType.TextBox;

			CopyResource[PdfNames.FT] = PdfNames.Tx;
			CopyResource[PdfNames.Type] = PdfNames.Annot;
			CopyResource[PdfNames.Subtype] = PdfNames.Widget;
			CopyResource[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			CopyResource[PdfNames.F] = new PdfCosNumber(4);
			CopyResource[PdfNames.T] = new PdfCosString(name);


			// create border style
			PdfCosDictionary border = new PdfCosDictionary();
			border[PdfNames.S] = PdfNames.S;
			border[PdfNames.W] = new PdfCosNumber(1);

			CopyResource[PdfNames.BS] = border;

			// Scroll = true clears the do-not-scroll flag, so a new text box allows scrolling by
			// default.
			Scroll = true;
			ReadOnly = false;

			// The stored copy is taken after the flags are set, so it includes them.
			SaveStore = PluginInfo.RemoveIcon(CopyResource);

			QuoteNode();

			// The default font and color are applied after the widgets are created.
			Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
		}

		#endregion

		#region Internal Constructors

		internal PdfTextBoxField(string handler, PdfCosDictionary syncObjectLength, bool firstName)
			: base(handler)
		{
			// set field type.
			Type = PdfFieldType.TextBox;

			// reset field dictionary.
			CopyResource = syncObjectLength;

			if (firstName)
			{
				name = handler;
				SaveStore = PluginInfo.RemoveIcon(CopyResource);
				SaveStore[PdfNames.Parent] = syncObjectLength[PdfNames.AcroForm];
			}

			QuoteNode();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the test value.
		/// </summary>
		public string Text
		{
			// This returns null when there is no V entry.
			get { return CopyResource.ExtractRegistry("/V", null); }
			set { SetFieldValue(value); }
		}

		/// <summary>
		/// Gets or sets a value that indicates weather text box is multiline or single line.
		/// </summary>
		public bool Multiline
		{
			get
			{
				return (BatchBuildEmulator & 4096) == 4096;
			}
			set
			{
				int flags = BatchBuildEmulator;

				if (value)
				{
					flags |= 4096;
				}
				else
				{
					flags &= ~4096;
				}

				BatchBuildEmulator = flags;

				// restricted by multiline
				if (Multiline)
				{
					Password = false;
					Comb = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether text box allow scrolling.
		/// </summary>
		public bool Scroll
		{
			// The flag stores do-not-scroll, so the property is its inverse. The bit 8388608 is 1
			// << 23.
			get { return !((BatchBuildEmulator & 8388608) == 8388608); }
			set
			{
				int flags = BatchBuildEmulator;
				if (value)
				{
					flags = flags & ~8388608;
				}
				else
				{
					flags |= 8388608;
				}
				BatchBuildEmulator = flags;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether spell check should not be performed.
		/// </summary>
		public bool SpellCheck
		{
			// The flag stores do-not-spell-check, so true means the bit is clear. The bit 4194304
			// is 1 << 22.
			get { return !((BatchBuildEmulator & 4194304) == 4194304); }
			set
			{
				int flags = BatchBuildEmulator;
				if (value)
				{
					flags = flags & ~4194304;
				}
				else
				{
					flags |= 4194304;
				}
				BatchBuildEmulator = flags;
			}
		}

		/// <summary>
		/// Gets or sets a valuie that indicates whether text box is password field.
		/// </summary>
		public bool Password
		{
			get { return (BatchBuildEmulator & 8192) == 8192; }
			set
			{
				int flags = BatchBuildEmulator;
				if (value)
				{
					flags |= 8192;
				}
				else
				{
					flags = flags & ~8192;
				}
				BatchBuildEmulator = flags;

				// restricted by password
				if (Password)
				{
					Multiline = false;
					Comb = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the field is a comb of boxes each holding a single character.
		/// </summary>
		public bool Comb
		{
			get { return (BatchBuildEmulator & 16777216) == 16777216; }
			set
			{
				int flags = BatchBuildEmulator;
				if (value)
				{
					flags |= 16777216;
				}
				else
				{
					flags = flags & ~16777216;
				}
				BatchBuildEmulator = flags;

				// restricted by comb
				if (value)
				{
					Multiline = false;
					Password = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the text entered in the field represent the pathname of a file whose contents are to be submitted as the value of the field.
		/// </summary>
		public bool FileSelect
		{
			get { return (BatchBuildEmulator & 1048576) == 1048576; }
			set
			{
				int flags = BatchBuildEmulator;
				if (value)
				{
					flags |= 1048576;
				}
				else
				{
					flags = flags & ~1048576;
				}
				BatchBuildEmulator = flags;

				// File select forces spell check off and scrolling on, and clears Password and
				// Multiline.
				if (FileSelect)
				{
					SpellCheck = false;
					Scroll = true;
					Password = false;
					Multiline = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether field should not rotate appearance stream.
		/// </summary>
		internal bool RebuildPane
		{
			get { return (BatchBuildEmulator & 33554432) == 33554432; }
			set
			{
				int flags = BatchBuildEmulator;
				if (value)
				{
					flags |= 33554432;
				}
				else
				{
					flags = flags & ~33554432;
				}
				BatchBuildEmulator = flags;
			}
		}

		/// <summary>
		/// Gets or sets the maximum length of field's value.
		/// </summary>
		public int MaxLength
		{
			get { return CopyResource.AttachControl("/MaxLen", 0); }
			set
			{
				// The entry is written only when the value changes, so reading an absent MaxLen as
				// 0 and setting 0 adds no entry.
				if (MaxLength != value)
				{
					CopyResource[PdfNames.MaxLen] = new PdfCosNumber(value);
				}
			}
		}

		#endregion

		#region Protected Methods

		protected override void SetFieldValue(object value)
		{
			// This is a reference comparison. On change, V is set or removed, then every widget's
			// appearance is rebuilt.
			if (value != Value)
			{
				if (value != null)
				{
					CopyResource[PdfNames.V] = new PdfCosString(value.ToString());
				}
				else
				{
					// reset value.
					CopyResource[PdfNames.V] = null;
				}
				int cc = 0;
				while (cc < Widgets.Count)
				{
					Widgets[cc].ConnectDevice();
					cc++;
				}
			}
		}

		#endregion

		#region Internal Methods

		internal override void IncreasePath(DeviceDictionary handler)
		{
			// must read only for text init.
			bool originalReadynessValue = ReadOnly;
			ReadOnly = false;
			Value = handler.SplitProject;
			Text = handler.SplitProject;
			ReadOnly = originalReadynessValue;

			base.IncreasePath(handler);

			// copy formatting
			if (handler.ShowReference != long.MaxValue)
			{
				// The setters run in order and clear each other. For example, with both the
				// multiline and comb bits set, Comb is applied last and turns Multiline off.
				Multiline = (handler.ShowReference & 4096L) == 4096L;
				Password = (handler.ShowReference & 8192L) == 8192L;
				SpellCheck = !((handler.ShowReference & 4194304L) == 4194304L);
				Scroll = !((handler.ShowReference & 8388608L) == 8388608L);
				Comb = (handler.ShowReference & 16777216L) == 16777216L;
				return;
			}
			else if (handler.SelectMenuItem != long.MaxValue)
			{
				Multiline = (handler.SelectMenuItem & 4096L) == 4096L;
				Password = (handler.SelectMenuItem & 8192L) == 8192L;
				SpellCheck = !((handler.SelectMenuItem & 4194304L) == 4194304L);
				Scroll = !((handler.SelectMenuItem & 8388608L) == 8388608L);
				Comb = (handler.SelectMenuItem & 16777216L) == 16777216L;
			}
			if (handler.CopyResource != long.MaxValue)
			{
				// This block reads ShowReference with inverted tests, while the check above it is
				// on CopyResource.
				Multiline = !((handler.ShowReference & 4096L) == 4096L);
				Password = !((handler.ShowReference & 8192L) == 8192L);
				SpellCheck = (handler.ShowReference & 4194304L) == 4194304L;
				Scroll = (handler.ShowReference & 8388608L) == 8388608L;
				Comb = !((handler.ShowReference & 16777216L) == 16777216L);
			}
		}

		/// <summary>
		/// Sets the initial value, lifting ReadOnly during the assignment in the same way as
		/// IncreasePath.
		/// </summary>
		internal override void ShowReference(TreeNodeAttribute handler)
		{
			// must read only for text init.
			bool originalReadynessValue = ReadOnly;
			ReadOnly = false;
			Value = handler.SplitMenu;
			Text = handler.SplitMenu;
			ReadOnly = originalReadynessValue;
		}

		#endregion
	}
}
