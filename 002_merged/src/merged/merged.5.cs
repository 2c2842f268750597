/*
 * Three record classes each fill their fields by reading values one after another from a
 * ToolbarCollection in the constructor. Each one renders those fields through a format string that
 * SelectionScope.CopyAddin returns for a fixed number. The rest declares SQLite setting enums plus
 * several interfaces and delegates with no behaviour of their own.
 */
using System;
using Mono.Data.Sqlite;
using norbera.presenter.DataViewModels;
namespace merged
{
	public sealed class FileResolver : Reference
	{
		public string activeQuery;
		public string lineAvailable;
		/// <summary>
		/// Both fields come from successive dnq calls on a, so the first value read goes to
		/// activeQuery and the second to lineAvailable; swapping these lines swaps the fields.
		/// </summary>
		public FileResolver(ToolbarCollection a)
		{
			activeQuery = a.dnq();
			lineAvailable = a.dnq();
		}
		public override string ToString()
		{
			// activeQuery and lineAvailable become format arguments 0 and 1 of the text looked up
			// by this number.
			return string.Format(SelectionScope.CopyAddin(314553), (object)activeQuery, (object)lineAvailable);
		}
	}

	public sealed class StubStack : Reference
	{
		public string activeQuery;
		public string lineAvailable;
		/// <summary>
		/// Reads and formats exactly as FileResolver does, using the same format number.
		/// </summary>
		public StubStack(ToolbarCollection a)
		{
			activeQuery = a.dnq();
			lineAvailable = a.dnq();
		}
		public override string ToString()
		{
			return string.Format(SelectionScope.CopyAddin(314553), (object)activeQuery, (object)lineAvailable);
		}
	}

	public sealed class ComponentSite : Reference
	{
		public ushort activeQuery;
		public byte cyh;
		public byte lineAvailable;
		public uint cyi;
		public uint cyj;
		public uint lockList;
		public ushort cyk;
		public string cyl;
		public string cym;
		/// <summary>
		/// Nine values are read from a in declaration order, and the read call used for each
		/// matches its field type; only cym uses GenerateTemplate instead of dnq.
		/// </summary>
		public ComponentSite(ToolbarCollection a)
		{
			activeQuery = a.dno();
			cyh = a.CopyAddin();
			lineAvailable = a.CopyAddin();
			cyi = a.dnp();
			cyj = a.dnp();
			lockList = a.dnp();
			cyk = a.dno();
			cyl = a.dnq();
			cym = a.GenerateTemplate();
		}
		public override string ToString()
		{
			// The arguments follow the read order, so format indexes 0 to 8 map to activeQuery
			// through cym.
			return string.Format(SelectionScope.CopyAddin(315047), activeQuery, cyh, lineAvailable, cyi, cyj, lockList, cyk, cyl, cym);
		}
	}

}


namespace Mono.Data.Sqlite
{
	public enum SQLiteDateFormats
	{
		/// <summary>
		/// Values are explicit, so the numbers stay fixed if members are reordered.
		/// </summary>
		Ticks = 0, ISO8601 = 1, JulianDay = 2, UnixEpoch = 3
	}

	public enum SQLiteJournalModeEnum
	{
		Delete = 0, Persist = 1, Off = 2
	}

	public enum SynchronizationModes
	{
		Normal = 0, Full = 1, Off = 2
	}

}


namespace merged
{
	public enum BookmarkAttribute : int
	{
		activeQuery = 1, lineAvailable = 2, lockList = 3,
	}

	/// <summary>
	/// The out modifier lets, for example, an ActivatorList of string be used where an
	/// ActivatorList of object is expected.
	/// </summary>
	public interface ActivatorList<out T>
	{
		QueueSite<T> createInfo { get; }
		StoreStack<norbera.presenter.DataViewModel>[] data { get; }
		PcitureProvider<ActivatorList<object>>[] subsources { get; }

	}

	public delegate T3 CommandTree<T, T1, T2, T3>(T a1, T1 a2, T2 a3);

	public delegate void ConnectionResolver<T>(T a1);

	public interface ControlScope
	{
		void CopyAddin(string p0, string p1, string p2, System.Drawing.Image p3, ActionConverter p4);
		void GenerateTemplate(int p0, bool p1);
		System.Action<ConditionQueue> DisconnectComponent { set; }

	}

	public interface DeviceEventArgs : MethodConverter
	{
		event DatabaseStream CopyAddin;
		string StreamName { set; }
		string CloneCommand { set; }
		string DisconnectTreeNode { set; }

	}

	public delegate void DiskOptions<T>(T a1);

	public interface DomainAttribute<out T>
	{
		T info { get; }
		ControlLayout CopyAddin { get; }
		void GenerateTemplate();
		System.Collections.Generic.IEnumerable<DomainAttribute<T0>> DisconnectComponent<T0>();
	}

	public delegate void EditorProvider<T, T1, T2>(T a1, T1 a2, T2 a3);

	public delegate T1 EmulatorLoader<T, T1>(T a);

	public interface EmulatorProvider
	{
		event DatabaseStream BatchBuildToolbar;
		event System.Action<string> SortDisk;
		event System.Action<bool> ReplaceContext;
		void Close();
		void OrderImage(ActionFactory p0);
		string[] UncheckSymbol { set; }
		string[] ListDrive { set; }
		bool DisposeStream { set; }
		bool IncreaseDatabase { set; }
		event DatabaseStream OrderStub;
		event DatabaseStream DisconnectQueue;
		event System.Action<string> DisconnectDevice;
	}

}
