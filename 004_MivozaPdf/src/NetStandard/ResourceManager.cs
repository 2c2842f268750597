/*
 * Turns one parsed TIFF frame into a PDF image XObject. Tag entries are placed in the nextAddress
 * dictionary. UpdateCondition, ListDialog, TestDialog and RemoveForm then read segment positions
 * and byte counts, the palette, per-sample values and the extra-sample entry from the source
 * stream into fields. DisableDisk combines those fields into a PdfCosStream carrying width,
 * height, bits per component, filter, decode parameters, colour space and an optional SMask, so
 * the loaders must run first. In eager mode pixel data is read and encoded at once. In deferred
 * mode StreamSet objects are returned whose events call PrintDockingPane and ListProcess to
 * produce colour and mask data later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging.Tiff;
namespace Mivoza.Pdf.NetStandard
{
	internal class ResourceManager
	{
		/// <summary>
		/// True selects deferred output: DisconnectMenuItem then builds StreamSet objects that read
		/// pixel data later through PrintDockingPane and ListProcess, and it skips all eager
		/// encoding.
		/// </summary>
		private bool handler;
		/// <summary>
		/// Set by DisableDisk from the TextFileService.nextAddress entry, or DeviceContext.handler
		/// when that entry is absent. It picks the decoding branch in DisconnectMenuItem,
		/// PrintDockingPane and ListProcess.
		/// </summary>
		private DeviceContext syncObjectLength;
		/// <summary>
		/// Set by DisableDisk from the required TextFileService.uri entry. It picks the PDF colour
		/// space and controls how pixel bytes are grouped in RegisterComponent and
		/// PrintDockingPane.
		/// </summary>
		private ConnectionProvider firstName;
		/// <summary>
		/// Set from the filterCollection entry, or 1 when that entry is absent. The value 2 turns
		/// on the running-sum step in the containerAvailable branches.
		/// </summary>
		private int uriCollection;
		/// <summary>
		/// Source frame. Its DisposePane stream is seeked and read by every loader, and SplitMenu
		/// and BatchBuildConnection read the next tag value at the stream's current position.
		/// </summary>
		private Pciture containerAvailable;
		/// <summary>
		/// Tag entries keyed by TextFileService. Each StubResolver gives a count (SelectReference),
		/// a value or position (DisposePane), and a RemoveIcon value that selects which reader is
		/// used.
		/// </summary>
		private Dictionary<TextFileService, StubResolver> nextAddress;
		/// <summary>
		/// Segment start positions, paired with their byte counts in lastName. SortComponent fills
		/// both. uri is null when no pair has been loaded or when the two counts differ.
		/// </summary>
		private uint[] uri;
		private uint[] lastName;
		/// <summary>
		/// Segment bytes read eagerly by RebuildPane, in file order. DisconnectMenuItem consumes
		/// them in eager mode.
		/// </summary>
		private List<byte[]> firstVersion;
		/// <summary>
		/// Segment bytes read by ResolvePciture and exposed through CopyResource.
		/// </summary>
		private List<byte[]> keywordsPosition;
		/// <summary>
		/// Palette as interleaved 8-bit triplets built by ListDialog. When it is set, the
		/// ConnectionProvider.uriCollection colour space becomes Indexed.
		/// </summary>
		private byte[] cancelLength;
		/// <summary>
		/// Per-sample values from TestDialog. Element 0 becomes BitsPerComponent and the array
		/// length is used as the component count.
		/// </summary>
		private uint[] lastPath;
		/// <summary>
		/// Values from RemoveForm. When non-null, each pixel carries a fourth byte that is split
		/// off into an SMask instead of going into the colour data.
		/// </summary>
		private uint[] lockLength;
		internal Dictionary<TextFileService, StubResolver> ShowReference => nextAddress;
		internal List<byte[]> SelectMenuItem => firstVersion;
		internal List<byte[]> CopyResource => keywordsPosition;
		internal byte[] SaveStore
		{
			get
			{
				return cancelLength;
			}
			set
			{
				cancelLength = value;
			}
		}
		internal uint[] DetachDockingPane
		{
			get
			{
				return lastPath;
			}
			set
			{
				lastPath = value;
			}
		}
		internal uint[] BatchBuildEmulator
		{
			get
			{
				return lockLength;
			}
			set
			{
				lockLength = value;
			}
		}
		/// <summary>
		/// Image width from the firstName entry, or -1 when that entry is missing. It is used as
		/// Width, as CCITT Columns and as the row length in RegisterComponent and the differencing
		/// loops.
		/// </summary>
		internal int ShowBitmap
		{
			get
			{
				int result = -1;
				if (nextAddress.ContainsKey(TextFileService.firstName))
				{
					result = (int)nextAddress[TextFileService.firstName].DisposePane;
				}
				return result;
			}
		}
		/// <summary>
		/// Image height from the uriCollection entry, or -1 when that entry is missing. It is used
		/// as Height and passed to CcittEncoder.
		/// </summary>
		internal int BatchBuildTemplate
		{
			get
			{
				int result = -1;
				if (nextAddress.ContainsKey(TextFileService.uriCollection))
				{
					result = (int)nextAddress[TextFileService.uriCollection].DisposePane;
				}
				return result;
			}
		}
		/// <summary>
		/// The value is cast to int before it becomes a double, so any fractional part is dropped.
		/// Returns 0.0 when the entry is absent.
		/// </summary>
		internal double EnableToolbox
		{
			get
			{
				double result = 0.0;
				if (nextAddress.ContainsKey(TextFileService.variableHeader))
				{
					result = (int)nextAddress[TextFileService.variableHeader].IncreaseDrive;
				}
				return result;
			}
		}
		/// <summary>
		/// Same rule as EnableToolbox but for the generatorInitialized entry: the value is cast to
		/// int first, and the result is 0.0 when the entry is absent.
		/// </summary>
		internal double QuoteNode
		{
			get
			{
				double result = 0.0;
				if (nextAddress.ContainsKey(TextFileService.generatorInitialized))
				{
					result = (int)nextAddress[TextFileService.generatorInitialized].IncreaseDrive;
				}
				return result;
			}
		}
		/// <summary>
		/// Returns -1 when the lockHandle entry is absent.
		/// </summary>
		internal int ExitImage
		{
			get
			{
				int result = -1;
				if (nextAddress.ContainsKey(TextFileService.lockHandle))
				{
					result = (int)nextAddress[TextFileService.lockHandle].DisposePane;
				}
				return result;
			}
		}
		/// <summary>
		/// Returns -1 when the previousCancel entry is absent.
		/// </summary>
		internal int DisposeEmulator
		{
			get
			{
				int result = -1;
				if (nextAddress.ContainsKey(TextFileService.previousCancel))
				{
					result = (int)nextAddress[TextFileService.previousCancel].DisposePane;
				}
				return result;
			}
		}
		/// <summary>
		/// The second argument sets the deferred flag. The collections start empty, and the array
		/// fields stay null until their loaders or setters run.
		/// </summary>
		internal ResourceManager(Pciture handler, bool syncObjectLength)
		{
			containerAvailable = handler;
			this.handler = syncObjectLength;
			nextAddress = new Dictionary<TextFileService, StubResolver>();
			firstVersion = new List<byte[]>();
			keywordsPosition = new List<byte[]>();
		}
		/// <summary>
		/// Eager segment loading. The childLine/versionLength test sends work to ResolvePciture
		/// (into keywordsPosition); otherwise the pathAvailable/firstReason pair goes through
		/// RebuildPane (into firstVersion). With neither pair present, nothing is read.
		/// </summary>
		internal void UpdateCondition()
		{
			if (nextAddress.ContainsKey(TextFileService.childLine) && nextAddress.ContainsKey(TextFileService.versionLength))
			{
				ResolvePciture();
			}
			else if (nextAddress.ContainsKey(TextFileService.pathAvailable) && nextAddress.ContainsKey(TextFileService.firstReason))
			{
				RebuildPane();
			}
		}
		internal void ResolvePciture()
		{
			// Positions come from the pathAvailable entry and byte counts from the firstReason
			// entry. Each is read into a local array in the same way SortComponent does it.
			if (nextAddress.ContainsKey(TextFileService.childLine) && nextAddress.ContainsKey(TextFileService.versionLength))
			{
				StubResolver stubResolver = nextAddress[TextFileService.pathAvailable];
				ValidateEntryCount(stubResolver);
				uint[] array = new uint[stubResolver.SelectReference];
				int i;
				// With a count of 1, DisposePane holds the value itself. Otherwise DisposePane is
				// the position from which count values are read one after another, using the
				// reader chosen by RemoveIcon.
				if (array.Length == 1)
				{
					array[0] = stubResolver.DisposePane;
				}
				else
				{
					containerAvailable.DisposePane.Seek(stubResolver.DisposePane, SeekOrigin.Begin);
					for (i = 0; i < array.Length; i++)
					{
						if (stubResolver.RemoveIcon == DockingPaneDesigner.firstName)
						{
							array[i] = containerAvailable.SplitMenu();
						}
						else
						{
							array[i] = containerAvailable.BatchBuildConnection();
						}
					}
				}
				StubResolver stubResolver2 = nextAddress[TextFileService.firstReason];
				ValidateEntryCount(stubResolver2);
				uint[] array2 = new uint[stubResolver2.SelectReference];
				if (array2.Length == 1)
				{
					array2[0] = stubResolver2.DisposePane;
				}
				else
				{
					containerAvailable.DisposePane.Seek(stubResolver2.DisposePane, SeekOrigin.Begin);
					for (i = 0; i < array2.Length; i++)
					{
						if (stubResolver2.RemoveIcon == DockingPaneDesigner.firstName)
						{
							array2[i] = containerAvailable.SplitMenu();
						}
						else
						{
							array2[i] = containerAvailable.BatchBuildConnection();
						}
					}
				}
				// Differing counts leave keywordsPosition unchanged.
				if (array2.Length != array.Length)
				{
					return;
				}
				for (i = 0; i < array.Length; i++)
				{
					// A segment reaching past the end of the stream, or a short read, ends the
					// loop; segments added before that stay. Example: position 900 with 200 bytes
					// in a 1000-byte stream stops there.
					if ((long)array[i] + array2[i] > containerAvailable.DisposePane.Length)
					{
						break;
					}
					byte[] array3 = new byte[array2[i]];
					_ = containerAvailable.DisposePane.Seek(array[i], SeekOrigin.Begin);
					if (containerAvailable.DisposePane.Read(array3, 0, array3.Length) != array3.Length)
					{
						break;
					}
					keywordsPosition.Add(array3);
				}
			}
		}
		/// <summary>
		/// Rejects negative counts, and counts whose values could not fit in the stream at two
		/// bytes each. A count of 600 in a 1000-byte stream gives 1200 &gt; 1000 and throws. The
		/// long cast keeps large counts from overflowing.
		/// </summary>
		private void ValidateEntryCount(StubResolver entry)
		{
			if (entry.SelectReference < 0 || (long)entry.SelectReference * 2 > containerAvailable.DisposePane.Length)
			{
				throw new TiffDecodeException("Invalid TIFF frame, tag count exceeds file size.");
			}
		}
		/// <summary>
		/// Same pair loading as ResolvePciture, but into the uri and lastName fields so the
		/// deferred handlers can reuse them. Each call overwrites both arrays.
		/// </summary>
		private void SortComponent()
		{
			if (nextAddress.ContainsKey(TextFileService.pathAvailable) && nextAddress.ContainsKey(TextFileService.firstReason))
			{
				StubResolver stubResolver = nextAddress[TextFileService.pathAvailable];
				ValidateEntryCount(stubResolver);
				uri = new uint[stubResolver.SelectReference];
				if (uri.Length == 1)
				{
					uri[0] = stubResolver.DisposePane;
				}
				else
				{
					containerAvailable.DisposePane.Seek(stubResolver.DisposePane, SeekOrigin.Begin);
					for (int i = 0; i < uri.Length; i++)
					{
						if (stubResolver.RemoveIcon == DockingPaneDesigner.firstName)
						{
							uri[i] = containerAvailable.SplitMenu();
						}
						else
						{
							uri[i] = containerAvailable.BatchBuildConnection();
						}
					}
				}
				StubResolver stubResolver2 = nextAddress[TextFileService.firstReason];
				ValidateEntryCount(stubResolver2);
				lastName = new uint[stubResolver2.SelectReference];
				if (lastName.Length == 1)
				{
					lastName[0] = stubResolver2.DisposePane;
				}
				else
				{
					containerAvailable.DisposePane.Seek(stubResolver2.DisposePane, SeekOrigin.Begin);
					for (int j = 0; j < lastName.Length; j++)
					{
						if (stubResolver2.RemoveIcon == DockingPaneDesigner.firstName)
						{
							lastName[j] = containerAvailable.SplitMenu();
						}
						else
						{
							lastName[j] = containerAvailable.BatchBuildConnection();
						}
					}
				}
				// A null uri is the signal that RebuildPane, PrintDockingPane and ListProcess
				// check before doing nothing.
				if (lastName.Length != uri.Length)
				{
					uri = null;
				}
			}
		}
		/// <summary>
		/// Reads every segment described by uri and lastName into firstVersion. It uses the same
		/// end-of-stream and short-read stop rules as ResolvePciture.
		/// </summary>
		private void RebuildPane()
		{
			SortComponent();
			if (uri == null)
			{
				return;
			}
			for (int i = 0; i < uri.Length; i++)
			{
				if ((long)uri[i] + lastName[i] > containerAvailable.DisposePane.Length)
				{
					break;
				}
				byte[] array = new byte[lastName[i]];
				_ = containerAvailable.DisposePane.Seek(uri[i], SeekOrigin.Begin);
				if (containerAvailable.DisposePane.Read(array, 0, array.Length) != array.Length)
				{
					break;
				}
				firstVersion.Add(array);
			}
		}
		/// <summary>
		/// Builds the palette. The file stores count 16-bit big-endian values: all first
		/// components, then all second, then all third. These are interleaved into cancelLength as
		/// triplets, so reads must happen in this order from one seek.
		/// </summary>
		internal void ListDialog()
		{
			if (nextAddress.ContainsKey(TextFileService.versionToken))
			{
				StubResolver stubResolver = nextAddress[TextFileService.versionToken];
				ValidateEntryCount(stubResolver);
				cancelLength = new byte[stubResolver.SelectReference];
				// num is the entry count. A count of 768 gives 256 entries and a 768-byte palette.
				// A count not divisible by 3 leaves the trailing bytes zero.
				int num = stubResolver.SelectReference / 3;
				_ = containerAvailable.DisposePane.Seek(stubResolver.DisposePane, SeekOrigin.Begin);
				byte[] array = new byte[2];
				for (int i = 0; i < num; i++)
				{
					int num2 = containerAvailable.DisposePane.Read(array, 0, array.Length);
					int num3 = (int)(256 * array[0] + (long)array[1]);
					// Values up to 255 are kept as they are. Larger values are scaled with
					// rounding: 32768 gives 255*32768/65535+0.5 ≈ 128.0, which becomes 128, and
					// 65535 gives 255.
					cancelLength[3 * i] = (num3 > 255) ? ((byte)(255.0 * (double)num3 / 65535.0 + 0.5)) : ((byte)num3);
				}
				for (int j = 0; j < num; j++)
				{
					int num4 = containerAvailable.DisposePane.Read(array, 0, array.Length);
					int num5 = (int)(256 * array[0] + (long)array[1]);
					cancelLength[3 * j + 1] = (num5 > 255) ? ((byte)(255.0 * (double)num5 / 65535.0 + 0.5)) : ((byte)num5);
				}
				for (int k = 0; k < num; k++)
				{
					int num6 = containerAvailable.DisposePane.Read(array, 0, array.Length);
					int num7 = (int)(256 * array[0] + (long)array[1]);
					cancelLength[3 * k + 2] = (num7 > 255) ? ((byte)(255.0 * (double)num7 / 65535.0 + 0.5)) : ((byte)num7);
				}
			}
		}
		/// <summary>
		/// Loads per-sample values into lastPath. A count of 1 stores DisposePane directly and
		/// returns before ValidateEntryCount. Unlike SortComponent, here a RemoveIcon of
		/// DockingPaneDesigner.syncObjectLength selects BatchBuildConnection and any other value
		/// selects SplitMenu.
		/// </summary>
		internal void TestDialog()
		{
			if (nextAddress.ContainsKey(TextFileService.containerAvailable))
			{
				StubResolver stubResolver = nextAddress[TextFileService.containerAvailable];
				if (stubResolver.SelectReference == 1)
				{
					lastPath = new uint[1];
					lastPath[0] = stubResolver.DisposePane;
					return;
				}
				_ = containerAvailable.DisposePane.Seek(stubResolver.DisposePane, SeekOrigin.Begin);
				ValidateEntryCount(stubResolver);
				lastPath = new uint[stubResolver.SelectReference];
				for (int i = 0; i < stubResolver.SelectReference; i++)
				{
					if (stubResolver.RemoveIcon == DockingPaneDesigner.syncObjectLength)
					{
						lastPath[i] = containerAvailable.BatchBuildConnection();
					}
					else
					{
						lastPath[i] = containerAvailable.SplitMenu();
					}
				}
			}
		}
		/// <summary>
		/// Same loading rules as TestDialog, but for the addressDisposed entry into lockLength. Its
		/// presence alone switches on extra-sample handling everywhere else.
		/// </summary>
		internal void RemoveForm()
		{
			if (nextAddress.ContainsKey(TextFileService.addressDisposed))
			{
				StubResolver stubResolver = nextAddress[TextFileService.addressDisposed];
				if (stubResolver.SelectReference == 1)
				{
					lockLength = new uint[1];
					lockLength[0] = stubResolver.DisposePane;
					return;
				}
				_ = containerAvailable.DisposePane.Seek(stubResolver.DisposePane, SeekOrigin.Begin);
				ValidateEntryCount(stubResolver);
				lockLength = new uint[stubResolver.SelectReference];
				for (int i = 0; i < stubResolver.SelectReference; i++)
				{
					if (stubResolver.RemoveIcon == DockingPaneDesigner.syncObjectLength)
					{
						lockLength[i] = containerAvailable.BatchBuildConnection();
					}
					else
					{
						lockLength[i] = containerAvailable.SplitMenu();
					}
				}
			}
		}
		/// <summary>
		/// Assembles the image stream. A missing TextFileService.uri entry throws. The compression
		/// and predictor entries default to DeviceContext.handler and 1. The argument is passed
		/// through as the StreamSet flag in deferred mode.
		/// </summary>
		internal PdfCosStream DisableDisk(bool handler)
		{
			StubResolver stubResolver = null;
			firstName = ConnectionProvider.handler;
			if (!nextAddress.ContainsKey(TextFileService.uri))
			{
				throw new TiffDecodeException("Invalid TIFF frame, unknown colorspace.");
			}
			stubResolver = nextAddress[TextFileService.uri];
			firstName = (ConnectionProvider)stubResolver.DisposePane;
			syncObjectLength = DeviceContext.handler;
			if (nextAddress.ContainsKey(TextFileService.nextAddress))
			{
				StubResolver stubResolver2 = nextAddress[TextFileService.nextAddress];
				syncObjectLength = (DeviceContext)stubResolver2.DisposePane;
			}
			uriCollection = 1;
			if (nextAddress.ContainsKey(TextFileService.filterCollection))
			{
				StubResolver stubResolver3 = nextAddress[TextFileService.filterCollection];
				uriCollection = (int)stubResolver3.DisposePane;
			}
			// The data and filter are set first. The colour space below depends only on firstName
			// and the palette, and any other ConnectionProvider value leaves ColorSpace unset.
			PdfCosStream pdfCosStream = DisconnectMenuItem(syncObjectLength, uriCollection, firstName, handler);
			switch (firstName)
			{
			case ConnectionProvider.handler:
			case ConnectionProvider.syncObjectLength:
				pdfCosStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
				break;
			case ConnectionProvider.firstName:
				pdfCosStream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
				break;
			case ConnectionProvider.uriCollection:
			{
				// Indexed needs a palette; without one the image is declared DeviceGray.
				if (cancelLength == null)
				{
					pdfCosStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					break;
				}
				PdfCosStream pdfCosStream2 = new PdfCosStream();
				pdfCosStream2[PdfNames.Filter] = PdfNames.FlateDecode;
				pdfCosStream2.InternalStream = FileTree.ShowControl(new MemoryStream(cancelLength));
				PdfCosArray pdfCosArray = new PdfCosArray();
				pdfCosArray.Add(PdfNames.Indexed);
				pdfCosArray.Add(PdfNames.DeviceRGB);
				// The highest index is the entry count minus one: 768 palette bytes give 255. The
				// lookup table is stored as a FlateDecode stream produced by FileTree.ShowControl.
				pdfCosArray.Add(new PdfCosNumber(cancelLength.Length / 3 - 1));
				pdfCosArray.Add(pdfCosStream2);
				pdfCosStream[PdfNames.ColorSpace] = pdfCosArray;
				break;
			}
			case ConnectionProvider.nextAddress:
				pdfCosStream[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
				break;
			}
			return pdfCosStream;
		}
		/// <summary>
		/// Creates the image stream and, in eager mode, fills its data according to the compression
		/// value (handler). In deferred mode only the dictionary is filled, and PrintDockingPane
		/// supplies the data later. With an extra sample, the StreamSet flag is forced to false.
		/// </summary>
		private PdfCosStream DisconnectMenuItem(DeviceContext handler, int syncObjectLength, ConnectionProvider firstName, bool uriCollection)
		{
			PdfCosStream pdfCosStream = null;
			if (!this.handler)
			{
				pdfCosStream = new PdfCosStream();
			}
			else
			{
				StreamSet streamSet = new StreamSet(containerAvailable.DisposePane, (lockLength != null) ? false : uriCollection);
				streamSet.firstVersion += new MethodEventArgs(PrintDockingPane);
				pdfCosStream = streamSet;
			}
			pdfCosStream[PdfNames.Subtype] = PdfNames.Image;
			pdfCosStream[PdfNames.Width] = new PdfCosNumber(ShowBitmap);
			pdfCosStream[PdfNames.Height] = new PdfCosNumber(BatchBuildTemplate);
			// Without per-sample values, 1 bit is assumed, but only for DeviceContext.firstName or
			// uriCollection; every other value throws.
			if (lastPath != null)
			{
				pdfCosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(lastPath[0]);
			}
			else
			{
				if (handler != DeviceContext.firstName && handler != DeviceContext.uriCollection)
				{
					throw new TiffDecodeException("BitsPerComponent cannot be determined for TIFF image.");
				}
				pdfCosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(1.0);
			}
			// pdfBlockStream collects the mask bytes that RegisterComponent splits off. It exists
			// only when lockLength is set.
			PdfBlockStream pdfBlockStream = null;
			if (lockLength != null)
			{
				pdfBlockStream = new PdfBlockStream();
			}
			PdfBlockStream pdfBlockStream2 = new PdfBlockStream();
			switch (handler)
			{
			case DeviceContext.handler:
				// Segments are copied as they are, or passed through RegisterComponent with an
				// extra sample, then joined and handed to FileTree.ShowControl.
				if (!this.handler)
				{
					if (lockLength != null)
					{
						for (int n = 0; n < firstVersion.Count; n++)
						{
							RegisterComponent(new MemoryStream(firstVersion[n]), firstName, pdfBlockStream).WriteTo(pdfBlockStream2);
						}
					}
					else
					{
						for (int num = 0; num < firstVersion.Count; num++)
						{
							pdfBlockStream2.Write(firstVersion[num], 0, firstVersion[num].Length);
						}
					}
					pdfBlockStream2.Position = 0L;
					pdfCosStream.InternalStream = FileTree.ShowControl(pdfBlockStream2);
				}
				pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
				break;
			case DeviceContext.lastName:
			case DeviceContext.firstVersion:
				// Each segment first goes through FileTree.DeployContext, then the optional mask
				// split, before the joined result is given to FileTree.ShowControl.
				if (!this.handler)
				{
					for (int num2 = 0; num2 < firstVersion.Count; num2++)
					{
						PdfBlockStream pdfStream = FileTree.DeployContext(new MemoryStream(firstVersion[num2]));
						if (lockLength != null)
						{
							pdfStream = RegisterComponent(pdfStream, firstName, pdfBlockStream);
						}
						pdfStream.WriteTo(pdfBlockStream2);
					}
					pdfBlockStream2.Position = 0L;
					pdfCosStream.InternalStream = FileTree.ShowControl(pdfBlockStream2);
				}
				pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
				break;
			case DeviceContext.containerAvailable:
				pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
				if (!this.handler)
				{
					// Parameters for FileTree.RemoveAddin: Predictor 2, with the sample count as
					// Colors and the width as Columns. They are used only when the predictor value
					// is 2.
					PdfCosDictionary pdfCosDictionary = new PdfCosDictionary();
					pdfCosDictionary[PdfNames.Colors] = new PdfCosNumber(lastPath.Length);
					pdfCosDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(lastPath[0]);
					pdfCosDictionary[PdfNames.Columns] = pdfCosStream[PdfNames.Width];
					pdfCosDictionary[PdfNames.Predictor] = new PdfCosNumber(2.0);
					ReferenceSerializer referenceSerializer = new ReferenceSerializer((PdfCosDictionary)null);
					for (int num3 = 0; num3 < firstVersion.Count; num3++)
					{
						referenceSerializer.SelectReference(null, false);
						PdfBlockStream pdfBlockStream3 = referenceSerializer.IncreasePath(new MemoryStream(firstVersion[num3]));
						if (syncObjectLength == 2)
						{
							PdfBlockStream pdfBlockStream4 = new PdfBlockStream();
							FileTree.RemoveAddin(pdfBlockStream3, pdfCosDictionary, pdfBlockStream4);
							pdfBlockStream3 = pdfBlockStream4;
						}
						if (lockLength != null)
						{
							pdfBlockStream3 = RegisterComponent(pdfBlockStream3, firstName, pdfBlockStream);
						}
						pdfBlockStream3.WriteTo(pdfBlockStream2);
					}
					pdfBlockStream2.Position = 0L;
					// One bit per sample. The decoded data is re-encoded with CcittEncoder and
					// declared as CCITTFaxDecode with K -1 (pure two-dimensional coding in PDF
					// terms) and BlackIs1 false, replacing the FlateDecode filter set above.
					if (lastPath[0] == 1.0)
					{
						PdfStream pdfStream2 = new CcittEncoder(ShowBitmap, BatchBuildTemplate, pdfBlockStream2, firstName == ConnectionProvider.handler).Encode();
						pdfCosStream.InternalStream = pdfStream2;
						PdfCosDictionary pdfCosDictionary2 = new PdfCosDictionary();
						pdfCosDictionary2[PdfNames.Columns] = new PdfCosNumber(ShowBitmap);
						pdfCosDictionary2[PdfNames.K] = new PdfCosNumber(-1.0);
						pdfCosDictionary2[PdfNames.BlackIs1] = new PdfCosBoolean(false);
						pdfCosStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
						pdfCosStream[PdfNames.DecodeParms] = pdfCosDictionary2;
					}
					else
					{
						pdfCosStream.InternalStream = FileTree.ShowControl(pdfBlockStream2);
					}
				}
				break;
			case DeviceContext.syncObjectLength:
			case DeviceContext.firstName:
			case DeviceContext.uriCollection:
			{
				PdfCosDictionary pdfCosDictionary3 = new PdfCosDictionary();
				pdfCosDictionary3[PdfNames.Columns] = new PdfCosNumber(ShowBitmap);
				// Source K: DeviceContext.firstName gives 0, syncObjectLength gives 1 and
				// uriCollection gives -1. This describes the input to ReferenceEditor; the output
				// is later declared with K -1.
				int k = ((handler == DeviceContext.firstName) ? 0 : ((handler != DeviceContext.syncObjectLength) ? (-1) : 1));
				pdfCosDictionary3[PdfNames.K] = new PdfCosNumber(k);
				if (firstName == ConnectionProvider.handler)
				{
					pdfCosDictionary3[PdfNames.BlackIs1] = new PdfCosBoolean(true);
				}
				else
				{
					pdfCosDictionary3[PdfNames.BlackIs1] = new PdfCosBoolean(false);
				}
				if (!this.handler)
				{
					// For uriCollection and syncObjectLength, VectorCollection decodes all
					// segments together, using the messageMap value (default 0) and the
					// cancelLength entry value (default 1). Otherwise ReferenceEditor decodes
					// segment by segment.
					if (handler == DeviceContext.uriCollection || handler == DeviceContext.syncObjectLength)
					{
						int num4 = 0;
						int num5 = 1;
						if (nextAddress.ContainsKey(TextFileService.messageMap))
						{
							num4 = (int)nextAddress[TextFileService.messageMap].DisposePane;
						}
						if (nextAddress.ContainsKey(TextFileService.cancelLength))
						{
							num5 = (int)nextAddress[TextFileService.cancelLength].DisposePane;
						}
						VectorCollection vectorCollection = new VectorCollection(handler, ShowBitmap, BatchBuildTemplate, num4, firstVersion, num5);
						pdfBlockStream2 = vectorCollection.CopyPciture();
					}
					else
					{
						if (nextAddress.ContainsKey(TextFileService.messageMap))
						{
							pdfCosDictionary3[PdfNames.Rows] = new PdfCosNumber(nextAddress[TextFileService.messageMap].DisposePane);
						}
						ReferenceEditor referenceEditor = new ReferenceEditor(pdfCosDictionary3);
						for (int num6 = 0; num6 < firstVersion.Count; num6++)
						{
							PdfBlockStream pdfBlockStream5 = new PdfBlockStream();
							referenceEditor.JoinPackage(new PdfMemoryStream(firstVersion[num6]), pdfBlockStream5);
							pdfBlockStream5.WriteTo(pdfBlockStream2);
							referenceEditor.AddDomain();
						}
						// Rows is cleared so that it does not appear in the DecodeParms written to
						// the PDF.
						pdfCosDictionary3[PdfNames.Rows] = null;
					}
					pdfBlockStream2.Position = 0L;
					// The decoded rows are re-encoded. Because of this, K is overwritten with -1
					// below, while BlackIs1 keeps the value chosen from firstName.
					CcittEncoder ccittEncoder = new CcittEncoder(ShowBitmap, BatchBuildTemplate, pdfBlockStream2, false);
					pdfCosStream.InternalStream = ccittEncoder.Encode();
				}
				pdfCosStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
				pdfCosDictionary3[PdfNames.K] = new PdfCosNumber(-1.0);
				pdfCosStream[PdfNames.DecodeParms] = pdfCosDictionary3;
				break;
			}
			// These values get neither data nor a Filter entry.
			case DeviceContext.nextAddress:
			case DeviceContext.uri:
				break;
			}
			// An SMask is attached when eager splitting produced bytes, or in deferred mode
			// whenever an extra sample exists. It is an 8-bit DeviceGray image of the same size,
			// whose data comes from pdfBlockStream or, when deferred, from ListProcess.
			if ((pdfBlockStream != null && pdfBlockStream.Length > 0) || (this.handler && lockLength != null))
			{
				PdfCosStream pdfCosStream3 = null;
				if (this.handler)
				{
					StreamSet streamSet2 = new StreamSet(containerAvailable.DisposePane, uriCollection);
					streamSet2.firstVersion += new MethodEventArgs(ListProcess);
					pdfCosStream3 = streamSet2;
				}
				else
				{
					pdfCosStream3 = new PdfCosStream();
				}
				pdfCosStream3[PdfNames.Width] = new PdfCosNumber(ShowBitmap);
				pdfCosStream3[PdfNames.Height] = new PdfCosNumber(BatchBuildTemplate);
				pdfCosStream3[PdfNames.BitsPerComponent] = new PdfCosNumber(8.0);
				pdfCosStream3[PdfNames.Subtype] = PdfNames.Image;
				pdfCosStream3[PdfNames.ColorSpace] = PdfNames.DeviceGray;
				pdfCosStream3[PdfNames.Filter] = PdfNames.FlateDecode;
				if (!this.handler)
				{
					pdfCosStream3.InternalStream = FileTree.ShowControl(pdfBlockStream);
				}
				pdfCosStream[PdfNames.SMask] = pdfCosStream3;
			}
			return pdfCosStream;
		}
		/// <summary>
		/// Splits interleaved pixels into a three-byte colour stream and a mask stream, one row per
		/// Read. Only ConnectionProvider.firstName sizes the row buffers (width × sample count in,
		/// width × 3 out). Example: width 2 with four samples reads r0 g0 b0 a0 r1 g1 b1 a1, then
		/// writes r0 g0 b0 r1 g1 b1 and a0 a1.
		/// </summary>
		private PdfBlockStream RegisterComponent(Stream handler, ConnectionProvider syncObjectLength, Stream firstName)
		{
			PdfBlockStream pdfBlockStream = new PdfBlockStream();
			int num = 0;
			int num2 = 0;
			int num3 = ShowBitmap;
			bool flag = false;
			if (syncObjectLength == ConnectionProvider.firstName)
			{
				num = lastPath.Length * num3;
				num2 = 3 * num3;
			}
			byte[] array = new byte[num];
			byte[] array2 = new byte[num2];
			// Each Read is treated as one full row, so the input must return whole rows.
			while (handler.Read(array, 0, array.Length) > 0)
			{
				for (int i = 0; i < num3; i++)
				{
					Array.Copy(array, i * lastPath.Length, array2, 3 * i, 3);
				}
				if (firstName != null)
				{
					for (int j = 0; j < num3; j++)
					{
						firstName.WriteByte(array[4 * j + 3]);
						if (array[4 * j + 3] != byte.MaxValue)
						{
							flag = true;
						}
					}
				}
				pdfBlockStream.Write(array2, 0, array2.Length);
			}
			// If every mask byte was 255, the mask stream is emptied, so the Length > 0 test in
			// DisconnectMenuItem attaches no SMask.
			if (!flag)
			{
				firstName.SetLength(0L);
			}
			return pdfBlockStream;
		}
		/// <summary>
		/// Main-data handler for the deferred StreamSet. It reloads the segment tables, reads each
		/// segment through a QueueTree bounded by its byte count, compresses it with a DialogTree
		/// and passes each output chunk to SplitPackage.RebuildPane. A final
		/// ShowReference/SelectMenuItem flush, one more RebuildPane and SplitPackage.ListDialog
		/// finish the output.
		/// </summary>
		private void PrintDockingPane(Stream handler, MenuContext syncObjectLength, long firstName)
		{
			SortComponent();
			if (uri == null)
			{
				return;
			}
			byte[] array = new byte[1048576];
			byte[] array2 = new byte[1048576];
			byte[] array3 = new byte[5242880];
			// stream wraps the fixed-size array3. Its Position is reset before each IncreasePath,
			// so afterwards Position is the number of bytes produced for that chunk, and each
			// chunk's output must fit in array3.
			MemoryStream stream = new MemoryStream(array3);
			DialogTree dialogTree = new DialogTree(stream, DriveEditor.handler, PathFactory.firstVersion);
			int num = 0;
			int num2 = 0;
			switch (this.syncObjectLength)
			{
			case DeviceContext.handler:
				// The object number passed as firstName goes to SplitPackage.SortComponent before
				// any data is written.
				syncObjectLength.SplitPackage.SortComponent((int)firstName, 0);
				for (int i = 0; i < uri.Length; i++)
				{
					handler.Seek(uri[i], SeekOrigin.Begin);
					for (QueueTree queueTree = new QueueTree(handler, lastName[i]); (num2 = queueTree.Read(array, 0, array.Length)) > 0; num2 = queueTree.Read(array, 0, array.Length))
					{
						// With an extra sample, every fourth byte is dropped: r g b a r g b a
						// becomes r g b r g b.
						if (lockLength != null)
						{
							num = 0;
							for (int j = 0; j < num2; j += 4)
							{
								array2[num++] = array[j];
								array2[num++] = array[j + 1];
								array2[num++] = array[j + 2];
							}
							stream.Position = 0L;
							dialogTree.IncreasePath(array2, 0, num);
							syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
						}
						else
						{
							stream.Position = 0L;
							dialogTree.IncreasePath(array, 0, num2);
							syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
						}
					}
				}
				stream.Position = 0L;
				dialogTree.ShowReference();
				dialogTree.SelectMenuItem();
				syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
				syncObjectLength.SplitPackage.ListDialog(syncObjectLength.SelectReference);
				break;
			case DeviceContext.lastName:
			case DeviceContext.firstVersion:
			{
				byte[] array4 = null;
				long num3 = 0L;
				PdfMemoryStream pdfMemoryStream = new PdfMemoryStream(8388608);
				// Segments are first run through dialogTree2 into pdfMemoryStream. Its Buffer and
				// Position give the bytes produced, which are then optionally stripped and
				// compressed as in the case above.
				DialogTree dialogTree2 = new DialogTree(pdfMemoryStream, DriveEditor.syncObjectLength, PathFactory.firstVersion);
				syncObjectLength.SplitPackage.SortComponent((int)firstName, 0);
				for (int k = 0; k < uri.Length; k++)
				{
					handler.Seek(uri[k], SeekOrigin.Begin);
					for (QueueTree queueTree2 = new QueueTree(handler, lastName[k]); (num2 = queueTree2.Read(array, 0, array.Length)) > 0; num2 = queueTree2.Read(array, 0, array.Length))
					{
						pdfMemoryStream.Position = 0L;
						dialogTree2.IncreasePath(array, 0, num2);
						array4 = pdfMemoryStream.Buffer;
						num3 = pdfMemoryStream.Position;
						if (lockLength != null)
						{
							num = 0;
							// The bounds checks keep a trailing group shorter than four bytes,
							// without its missing bytes.
							for (int l = 0; l < num3; l += 4)
							{
								array2[num++] = array4[l];
								if (l + 1 < num3)
								{
									array2[num++] = array4[l + 1];
								}
								if (l + 2 < num3)
								{
									array2[num++] = array4[l + 2];
								}
							}
							stream.Position = 0L;
							dialogTree.IncreasePath(array2, 0, num);
							syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
						}
						else
						{
							stream.Position = 0L;
							dialogTree.IncreasePath(array4, 0, (int)num3);
							syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
						}
					}
					// dialogTree2 is flushed after each segment, so that segment's remaining
					// output is passed on before the next segment starts.
					pdfMemoryStream.Position = 0L;
					dialogTree2.ShowReference();
					dialogTree2.SelectMenuItem();
					array4 = pdfMemoryStream.Buffer;
					num3 = pdfMemoryStream.Position;
					if (num3 > 0)
					{
						if (lockLength != null)
						{
							num = 0;
							for (int m = 0; m < num3; m += 4)
							{
								array2[num++] = array4[m];
								if (m + 1 < num3)
								{
									array2[num++] = array4[m + 1];
								}
								if (m + 2 < num3)
								{
									array2[num++] = array4[m + 2];
								}
							}
							stream.Position = 0L;
							dialogTree.IncreasePath(array2, 0, num);
							syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
						}
						else
						{
							stream.Position = 0L;
							dialogTree.IncreasePath(array4, 0, (int)num3);
							syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
						}
					}
				}
				stream.Position = 0L;
				dialogTree.ShowReference();
				dialogTree.SelectMenuItem();
				syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
				syncObjectLength.SplitPackage.ListDialog(syncObjectLength.SelectReference);
				break;
			}
			case DeviceContext.containerAvailable:
			{
				byte[] array4 = null;
				long num3 = 0L;
				MemoryStream input = new MemoryStream(array);
				PdfMemoryStream pdfMemoryStream2 = new PdfMemoryStream(8388608);
				ReferenceSerializer referenceSerializer = new ReferenceSerializer((PdfCosDictionary)null, true);
				int[] array5 = new int[4];
				int num4 = 0;
				int num5 = 0;
				int num6 = 0;
				// num6 is the bytes per pixel: 3 for ConnectionProvider.firstName and 4 for
				// nextAddress, plus 1 with an extra sample.
				switch (this.firstName)
				{
				case ConnectionProvider.firstName:
					num6 = 3;
					break;
				case ConnectionProvider.nextAddress:
					num6 = 4;
					break;
				}
				if (lockLength != null)
				{
					num6++;
				}
				int num7 = ShowBitmap;
				syncObjectLength.SplitPackage.SortComponent((int)firstName, 0);
				for (int n = 0; n < uri.Length; n++)
				{
					// The running sums and the serializer are reset for each segment, so each
					// segment starts at the beginning of a row.
					array5[0] = (array5[1] = (array5[2] = (array5[3] = 0)));
					num4 = 0;
					num5 = 0;
					referenceSerializer.SelectReference(null, true);
					referenceSerializer.SplitProject();
					handler.Seek(uri[n], SeekOrigin.Begin);
					for (QueueTree queueTree3 = new QueueTree(handler, lastName[n]); (num2 = queueTree3.Read(array, 0, array.Length)) > 0; num2 = queueTree3.Read(array, 0, array.Length))
					{
						// input wraps array, so the chunk just read from the QueueTree is what the
						// serializer consumes.
						input.Position = 0L;
						pdfMemoryStream2.Position = 0L;
						referenceSerializer.SplitPackage();
						referenceSerializer.IncreasePath(input, pdfMemoryStream2);
						array4 = pdfMemoryStream2.Buffer;
						num3 = pdfMemoryStream2.Position;
						// Each byte is added modulo 256 to the previous byte of the same
						// component, and the sums reset every width × num6 bytes. Example with
						// three components: 10 20 30 5 5 5 becomes 10 20 30 15 25 35.
						if (uriCollection == 2)
						{
							for (int num9 = 0; num9 < num3; num9++)
							{
								num5 = num9 % num6;
								array4[num9] = (byte)((array4[num9] + array5[num5]) % 256);
								array5[num5] = array4[num9];
								num4++;
								num4 %= num7 * num6;
								if (num4 == 0)
								{
									array5[0] = (array5[1] = (array5[2] = (array5[3] = 0)));
									num4 = 0;
									num5 = 0;
								}
							}
						}
						if (lockLength != null)
						{
							num = 0;
							for (int num10 = 0; num10 < num3; num10 += 4)
							{
								array2[num++] = array4[num10];
								if (num10 + 1 < num3)
								{
									array2[num++] = array4[num10 + 1];
								}
								if (num10 + 2 < num3)
								{
									array2[num++] = array4[num10 + 2];
								}
							}
							stream.Position = 0L;
							dialogTree.IncreasePath(array2, 0, num);
							syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
						}
						else
						{
							stream.Position = 0L;
							dialogTree.IncreasePath(array4, 0, (int)num3);
							syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
						}
					}
				}
				stream.Position = 0L;
				dialogTree.ShowReference();
				dialogTree.SelectMenuItem();
				syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
				syncObjectLength.SplitPackage.ListDialog(syncObjectLength.SelectReference);
				break;
			}
			// The whole image is decoded segment by segment with ReferenceEditor into one block
			// stream, then re-encoded with CcittEncoder. It passes through
			// SplitPackage.UpdateCondition and is written in one piece rather than in chunks.
			case DeviceContext.syncObjectLength:
			case DeviceContext.firstName:
			case DeviceContext.uriCollection:
			{
				PdfCosDictionary pdfCosDictionary = new PdfCosDictionary();
				pdfCosDictionary[PdfNames.Columns] = new PdfCosNumber(ShowBitmap);
				int k2 = ((this.syncObjectLength == DeviceContext.syncObjectLength) ? 1 : ((this.syncObjectLength == DeviceContext.firstName) ? 0 : (-1)));
				pdfCosDictionary[PdfNames.K] = new PdfCosNumber(k2);
				pdfCosDictionary[PdfNames.BlackIs1] = new PdfCosBoolean(false);
				PdfBlockStream pdfBlockStream = new PdfBlockStream();
				ReferenceEditor referenceEditor = new ReferenceEditor(pdfCosDictionary);
				for (int num11 = 0; num11 < uri.Length; num11++)
				{
					handler.Seek(uri[num11], SeekOrigin.Begin);
					QueueTree input2 = new QueueTree(handler, lastName[num11]);
					referenceEditor.JoinPackage(input2).WriteTo(pdfBlockStream);
				}
				pdfBlockStream.Position = 0L;
				CcittEncoder ccittEncoder = new CcittEncoder(ShowBitmap, BatchBuildTemplate, pdfBlockStream, this.firstName == ConnectionProvider.handler);
				pdfBlockStream = (PdfBlockStream)ccittEncoder.Encode();
				pdfBlockStream = (PdfBlockStream)syncObjectLength.SplitPackage.UpdateCondition(pdfBlockStream, (int)firstName, 0);
				pdfBlockStream.WriteTo(syncObjectLength.SelectReference);
				break;
			}
			case DeviceContext.nextAddress:
				break;
			}
		}
		/// <summary>
		/// Mask handler for the deferred SMask stream. It reads and compresses like
		/// PrintDockingPane, but keeps only the fourth byte of each group of four, giving one mask
		/// byte per pixel. SortComponent runs only when the tables are not loaded yet, and the
		/// scratch output array3 is smaller than in PrintDockingPane.
		/// </summary>
		private void ListProcess(Stream handler, MenuContext syncObjectLength, long firstName)
		{
			if (uri == null)
			{
				SortComponent();
			}
			if (uri == null)
			{
				return;
			}
			byte[] array = new byte[1048576];
			byte[] array2 = new byte[1048576];
			int num = 0;
			byte[] array3 = new byte[90000];
			MemoryStream stream = new MemoryStream(array3);
			DialogTree dialogTree = new DialogTree(stream, DriveEditor.handler, PathFactory.firstVersion);
			int num2 = 0;
			switch (this.syncObjectLength)
			{
			case DeviceContext.handler:
				syncObjectLength.SplitPackage.SortComponent((int)firstName, 0);
				for (int i = 0; i < uri.Length; i++)
				{
					handler.Seek(uri[i], SeekOrigin.Begin);
					for (QueueTree queueTree = new QueueTree(handler, lastName[i]); (num2 = queueTree.Read(array, 0, array.Length)) > 0; num2 = queueTree.Read(array, 0, array.Length))
					{
						// r g b a r g b a yields a a.
						num = 0;
						for (int j = 0; j < num2; j += 4)
						{
							array2[num++] = array[j + 3];
						}
						stream.Position = 0L;
						dialogTree.IncreasePath(array2, 0, num);
						syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
					}
				}
				stream.Position = 0L;
				dialogTree.ShowReference();
				dialogTree.SelectMenuItem();
				syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
				syncObjectLength.SplitPackage.ListDialog(syncObjectLength.SelectReference);
				break;
			case DeviceContext.lastName:
			case DeviceContext.firstVersion:
			{
				byte[] array4 = null;
				long num3 = 0L;
				PdfMemoryStream pdfMemoryStream = new PdfMemoryStream(8388608);
				DialogTree dialogTree2 = new DialogTree(pdfMemoryStream, DriveEditor.syncObjectLength, PathFactory.firstVersion);
				syncObjectLength.SplitPackage.SortComponent((int)firstName, 0);
				for (int k = 0; k < uri.Length; k++)
				{
					handler.Seek(uri[k], SeekOrigin.Begin);
					for (QueueTree queueTree2 = new QueueTree(handler, lastName[k]); (num2 = queueTree2.Read(array, 0, array.Length)) > 0; num2 = queueTree2.Read(array, 0, array.Length))
					{
						pdfMemoryStream.Position = 0L;
						dialogTree2.IncreasePath(array, 0, num2);
						array4 = pdfMemoryStream.Buffer;
						num3 = pdfMemoryStream.Position;
						num = 0;
						// The l + 3 < num3 test skips a trailing group shorter than four bytes,
						// because it has no mask byte.
						for (int l = 0; l < num3; l += 4)
						{
							if (l + 3 < num3)
							{
								array2[num++] = array4[l + 3];
							}
						}
						stream.Position = 0L;
						dialogTree.IncreasePath(array2, 0, num);
						syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
					}
					pdfMemoryStream.Position = 0L;
					dialogTree2.ShowReference();
					dialogTree2.SelectMenuItem();
					array4 = pdfMemoryStream.Buffer;
					num3 = pdfMemoryStream.Position;
					if (num3 > 0)
					{
						num = 0;
						for (int m = 0; m < num3; m += 4)
						{
							if (m + 3 < num3)
							{
								array2[num++] = array4[m + 3];
							}
						}
						stream.Position = 0L;
						dialogTree.IncreasePath(array2, 0, num);
						syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
					}
				}
				stream.Position = 0L;
				dialogTree.ShowReference();
				dialogTree.SelectMenuItem();
				syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
				syncObjectLength.SplitPackage.ListDialog(syncObjectLength.SelectReference);
				break;
			}
			case DeviceContext.containerAvailable:
			{
				byte[] array4 = null;
				long num3 = 0L;
				MemoryStream input = new MemoryStream(array);
				PdfMemoryStream pdfMemoryStream2 = new PdfMemoryStream(8388608);
				ReferenceSerializer referenceSerializer = new ReferenceSerializer((PdfCosDictionary)null, true);
				int[] array5 = new int[4];
				int num4 = 0;
				int num5 = 0;
				// Here the pixel width is 3 bytes, or 4 with an extra sample, whatever firstName
				// is.
				int num6 = 3;
				if (lockLength != null)
				{
					num6 = 4;
				}
				int num7 = ShowBitmap;
				syncObjectLength.SplitPackage.SortComponent((int)firstName, 0);
				for (int n = 0; n < uri.Length; n++)
				{
					array5[0] = (array5[1] = (array5[2] = (array5[3] = 0)));
					num4 = 0;
					num5 = 0;
					referenceSerializer.SelectReference(null, true);
					referenceSerializer.SplitProject();
					handler.Seek(uri[n], SeekOrigin.Begin);
					for (QueueTree queueTree3 = new QueueTree(handler, lastName[n]); (num2 = queueTree3.Read(array, 0, array.Length)) > 0; num2 = queueTree3.Read(array, 0, array.Length))
					{
						input.Position = 0L;
						pdfMemoryStream2.Position = 0L;
						referenceSerializer.IncreasePath(input, pdfMemoryStream2);
						array4 = pdfMemoryStream2.Buffer;
						num3 = pdfMemoryStream2.Position;
						// Same running-sum step as in PrintDockingPane, applied before the mask
						// bytes are picked out.
						if (uriCollection == 2)
						{
							for (int num9 = 0; num9 < num3; num9++)
							{
								num5 = num9 % num6;
								array4[num9] = (byte)((array4[num9] + array5[num5]) % 256);
								array5[num5] = array4[num9];
								num4++;
								num4 %= num7 * num6;
								if (num4 == 0)
								{
									array5[0] = (array5[1] = (array5[2] = (array5[3] = 0)));
									num4 = 0;
									num5 = 0;
								}
							}
						}
						num = 0;
						for (int num10 = 0; num10 < num3; num10 += 4)
						{
							if (num10 + 3 < num3)
							{
								array2[num++] = array4[num10 + 3];
							}
						}
						stream.Position = 0L;
						dialogTree.IncreasePath(array2, 0, num);
						syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
					}
				}
				stream.Position = 0L;
				dialogTree.ShowReference();
				dialogTree.SelectMenuItem();
				syncObjectLength.SplitPackage.RebuildPane(array3, 0, (int)stream.Position, syncObjectLength.SelectReference);
				syncObjectLength.SplitPackage.ListDialog(syncObjectLength.SelectReference);
				break;
			}
			// These compression values write nothing to the mask stream.
			case DeviceContext.syncObjectLength:
			case DeviceContext.firstName:
			case DeviceContext.uriCollection:
			case DeviceContext.nextAddress:
			case DeviceContext.uri:
				break;
			}
		}
	}
}
