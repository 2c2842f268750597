using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Xml.Serialization;

namespace merged
{
	/// <summary>
	/// A file that a resolver hands over as a stream (ConditionAttribute's and ProcessStream's files
	/// when their back_resolve answers for a path): the stream is opened again each time it is read.
	/// </summary>
	public sealed class LineStack : DomainInfo
	{
				/// <summary>
				/// Static counters shared process-wide; instances carry no state.
				/// </summary>
				public static int lockCollection;
		
		public static int userDataList;
		
		public static int cancelHandle;
		
		public static int activeColor;
		public LineStack()
		{
		}

		readonly ProjectStack open;

		public LineStack(ProjectStack open, string path)
		{
			this.open = open;
			Path = path;
		}

		public string Path { get; }

		public string Domain => "";

		/// <summary>A stream has no date of its own: the time it is asked for.</summary>
		public System.DateTime DeleteBuilder => System.DateTime.Now;

		public System.Threading.Tasks.Task<System.IO.Stream> DeployProcess(System.Threading.CancellationToken token)
		{
			return System.Threading.Tasks.Task.Run(() => open(), token);
		}

		public bool ResolveProject(string filename, System.Threading.CancellationToken token)
		{
			using (var input = open())
			using (var output = new System.IO.FileStream(filename, System.IO.FileMode.Create))
				input.CopyTo(output);
			return true;
		}

		/// <summary>The file as an item of a listing, with the source's flags.</summary>
		public ConditionSet ReduceEmulator(DirectoryFactory attributes)
		{
			return new Item(this, attributes);
		}

		sealed class Item : IconService, ConditionSet
		{
			readonly LineStack source;

			public Item(LineStack source, DirectoryFactory attributes)
			{
				this.source = source;
				Attributes = attributes;
				lastModified = source.DeleteBuilder;
				itemPath = source.Path;
				name = System.IO.Path.GetFileName(source.Path);
				domain = source.Domain;
			}

			public DirectoryFactory Attributes { get; }
			public System.DateTime lastModified { get; }
			public string name { get; }
			public string itemPath { get; set; }
			public string domain { get; set; }
			public string ManifestHash => TextFileTree.JoinCommand(domain, itemPath, null);
			public string PathOnDisk => null;
			public int Mode => 0;

			/// <summary>The stream's length, when it can tell it.</summary>
			public ulong Size
			{
				get
				{
					using (var stream = source.open())
						return stream != null && stream.CanSeek ? (ulong)stream.Length : 0;
				}
			}

			public System.Threading.Tasks.Task<System.IO.Stream> OpenServer(System.Threading.CancellationToken token) => source.DeployProcess(token);

			public System.Threading.Tasks.Task RegisterDisk(string local, System.Threading.CancellationToken token)
			{
				return System.Threading.Tasks.Task.Run(() => source.ResolveProject(local, token), token);
			}
		}
	}
}
