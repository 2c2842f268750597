/*
 * Combines several BuilderAttribute sources. It keeps a lock-guarded list of the queues they
 * report as added or removed, and it raises urlInitialized when the combined loading state
 * changes. That state is true when any source's SelectFile is true.
 */
using System;
using System.Collections.Generic;

namespace merged
{
	public sealed class PackageResolver
	{
		/// <summary>
		/// This event is raised without a null check, so a handler must be attached before any
		/// source reports a loading change.
		/// </summary>
		public event Action<bool> urlInitialized;

		private bool userDataHandle;

		private readonly BuilderAttribute[] idHandle;

		private readonly object childOutput = new object();

		private List<ToolboxQueue> managerAvailable = new List<ToolboxQueue> ();

		public PackageResolver (params BuilderAttribute[] sources)
		{
			idHandle = sources;
			foreach (BuilderAttribute source in sources) {
				source.urlInitialized += UncheckQueue;
				source.idHandle += LoadActivity;
				source.managerAvailable += UncheckEditor;
			}
		}

		public bool IsLoading {
			get {
				return userDataHandle;
			}
			private set {
				userDataHandle = value;
			}
		}

		public int AddDomain {
			get {
				lock (childOutput) {
					return managerAvailable.Count;
				}
			}
		}

		private void UncheckEditor (ToolboxQueue queue)
		{
			lock (childOutput) {
				// Remove returns false for an unknown queue, and the count then stays the same.
				bool removed = (managerAvailable.Remove(queue));
			}
		}

		private void LoadActivity (ToolboxQueue queue)
		{
			lock (childOutput) {
				managerAvailable.Add(queue);
			}
		}

		/// <summary>
		/// The changed argument is ignored, because the state is recomputed from every source and
		/// the event is raised while the lock is held.
		/// </summary>
		private void UncheckQueue (bool changed)
		{
			lock (childOutput) {
				bool anyLoading = false;
				foreach (BuilderAttribute source in idHandle) {
					if (((source.SelectFile)))
					{
						anyLoading = true;
					}
				}
				if (anyLoading != IsLoading) {
					IsLoading = anyLoading;
					urlInitialized (IsLoading);
				}
			}
		}
	}
}
