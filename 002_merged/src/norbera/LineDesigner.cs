using System;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using IconService = merged.IconService;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using merged;
using FileInfo = System.IO.FileInfo;
using FileStream = System.IO.FileStream;

namespace norbera
{
	public sealed class LineDesigner : CommandType, TreeNodeStack, AddinDictionary
	{
		readonly Dictionary<DVMTagAttribute, ActionDictionary> Part;

		readonly TextFileInfo resolver;

		MenuSite CurrentPage;

		static readonly ActionDictionary SmsDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(3733) },
			userDataHandle = new[] { MemoryDesigner.PublishResource(3746) },
			childOutput = OptionsEventArgs.previousWindow
		};
		static readonly ActionDictionary ContactDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(3827) },
			userDataHandle = new[] { MemoryDesigner.PublishResource(3868) },
			childOutput = OptionsEventArgs.optionsInitialized
		};
		static readonly ActionDictionary CallDefinition = new ActionDictionary
		{
			urlInitialized = new[]
			{
				MemoryDesigner.PublishResource(3949),
				MemoryDesigner.PublishResource(3980)
			},
			userDataHandle = new[]
			{
				MemoryDesigner.PublishResource(4023),
				MemoryDesigner.PublishResource(4104),
				MemoryDesigner.PublishResource(4185)
			},
			childOutput = OptionsEventArgs.idToken
		};
		static readonly ActionDictionary NoteDefinition = new ActionDictionary
		{
			urlInitialized = new[]
			{
				MemoryDesigner.PublishResource(4266),
				MemoryDesigner.PublishResource(4283),
				MemoryDesigner.PublishResource(4308)
			},
			userDataHandle = new[]
			{
				MemoryDesigner.PublishResource(4341),
				MemoryDesigner.PublishResource(4422),
				MemoryDesigner.PublishResource(4503)
			},
			childOutput = OptionsEventArgs.fontAvailable
		};
		static readonly ActionDictionary AppointmentDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(4584) },
			userDataHandle = new[] { MemoryDesigner.PublishResource(4619) },
			childOutput = OptionsEventArgs.queryHandle
		};
		static readonly ActionDictionary WeChatDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(4700) },
			userDataHandle = new[] { MemoryDesigner.PublishResource(4731) },
			childOutput = OptionsEventArgs.lastContainer
		};
		static readonly ActionDictionary WhatsAppDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(4812) },
			userDataHandle = new[]
			{
				MemoryDesigner.PublishResource(4849),
				MemoryDesigner.PublishResource(4930),
				MemoryDesigner.PublishResource(5011)
			},
			childOutput = OptionsEventArgs.containerCollection
		};
		static readonly ActionDictionary ViberDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(5092) },
			userDataHandle = new[]
			{
				MemoryDesigner.PublishResource(5119),
				MemoryDesigner.PublishResource(5200)
			},
			childOutput = OptionsEventArgs.childId
		};
		static readonly ActionDictionary TinderDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(5281) },
			userDataHandle = new[] { MemoryDesigner.PublishResource(5310) },
			childOutput = OptionsEventArgs.dataList
		};
		static readonly ActionDictionary KikDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(5391) },
			userDataHandle = new[] { MemoryDesigner.PublishResource(5412) },
			childOutput = OptionsEventArgs.parentReason,
			idHandle = false
		};
		static readonly ActionDictionary LineMessageDefinition = new ActionDictionary
		{
			urlInitialized = new[] { MemoryDesigner.PublishResource(5493) },
			userDataHandle = new[] { MemoryDesigner.PublishResource(5516) },
			childOutput = OptionsEventArgs.userDataLength,
			idHandle = false
		};
		/// <summary>
		/// With empty name lists, Sort never matches for these types, so CloneSelection depends
		/// only on back_resolve.
		/// </summary>
		static readonly ActionDictionary SnapchatStoryDefinition = new ActionDictionary
		{
			urlInitialized = new string[0],
			userDataHandle = new string[0],
			childOutput = OptionsEventArgs.currentId,
			idHandle = false
		};
		static readonly ActionDictionary SnapchatMessageDefinition = new ActionDictionary
		{
			urlInitialized = new string[0],
			userDataHandle = new string[0],
			childOutput = OptionsEventArgs.propStoreDisposed,
			idHandle = false
		};
		static readonly ActionDictionary HikeDefinition = new ActionDictionary
		{
			urlInitialized = new string[0],
			userDataHandle = new string[0],
			childOutput = OptionsEventArgs.logInstance,
			idHandle = false
		};
		static readonly ActionDictionary BrowserHistoryDefinition = new ActionDictionary
		{
			urlInitialized = new[]
			{
				MemoryDesigner.PublishResource(5597),
				MemoryDesigner.PublishResource(5624)
			},
			userDataHandle = new[]
			{
				MemoryDesigner.PublishResource(5645),
				MemoryDesigner.PublishResource(5726),
				MemoryDesigner.PublishResource(5807),
				MemoryDesigner.PublishResource(5888)
			},
			childOutput = OptionsEventArgs.pathToken
		};

		public string sourceName => MemoryDesigner.PublishResource(3706);

		public DirectoryFactory attributes { get; set; }

		public AspectDesigner ListTextFile => new XmlFileProvider();

		public Func<string, object> back_resolve { get; set; }

		public LineDesigner(TextFileInfo aObj)
		{
			// A no-op handler means raising the event never needs a null check.
			propStoreDisposed = (aValue, aType) => { };
			attributes = DirectoryFactory.childOutput;
			resolver = aObj;
			Part = new Dictionary<DVMTagAttribute, ActionDictionary>
			{
				{ ActionLoader.JoinCommand(typeof(Contact)), ContactDefinition },
				{ ActionLoader.JoinCommand(typeof(norbera.presenter.DataViewModels.Appointment)), AppointmentDefinition },
				{ ActionLoader.JoinCommand(typeof(Sms)), SmsDefinition },
				{ ActionLoader.JoinCommand(typeof(WhatsAppMessage)), WhatsAppDefinition },
				{ ActionLoader.JoinCommand(typeof(SnapchatStory)), SnapchatStoryDefinition },
				{ ActionLoader.JoinCommand(typeof(SnapchatMessage)), SnapchatMessageDefinition },
				{ ActionLoader.JoinCommand(typeof(ViberMessage)), ViberDefinition },
				{ ActionLoader.JoinCommand(typeof(KikMessage)), KikDefinition },
				{ ActionLoader.JoinCommand(typeof(WeChatMessage)), WeChatDefinition },
				{ ActionLoader.JoinCommand(typeof(Note)), NoteDefinition },
				{ ActionLoader.JoinCommand(typeof(Call)), CallDefinition },
				{ ActionLoader.JoinCommand(typeof(Location)), WeChatDefinition },
				{ ActionLoader.JoinCommand(typeof(LineMessage)), LineMessageDefinition },
				{ ActionLoader.JoinCommand(typeof(HikeMessage)), HikeDefinition },
				{ ActionLoader.JoinCommand(typeof(TinderMessage)), TinderDefinition },
				{ ActionLoader.JoinCommand(typeof(BrowserHistory)), BrowserHistoryDefinition }
			};
		}

		public int DisposeMemory(DVMTagAttribute aType, CancellationToken cancellationToken)
		{
			return -3;
		}

		public bool OrderReference(DVMTagAttribute aType)
		{
			// Cleared first so a failed resolve leaves no page from an earlier type. Part[aType]
			// throws KeyNotFoundException for a type not in the map.
			CurrentPage = null;
			ActionDictionary actionDictionary = Part[aType];
			string text;
			if (resolver(actionDictionary, aType, out text))
			{
				CurrentPage = new MenuSite(text, actionDictionary);
			}
			return CurrentPage != null;
		}

		public IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute aType, CancellationToken cancellationToken)
		{
			// The definition's childOutput picks the entry in OptionsEventArgs.childOutput. The
			// flag passed to DeleteBitmap is true unless queryHandle exists and its
			// optionsInitialized is true. The fallback builder always yields no records.
			return AspectEventArgs.ViewMenu(AspectEventArgs.outputEnabled, OptionsEventArgs.childOutput[Part[aType].childOutput](this).DeleteBitmap(DeviceToken.ald?.optionsInitialized != true), aType, new BuilderLayout(CloneSelection), (type, flag, token) => new DataViewModel[0], attributes, cancellationToken);
		}

		public IEnumerable<DVMTagAttribute> ReduceEmulator()
		{
			// The keys of Part are exactly the record types this source offers.
			return Part.Keys;
		}

		public byte[] SplitNetwork(string value, string key)
		{
			return StreamProvider.PublishResource(value, key, null);
		}

		public DomainInfo Sort(string aPath)
		{
			// Call only after OrderReference has succeeded, since CurrentPage is null otherwise.
			// The path is lowercased but the list entries are compared as stored, so entries must
			// already be lowercase to match.
			if (((IEnumerable<string>)CurrentPage.Definition.userDataHandle).Contains(aPath.ToLower()))
			{
				return CurrentPage;
			}
			return null;
		}

		public DomainInfo Sort(string value, string aPath)
		{
			// Joins value and aPath into one key first, then matches it the same way as the
			// single-path overload.
			string item = StreamProvider.JoinCommand(value, aPath, null);
			if (((IEnumerable<string>)CurrentPage.Definition.userDataHandle).Contains(item.ToLower()))
			{
				return CurrentPage;
			}
			return null;
		}

		public IEnumerable<DomainInfo> ClearOutline()
		{
			// Always yields exactly one item, which is null when the last OrderReference found no
			// file.
			yield return CurrentPage;
		}

		public void ListEditor(DVMTagAttribute aType)
		{
		}

		public CancellationToken CancellationToken => CancellationToken.None;

		public LineToken LocationMode => LineToken.urlInitialized;

		public event SolutionQueue propStoreDisposed;

		/// <summary>
		/// A stream from back_resolve takes priority. Otherwise the current page is used only when
		/// the path is one of its listed names, and null is returned otherwise. back_resolve must
		/// be set before records are built.
		/// </summary>
		private ConditionSet CloneSelection(string pathOnDisk)
		{
			Stream stream = back_resolve(pathOnDisk) as Stream;
			if (stream != null)
			{
				return new DriveEventArgs(stream)
				{
					ManifestHash = pathOnDisk
				};
			}
			DomainInfo item = Sort(pathOnDisk);
			if (item != null)
			{
				return item as MenuSite;
			}
			return null;
		}

		private sealed class MenuSite : DomainInfo, IconService, ConditionSet
		{
			private readonly FileInfo file;

			public readonly ActionDictionary Definition;

			private string domain;

			private string path;

			private ulong size;

			private int mode;

			private string pythonManifestHashStore;

			private readonly string manifestHash = "";

			public DirectoryFactory Attributes => DirectoryFactory.urlInitialized;

			public string ManifestHash => manifestHash;

			/// <summary>
			/// Through ConditionSet this returns a fixed value, not the computed manifestHash.
			/// </summary>
			string ConditionSet.ManifestHash => "";

			ulong IconService.Size => size;

			/// <summary>
			/// The setter is private and only the constructor assigns it, so Mode stays 0.
			/// </summary>
			public int Mode
			{
				get
				{
					return mode;
				}
				private set
				{
					mode = value;
				}
			}

			string IconService.PathOnDisk => file.FullName;

			/// <summary>
			/// Reports creation time in UTC, whereas DeleteBuilder reports last write time in local
			/// time.
			/// </summary>
			DateTime ConditionSet.lastModified => file.CreationTimeUtc;

			public DateTime DeleteBuilder => file.LastWriteTime;

			string ConditionSet.name => file.Name;

			string ConditionSet.itemPath
			{
				get
				{
					return Path;
				}
				set
				{
					Path = value;
				}
			}

			public string Path
			{
				get
				{
					return path;
				}
				set
				{
					path = value;
				}
			}

			string ConditionSet.domain
			{
				get
				{
					return Domain;
				}
				set
				{
					Domain = value;
				}
			}

			public string Domain
			{
				get
				{
					return domain;
				}
				set
				{
					domain = value;
				}
			}

			public string PythonManifestHashStore
			{
				get
				{
					return pythonManifestHashStore;
				}
				set
				{
					pythonManifestHashStore = value;
				}
			}

			public MenuSite(string aFileName, ActionDictionary definition)
			{
				file = new FileInfo(aFileName);
				Definition = definition;
				Path = (Domain = MemoryDesigner.PublishResource(5969));
				Mode = 0;
				// Computed once here. A later change to Path or Domain, including through
				// ListTextFile's initializer, leaves ManifestHash unchanged.
				manifestHash = StreamProvider.JoinCommand(Domain, Path, null);
				// Opening the file throws if it is missing. The size comes from seeking to the
				// end, for example 0 for an empty file.
				using (FileStream fileStream = file.OpenRead())
				{
					fileStream.Seek(0L, SeekOrigin.End);
					size = (ulong)fileStream.Position;
				}
			}

			public Task<Stream> DeployProcess(CancellationToken cancellationToken)
			{
				return Task.FromResult((Stream)file.OpenRead());
			}

			Task<Stream> IconService.OpenServer(CancellationToken cancellationToken)
			{
				return DeployProcess(cancellationToken);
			}

			async Task IconService.RegisterDisk(string cachedFile, CancellationToken cancellationToken)
			{
				using (Stream stream = await ((IconService)this).OpenServer(cancellationToken))
				{
					using (FileStream fileStream = System.IO.File.Open(cachedFile, FileMode.Create))
					{
						await stream.CopyToAsync(fileStream, 81920, cancellationToken);
					}
				}
			}

			public bool ResolveProject(string destination, CancellationToken cancellationToken)
			{
				// An OperationCanceledException caught here is rethrown. Any other exception makes
				// the method return false.
				try
				{
					((IconService)this).RegisterDisk(destination, cancellationToken).Wait();
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Opens a new view of the same file and definition. The object initializer runs after
			/// the constructor, so Path and Domain are overridden but the hash still comes from the
			/// constructor's values.
			/// </summary>
			public MenuSite ListTextFile(string path, string domain)
			{
				return new MenuSite(file.FullName, Definition)
				{
					Path = path,
					Domain = domain
				};
			}
		}
	}
}
