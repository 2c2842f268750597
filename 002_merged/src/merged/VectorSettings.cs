/*
 * Queues event reports as form posts, but only when settings.variableHandle is non-empty.
 * CheckPage and ConnectLine each run the start step once, then launch a task that builds a request
 * through CreateRequest and posts it. They skip the task if closing has begun. ExtractPlugin marks
 * the tracker closed and waits for every tracked task under the same lock, so no event is queued
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading.Tasks;


namespace merged {


	public sealed class VectorSettings : AppTracker {
		readonly SolutionCollection settings;
		/// <summary>
		/// Every queued event task is kept here so ExtractPlugin can wait for all of them.
		/// </summary>
		HashSet<Task> pendingTasks = new HashSet<Task>();
		object syncRoot = new object();
		bool started;
		bool closed;

		public VectorSettings(SolutionCollection settings) {
			this.settings = settings;
		}


		public void CheckPage(string message) {
			// A null or empty settings.variableHandle disables reporting: nothing is started or
			// queued.
			if (settings.variableHandle == null || settings.variableHandle == "") {
				return;
			}
			lock (syncRoot) {
				if (!started) {
					// Monitor locks are re-entrant for the same thread, so calling FormatMenuItem
					// while holding syncRoot does not deadlock; its own started check makes it run
					// once.
					FormatMenuItem();
				}
				if (closed) {
					return;
				}
				var added = pendingTasks.Add(Task.Run(async () => {
					await SelectXmlFile(new StubInvoker(message), settings);
				}));
			}
		}


		/// <summary>
		/// Defaults mean no label and no value: ConnectLine("a", "b") sends neither field, because
		/// SelectXmlFile skips an empty label and a negative value.
		/// </summary>
		public void ConnectLine(string category, string action, string label = "", int value = -1) {
			if (settings.variableHandle == null || settings.variableHandle == "") {
				return;
			}
			lock (syncRoot) {
				// Ensure that the first event is posted if we haven't done so yet.
				if (!started) {
					FormatMenuItem();
				}

				// Ensure that no further event can be added if a close event has been posted.
				if (closed) {
					return;
				}

				// Add new event.
				var added = pendingTasks.Add(Task.Run(async () => {
					await SelectXmlFile(new MenuTable(category, action, label, value), settings);
				}));
			}
		}


		#region Requests

		/// <summary>
		/// Builds the fields every request shares: one header, two constant pairs and four values
		/// from settings; callers append event-specific pairs.
		/// </summary>
		static void CreateRequest(out NameValueCollection values, out WebClient client, SolutionCollection settings) {
			client = new WebClient();
			client.Headers.Add(WindowSite.FormatMenuItem(129940), WindowSite.FormatMenuItem(176525));
			values = new NameValueCollection();
			values.Add(WindowSite.FormatMenuItem(176600), WindowSite.FormatMenuItem(144885));
			values.Add(WindowSite.FormatMenuItem(118217), WindowSite.FormatMenuItem(144885));
			values.Add(WindowSite.FormatMenuItem(176607), settings.variableHandle);
			values.Add(WindowSite.FormatMenuItem(176614), settings.uriList);
			values.Add(WindowSite.FormatMenuItem(176621), settings.versionInstance);
			values.Add(WindowSite.FormatMenuItem(176626), settings.fontAvailable);
		}


#pragma warning disable CS4014
		public static async Task SelectXmlFile(StubInvoker invoker, SolutionCollection settings) {
			NameValueCollection values = null;
			WebClient client = null;
			CreateRequest(out values, out client, settings);
			values.Add(WindowSite.FormatMenuItem(67114), WindowSite.FormatMenuItem(176647));
			// Time from the event's creation to now; an invoker made at 10:00:00.000 and posted at
			// 10:00:00.250 yields "250".
			values.Add(WindowSite.FormatMenuItem(176662), ElapsedMilliseconds(invoker.variableHandle));
			values.Add(WindowSite.FormatMenuItem(176667), invoker.ekh);
			try {
				var response = await client.UploadValuesTaskAsync(WindowSite.FormatMenuItem(176729), WindowSite.FormatMenuItem(2536), values);
			} catch (WebException ex) {
				DialogQueue.FormatMenuItem(ex, DialogQueue.MenuItemList.versionInstance);
			}
		}


		public static async Task SelectXmlFile(MenuTable entry, SolutionCollection settings) {
			WebClient client = null;
			NameValueCollection values = null;
			CreateRequest(out values, out client, settings);
			values.Add(WindowSite.FormatMenuItem(67114), WindowSite.FormatMenuItem(176808));
			values.Add(WindowSite.FormatMenuItem(176662), ElapsedMilliseconds(entry.variableHandle));
			values.Add(WindowSite.FormatMenuItem(176819), entry.eki);
			values.Add(WindowSite.FormatMenuItem(176824), entry.uriList);
			if (entry.versionInstance != "" && entry.versionInstance != null) {
				values.Add(WindowSite.FormatMenuItem(176829), entry.versionInstance);
			}
			// Zero counts as a real value and is sent; only negatives are treated as absent.
			if (entry.ekj >= 0) {
				values.Add(WindowSite.FormatMenuItem(176834), entry.ekj.ToString());
			}
			var sent = await AssistantType.FormatMenuItem(AssistantType.get_SavePage(), values);
		}
#pragma warning restore CS4014


		#endregion


		/// <summary>
		/// Marks the tracker started under the lock, then builds the start request outside it;
		/// later calls return at once.
		/// </summary>
		public void FormatMenuItem() {
			// Ensure that we don't start more than once.
			lock (syncRoot) {
				if (started) {
					return;
				}
				started = true;
			}


			NameValueCollection values;
			WebClient client;
			CreateRequest(out values, out client, settings);
			values.Add(WindowSite.FormatMenuItem(176631), WindowSite.FormatMenuItem(176636));
			values.Add(WindowSite.FormatMenuItem(67114), WindowSite.FormatMenuItem(176647));
			values.Add(WindowSite.FormatMenuItem(176662), ElapsedMilliseconds(DateTime.Now));
			values.Add(WindowSite.FormatMenuItem(176667), WindowSite.FormatMenuItem(176672));
		}


		public void ExtractPlugin() {
			// Ensure that we don't start more than once.
			lock (syncRoot) {
				if (closed) {
					return;
				}
				// Setting closed before waiting makes later CheckPage and ConnectLine calls return
				// without queuing.
				closed = true;

				// Wait for all other events to have been written.
				Task.WaitAll(pendingTasks.ToArray());
			}


			NameValueCollection values;
			WebClient client;
			CreateRequest(out values, out client, settings);
			values.Add(WindowSite.FormatMenuItem(176631), WindowSite.FormatMenuItem(176699));
			values.Add(WindowSite.FormatMenuItem(67114), WindowSite.FormatMenuItem(176647));
			values.Add(WindowSite.FormatMenuItem(176662), ElapsedMilliseconds(DateTime.Now));
			values.Add(WindowSite.FormatMenuItem(176667), WindowSite.FormatMenuItem(176706));
		}


		static string ElapsedMilliseconds(DateTime since) {
			var elapsed = DateTime.Now - since;
			// The cast to int truncates, so 250.9 ms becomes "250".
			return ((int) elapsed.TotalMilliseconds).ToString();
		}
	}
}
