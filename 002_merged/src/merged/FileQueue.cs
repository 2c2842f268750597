/*
 * Declares only delegate, interface and enum types, so nothing here runs; several enums reuse the
 * same member names, which stay distinct because each name is scoped to its own enum type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IronPython.Runtime.Types;
using norbera.presenter;

namespace merged
{
	public delegate T2 MethodLoader<A, T1, T2> (A a1, T1 a2);

	public delegate void PackageToken<A, T1>(A a1, T1 a2);

	public interface StoreContext<A>
	{
		bool CopyAddin (A p0);
	}

	/// <summary>
	/// Members take the values 0 and 1 in declaration order, so a cast between this enum and
	/// another with the same names matches by number, not by name.
	/// </summary>
	internal enum PathLayout
	{
		activeQuery,
		lineAvailable
	}

	public enum StoreType
	{
		activeQuery, 
		lineAvailable,
		lockList
	}

	/// <summary>
	/// The out modifier makes this interface covariant, so an instance built for a derived type can
	/// be used where one for its base type is expected.
	/// </summary>
	public interface StoreStack<out A>
	{
		TreeNodeProvider<A>[] creators { get; }

		DriveStack target { get; }
	}

	/// <summary>
	/// Cdecl lets native code call this delegate through a marshalled function pointer, and ref
	/// passes the argument by reference.
	/// </summary>
	[UnmanagedFunctionPointerAttribute (CallingConvention.Cdecl)]
	internal delegate void RegistryOptions (ref SolutionEditor callback_info);

	/// <summary>
	/// Every method bound to this delegate must assign both out parameters before it returns.
	/// </summary>
	public delegate void PageType (ServerEventArgs willSelect, out bool shouldSelect, out DatabaseStream afterSelect);

	public delegate A RegistrySettings <out A> (IPythonObject frompy, StoreSettings src);

	public delegate A[] TreeNodeProvider <out A> (IEnumerable frompy, StoreSettings src);

	public interface PcitureProvider<out A>
	{
		RegistrySettings<A>[] creators { get; }

		DriveStack target { get; }
	}

	public delegate A ToolbarEventArgs<A> ();

	public delegate void ResourceHelper <A, T1>(A a1, T1 a2);

	public interface StubDictionary
	{
		event FormStream CloneCommand;

		int DisconnectComponent (DVMTagAttribute p0);

		IEnumerable<DataViewModel> OrderImage (DVMTagAttribute p0);

		IEnumerable<Type> DisconnectTreeNode { get; }
	}

	public interface TextFileManager
	{
		PluginScope menu { get; }

		ToolboxManager screen { get; }

		void CopyAddin (int p0);
	}

	public interface PageResolver
	{
		long UID { get; }

		long record_id { get; }

		long property { get; }

		Nullable<long> label { get; }

		string value { get; }
	}

	public interface MethodConverter
	{
		QueueScope GenerateTemplate { set; }
	}

	/// <summary>
	/// Here lockList has the value 2, one past the highest value of the two-member enums.
	/// </summary>
	internal enum FileQueue
	{
		activeQuery,
		lineAvailable,
		lockList
	}

	public enum FileType
	{
		activeQuery,
		lineAvailable
	}

	public enum ServerSite
	{
		activeQuery,
		lineAvailable
	}
}
