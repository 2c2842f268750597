/*
 * Turns an event-driven status check on an EmulatorSet into a Task: a PackageManager subscribes to
 * the set's BuildDisk event, rechecks the tag on each relevant change, and completes the task once
 * a final result is known.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using norbera.presenter;

namespace merged
{
	public static class PackageHelper
	{
		public static Task <int> ToggleRegistry(EmulatorSet set, DVMTagAttribute tag, CancellationToken cancellationToken)
		{
			PackageManager packageManager = new PackageManager();
			packageManager.tag = tag;
			packageManager.emulatorSet = set;
			packageManager.cancellationToken = cancellationToken;
			packageManager.completion = new TaskCompletionSource<int> ();
			packageManager.sync = new object();
			packageManager.handler = null;
			packageManager.handler =new Action<bool, DVMTagAttribute> (packageManager.OnChanged);
			packageManager.emulatorSet.BuildDisk += packageManager.handler;
			// This first call checks the current state, so an already-finished tag completes at
			// once without waiting for an event.
			packageManager.handler (false, null);
			return packageManager.completion.Task;
		}
		sealed class PackageManager
		{
			public object sync;
			public DVMTagAttribute tag;
			public EmulatorSet emulatorSet;
			public CancellationToken cancellationToken;
			public Action<bool, DVMTagAttribute> handler;
			public TaskCompletionSource<int> completion;
			public void OnChanged(bool changed, DVMTagAttribute changedTag)
			{
				lock (sync) {
					if (changedTag != tag && changedTag != null) {
						return;
					}
					// A result of -2 keeps waiting; any other result unsubscribes, with -1 mapped
					// to 0 and -4 turned into an exception.
					int num = emulatorSet.EditMenuItem(tag, cancellationToken);
					if (num == -2) {
						return;
					}
					emulatorSet.BuildDisk -= handler;
					if (num == -1) {
						num = 0;
					}
					if (num != -4) {
						completion.SetResult(num);
					} else {
						completion.SetException(new Exception(PartitionFactory.ToggleRegistry(74078)));
					}
				}
			}
		}
	}
}
