/*
 * Sets up shared state for a command-line run and then runs it. The constructor records the
 * working directory and an output sink, which defaults to standard output and error. It registers
 * a ReferenceResolver and a ClientInfo through EditorOptions.FormatMenuItem, hooks the
 * unhandled-exception event and sets AssistantType.eig. RunCommandLine builds a ContextEditor over
 * that sink and directory and passes it the arguments. The nested classes mostly return fixed
 * values, often null; ClientInfo passes the database open and create delegates on through
 * PageSettings.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace merged {
	public sealed class GroupType {
		readonly string workingDirectory;
		readonly ResourceCollection console;

		public GroupType (string a, Func<string, IDbConnection> b, Action<string> d, NodeCollection e, RegistryScope i, ResourceCollection s = null) {
			workingDirectory = a;
			DeviceToken.set_ToggleRegistry (e);
			// When s is null, output goes to Console.Out and Console.Error.
			var c = s ?? new ProjectService ();
			console = c;
			ReferenceResolver q = new ReferenceResolver ();
			EditorOptions.FormatMenuItem (q, false);
			// Each construction subscribes the handler again, so two GroupType instances make it
			// run twice per unhandled exception.
			AppDomain.CurrentDomain.UnhandledException += DialogQueue.FormatMenuItem;
			ClientInfo r = new ClientInfo (DeviceToken.get_ToggleRegistry (), i, b, d);
			EditorOptions.FormatMenuItem (r);
			AssistantType.eig = DeviceToken.ToggleRegistry (e);
		}

		public static bool ToggleRegistry (string[] a) {
			// An empty array gives null from FirstOrDefault, and a null array makes FirstOrDefault
			// throw ArgumentNullException.
			return a.FirstOrDefault () == PartitionFactory.ToggleRegistry (140543);
		}

		public int RunCommandLine (string[] a) {
			// Builds a fresh ContextEditor on every call, so no editor state carries over between
			// runs.
			return new ContextEditor (new FormSettings (console, workingDirectory, new PathStream (console, DeviceToken.get_ToggleRegistry ())), console).ToggleRegistry (a);
		}

		sealed class ProjectService : ResourceCollection {
			public TextWriter ToggleRegistry {
				get { return Console.Out; }
			}

			public TextWriter BuildDisk {
				get { return Console.Error; }
			}
		}

		/// <summary>
		/// The Func properties look up AssistantType only when invoked, so they see the values
		/// current at that moment.
		/// </summary>
		sealed class ReferenceResolver : ActivityCollection {
			public RegistryScope threadHandler { 
				get { return null; }
			}

			public LineList messageFallback {
				get { return null; }
			}

			public Func<string> errorUrl {
				get { return () => AssistantType.get_JoinMemory(); }
			}

			public Func<string> dumpUrl {
				get { return () => AssistantType.get_CloseProcess(); }
			}

			public Func<string> userAgent {
				get { return AssistantType.FormatAction; }
			}

			public Action ToggleRegistry {
				get { return null; }
			}
		}

		sealed class ClientInfo : AppService {
			string appLongName1;
			Assistant injectedUI1;
			/// <summary>
			/// Reads appLongName from a once, so later changes in a are not reflected.
			/// </summary>
			public ClientInfo (NodeCollection a, RegistryScope b, Func<string, IDbConnection> d, Action<string> e) {
				appLongName = a.get_ToggleRegistry ();
				injectedUI = new PageSettings (b, d, e);
			}

			public string emailSupport {
				get { return null; }
			}

			public string appLongName {
				get {
					return appLongName1;
				}
				private set {
					appLongName1 = value;
				}
			}

			public ContextList appIcon {
				get { return null; }
			}

			public Assistant injectedUI {
				get {
					return injectedUI1;
				}
				private set {
					injectedUI1 = value;
				}
			}

			sealed class PageSettings : Assistant {
				public PageSettings (RegistryScope a, Func<string, IDbConnection> b, Action<string> d) {
					openSqliteDatabase = b;
					createSqliteDatabase = d;
					platform = new AddinScope (a);
				}

				public AppClipboard clipboard { get { return null; } }
				/// <summary>
				/// Returns a new ResourceService on every access.
				/// </summary>
				public OptionsInvoker messageView { get { return new ResourceService (); } }
				LineSite platform1;

				public LineSite platform {
					get {
						return platform1;
					}
					private set {
						platform1 = value;
					}
				}

				Func<string, IDbConnection> openSqliteDatabase1;

				public Func<string, IDbConnection> openSqliteDatabase {
					get {
						return openSqliteDatabase1;
					}
					private set {
						openSqliteDatabase1 = value;
					}
				}

				Action<string> createSqliteDatabase1;

				public Action<string> createSqliteDatabase {
					get {
						return createSqliteDatabase1;
					}
					private set {
						createSqliteDatabase1 = value;
					}
				}

				sealed class ResourceService : OptionsInvoker {
					public Tuple<int, string> ConnectLine (DiskQueue a) {
						// Connecting is not supported by this view and always throws.
						throw new NotSupportedException ();
					}

					public void CheckPage (ContextList a) { }

					/// <summary>
					/// At most one item in dur is supported; more than one throws. If uriList
					/// is null or empty, only versionInstance is printed and the separator is left
					/// out. Always returns 0.
					/// </summary>
					public int FormatMenuItem (DiskQueue a) {
						if (a.dur.Count () > 1)
							throw new NotSupportedException ();
						// For example, a uriList of "u" and a versionInstance of "1" print "u",
						// then the separator, then "1".
						Console.WriteLine ((String.IsNullOrEmpty (a.uriList) ? "" : a.uriList + PartitionFactory.ToggleRegistry (2651)) + a.versionInstance);
						return 0;
					}
				}

				/// <summary>
				/// Holds the RegistryScope passed to the GroupType constructor, and returns null
				/// for its other members.
				/// </summary>
				sealed class AddinScope : LineSite {
					RegistryScope threadHandler1;

					public AddinScope (RegistryScope a) {
						threadHandler = a;
					}

					public RegistryScope threadHandler {
						get {
							return threadHandler1;
						}
						private set {
							threadHandler1 = value;
						}
					}

					public EditorInvoker FormatMenuItem {
						get { return null; }
					}

					public norbera.services.SymbolToken symbolicHandling {
						get { return null; }
					}

					public GroupManager positionAttachmentExecutor {
						get { return null; }
					}
				}
			}
		}
	}
}
