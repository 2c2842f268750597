/*
 * Keeps, for each Type, functions that load view models and functions that count them, and serves
 * the loads through a cache for each key. JoinSelection adds one loader and one counter for a
 * type. FreeBitmap runs the loaders whose type maps through ActionLoader.JoinCommand to the
 * requested key, holding that key's lock while it does so. It stores views that are not deleted in
 * childOutput and deleted views in idHandle, and later calls replay these until DisposePackage
 * drops them. FreeDevice sums the counters and caches nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using norbera.presenter;

namespace merged {

public sealed class FunctionStream {
	private delegate bool DomainScope(IconService managerAvailable);

	public readonly Dictionary<DVMTagAttribute, AspectEventArgs.BuilderSite> idToken;
	public readonly BuilderLayout rootAddress;
	public readonly DirectoryFactory queryHandle;
	public readonly BitmapResolver userDataLength;
	public readonly EmulatorLoader parentReason;

	private readonly Dictionary<Type, List<Func<bool, CancellationToken, IEnumerable<DataViewModel>>>> urlInitialized = new Dictionary<Type, List<Func<bool, CancellationToken, IEnumerable<DataViewModel>>>>();
	private readonly Dictionary<Type, List<Func<bool, CancellationToken, int>>> userDataHandle = new Dictionary<Type, List<Func<bool, CancellationToken, int>>>();
	private readonly Dictionary<DVMTagAttribute, IEnumerable<DataViewModel>> childOutput = new Dictionary<DVMTagAttribute, IEnumerable<DataViewModel>>();
	private readonly Dictionary<DVMTagAttribute, IEnumerable<DataViewModel>> idHandle = new Dictionary<DVMTagAttribute, IEnumerable<DataViewModel>>();

	/// <summary>
	/// Holds one lock object per key, created lazily by NavigateDisk and guarded by
	/// managerAvailable.
	/// </summary>
	private Dictionary<DVMTagAttribute, object> outputEnabled = new Dictionary<DVMTagAttribute, object>();
	private readonly object managerAvailable = new object();

	public FunctionStream(Dictionary<DVMTagAttribute, AspectEventArgs.BuilderSite> token, BuilderLayout address, BitmapResolver length, EmulatorLoader reason, DirectoryFactory handle) {
		idToken = token;
		queryHandle = handle;
		rootAddress = address;
		userDataLength = length;
		parentReason = reason;
	}

	/// <summary>
	/// A null key clears both caches. Otherwise only that key's entries are removed. Lock objects
	/// in outputEnabled are kept either way.
	/// </summary>
	public void DisposePackage(DVMTagAttribute managerId) {
		if (managerId == null) {
			childOutput.Clear();
			idHandle.Clear();
			return;
		}

		bool childOutputRemoved = childOutput.Remove(managerId);
		bool idHandleRemoved = idHandle.Remove(managerId);
	}

	/// <summary>
	/// Get-or-create runs under the shared lock, so threads that ask for the same new key receive
	/// the same object.
	/// </summary>
	private object NavigateDisk(DVMTagAttribute managerId) {
		lock (managerAvailable) {
			if (!outputEnabled.ContainsKey(managerId)) {
				var locker = new object();
				outputEnabled[managerId] = locker;
			}
			return outputEnabled[managerId];
		}
	}

	public int FreeDevice(DVMTagAttribute managerId, bool managersAvailable, CancellationToken ct) {
		// OpenPlugin is given a match on the mapped key and a fallback pair with an empty list.
		// When that fallback is what comes back, the sum is 0.
		return (from manager in AssemblyConverter.OpenPlugin(userDataHandle, managerFilter => ActionLoader.JoinCommand(managerFilter.Key) == managerId, new KeyValuePair<Type, List<Func<bool, CancellationToken, int>>>(typeof(DataViewModel), new List<Func<bool, CancellationToken, int>>())).Value select manager(managersAvailable, ct)).Sum();
	}

	public IEnumerable<DataViewModel> FreeBitmap(DVMTagAttribute managerId, bool asynchronous, CancellationToken ct)
	{
		BitmapTree.drz.FormatMenuItem(log => log.Invoke(MemoryDesigner.PublishResource(119043), new object[] { managerId.Named }));
		// Because this is an iterator, the lock is held from the first MoveNext until the
		// enumeration finishes or the enumerator is disposed.
		lock (NavigateDisk(managerId)) {
			BitmapTree.drz.FormatMenuItem(log => log.Invoke(MemoryDesigner.PublishResource(119114), new object[] { managerId.Named }));

			// A cache hit needs only childOutput for a synchronous call. An asynchronous call also
			// needs idHandle.
			if (childOutput.ContainsKey(managerId) && (!asynchronous || idHandle.ContainsKey(managerId))) {
				BitmapTree.drz.FormatMenuItem(log => log.Invoke(MemoryDesigner.PublishResource(119217), new object[] { managerId.Named }));
				foreach (var view in childOutput[managerId])
					yield return view;

				if (asynchronous) {
					foreach (var view in idHandle[managerId])
						yield return view;
				}
				yield break;
			}

			BitmapTree.drz.FormatMenuItem(log => log.Invoke(MemoryDesigner.PublishResource(119379), new object[] { managerId.Named }));
			bool templatesAvailable = false;
			// If an asynchronous call finds only childOutput cached, it replays that cache here.
			// The loader loop below then yields only deleted views, so cached views are not sent
			// twice, while childViews still collects every view.
			if (asynchronous && childOutput.ContainsKey(managerId)) {
				templatesAvailable = true;
				foreach (var view in childOutput[managerId])
					yield return view;
			}

			var childViews = new List<DataViewModel>();
			var loaders = urlInitialized.FirstOrDefault(kvp => ActionLoader.JoinCommand(kvp.Key) == managerId).Value;
			if (loaders != null) {
				foreach (var view in loaders.SelectMany(loader => loader(asynchronous, ct))) {
					if (!templatesAvailable || view.deleted)
						yield return view;
					childViews.Add(view);
				}
			}

			BitmapTree.drz.FormatMenuItem(log => log.Invoke(MemoryDesigner.PublishResource(119541), new object[] { managerId.Named }));
			// These Where filters stay lazy over the finished childViews list. For example, if
			// loaders return a kept view a and a deleted view b, childOutput yields a and idHandle
			// yields b.
			if (!templatesAvailable)
				childOutput[managerId] = childViews.Where(view => !view.deleted);
			if (asynchronous)
				idHandle[managerId] = childViews.Where(view => view.deleted);
		}
	}

	public IEnumerable<Type> AttachClient() {
		return userDataHandle.Keys;
	}

	private void CloneToolbox(Type t, Func<bool, CancellationToken, IEnumerable<DataViewModel>> f) {
		if (!urlInitialized.ContainsKey(t)) {
			urlInitialized[t] = new List<Func<bool, CancellationToken, IEnumerable<DataViewModel>>>();
		}
		urlInitialized[t].Add(f);
	}

	private void UpdateFunction(Type t, Func<bool, CancellationToken, int> f) {
		if (!userDataHandle.ContainsKey(t)) {
			userDataHandle[t] = new List<Func<bool, CancellationToken, int>>();
		}
		userDataHandle[t].Add(f);
	}

	public void JoinSelection<A>(string contentModified) {
		JoinSelection(typeof (A), contentModified);
	}

	public void JoinSelection(Type a, string identity) {
		// The loader hands FreeBitmap itself to ViewMenu, together with the userDataLength result
		// for this identity.
		CloneToolbox(a, (managersAvailable, ct) => AspectEventArgs.ViewMenu(idToken, userDataLength(identity, managersAvailable, ct),
			ActionLoader.JoinCommand(a), rootAddress, FreeBitmap, queryHandle, ct));

		UpdateFunction(a, (managersAvailable, ct) => parentReason(identity, managersAvailable, ct));
	}
}

}
