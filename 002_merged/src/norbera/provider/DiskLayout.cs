/*
 * Aggregates progress over many transfers into one percentage and status line. FreeBitmap adds
 * each transfer's size to the running total and subscribes to its byte events. It clamps that
 * transfer's counted bytes to between zero and its size. The counter methods adjust separate
 * tallies. Every change runs under a lock in AttachClient, which then raises userDataLength with
 * the percentage, bytes done, total and a formatted message built from four counters.
 */
using System;
using System.Net.Http;
using merged;

namespace norbera.provider
{
	public sealed class DiskLayout : WindowType
	{
		/// <summary>
		/// The total starts at 1, not 0, so the percentage division never divides by zero before
		/// any transfer is registered.
		/// </summary>
		private ulong urlInitialized = 1;
		private ulong userDataHandle;
		private int childOutput;
		private int idHandle;
		private int managerAvailable;
		private int outputEnabled;
		private int rootAddress;
		public event Action<double, ulong, ulong, string> userDataLength = (a, b, d, e) => { };
		private object parentReason = new object();

		public DiskLayout()
		{
		}

		public Action FreeBitmap(TreeNodeContext arg)
		{
			var info = this;
			childOutput++;
			urlInitialized += arg.UncheckQueue;

			var lastUserTransferred = 0UL;

			Action<long> onBytes = (long bytes) =>
			{
				info.AttachClient(() =>
				{
					if (bytes >= 0L)
					{
						var amount = (ulong)Math.Abs(bytes);
						// Overshoot is capped at the transfer's size. With size 1000, 900 already
						// counted and 300 new bytes, only 100 are added and the counted amount
						// becomes 1000.
						if (lastUserTransferred + amount <= arg.UncheckQueue)
						{
							lastUserTransferred += amount;
							info.userDataHandle += amount;
						}
						else
						{
							info.userDataHandle += (arg.UncheckQueue - lastUserTransferred);
							lastUserTransferred = arg.UncheckQueue;
						}
					}
					else
					{
						var amount = (ulong)Math.Abs(bytes);
						// Negative counts roll progress back, but never below zero for this
						// transfer. Asking to remove 500 when 200 are counted removes just 200.
						if (amount > lastUserTransferred)
						{
							info.userDataHandle -= (lastUserTransferred);
							lastUserTransferred = 0UL;
						}
						else
						{
							lastUserTransferred -= amount;
							info.userDataHandle -= amount;
						}
					}
				});
			};
			arg.userDataLength += onBytes;
		
			// The returned action only unsubscribes. The size added to the total and the bytes
			// already counted stay in place.
			return () => { 
				arg.userDataLength -= onBytes;
			};
		}

		public void UpdateMethod(int amount)
		{
			AttachClient(() => idHandle += amount);
		}

		public void UpdateMethod()
		{
			UpdateMethod(1);
		}

		public void TestBuilder()
		{
			AttachClient(() => managerAvailable++);	
		}

		public void DisposePackage(bool success)
		{
			AttachClient(() =>
			{
				if (success)
				{
					outputEnabled++;
				}
				else
				{
					// A failure undoes one TestBuilder increment instead of counting a completion.
					managerAvailable--;
				}
			});	
		}

		public void NavigateDisk()
		{
			 AttachClient(() => rootAddress++);	
		}

		public void FreeDevice()
		{
			AttachClient(() => rootAddress--);	
		}

		void AttachClient(Action update)
		{
			lock (parentReason)
			{
				update();
			}

			// Math.Min caps the value at 100. For example, 500 bytes done out of a total of 1001
			// gives about 49.95.
			double percentDone = Math.Min(100, 100.0 * userDataHandle / urlInitialized);

			string message = String.Format(MemoryDesigner.PublishResource(45014),
				idHandle,
				managerAvailable,
				rootAddress,
				outputEnabled);
		
			userDataLength(percentDone, userDataHandle, urlInitialized, message);
		}
	}
}
