/*
 * Saves every attachment of the selected message items into the extract directory in parallel,
 * then writes text files of the messages themselves next to them. The generic parameter decides
 * which message type is supported and shapes the title. RunExtraction does the work in order: it
 * flattens the attachments and starts one save task per attachment. Each task's continuation
 * reports progress under a shared lock. RunExtraction waits for all continuations, then clears the
 * current file and item, and only then writes the text files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
	[ExtractorInformation(1, false, false, ExtractorType.Default)]
	sealed partial class AttachmentExtractor<T> : BaseExtractor where T : DataViewModel, IMessage
	{
		private readonly string title;

		/// <summary>
		/// Short message items keep the bare tag name as their title. Any other message type gets
		/// the shared messaging suffix appended.
		/// </summary>
		public AttachmentExtractor()
		{
			DVMTagAttribute tag = DataViewModelTag.GetFromType(typeof(T));
			title = tag == DataViewModelTag.GetFromType(typeof(Sms))
				? tag.Named
				: tag.Named + StringResolver.WindowsPhoneExtractor_MessagingExtractor_TitleSuffix;
		}

		#region Overriden Properties

		public override string Title
		{
			get
			{
				return title;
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
				return StringResolver.Extractor_AttachmentsFileFormat;
			}
		}

		protected override DVMTagAttribute[] SupportedDataViewModels
		{
			get
			{
				return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(T)) };
			}
		}

		#endregion Overriden Properties

		private static string ReplaceExtension(string path, string extension, bool forceExtension = false)
		{
			int separatorIndex = path.LastIndexOfAny(new char[] { '/', '\\' });
			string fileName = path.Substring(separatorIndex >= 0 ? separatorIndex : 0);
			int dotIndex = fileName.LastIndexOf('.');
			string currentExtension = dotIndex != -1 && dotIndex != fileName.Length - 1 ? fileName.Substring(dotIndex + 1) : "";
			if (currentExtension == "" && !forceExtension)
				return path;
			return path.Substring(0, path.Length - currentExtension.Length - (dotIndex == -1 ? 0 : 1)) + StringResolver.Extractor_ExtensionSeparator + extension;
		}

		#region Overriden Methods

		public override void RunExtraction(DataViewModel[] dataViewModels)
		{
			// The as cast turns any model that is not an IMessage into null rather than throwing.
			var messages = ArrayUtilities.ConvertAll<IMessage, DataViewModel>(dataViewModels, dataViewModel => dataViewModel as IMessage);

			if (!Directory.Exists(ExtractDirectory))
			{
				var directoryInfo = Directory.CreateDirectory(ExtractDirectory);
			}

			// This query is lazy. Count enumerates it once and task creation enumerates it again,
			// so each message's Attachments is read twice.
			var attachments = messages.SelectMany(message => message.Attachments);
			var syncRoot = new object();
			int processedCount = 0;
			int attachmentCount = attachments.Count();
			// Continuations run concurrently, so the counter and the report are guarded by
			// syncRoot. With 4 attachments, the third one to finish reports 3/4 = 0.75. With no
			// attachments this never runs, so the zero divisor is never used.
			Action<Task> reportProgress = task =>
			{
				lock (syncRoot)
				{
					processedCount++;
					ReportPercentageExtraction((float)processedCount / (float)attachmentCount);
				}
			};
			ReportPercentageExtraction(0);
			ReportNumberExtracted(false);
			// WaitAll waits on the continuations, not on the save tasks. A continuation completes
			// even when its save throws, so a failed attachment still advances progress and raises
			// nothing here.
			Task.WaitAll(attachments.Select(attachment => Task.Factory.StartNew(() => SaveAttachment(attachment)).ContinueWith(reportProgress)).ToArray());
			SetCurrentFile(null);
			SetCurrentItem(null);
			ReportPercentageExtraction(1);
			ReportNumberExtracted(true);

			// The text files are built from the original models cast to IMessageSource, after all
			// attachments are saved, and are written with a no-op per-file callback.
			var textFiles = MessageFormatter.CreateTextFiles(ArrayUtilities.ConvertAll<IMessageSource, DataViewModel>(dataViewModels, dataViewModel => dataViewModel as IMessageSource));
			FileUtilities.Save(ExtractDirectory, textFiles, Encoding.UTF8, path => { });
		}

		#endregion Overriden Methods

		/// <summary>
		/// A null file gives an already completed task holding Stream.Null, so callers can await
		/// either case the same way. Otherwise a download is attempted first and the stream task
		/// comes from the file itself.
		/// </summary>
		private Task<Stream> GetAttachmentStream(DownloadableFile file)
		{
			if (file == null)
			{
				var completionSource = new TaskCompletionSource<Stream>();
				completionSource.SetResult(Stream.Null);
				return completionSource.Task;
			}
			DownloadUtilities.DownloadFileIfCan(file);
			return file.DownloadStream(CancellationToken.None);
		}

		/// <summary>
		/// Extends the base settings with two extra file names listed as additional files.
		/// </summary>
		public override ExtractorSettings CreateSettings(SettingsContext context)
		{
			ExtractorSettings settings = base.CreateSettings(context);
			settings.AdditionalFiles = new string[] { StringResolver.WindowsPhoneExtractor_AttachmentExtractor_FirstSetting, StringResolver.WindowsPhoneExtractor_AttachmentExtractor_SecondSetting };
			return settings;
		}
	}
}
