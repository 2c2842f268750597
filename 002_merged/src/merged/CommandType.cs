using System.Collections.Generic;
using System.Collections;
using System.Threading;
using merged;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public interface CommandType
	{
		void ListEditor(DVMTagAttribute name);

		/// <summary>
		/// Of the members taking a DVMTagAttribute, only DisposeMemory and BatchBuildStream accept
		/// a cancellation token.
		/// </summary>
		int DisposeMemory(DVMTagAttribute name, CancellationToken cancellationToken);

		bool OrderReference(DVMTagAttribute name);

		System.Collections.Generic.IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute name, CancellationToken cancellationToken);

		/// <summary>
		/// Takes no arguments and yields the DVMTagAttribute values the other members accept.
		/// </summary>
		System.Collections.Generic.IEnumerable<DVMTagAttribute> ReduceEmulator();
		
		/// <summary>
		/// Occurs when the property store is disposed.
		/// </summary>
		event SolutionQueue propStoreDisposed;

		/// <summary>
		/// Gets the attributes.
		/// </summary>
		/// <value>The attributes.</value>
		DirectoryFactory attributes { get; }

		AspectDesigner ListTextFile { get; }

		/// <summary>
		/// Gets the source name.
		/// </summary>
		/// <value>The name of the source.</value>
		string sourceName { get; }
	}

}
