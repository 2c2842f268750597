/*
 * Stacks two parts into one block that cannot be split, with a PartitionResolver on top and a
 * VectorResolver under it, both built from the pattern. The constructor creates both parts, then
 * ClipMixing sets the combined size. CloseComponent draws them in the same order and places the
 * second part by the first part's height.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
	internal sealed class ToolboxInfo : MemoryHelper
	{
		private readonly PartitionResolver subWidgetInitialized;

		private readonly VectorResolver relocDockInitialized;

		private double tagInitialized;

		private double topicClassification;

		public double Width
		{
			get
			{
				return tagInitialized;
			}
			private set
			{
				tagInitialized = value;
			}
		}

		public double Height
		{
			get
			{
				return topicClassification;
			}
			private set
			{
				topicClassification = value;
			}
		}

		public bool InSpeechBubble => true;

		public bool CanBeDisplayedAlone => true;

		public bool ExitGroup => false;

		public ToolboxInfo(ActivatorDictionary pattern, Mivoza.Pdf.Graphics.PdfFont[] fontFamily, Mivoza.Pdf.Graphics.PdfBrush brush, bool sendModeChains)
		{
			ActivatorDictionary activatorDictionary = pattern;
			double y = 227.0;
			double x = 0.0;
			// The first part gets an x of 15 only when sendModeChains is false and
			// DeviceToken.ald.AttachClient is set; otherwise x stays 0.
			if (!sendModeChains && DeviceToken.ald.AttachClient)
			{
				x = 15.0;
			}
			subWidgetInitialized = new PartitionResolver((OptionsTable)activatorDictionary, y, x);
			relocDockInitialized = new VectorResolver(pattern.logInstance, pattern.dataList, fontFamily, brush, 200.0, 5.0, account: false, (Mivoza.Pdf.Graphics.PdfStringLayoutOptions)null, waiting: true, replace: true);
			// This must run after both parts exist, since it reads their sizes.
			ClipMixing();
		}

		private void ClipMixing()
		{
			List<MemoryHelper> source = new List<MemoryHelper> { subWidgetInitialized, relocDockInitialized };
			// Width is the wider part minus 18, which is twice the 9 the first part is shifted by.
			// For example, widths 240 and 200 give 222.
			Width = source.Max((MemoryHelper u) => u.Width) - 18.0;
			Height = source.Sum((MemoryHelper u) => u.Height) + 0.0 + 0.0;
		}

		public void CloseComponent(Mivoza.Pdf.PdfPage destinationPage, double xTopLeft, double yTopLeft)
		{
			// The first part is drawn with both x and y reduced by 9.
			subWidgetInitialized?.CloseComponent(destinationPage, xTopLeft + 0.0 - 9.0, yTopLeft + 0.0 - 9.0);
			relocDockInitialized?.CloseComponent(destinationPage, xTopLeft + 0.0, yTopLeft + 0.0 + subWidgetInitialized.Height);
		}

		public MemoryHelper ViewMenu(double width)
		{
			// Splitting is not supported, so any call throws.
			throw new Exception(MemoryDesigner.PublishResource(71564));
		}
	}
}
