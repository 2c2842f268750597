/*
 * Caches one integer per key, computing missing values on a background task and returning a
 * placeholder until the work finishes. PublishResource stores -2 for a new key, starts the
 * compute, and returns whatever is stored. When the task ends it stores the value and calls
 * completed with true. JoinCommand drops one key or all of them, and every dictionary access holds
 * a lock on it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using norbera.presenter;

namespace merged
{
    internal sealed class Partition
	{
		/// <summary>
		/// A value of -2 marks a key whose compute is still running.
		/// </summary>
		private readonly Dictionary<DVMTagAttribute, int> results = new Dictionary<DVMTagAttribute, int>();

		public Partition()
		{
		}

		public int PublishResource(DVMTagAttribute key, Func<DVMTagAttribute, bool, CancellationToken, int> compute, Action<bool, DVMTagAttribute> completed, CancellationToken cancellationToken)
		{
			BitmapTree.drz.FormatMenuItem(delegate (ComponentCollection log)
			{
				log.Invoke(MemoryDesigner.PublishResource(123760), new object[]
				{
					key.Named
				});
			});
			// Checked before taking the lock, so a cancelled call never inserts a key.
			cancellationToken.ThrowIfCancellationRequested();
			lock (this.results)
			{
				BitmapTree.drz.FormatMenuItem(delegate (ComponentCollection log)
				{
					log.Invoke(MemoryDesigner.PublishResource(123849), new object[]
					{
						key.Named
					});
				});
				int result;
				if (!this.results.TryGetValue(key, out result))
				{
					BitmapTree.drz.FormatMenuItem(delegate (ComponentCollection log)
					{
						log.Invoke(MemoryDesigner.PublishResource(123928), new object[]
						{
							key.Named
						});
					});
					// Set before the task starts, so a second call for the same key finds the
					// entry and starts no second compute.
					this.results[key] = -2;
					Task task = Task.Factory.StartNew(delegate ()
					{
						BitmapTree.drz.FormatMenuItem(delegate (ComponentCollection log)
						{
							log.Invoke(MemoryDesigner.PublishResource(124114), new object[]
							{
								key.Named
							});
						});
						int item;
						try
						{
							cancellationToken.ThrowIfCancellationRequested();
							item = compute(key, false, cancellationToken);
						}
						catch (Exception ex)
						{
							// Cancellation may arrive wrapped, hence the base-exception check.
							// Other exceptions are rethrown into the task and leave the -2 entry
							// in place.
							if (ex is OperationCanceledException || ex.GetBaseException() is OperationCanceledException)
							{
								BitmapTree.drz.FormatMenuItem(delegate (ComponentCollection log)
								{
									log.Invoke(MemoryDesigner.PublishResource(124231), new object[]
									{
										key.Named
									});
								});
								lock (this.results)
								{
									this.results.Remove(key);
									return;
								}
							}
							throw;
						}
						lock (this.results)
						{
							// If JoinCommand removed the key during the compute, the result is
							// dropped and completed is not called.
							if (!this.results.ContainsKey(key))
							{
								return;
							}
							this.results[key] = item;
						}
						BitmapTree.drz.FormatMenuItem(delegate (ComponentCollection log)
						{
							log.Invoke(MemoryDesigner.PublishResource(124320), new object[]
							{
								key.Named
							});
						});
						completed(true, key);
						BitmapTree.drz.FormatMenuItem(delegate (ComponentCollection log)
						{
							log.Invoke(MemoryDesigner.PublishResource(124574), new object[]
							{
								key.Named
							});
						});
					});
				}
				else
				{
					BitmapTree.drz.FormatMenuItem(delegate (ComponentCollection log)
					{
						log.Invoke(MemoryDesigner.PublishResource(124720), new object[]
						{
							key.Named
						});
					});
				}
				// Returns -2 while pending, otherwise the computed value.
				return this.results[key];
			}
		}

		public void JoinCommand(DVMTagAttribute key)
		{
			lock (this.results)
			{
				// A null key clears every entry.
				if (key == null)
				{
					this.results.Clear();
				}
				else
				{
					this.results.Remove(key);
				}
			}
		}
	}
}
