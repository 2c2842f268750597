/*
 * Nested helpers of PackageSet that connect IronPython scripts to the backup: they look up names
 * in a script module, hand scripts a database object, a files object and level-based logging, and
 * run file operations under a cancellation token. Each dynamic call goes through a CallSite held
 * in a static field of a helper class (StubHelper, ProcessToken, PaneToken). A site is built the
 * first time its method runs and is reused by every later call from any instance.
 * NetworkSerializer.PublishResource joins the parts: it builds a ConnectionDesigner for one file
 * and passes its Execute, TableExists and TempPath, plus three false values, into a new script
 * object it returns. ConnectionDesigner copies the file and opens the connection on first use, and
 * PackageScope reads files through its TreeNodeStack field, childOutput.
 */
using System;
using System.Collections.Generic;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting.Hosting;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Foundation;
using System.IO;
using System.Threading;
using System.Data;
using System.Linq;

namespace merged
{
	static partial class PackageSet
	{
		sealed partial class XmlFileEventArgs
		{
			/// <summary>The module, or the member of it reached so far.</summary>
			internal object urlInitialized;

			internal object lh(string s)
			{
				// A value that is not a ScriptScope takes two dynamic steps: a named member is
				// invoked on it with no arguments, then the result is indexed with s.
				if (!(this.urlInitialized is ScriptScope)) {
					// The flag None on the target means the member is bound against the runtime
					// type of urlInitialized, whatever object the script supplied.
					if (PackageSet.StubHelper.userDataHandle == null) {
						PackageSet.StubHelper.userDataHandle = CallSite<Func<CallSite, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, MemoryDesigner.PublishResource(198351), null, typeof(PackageSet), new CSharpArgumentInfo[] {
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
						}));
					}
					if (PackageSet.StubHelper.childOutput == null) {
						// The key's argument uses its compile-time type (string), so the index
						// binds as a string lookup even when the target is a Python object.
						PackageSet.StubHelper.childOutput = CallSite<Func<CallSite, object, string, object>>.Create(Binder.GetIndex(CSharpBinderFlags.None, typeof(PackageSet), new CSharpArgumentInfo[] {
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
						}));
					}
					// The inner member call runs first and its result is the object being indexed;
					// a missing member or key throws from the binder, not null.
					return PackageSet.StubHelper.childOutput.Target(PackageSet.StubHelper.childOutput, PackageSet.StubHelper.userDataHandle.Target(PackageSet.StubHelper.userDataHandle, this.urlInitialized), s);
				}
				// A ScriptScope is instead asked through one named method call that takes s as its
				// only argument, with no indexing step.
				if (PackageSet.StubHelper.urlInitialized == null) {
					PackageSet.StubHelper.urlInitialized = CallSite<Func<CallSite, object, string, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, MemoryDesigner.PublishResource(198374), null, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// The result is returned as object, so callers must convert or bind it themselves.
				return PackageSet.StubHelper.urlInitialized.Target(PackageSet.StubHelper.urlInitialized, this.urlInitialized, s);
			}
		}

		/// <summary>
		/// Every method reads the token and operations from urlInitialized.childOutput, so that
		/// field must be set before any call or the call throws NullReferenceException.
		/// </summary>
		private sealed class DiskSettings
		{
			public PackageSet.PackageScope urlInitialized;

			internal object PublishResource(DomainInfo a)
			{
				// The same token is passed to DeployProcess and stored in the ControlList, so one
				// cancellation covers opening the content and reading from it later.
				return new ControlList(a.DeployProcess(this.urlInitialized.childOutput.CancellationToken), this.urlInitialized.childOutput.CancellationToken);
			}

			internal string JoinCommand(string a, string b, bool d)
			{
				// The bytes from SplitNetwork(a, b) are decoded with the encoding named by the
				// resource string; GetEncoding throws if that name is unknown to the runtime.
				return System.Text.Encoding.GetEncoding(MemoryDesigner.PublishResource(16608)).GetString(this.urlInitialized.childOutput.SplitNetwork(a, b));
			}

			internal void DisposeOutline(object a, string b)
			{
				// Checking first keeps a cancelled session from starting the copy at all;
				// ResolveProject also gets the token for checks during the operation.
				this.urlInitialized.childOutput.CancellationToken.ThrowIfCancellationRequested();
				// a must be a DomainInfo, otherwise the cast throws InvalidCastException before
				// anything is written to b.
				bool x = ((DomainInfo)a).ResolveProject(b, this.urlInitialized.childOutput.CancellationToken);
			}
		}

		/// <summary>
		/// Holds the token that each ConnectionDesigner created here uses for its copy and its
		/// queries.
		/// </summary>
		private sealed class NetworkSerializer
		{
			public CancellationToken urlInitialized;

			internal object PublishResource(object a)
			{
				// The as-cast gives null for anything that is not a DomainInfo; the designer then
				// never opens a connection, so TempPath is null, and TableExists throws
				// NullReferenceException on Open().CreateCommand().
				PackageSet.ConnectionDesigner connectionDesigner = new PackageSet.ConnectionDesigner(a as DomainInfo, this.urlInitialized);
				// A new script object is made for each call; the six calls below bind values into
				// it, and it is the method's result.
				object operations = PackageSet.UpdateMethod.Execute(MemoryDesigner.PublishResource(198397));
				if (PackageSet.ProcessToken.urlInitialized == null) {
					// All six sites invoke the same member (resource 195472) on
					// UpdateMethod.Operations with the script object, a constant name and a value.
					// ResultDiscarded is set because nothing is returned.
					PackageSet.ProcessToken.urlInitialized = CallSite<Action<CallSite, ObjectOperations, object, string, Func<string, IEnumerable<IList<object>>>>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// Execute is passed as a delegate, so the script's queries reach this designer's
				// connection when the script calls them.
				PackageSet.ProcessToken.urlInitialized.Target(PackageSet.ProcessToken.urlInitialized, PackageSet.UpdateMethod.Operations, operations, MemoryDesigner.PublishResource(198484), new Func<string, IEnumerable<IList<object>>>(connectionDesigner.Execute));
				if (PackageSet.ProcessToken.userDataHandle == null) {
					PackageSet.ProcessToken.userDataHandle = CallSite<Action<CallSite, ObjectOperations, object, string, Func<string, bool>>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// TableExists is bound the same way under its own name, so scripts can test for a
				// table before querying it.
				PackageSet.ProcessToken.userDataHandle.Target(PackageSet.ProcessToken.userDataHandle, PackageSet.UpdateMethod.Operations, operations, MemoryDesigner.PublishResource(198499), new Func<string, bool>(connectionDesigner.TableExists));
				if (PackageSet.ProcessToken.childOutput == null) {
					// This site takes a string value where the two before took delegates, which is
					// why it needs its own cache field and signature.
					PackageSet.ProcessToken.childOutput = CallSite<Action<CallSite, ObjectOperations, object, string, string>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// Reading TempPath calls Open, so the file is copied and the connection opened
				// here, before the script runs, not on its first query.
				PackageSet.ProcessToken.childOutput.Target(PackageSet.ProcessToken.childOutput, PackageSet.UpdateMethod.Operations, operations, MemoryDesigner.PublishResource(198524), connectionDesigner.TempPath);
				if (PackageSet.ProcessToken.idHandle == null) {
					// The three bool sites share one signature but each has its own cached field;
					// the value is flagged as a constant since a literal is passed.
					PackageSet.ProcessToken.idHandle = CallSite<Action<CallSite, ObjectOperations, object, string, bool>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// Three separate names (resources 198543, 198566 and 198581) are each set to false
				// in turn.
				PackageSet.ProcessToken.idHandle.Target(PackageSet.ProcessToken.idHandle, PackageSet.UpdateMethod.Operations, operations, MemoryDesigner.PublishResource(198543), false);
				if (PackageSet.ProcessToken.managerAvailable == null) {
					PackageSet.ProcessToken.managerAvailable = CallSite<Action<CallSite, ObjectOperations, object, string, bool>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				PackageSet.ProcessToken.managerAvailable.Target(PackageSet.ProcessToken.managerAvailable, PackageSet.UpdateMethod.Operations, operations, MemoryDesigner.PublishResource(198566), false);
				if (PackageSet.ProcessToken.outputEnabled == null) {
					PackageSet.ProcessToken.outputEnabled = CallSite<Action<CallSite, ObjectOperations, object, string, bool>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				PackageSet.ProcessToken.outputEnabled.Target(PackageSet.ProcessToken.outputEnabled, PackageSet.UpdateMethod.Operations, operations, MemoryDesigner.PublishResource(198581), false);
				// The object now holds the query function, the table check, the temporary path and
				// the three false values.
				return operations;
			}
		}

		private sealed partial class BitmapDictionary
		{
			/// <summary>
			/// The first string argument is the level. The five methods below differ only in the
			/// constant each one passes for it, followed by module name, message, variables and
			/// extra.
			/// </summary>
			public Func<string, string, string, object, PythonDictionary, bool> urlInitialized;

			/// <summary>
			/// This is one of five level entry points for script logging. Each has its own pair of
			/// sites, one to invoke the handler and one to convert its result to bool.
			/// </summary>
			internal bool li(string module_name, string message, object variables, PythonDictionary extra)
			{
				// The conversion site turns the object the invoke site returns back into the bool
				// this method declares.
				if (PackageSet.PaneToken.userDataLength == null) {
					PackageSet.PaneToken.userDataLength = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(PackageSet)));
				}
				// The conversion site and its Target are read into locals before the invoke site
				// is built, and they are used only after it returns.
				Func<CallSite, object, bool> stubHelper = PackageSet.PaneToken.userDataLength.Target;
				CallSite<Func<CallSite, object, bool>> userDataLength = PackageSet.PaneToken.userDataLength;
				if (PackageSet.PaneToken.rootAddress == null) {
					// The delegate argument uses its compile-time type, so Invoke calls
					// urlInitialized directly; the level is marked constant because a fixed value
					// is passed for it.
					PackageSet.PaneToken.rootAddress = CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>>.Create(Binder.Invoke(CSharpBinderFlags.None, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// The delegate's bool is boxed by the object-typed site and unboxed by the
				// conversion site; a null urlInitialized makes the invoke throw.
				return stubHelper(userDataLength, PackageSet.PaneToken.rootAddress.Target(PackageSet.PaneToken.rootAddress, urlInitialized, MemoryDesigner.PublishResource(198596), module_name, message, variables, extra));
			}

			/// <summary>
			/// Same as li, with the level from resource 198607 and its own pair of sites,
			/// queryHandle and parentReason.
			/// </summary>
			internal bool lj(string module_name, string message, object variables, PythonDictionary extra)
			{
				if (PackageSet.PaneToken.queryHandle == null) {
					PackageSet.PaneToken.queryHandle = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(PackageSet)));
				}
				Func<CallSite, object, bool> stubHelper = PackageSet.PaneToken.queryHandle.Target;
				CallSite<Func<CallSite, object, bool>> queryHandle = PackageSet.PaneToken.queryHandle;
				if (PackageSet.PaneToken.parentReason == null) {
					PackageSet.PaneToken.parentReason = CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>>.Create(Binder.Invoke(CSharpBinderFlags.None, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// Only the level constant differs from li; module name, message, variables and
				// extra pass through unchanged.
				return stubHelper(queryHandle, PackageSet.PaneToken.parentReason.Target(PackageSet.PaneToken.parentReason, urlInitialized, MemoryDesigner.PublishResource(198607), module_name, message, variables, extra));
			}

			/// <summary>
			/// Same as li, with the level from resource 198616 and the sites optionsInitialized and
			/// idToken.
			/// </summary>
			internal bool lk(string module_name, string message, object variables, PythonDictionary extra)
			{
				if (PackageSet.PaneToken.optionsInitialized == null) {
					PackageSet.PaneToken.optionsInitialized = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(PackageSet)));
				}
				Func<CallSite, object, bool> stubHelper = PackageSet.PaneToken.optionsInitialized.Target;
				CallSite<Func<CallSite, object, bool>> optionsInitialized = PackageSet.PaneToken.optionsInitialized;
				if (PackageSet.PaneToken.idToken == null) {
					PackageSet.PaneToken.idToken = CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>>.Create(Binder.Invoke(CSharpBinderFlags.None, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				return stubHelper(optionsInitialized, PackageSet.PaneToken.idToken.Target(PackageSet.PaneToken.idToken, urlInitialized, MemoryDesigner.PublishResource(198616), module_name, message, variables, extra));
			}

			/// <summary>
			/// Same as li, with the level from resource 198631 and the sites dataList and
			/// logInstance.
			/// </summary>
			internal bool ll(string module_name, string message, object variables, PythonDictionary extra)
			{
				if (PackageSet.PaneToken.dataList == null) {
					PackageSet.PaneToken.dataList = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(PackageSet)));
				}
				Func<CallSite, object, bool> stubHelper = PackageSet.PaneToken.dataList.Target;
				CallSite<Func<CallSite, object, bool>> dataList = PackageSet.PaneToken.dataList;
				if (PackageSet.PaneToken.logInstance == null) {
					PackageSet.PaneToken.logInstance = CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>>.Create(Binder.Invoke(CSharpBinderFlags.None, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				return stubHelper(dataList, PackageSet.PaneToken.logInstance.Target(PackageSet.PaneToken.logInstance, urlInitialized, MemoryDesigner.PublishResource(198631), module_name, message, variables, extra));
			}

			/// <summary>
			/// Same as li, with the level from resource 195653 and the sites windowCount and
			/// lastTimer.
			/// </summary>
			internal bool lm(string module_name, string message, object variables, PythonDictionary extra)
			{
				if (PackageSet.PaneToken.windowCount == null) {
					PackageSet.PaneToken.windowCount = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(PackageSet)));
				}
				Func<CallSite, object, bool> stubHelper = PackageSet.PaneToken.windowCount.Target;
				CallSite<Func<CallSite, object, bool>> windowCount = PackageSet.PaneToken.windowCount;
				if (PackageSet.PaneToken.lastTimer == null) {
					PackageSet.PaneToken.lastTimer = CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>>.Create(Binder.Invoke(CSharpBinderFlags.None, typeof(PackageSet), new CSharpArgumentInfo[] {
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				return stubHelper(windowCount, PackageSet.PaneToken.lastTimer.Target(PackageSet.PaneToken.lastTimer, urlInitialized, MemoryDesigner.PublishResource(195653), module_name, message, variables, extra));
			}
		}
			/// <summary>
		/// The engine every caller shares (made once, by idHandle) and the logger the scripts
		/// write to.
		/// </summary>
		sealed class ih
		{
			/// <summary>
			/// The single instance, made when the class is first used; callers reach the engine
			/// factory and the logger through it.
			/// </summary>
			public static readonly ih urlInitialized = new ih();

			/// <summary>
			/// Each call creates a new engine; sharing depends on the caller keeping the returned
			/// engine.
			/// </summary>
			internal ScriptEngine CloseEditor()
			{
				return Python.CreateEngine();
			}

			/// <summary>
			/// A script's log line goes to the program's trace, under its level and module.
			/// </summary>
			internal bool ln(string level, string module_name, string message, object variables, PythonDictionary extra)
			{
				// The category is the level and module joined by a space, so level "INFO" with
				// module "mail" is written under the category "INFO mail"; variables and extra are
				// not written.
				System.Diagnostics.Trace.WriteLine(message, level + " " + module_name);
				// The result is true for every call, so the bool each level method converts is
				// always true when this is the handler.
				return true;
			}
		}
			/// <summary>
		/// A database of the backup as the scripts query it: the file is copied to a temporary
		/// path (PackageSet.AddDomain) and opened there on first use.
		/// </summary>
		sealed class ConnectionDesigner
		{
			readonly DomainInfo file;
			readonly CancellationToken token;
			/// <summary>
			/// Stays null until Open succeeds, and forever when file is null.
			/// </summary>
			IDbConnection connection;
			/// <summary>
			/// Set through UncheckEditor's out argument when Open first runs; null before that.
			/// </summary>
			string path;

			public ConnectionDesigner(DomainInfo file, CancellationToken token)
			{
				this.file = file;
				this.token = token;
			}

			/// <summary>
			/// Reading this property has a side effect: it copies the file and opens the connection
			/// if that has not happened yet.
			/// </summary>
			public string TempPath
			{
				get { Open(); return path; }
			}

			IDbConnection Open()
			{
				// The copy and open happen at most once per designer; later calls reuse the
				// connection. There is no lock, so concurrent first calls could each make a copy.
				if (connection == null && file != null) {
					// The copy stays for the session: the working folder is emptied at start and at
					// exit (OptionsConverter.ClearArtifacts).
					PackageSet.AddDomain.UncheckEditor(out path);
					// The copy is made before the connection opens, and the token lets a long copy
					// be cancelled.
					file.ResolveProject(path, token);
					connection = PackageSet.AddDomain.UpdateMethod(path);
				}
				return connection;
			}

			public IEnumerable<IList<object>> Execute(string query)
			{
				// Cancellation is checked only when a query starts; Select is deferred, so each
				// row is cast as the script enumerates it, and a row that is not an IList<object>
				// throws then.
				token.ThrowIfCancellationRequested();
				return PackageSet.AddDomain.TestBuilder(Open(), query).Select(row => (IList<object>)row);
			}

			public bool TableExists(string name)
			{
				using (IDbCommand command = Open().CreateCommand()) {
					// The name goes in as a parameter, so quotes in it need no escaping;
					// sqlite_master means the connection must be SQLite.
					command.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @name";
					IDbDataParameter parameter = command.CreateParameter();
					parameter.ParameterName = "@name";
					parameter.Value = name;
					command.Parameters.Add(parameter);
					// ExecuteScalar's boxed type depends on the provider, so Convert.ToInt64
					// accepts any numeric result; a count of 1 or more gives true.
					return Convert.ToInt64(command.ExecuteScalar()) > 0;
				}
			}

			/// <summary>
			/// Seconds past 1970 (or 2001) as the date's ticks; no date gives 0.
			/// </summary>
			public static long ParseDate(object value, bool sinceReferenceDate)
			{
				// sinceReferenceDate selects the 2001 epoch over 1970; a value DisposePackage
				// cannot read gives null.
				DateTime? date = PackageSet.AddDomain.DisposePackage(value, sinceReferenceDate);
				// Ticks count 100-nanosecond steps from year 1, so a missing date and
				// DateTime.MinValue both give 0.
				return date.HasValue ? date.Value.Ticks : 0;
			}
		}
			/// <summary>
		/// The files object the scripts get: its members (set by TestBuilder) read the backup's
		/// files through childOutput.
		/// </summary>
		internal sealed partial class PackageScope
		{
			public object userDataHandle;
			public TreeNodeStack childOutput;

			public DomainInfo get_file(string path)
			{
				// The lookup is done entirely by childOutput.Sort; the path is passed on as given.
				return childOutput.Sort(path);
			}

			/// <summary>
			/// The backup's files by path.
			/// </summary>
			public IDictionary<object, object> get_file_list()
			{
				// A PythonDictionary lets scripts use the result as a native dict while it is
				// still typed as IDictionary here.
				var files = new PythonDictionary();
				// Null entries are skipped, and when two files share a Path the later one replaces
				// the earlier.
				foreach (DomainInfo file in childOutput.ClearOutline())
					if (file != null)
						files[file.Path] = file;
				return files;
			}

			public LineToken get_location_mode()
			{
				// The mode comes from childOutput each time, so a change there shows on the next
				// call.
				return childOutput.LocationMode;
			}

			/// <summary>
			/// The script's resolver, asked first for each file: a Stream it returns is read in the
			/// file's place, anything else refers the lookup back to the backup.
			/// </summary>
			public void read_or_ref(Func<string, object> resolve)
			{
				// Only one resolver is kept; a second call replaces the first, and the resolver is
				// consulted by childOutput, not here.
				childOutput.back_resolve = resolve;
			}
		}
	}
}
