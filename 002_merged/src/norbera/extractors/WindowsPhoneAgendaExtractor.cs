/*
 * Converts the selected appointments to calendar data through CalendarUtilities and saves it as
 * one file with a fixed name in the extract directory. The directory is created first when it is
 * absent.
 */
using System.IO;
using System.Text;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
	[ExtractorInformation(1, false, false, ExtractorType.Default)]
	sealed class WindowsPhoneAgendaExtractor : BaseExtractor
	{
		#region Overriden Properties

		public override string Title
		{
			get
			{
                return StringResolver.WindowsPhoneExtractor_AgendaExtractorTitle;
            }
		}

		public override string Description
		{
			get
			{
				return FileFormat;
			}
		}

		public override string FileFormat
		{
			get
			{
				return StringResolver.WindowsPhoneExtractor_AgendaFileFormat;
			}
		}

		protected override DVMTagAttribute[] SupportedDataViewModels
		{
			get
			{
				return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(Appointment)) };
			}
		}

		#endregion Overriden Properties

		#region Ovewriden Methods

		public override void RunExtraction(DataViewModel[] dataViewModels)
		{
			// Models that are not Appointment become null through the as cast.
			var appointments = ArrayUtilities.ConvertAll<Appointment, DataViewModel>(dataViewModels, dataViewModel => dataViewModel as Appointment);

			if (!Directory.Exists(ExtractDirectory))
			{
				var directoryInfo = Directory.CreateDirectory(ExtractDirectory);
			}

			// Uses a UTF-8 encoding that emits no byte order mark. The Encoding.UTF8 instance
			// passed by the other extractors does carry one.
			FileUtilities.Save(Path.Combine(ExtractDirectory, StringResolver.WindowsPhoneExtractor_AgendaExtractor_AgendaFileName),
			        CalendarUtilities.Serialize(appointments), new UTF8Encoding(false));
		}
		#endregion Ovewriden Methods
	}
}
