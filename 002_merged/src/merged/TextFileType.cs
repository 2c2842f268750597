namespace merged
{
	internal sealed class TextFileType : MemoryHelper
	{
		/// <summary>
		/// Text built once in the constructor; it is both the content of the primary resolver and
		/// the value passed to RegisterDisk on every draw.
		/// </summary>
		private readonly string bindingsInitialized;

		private readonly OptionsTable agentQuery;

		private VectorResolver extensionsCount;

		/// <summary>
		/// Fallback resolver, built without that text, using the fallback font and brush or the
		/// primary ones when those are null.
		/// </summary>
		private VectorResolver legacyInstalled;

		public double Width => extensionsCount.Width;

		public double Height => extensionsCount.Height;

		public bool InSpeechBubble => false;

		public bool ExitGroup => false;

		public bool CanBeDisplayedAlone => true;

		public TextFileType(OptionsTable rendererSettings, double y, double dpi, string language, string strType, Mivoza.Pdf.Graphics.PdfFont[] fontFamily, Mivoza.Pdf.Graphics.PdfBrush brush, Mivoza.Pdf.Graphics.PdfFont[] fallbackFontFamily = null, Mivoza.Pdf.Graphics.PdfBrush fallbackBrush = null)
		{
			bindingsInitialized = FormCollection.JoinCommand(language, strType, MemoryDesigner.PublishResource(71295), false);
			agentQuery = rendererSettings;
			extensionsCount = new VectorResolver(MemoryDesigner.PublishResource(71302), bindingsInitialized, fontFamily, brush, y, dpi, account: false, (Mivoza.Pdf.Graphics.PdfStringLayoutOptions)null, waiting: true);
			legacyInstalled = new VectorResolver(MemoryDesigner.PublishResource(71339), fallbackFontFamily ?? fontFamily, fallbackBrush ?? brush, y, dpi, account: false, (Mivoza.Pdf.Graphics.PdfStringLayoutOptions)null, waiting: true);
		}

		/// <summary>
		/// Layout delegates to the primary resolver only, just as Width and Height do, even when
		/// drawing later falls back.
		/// </summary>
		public MemoryHelper ViewMenu(double width)
		{
			return extensionsCount.ViewMenu(width);
		}

		public void CloseComponent(Mivoza.Pdf.PdfPage destinationPage, double xTopLeft, double yTopLeft)
		{
			try
			{
				// Wait blocks until the registration task finishes; if it or the primary draw
				// throws, the catch draws the fallback instead.
				agentQuery.childOutput.RegisterDisk(bindingsInitialized, System.Threading.CancellationToken.None).Wait();
				extensionsCount?.CloseComponent(destinationPage, xTopLeft, yTopLeft);
			}
			catch
			{
				// An exception thrown here propagates to the caller.
				legacyInstalled?.CloseComponent(destinationPage, xTopLeft, yTopLeft);
			}
		}
	}
}
