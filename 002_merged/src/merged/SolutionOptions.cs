/*
 * Holds an AssemblyConverter built from DeviceToken.aku and raises events that pass it to
 * subscribers. Every event uses the same lock-free accessor pattern: read the current delegate,
 * combine or remove the handler, then publish with Interlocked.CompareExchange, retrying if
 * another thread changed the field in between. Changing ToggleRegistry raises RemoveSelection when
 * the value becomes true and ExitDockingPane when it becomes false. ReplaceConfig raises
 * EditMenuItem on demand.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace merged
{
	public sealed class SolutionOptions : BookmarkResolver
	{
		/// <summary>
		/// Created once in the constructor and passed as the argument each time RemoveSelection,
		/// ExitDockingPane or EditMenuItem is raised.
		/// </summary>
		public AssemblyConverter lockCollection;

		public SolutionOptions ()
		{
			lockCollection = new AssemblyConverter(DeviceToken.aku);
		}

        public event Action<ConditionStack> RemoveSelection
		{
			add{ 
				Action<ConditionStack> a1 = removeRefresh, a2;
				do
				{
					a2 = a1;
					Action<ConditionStack> a3 = (Action<ConditionStack>) System.Delegate.Combine (a2, value);
					// CompareExchange stores a3 only if the field still holds a2 and returns what
					// it found, so a mismatch means another add or remove won the race and the
					// loop rebuilds from that newer list.
					a1 = System.Threading.Interlocked.CompareExchange <Action<ConditionStack>> (ref removeRefresh, a3, a2);
				}
				while ((object) a1 != a2);
            }
            remove{ 
                Action<ConditionStack> a1 = removeRefresh, a2;
				do
				{
					a2 = a1;
					Action<ConditionStack> a3 = (Action<ConditionStack>) System.Delegate.Remove (a2, value);
					a1 = System.Threading.Interlocked.CompareExchange <Action<ConditionStack>> (ref removeRefresh, a3, a2);
				}
				while ((object) a1 != a2);
            }
        }

        public event Action<ConditionStack> ExitDockingPane
		{
			add{ 
				Action<ConditionStack> a1 = isLoadComplete, a2;
                do
                {
                    a2 = a1;
					Action<ConditionStack> a3 = (Action<ConditionStack>) System.Delegate.Combine (a2, value);
					a1 = System.Threading.Interlocked.CompareExchange <Action<ConditionStack>> (ref isLoadComplete, a3, a2);
                }
                while ((object) a1 != a2);
            }
            remove{ 
                Action<ConditionStack> a1 = isLoadComplete, a2;
                do
                {
                    a2 = a1;
					Action<ConditionStack> a3 = (Action<ConditionStack>) System.Delegate.Remove (a2, value);
					a1 = System.Threading.Interlocked.CompareExchange <Action<ConditionStack>> (ref isLoadComplete, a3, a2);
                }
                while ((object) a1 != a2);
            }
        }

        public event Action<ConditionStack> EditMenuItem
		{
			add{ 
				Action<ConditionStack> a1 = isCanceled, a2;
				do
				{
					a2 = a1;
					Action<ConditionStack> a3 = (Action<ConditionStack>) System.Delegate.Combine (a2, value);
					a1 = System.Threading.Interlocked.CompareExchange <Action<ConditionStack>> (ref isCanceled, a3, a2);
				}
				while ((object) a1 != a2);
            }
            remove{ 
                Action<ConditionStack> a1 = isCanceled, a2;
				do
				{
					a2 = a1;
					Action<ConditionStack> a3 = (Action<ConditionStack>) System.Delegate.Remove (a2, value);
					a1 = System.Threading.Interlocked.CompareExchange <Action<ConditionStack>> (ref isCanceled, a3, a2);
				}
				while ((object) a1 != a2);
            }
        }

		/// <summary>
		/// Each backing field starts with an empty delegate, so SaveAction, EditForm and
		/// ReplaceConfig can invoke it without a null check; outside code has no reference with
		/// which to remove that initial handler.
		/// </summary>
		private Action<ConditionStack> removeRefresh = delegate { };
		private Action<ConditionStack> isLoadComplete = delegate { };
		private Action<ConditionStack> isCanceled = delegate { };

		private object lockObject = new object();
		private bool underlyingToggleClientOptimized = false;
		public bool ToggleRegistry {
			get {
				return underlyingToggleClientOptimized;
			}
			set {
				// The lock makes the compare, store and raise one step, so two setters cannot both
				// see the same change and raise twice; handlers run while the lock is held, and
				// the getter reads the field without it.
				lock (lockObject)
				{
					// Assigning the current value raises nothing, so setting true twice raises
					// RemoveSelection once.
					if (value != underlyingToggleClientOptimized)
					{
						underlyingToggleClientOptimized = value;
						if (underlyingToggleClientOptimized)
						{
							EditForm ();
						} else
						{
							SaveAction ();
						}
					}
				}
			}
		}

		private void SaveAction ()
		{
			isLoadComplete (lockCollection);
		}

		private void EditForm ()
		{
			removeRefresh (lockCollection);
		}

		public void ReplaceConfig ()
		{
			isCanceled (lockCollection);
		}

		private Action<bool> toggleUpdateOptimizedToggle = delegate { };

		public event Action<bool> BuildDisk {
			add{ 
				Action<bool> b1 = toggleUpdateOptimizedToggle, b2;
				do
				{
					b2 = b1;
					Action<bool> b3 = (Action<bool>) System.Delegate.Combine (b2, value);
					b1 = System.Threading.Interlocked.CompareExchange <Action<bool>> (ref toggleUpdateOptimizedToggle, b3, b2);
				}
				while ((object) b1 != b2);
            }
            remove{ 
                Action<bool> b1 = toggleUpdateOptimizedToggle, b2;
				do
				{
					b2 = b1;
					Action<bool> b3 = (Action<bool>) System.Delegate.Remove (b2, value);
					b1 = System.Threading.Interlocked.CompareExchange <Action<bool>> (ref toggleUpdateOptimizedToggle, b3, b2);
				}
				while ((object) b1 != b2);
            }
        }

		/// <summary>
		/// Always reports false.
		/// </summary>
		public bool RemoveDomain {
			get {
                return false;
			}
		}
	}
}
