/*
 * Sends the selected models of type A through DomainSite.AddDomain into a UTF-8 text writer. The
 * writer targets a file in JoinRegistry whose name depends on A.
 */
using merged;

namespace norbera.mac
{
	using System.IO;
	using presenter;
	using norbera.presenter.DataViewModels;

	[ComponentStream(1, false, false, 2)]
	sealed class QueueQueue<A> : MethodService where A : norbera.presenter.DataViewModel, OptionsResolver
	{
		private readonly string reader;
		private readonly string archiveName;

		public QueueQueue()
		{
			var a = AspectSite.ResolveTextFile(typeof(A));
			// For Sms the prefix is empty, so reader becomes "_Plain_Text.zip" and the component
			// name is fixed. Other types use Named, so "Calls" gives "Calls_Plain_Text.zip".
			var n = a == AspectSite.ResolveTextFile(typeof(Sms)) ? "" : a.Named;
			archiveName = a == AspectSite.ResolveTextFile(typeof(Sms))
				? "iMessages and SMS.zip"
				: n + MenuScope.ResolveTextFile(45791);
			reader = n + "_Plain_Text.zip";
		}

		#region Common Imports Operations

		public override string DisableComponent {
			get {
				return archiveName;
			}
		}

		public override string TestConnection {
			get {
				return EditOutline;
			}
		}

		public override string EditOutline {
			get { return MenuScope.ResolveTextFile(45217); }
		}

		protected override DVMTagAttribute[] UnregisterPane { get { return new[] { AspectSite.ResolveTextFile(typeof(A)) }; } }

		public override void ShowAddin(norbera.presenter.DataViewModel[] fileVMs)
		{
			var models = norbera.presenter.AssemblyConverter.AttachFile<OptionsResolver, norbera.presenter.DataViewModel>(fileVMs, vm => vm as OptionsResolver);
			if (!Directory.Exists(JoinRegistry)) {
				var dir = Directory.CreateDirectory (JoinRegistry);
			}

			// FileMode.Create truncates any earlier file with the same name.
			using (var fileStream = File.Open(Path.Combine(JoinRegistry, reader), FileMode.Create, FileAccess.ReadWrite))
			{
				// Encoding.UTF8 writes a byte order mark. The writer is disposed first, which
				// flushes its buffered text before the stream closes.
				using (var textStreamWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8))
				{
					DomainSite.AddDomain (models, textStreamWriter);
				}
			}
		}
		#endregion
	}
}
