/*
 * Holds the results of reading an XML description. XmlFileDesigner carries two strings, a string
 * array, six long values and a PdfCosArray, and OutlineService is a list of them. FunctionSet
 * carries three strings and a nested AddinQueue, which is a list of FunctionSet, so the sets can
 * form a tree. AssistantConverter loads an XML document from a stream and passes it to
 * ReferenceService. It runs that service's ExtractDomain and then takes its HideStream queue and
 * OpenPane string.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core.Xml;

namespace Mivoza.Pdf.NetStandard
{
	internal class XmlFileDesigner
	{
		internal XmlFileDesigner()
		{
		}

		internal string DeployFunction
		{
			get
			{
				return this.currentAddress;
			}
			set
			{
				this.currentAddress = value;
			}
		}

		internal string DeleteSolution
		{
			get
			{
				return this.nextLine;
			}
			set
			{
				this.nextLine = value;
			}
		}

		internal string[] ShowGroup
		{
			get
			{
				return this.userDataSet;
			}
			set
			{
				this.userDataSet = value;
			}
		}

		internal long ExtractPciture
		{
			get
			{
				return this.messageHeader;
			}
			set
			{
				this.messageHeader = value;
			}
		}

		internal long AddDockingPane
		{
			get
			{
				return this.valuesInstance;
			}
			set
			{
				this.valuesInstance = value;
			}
		}

		internal long ReplaceConfig
		{
			get
			{
				return this.syncObjectToken;
			}
			set
			{
				this.syncObjectToken = value;
			}
		}

		internal long IncreaseFile
		{
			get
			{
				return this.activeLock;
			}
			set
			{
				this.activeLock = value;
			}
		}

		internal long ChangeToolbar
		{
			get
			{
				return this.filterEnabled;
			}
			set
			{
				this.filterEnabled = value;
			}
		}

		internal long NavigateAction
		{
			get
			{
				return this.wrapperAvailable;
			}
			set
			{
				this.wrapperAvailable = value;
			}
		}

		internal Core.Cos.PdfCosArray OrderEmulator
		{
			get
			{
				return this.lineLength;
			}
			set
			{
				this.lineLength = value;
			}
		}

		private string currentAddress;

		private string nextLine;

		private string[] userDataSet;

		private Core.Cos.PdfCosArray lineLength;

		/// <summary>
		/// Every long field starts at long.MaxValue, so a value that was never assigned reads as
		/// long.MaxValue and can be told apart from an assigned 0.
		/// </summary>
		private long messageHeader = long.MaxValue;

		private long valuesInstance = long.MaxValue;

		private long syncObjectToken = long.MaxValue;

		private long activeLock = long.MaxValue;

		private long filterEnabled = long.MaxValue;

		private long wrapperAvailable = long.MaxValue;
	}

	internal class OutlineService : List<XmlFileDesigner>
	{
		internal OutlineService()
		{
		}
	}

	internal class FunctionSet
	{
		/// <summary>
		/// Stores the arguments as given; ShowControl stays null until it is set separately.
		/// </summary>
		internal FunctionSet(string currentAddress, string nextLine, string[] userDataSet)
		{
			this.currentAddress = currentAddress;
			this.nextLine = nextLine;
			this.userDataSet = userDataSet;
		}

		internal string OpenPane
		{
			get
			{
				return this.currentAddress;
			}
			set
			{
				this.currentAddress = value;
			}
		}

		internal string ExtractDomain
		{
			get
			{
				return this.nextLine;
			}
			set
			{
				this.nextLine = value;
			}
		}

		internal string[] DeployContext
		{
			get
			{
				return this.userDataSet;
			}
			set
			{
				this.userDataSet = value;
			}
		}

		internal AddinQueue ShowControl
		{
			get
			{
				return this.messageHeader;
			}
			set
			{
				this.messageHeader = value;
			}
		}

		private string currentAddress;

		private string nextLine;

		private string[] userDataSet;

		private AddinQueue messageHeader;
	}

	internal sealed class AddinQueue : List<FunctionSet>
	{
		internal AddinQueue(AssistantConverter currentAddress)
		{
		}
	}

	internal class AssistantConverter
	{
		/// <summary>
		/// Starting OpenPane at "" means it is never null unless a caller assigns null.
		/// </summary>
		internal AssistantConverter()
		{
			this.nextLine = "";
		}

		/// <summary>
		/// Parses the stream at once, so any load or parse exception comes out of the constructor;
		/// this constructor does not dispose the stream.
		/// </summary>
		internal AssistantConverter(Stream stream)
		{
			this.nextLine = "";
			this.DeployFunction(stream);
		}

		internal string OpenPane
		{
			get
			{
				return this.nextLine;
			}
			set
			{
				this.nextLine = value;
			}
		}

		internal string ExtractDomain
		{
			get
			{
				return this.userDataSet;
			}
		}

		internal AddinQueue DeployContext
		{
			get
			{
				return this.messageHeader;
			}
		}

		internal static AssistantConverter ShowControl(Stream stream)
		{
			return AssistantConverter.ShowControl("", stream);
		}

		/// <summary>
		/// The finally block disposes the stream whenever path is non-null, even if parsing throws.
		/// The one-argument overload passes "", so it always disposes. Passing null leaves the
		/// stream open for the caller.
		/// </summary>
		internal static AssistantConverter ShowControl(string path, Stream stream)
		{
			AssistantConverter converter = new AssistantConverter();
			try
			{
				converter.DeployFunction(stream);
			}
			finally
			{
				if (path != null)
				{
					stream.Dispose();
				}
			}
			return converter;
		}

		public void RemoveAddin()
		{
			this.AddMethod(true);
		}

		protected void AddMethod(bool disposing)
		{
			if (!this.currentAddress)
			{
				if (this.nextLine != "")
				{
					this.currentAddress = true;
				}
			}
		}

		/// <summary>
		/// HideStream and OpenPane are read only after ExtractDomain has run on the loaded
		/// document. Each call replaces any queue and string taken from an earlier load.
		/// </summary>
		protected void DeployFunction(Stream stream)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(stream);
			ReferenceService referenceService = new ReferenceService(xmlDocument);
			referenceService.ExtractDomain();
			this.messageHeader = referenceService.HideStream;
			this.userDataSet = referenceService.OpenPane;
		}

		private string nextLine;

		private string userDataSet;

		private AddinQueue messageHeader;

		private bool currentAddress = true;
	}
}
