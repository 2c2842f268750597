/*
 * Extracts the downloadable files of selected PhotoLibraryItemVM entries into a folder under
 * extractDirectory and records how the batch went. ShowAddin creates one IconDictionary per call
 * to hold the output folder, the manifest hashes already seen and a counter per target path. Each
 * file is mapped to a target path, and duplicates, paths outside the folder and files already on
 * disk are dropped. The rest go to BatchDownloads, whose callback counts successes and reports
 * byte progress against the total size. SelectMemory then exposes the outcome code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using merged;
using norbera.provider;

namespace merged
{
	[ComponentStream(1, true, false, 0)]
	internal sealed class PartitionSerializer : NetworkProvider
	{
		/// <summary>
		/// Outcome code set at the end of ShowAddin: 1, 0 or -1. It stays 0 until ShowAddin first
		/// runs.
		/// </summary>
		private int activeName;

		public PartitionSerializer()
		{
		}

		public override bool UnregisterOutline
		{
			get
			{
				return true;
			}
		}

		public override string DisableComponent
		{
			get
			{
				return MemoryDesigner.PublishResource(73639);
			}
		}

		protected override DVMTagAttribute[] UnregisterPane
		{
			get
			{
				return new DVMTagAttribute[]
				{
					ActionLoader.JoinCommand(typeof(PhotoLibraryItemVM))
				};
			}
		}

		public override string EditOutline
		{
			get
			{
				return null;
			}
		}

		public override int SelectMemory
		{
			get
			{
				return this.activeName;
			}
		}

		public override string TestConnection
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Counts the non-null arguments, so (a, null, b) gives 2.
		/// </summary>
		private int ConnectStub(params object[] values)
		{
            int num = 0;
			object[] array = values;
			int i = 0;

			while (i < array.Length)
			{
				if (array[i] != null)
				{
					num++;
				}

				i++;
			}

			return num;
		}

		public override void ShowAddin(DataViewModel[] args)
		{
            IconDictionary closure = new IconDictionary();
			closure.idHandle = this;
			// The folder is created up front so that IsInsideOutputFolder and the downloads have
			// an existing root.
			closure.userDataHandle = Path.Combine(this.extractDirectory, this.PublishPartition);

			if (!Directory.Exists(closure.userDataHandle))
			{
                Directory.CreateDirectory(closure.userDataHandle);
			}

			closure.urlInitialized = new HashSet<string>();
			closure.childOutput = new Dictionary<string, int>();

            // Flattens each item's FilesToDownload, pairs each file with a target path, and keeps
            // only pairs that have a file. ToList enumerates once, so UncheckEditor's hash set and
            // name counters change exactly once per file.
            var list = args.Cast<PhotoLibraryItemVM>().SelectMany(new Func<PhotoLibraryItemVM, IEnumerable<FileVM>>(PartitionSerializer.Lambdas.userDataHandle ?? (PartitionSerializer.Lambdas.userDataHandle = new Func<PhotoLibraryItemVM, IEnumerable<FileVM>>(PartitionSerializer.Lambdas.urlInitialized.DeleteBitmap)))).Select(new Func<FileVM, ValueTuple<FileVM, string>>(closure.UncheckEditor)).Where(new Func<ValueTuple<FileVM, string>, bool>(PartitionSerializer.Lambdas.childOutput ?? (PartitionSerializer.Lambdas.childOutput = new Func<ValueTuple<FileVM, string>, bool>(PartitionSerializer.Lambdas.urlInitialized.AddDomain)))).ToList();

            this.deletedExtractedCount = (this.normalExtractedCount = 0);
			this.deletedTotalSelectedCount = 0;
			this.normalTotalSelectedCount = list.Count<ValueTuple<FileVM, string>>();
			// The total byte size of the queued files is the denominator that LoadActivity uses
			// for progress.
			closure.outputEnabled = (float)list.Sum(new Func<ValueTuple<FileVM, string>, float>(PartitionSerializer.Lambdas.idHandle ?? (PartitionSerializer.Lambdas.idHandle = new Func<ValueTuple<FileVM, string>, float>(PartitionSerializer.Lambdas.urlInitialized.UncheckEditor))));
			closure.managerAvailable = 0f;

			// An empty selection sets -1 and starts no downloads.
			if (!args.Any<DataViewModel>())
			{
				this.activeName = -1;
			}
			else
			{
				this.HideMemory(0f);
				this.ViewPackage(false);

				foreach (var valueTuple in list)
				{
					XmlFileInfo.userDataHandle.LoadActivity(valueTuple.Item1.native);
				}

                Action<bool, ulong> action = new Action<bool, ulong>(closure.LoadActivity);

                // The first item runs the whole batch, with LoadActivity as the per-file callback.
                // The count it returns is compared with the queue length to choose 1, 0 or -1.
                int num = (args.First<DataViewModel>() as PhotoLibraryItemVM).BatchDownloads(list.Select(new Func<ValueTuple<FileVM, string>, DirectoryQueue>(closure.UncheckQueue)).ToList<DirectoryQueue>(), action, this.HideComponent);

				if (num == list.Count)
				{
					this.activeName = 1;
				}
				else if (num > 0)
				{
					this.activeName = 0;
				}
				else
				{
					this.activeName = -1;
				}
			}
		}

		/// <summary>
		/// Per-call state shared by the delegates built in ShowAddin. A fresh instance keeps hashes
		/// and name counters from carrying over between calls.
		/// </summary>
		private sealed class IconDictionary
		{
			public HashSet<string> urlInitialized;

			public string userDataHandle;

			public Dictionary<string, int> childOutput;

			public PartitionSerializer idHandle;

			public float managerAvailable;

			public float outputEnabled;

			/// <summary>
			/// Returns (null, null) for a null file, a manifest hash already seen, or a path that
			/// escapes the folder, and AddDomain then drops the pair. The counter is keyed on the
			/// unsuffixed path. Three different files named a.jpg therefore get counters 0, 1 and
			/// 2, and only the first keeps its plain name.
			/// </summary>
			internal ValueTuple<FileVM, string> UncheckEditor(FileVM file)
			{
				if (file != null)
				{
					if (!this.urlInitialized.Contains(file.native.ManifestHash))
					{
						this.urlInitialized.Add(file.native.ManifestHash);
						string text = Path.Combine(this.userDataHandle, file.native.name);

						if (!this.IsInsideOutputFolder(text))
						{
							return new ValueTuple<FileVM, string>(null, null);
						}

						if (!this.childOutput.ContainsKey(text))
						{
							this.childOutput.Add(text, 0);
						}
						else
						{
							this.childOutput[text]++;

							if (text.Contains(MemoryDesigner.PublishResource(2222)))
							{
								text = text.Insert(text.LastIndexOf('.'), string.Format(MemoryDesigner.PublishResource(73666), this.childOutput[text]));
							}
							else
							{
								text = string.Format(MemoryDesigner.PublishResource(73675), text, this.childOutput[text]);
							}
						}

						return new ValueTuple<FileVM, string>(file, text);
					}
				}

				return new ValueTuple<FileVM, string>(null, null);
			}

			/// <summary>
			/// Both paths are normalised with GetFullPath. With a root of C:\out\, a name like ..\x
			/// resolves to C:\x and is rejected, and so is a name that resolves to the root itself.
			/// The ordinal comparison is case-sensitive.
			/// </summary>
			private bool IsInsideOutputFolder(string path)
			{
				string root = Path.GetFullPath(this.userDataHandle);

				if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
				{
					root += Path.DirectorySeparatorChar;
				}

				string full = Path.GetFullPath(path);
				return full.StartsWith(root, StringComparison.Ordinal) && full.Length > root.Length;
			}

			/// <summary>
			/// Bytes are added whether or not the file succeeded, so progress can reach 1 while
			/// normalExtractedCount only counts successes.
			/// </summary>
			internal void LoadActivity(bool succeeded, ulong bytes)
			{
				if (succeeded)
				{
                    PartitionSerializer partitionSerializer = this.idHandle;
                    int num = partitionSerializer.normalExtractedCount;
					partitionSerializer.normalExtractedCount = num + 1;
				}

				this.managerAvailable += bytes;
				this.idHandle.HideMemory(this.managerAvailable / this.outputEnabled);
			}

			/// <summary>
			/// The file's native object is downloaded to the target path, under its manifest hash.
			/// </summary>
			internal DirectoryQueue UncheckQueue(ValueTuple<FileVM, string> args)
			{
				return new DirectoryQueue(args.Item1.native, args.Item2, this.idHandle.HideComponent, args.Item1.native.ManifestHash);
			}
		}

		/// <summary>
		/// Stateless delegates, each created on first use and cached in a static field for later
		/// calls.
		/// </summary>
		[Serializable]
		private sealed class Lambdas
		{
			public static readonly Lambdas urlInitialized;

			public static Func<PhotoLibraryItemVM, IEnumerable<FileVM>> userDataHandle;

			public static Func<ValueTuple<FileVM, string>, bool> childOutput;

			public static Func<ValueTuple<FileVM, string>, float> idHandle;

			static Lambdas()
			{
                PartitionSerializer.Lambdas.urlInitialized = new PartitionSerializer.Lambdas();
			}

			internal IEnumerable<FileVM> DeleteBitmap(PhotoLibraryItemVM x)
			{
				return x.FilesToDownload();
			}

			internal bool AddDomain(ValueTuple<FileVM, string> args)
			{
				if (args.Item1 != null)
				{
					// A target that already exists is skipped, so it is neither downloaded nor
					// included in normalTotalSelectedCount.
					return !File.Exists(args.Item2);
				}

				return false;
			}

			internal float UncheckEditor(ValueTuple<FileVM, string> args)
			{
				return (float)args.Item1.fileSize;
			}
		}
	}
}
