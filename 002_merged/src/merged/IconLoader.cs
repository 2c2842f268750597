/*
 * Turns reports from a shared queue into updates of one shared SymbolSet and records how to undo
 * every subscription it makes. ToggleRegistry must run first: it stores the callback, sets started
 * and wires the queue's event so each report refreshes the SymbolSet and passes it to the
 * callback. RemoveDomain finds an item's ActionInvoker and subscribes to its event. BuildDisk,
 * under the same lock, runs and clears the recorded undo actions, resets the callback and clears
 * started.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using System.Collections.Concurrent;

namespace merged {
	public sealed class IconLoader : ReferenceEventArgs {
		SymbolSet total;

		List<Action> allActions;
		QueueFactory dClicks;
		Action<SymbolSet> result;
		bool started;
		public IconLoader() {
			result = (s) => { };
			allActions = new List<Action>();
		}

		public void ToggleRegistry(Action<SymbolSet> a) {
			result = a;
			started = true;

			dClicks = new QueueFactory();
			total = new SymbolSet();

			dClicks.ExitDockingPane += (a1, a2, a3, str) => {
				// Example: an a1 of 50 gives a percent of 0.5.
				total.percent = (float)(a1 / 100.0);
				total.mainPath = str;
				total.analysisSize = DriveContext.ToggleRegistry(a1, a2, a3, PartitionFactory.ToggleRegistry(20245));
				result(total);
			};
		}

		public void BuildDisk() {
			lock (allActions) {
				result = (s) => { };

				foreach (Action d in allActions) {
					d();
				}
				allActions.Clear();

				started = false;
			}
		}

		ActionInvoker get_source(PackageList dataItem) {
			object iData = dataItem;
			// Follows thisLock links through ViewToken, ConfigList and NodeDesigner until an
			// ActionInvoker is reached; any other type ends the walk with null.
			while (iData != null && !(iData as ActionInvoker != null)) {

				if (iData is ViewToken) {
					iData = (iData as ViewToken).thisLock;
				} else if (iData is ConfigList) {
					iData = (iData as ConfigList).thisLock;
				} else if (iData is NodeDesigner) {
					iData = (iData as NodeDesigner).thisLock();
				} else {
					iData = null;
					break;
				}

			}

			return iData as ActionInvoker;
		}

		public void RemoveDomain(PackageList dataItem) {
			ToolboxSerializer st2 = new ToolboxSerializer();
			st2.owner = this;

			st2.jsonString = get_source(dataItem);

			if (st2.jsonString != null) {

				lock (allActions) {
					ContextFactory context = new ContextFactory();
					context.st2 = st2;
					// Checked under the lock so nothing is subscribed once BuildDisk has cleared
					// started.
					if (!started) {
						return;
					}

					context.st3 = context.st2.ToggleRegistry;
					context.st2.jsonString.ReduceAssistant += context.st3;
					// Recorded so BuildDisk unsubscribes this handler.
					allActions.Add(context.ToggleRegistry);
				}
			}
		}
		sealed class ToolboxSerializer {
			public IconLoader owner;
			public ActionInvoker jsonString;

			public ToolboxSerializer() {
			}

			internal void ToggleRegistry(PaneStack status) {
				SymbolInvoker st3 = new SymbolInvoker();
				st3.status = status;

				lock (owner.allActions) {
					// Handler calls that arrive after BuildDisk add nothing.
					if (!owner.started) {
						return;
					}
					owner.allActions.Add(owner.dClicks.ExitDockingPane((PaneSettings)st3.status));

					st3.status.RemoveDomain = owner.dClicks;

					// Recorded so BuildDisk clears RemoveDomain on this status again.
					owner.allActions.Add(st3.ToggleRegistry);
				}
			}
		}
		sealed class ContextFactory {
			public Action<PaneStack> st3;
			public ToolboxSerializer st2;

			public ContextFactory() {
			}

			internal void ToggleRegistry() {
				st2.jsonString.ReduceAssistant -= st3;
			}
		}
		sealed class SymbolInvoker {
			public PaneStack status;

			public SymbolInvoker() {
			}

			internal void ToggleRegistry() {
				status.RemoveDomain = null;
			}
		}
	}
}
