/*
 * Downloads the media of each selected Snapchat story into the extract directory, naming each file
 * after the last segment of the story URL. Each story with a download file gets a download task;
 * its continuation writes the stream, counts the saved file and reports progress. Stories without
 * a download file report progress at once. RunExtraction waits for every task before setting the
 * final message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
	sealed class WindowsPhoneSnapChatExtractor : BaseExtractor
	{
		#region Overriden Properties

        public override string Title
        {
            get
            {
                return StringResolver.WindowsPhoneExtractor_EventExtractorTitle;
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
				return StringResolver.WindowsPhoneExtractor_SnapChatFileFormat;
			}
		}

		protected override DVMTagAttribute[] SupportedDataViewModels
		{
			get
			{
				return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(SnapchatStory)) };
			}
		}

		#endregion Overriden Properties

		#region Overriden Methods

		public override void RunExtraction(DataViewModel[] dataViewModels)
		{
            var snapchatStories = ArrayUtilities.ConvertAll<SnapchatStory, DataViewModel>(dataViewModels, dataViewModel => dataViewModel as SnapchatStory);

			if (!Directory.Exists(ExtractDirectory))
			{
				var directoryInfo = Directory.CreateDirectory(ExtractDirectory);
			}

			// The inherited count of saved files starts at zero and rises only when a stream is
			// actually written.
			normalExtractedCount = 0;
			var tasks = new List<Task>();

			int storyCount = snapchatStories.Count();
			int counterProcessCount = 0;
			// Progress is the finished count over the story count, so with 5 stories the second
			// one done reports 2/5 = 0.4. It is called once per story whether or not anything was
			// saved, so the last call reports 1.
			Action reportPercentageFunc = delegate
			{
                int currentProcessCount = ++counterProcessCount;
				ReportPercentageExtraction((float)currentProcessCount / storyCount);
			};
			ReportPercentageExtraction(0f);
            ReportNumberExtracted(false);
            foreach (var snapchatStory in snapchatStories)
			{
				if (snapchatStory.DownloadFile != null)
				{
					DownloadUtilities.DownloadFileIfCan(snapchatStory.DownloadFile);
					tasks.Add(
						snapchatStory.DownloadFile.DownloadStream(CancellationToken.None).
							ContinueWith((downloadFile) => {
								// A null result skips the file but still counts toward progress.
								// If the download task faulted, reading Result throws, the
								// continuation faults, and Task.WaitAll rethrows the error as an
								// AggregateException.
								if (downloadFile.Result != null)
								{
                                    // The name comes only from the URL's last segment, so a URL
                                    // ending in /a/b.mp4 gives b.mp4. Two stories sharing that
                                    // name overwrite each other through FileMode.Create.
                                    using (var fileStream = new FileStream(System.IO.Path.Combine(ExtractDirectory, System.IO.Path.GetFileName(snapchatStory.Url)), FileMode.Create))
									{
										downloadFile.Result.CopyTo(fileStream);
										// Continuations run concurrently, so the shared count is
										// raised under a lock on the story array.
										lock (snapchatStories)
											normalExtractedCount++;
									}
								}
								reportPercentageFunc();
							}));
				}
				else
					reportPercentageFunc();
			}
			Task.WaitAll(tasks.ToArray());
			FinalExtractionMessage = StringResolver.WindowsPhoneExtractor_EventExtractor_DownloadedMessage;
		}

		#endregion Overriden Methods
	}
}
