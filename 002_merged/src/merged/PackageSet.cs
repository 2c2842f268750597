using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using ICSharpCode.SharpZipLib.Zip;
using ExifLib;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Compiler;
using IronPython.Runtime;
using IronPython.Runtime.Operations;
using IronPython.Runtime.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf;
using System.Security.Cryptography;
using System.Collections;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;


namespace merged
{
    internal static partial class PackageSet
    {
        static DirectoryTree urlInitialized;

        static object userDataHandle = new object();

        static readonly string[] childOutput = new string[]
        {
            MemoryDesigner.PublishResource(197445),
            MemoryDesigner.PublishResource(197452),
            MemoryDesigner.PublishResource(197475),
            MemoryDesigner.PublishResource(197484),
            MemoryDesigner.PublishResource(197499),
            MemoryDesigner.PublishResource(196913),
            MemoryDesigner.PublishResource(197512)
        };

        /// <summary>
        /// ExecutionAndPublication runs the factory at most once, even when several threads ask at
        /// the same moment. Every caller shares that one engine.
        /// </summary>
        static Lazy<ScriptEngine> idHandle = new Lazy<ScriptEngine>(new Func<ScriptEngine>(PackageSet.ih.urlInitialized.CloseEditor), LazyThreadSafetyMode.ExecutionAndPublication);

        static Regex managerAvailable = new Regex(MemoryDesigner.PublishResource(197529));

        public static DirectoryTree AddDomain
        {
            get
            {
                // An unset value throws instead of returning null, so readers need no null check.
                if (urlInitialized == null)
                {
                    throw new NetworkLoader(MemoryDesigner.PublishResource(194894));
                }

                return urlInitialized;
            }
            set
            {
                urlInitialized = value;
            }
        }

        public static string UncheckEditor(this IronPython.Runtime.PythonDictionary dict, string key)
        {
            // A missing key and a stored null both yield "", so callers cannot tell them apart.
            if (!dict.ContainsKey(key))
            {
                return "";
            }

            return (dict[key] ?? "").ToString();
        }

        public static DateTime LoadActivity(this IronPython.Runtime.PythonDictionary dict, string key)
        {
            // A missing key, an empty value or unparsable text all leave DateTime.MinValue, which
            // callers can test for as "no date".
            DateTime result = DateTime.MinValue;
            string text = dict.UncheckEditor(key);
            bool _ = System.DateTime.TryParse(text, out result);
            return result;
        }

        /// <summary>
        /// Builds a backup reader of type DT from the script class that target names. The reader
        /// receives the converted handlers and the extractor map.
        /// </summary>
        internal static ToolbarSite<DT> GetPyBackupObject<DT>(LineDictionary target, TreeNodeStack pyHandlers, IDictionary<string, object> all_extractors)
        {
            // The whole build runs under one lock shared by every DT. Handler conversion,
            // call-site setup and construction therefore never interleave between threads.
            lock (userDataHandle)
            {
                object handlers = CreateHandlers(pyHandlers);

                // These call sites live in the generic DiskProvider<DT>, so each DT gets its own
                // pair. They are built on the first call for that type and reused afterwards.
                if (PackageSet.DiskProvider<DT>.urlInitialized == null)
                {
                    PackageSet.DiskProvider<DT>.urlInitialized = CallSite<Func<CallSite, Type, string, string, object, IDictionary<string, object>, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, MemoryDesigner.PublishResource(194991), null, typeof(PackageSet), new[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
                }

                // The module name is a fixed prefix joined to target.urlInitialized. The class
                // name comes from target.userDataHandle. The result stays untyped until the
                // constructor below.
                object instance = PackageSet.DiskProvider<DT>.urlInitialized.Target(PackageSet.DiskProvider<DT>.urlInitialized, typeof(PackageSet), MemoryDesigner.PublishResource(195018) + target.urlInitialized, target.userDataHandle, handlers, all_extractors);

                if (PackageSet.DiskProvider<DT>.userDataHandle == null)
                {
                    PackageSet.DiskProvider<DT>.userDataHandle = CallSite<Func<CallSite, Type, object, DiskQueue, ToolbarSite<DT>>>.Create(Binder.InvokeConstructor(CSharpBinderFlags.None, typeof(PackageSet), new CSharpArgumentInfo[]{
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)}));
                }

                // The reader is built by a late-bound constructor call because the script instance
                // has no static type. target.childOutput is passed through unchanged.
                ToolbarSite<DT> result = PackageSet.DiskProvider<DT>.userDataHandle.Target(PackageSet.DiskProvider<DT>.userDataHandle, typeof(ToolbarSite<DT>), instance, target.childOutput);
                return result;
            }
        }

        /// <summary>
        /// Imports a module by dotted name and finds the class. It then returns the object produced
        /// by calling into the engine with that class, handlers and extractors. It throws
        /// NetworkLoader on error or on a null result.
        /// </summary>
        internal static object GetPyInstance(string moduleName, string className, object handlers, object all_extractors)
        {
            XmlFileEventArgs helpers = new XmlFileEventArgs();
            dynamic pyenv = null;

            helpers.urlInitialized = Python.ImportModule(UpdateMethod.Runtime, moduleName);

            Func<string, object> local_GetMember = new Func<string, object>(helpers.lh);
            // Only the first dotted segment is imported. Each later segment replaces
            // helpers.urlInitialized in turn, so "a.b.c" imports "a" and then resolves "b" and
            // "c". A name without a dot skips the loop.
            foreach (var memberName in moduleName.Split('.').Skip(1))
            {
                helpers.urlInitialized = local_GetMember(memberName);
            }

            // The class is looked up after the loop, so it comes from the last segment reached
            // rather than from the top-level module.
            object class_ = local_GetMember(className);

            try
            {
                if (PackageSet.StubHelper.idHandle == null)
                {
                    PackageSet.StubHelper.idHandle = CallSite<Func<CallSite, ObjectOperations, object, object, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, MemoryDesigner.PublishResource(195043), null, typeof(PackageSet), new[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
                }

                // The resource-named member is called on the engine's ObjectOperations, with the
                // class followed by both arguments as given.
                pyenv = PackageSet.StubHelper.idHandle.Target(PackageSet.StubHelper.idHandle, UpdateMethod.Operations, class_, handlers, all_extractors);
            }
            catch (Exception e)
            {
                // Any error raised while calling into the script surfaces as NetworkLoader, with
                // the original kept as the inner exception.
                throw new NetworkLoader(MemoryDesigner.PublishResource(195056), e);
            }
            // A null result is treated like a failure, so this method never returns null.
            if (pyenv == null)
            {
                throw new NetworkLoader(MemoryDesigner.PublishResource(195056));
            }

            return pyenv;
        }

        public static void UncheckQueue()
        {
            // Reading Value first guarantees the engine exists before any registered entry runs.
            var engine = idHandle.Value;
            foreach (var entry in OptionsEventArgs.childOutput)
            {
                // Each reader is made once, over no files, and whatever it returns is dropped.
                var handler = entry.Value(null);
            }
        }
 
        /// <summary>
        /// The files object for one backup reader, as the script sees it.
        /// </summary>
        static object CreateHandlers(TreeNodeStack handlers)
        {
            PackageScope scope = TestBuilder();
            scope.childOutput = handlers;
            return scope.userDataHandle;
        }

        public static ScriptEngine UpdateMethod
        {
            get
            {
                return idHandle.Value;
            }
        }

        /// <summary>
        /// Builds the object scripts use for host file access. A script creates it, and host
        /// callbacks are then attached as members. Every delegate binds to the same locals
        /// instance, so they all share its state.
        /// </summary>
        static PackageScope TestBuilder()
        {

            var locals = new DiskSettings();
            locals.urlInitialized = new PackageScope();
            // The script object must exist before the SetMember calls below, since they attach to
            // it.
            locals.urlInitialized.userDataHandle = idHandle.Value.Execute(MemoryDesigner.PublishResource(195105));

            PackageSet.UpdateMethod.Operations.SetMember<Func<string, DomainInfo>>(locals.urlInitialized.userDataHandle, MemoryDesigner.PublishResource(195200), new Func<string, DomainInfo>(locals.urlInitialized.get_file));
            PackageSet.UpdateMethod.Operations.SetMember<Func<DomainInfo, object>>(locals.urlInitialized.userDataHandle, MemoryDesigner.PublishResource(195217), new Func<DomainInfo, object>(locals.PublishResource));
            PackageSet.UpdateMethod.Operations.SetMember<Func<string, string, bool, string>>(locals.urlInitialized.userDataHandle, MemoryDesigner.PublishResource(195248), new Func<string, string, bool, string>(locals.JoinCommand));
            PackageSet.UpdateMethod.Operations.SetMember<Func<IDictionary<object, object>>>(locals.urlInitialized.userDataHandle, MemoryDesigner.PublishResource(195267), new Func<IDictionary<object, object>>(locals.urlInitialized.get_file_list));
            PackageSet.UpdateMethod.Operations.SetMember<Func<LineToken>>(locals.urlInitialized.userDataHandle, MemoryDesigner.PublishResource(195294), new Func<LineToken>(locals.urlInitialized.get_location_mode));
            PackageSet.UpdateMethod.Operations.SetMember<Action<Func<string, object>>>(locals.urlInitialized.userDataHandle, MemoryDesigner.PublishResource(195329), new Action<Func<string, object>>(locals.urlInitialized.read_or_ref));
            PackageSet.UpdateMethod.Operations.SetMember<Action<object, string>>(locals.urlInitialized.userDataHandle, MemoryDesigner.PublishResource(195352), new Action<object, string>(locals.DisposeOutline));

            return locals.urlInitialized;
        }

        /// <summary>
        /// Builds a script object whose first callback closes over the cancellation token. A
        /// cancellation requested after this call is still visible to script code.
        /// </summary>
        static dynamic DisposePackage(CancellationToken cancellationToken)
        {
            var locals = new NetworkSerializer();
            locals.urlInitialized = cancellationToken;

            // The model is created before any member is set, and the same object is returned with
            // both callbacks attached.
            object model = idHandle.Value.Execute(MemoryDesigner.PublishResource(195369));

            if (PackageSet.ProcessToken.rootAddress == null)
            {
                // Each call site is created on first use and reused later. The member name is
                // passed as a constant argument and the result is discarded.
                PackageSet.ProcessToken.rootAddress = CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, object>>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            PackageSet.ProcessToken.rootAddress.Target(PackageSet.ProcessToken.rootAddress, PackageSet.UpdateMethod.Operations, model, MemoryDesigner.PublishResource(195491), new Func<object, object>(locals.PublishResource));

            if (PackageSet.ProcessToken.userDataLength == null)
            {
                PackageSet.ProcessToken.userDataLength = CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, bool, long>>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            // This callback is a static method, so it carries no per-call state, unlike the one
            // above.
            PackageSet.ProcessToken.userDataLength.Target(PackageSet.ProcessToken.userDataLength, PackageSet.UpdateMethod.Operations, model, MemoryDesigner.PublishResource(195518), new Func<object, bool, long>(ConnectionDesigner.ParseDate));
            return model;
        }

        /// <summary>
        /// Builds the filter object. A script creates it, and five predicates, all bound to one
        /// stackId instance, are attached under fixed names.
        /// </summary>
        static object NavigateDisk()
        {
            var stackId = new BitmapDictionary();
            object model = PackageSet.UpdateMethod.Execute(MemoryDesigner.PublishResource(195539));

            // This must be set before it is wrapped in a MethodType below, because the wrapper is
            // made from the field's value at that moment.
            stackId.urlInitialized = PackageSet.ih.urlInitialized.ln;
            Func<string, string, object, PythonDictionary, bool> local_CmdInstall = new Func<string, string, object, PythonDictionary, bool>(stackId.li);
            Func<string, string, object, PythonDictionary, bool> local_recompile = new Func<string, string, object, PythonDictionary, bool>(stackId.lj);
            Func<string, string, object, PythonDictionary, bool> local_FromList = new Func<string, string, object, PythonDictionary, bool>(stackId.lk);
            Func<string, string, object, PythonDictionary, bool> local_file_break = new Func<string, string, object, PythonDictionary, bool>(stackId.ll);
            Func<string, string, object, PythonDictionary, bool> local_priority = new Func<string, string, object, PythonDictionary, bool>(stackId.lm);

            // Each attached member has its own cached call site even though all the shapes match.
            // Reusing one field for two members would break the per-site caching.
            if (PackageSet.PaneToken.previousFont == null)
            {
                PackageSet.PaneToken.previousFont = CallSite<Action<CallSite, ObjectOperations, object, string, MethodType>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            PackageSet.PaneToken.previousFont.Target(PackageSet.PaneToken.previousFont, PackageSet.UpdateMethod.Operations, model, MemoryDesigner.PublishResource(195646), new MethodType(stackId.urlInitialized));

            if (PackageSet.PaneToken.previousWindow == null)
            {
                PackageSet.PaneToken.previousWindow = CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            PackageSet.PaneToken.previousWindow.Target(PackageSet.PaneToken.previousWindow, PackageSet.UpdateMethod.Operations, model, MemoryDesigner.PublishResource(152361), new PaneEventArgs(local_CmdInstall));

            if (PackageSet.PaneToken.propStoreDisposed == null)
            {
                PackageSet.PaneToken.propStoreDisposed = CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            PackageSet.PaneToken.propStoreDisposed.Target(PackageSet.PaneToken.propStoreDisposed, PackageSet.UpdateMethod.Operations, model, MemoryDesigner.PublishResource(16429), new PaneEventArgs(local_recompile));

            if (PackageSet.PaneToken.currentId == null)
            {
                PackageSet.PaneToken.currentId = CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            PackageSet.PaneToken.currentId.Target(PackageSet.PaneToken.currentId, PackageSet.UpdateMethod.Operations, model, MemoryDesigner.PublishResource(1481), new PaneEventArgs(local_FromList));

            if (PackageSet.PaneToken.childId == null)
            {
                PackageSet.PaneToken.childId = CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            PackageSet.PaneToken.childId.Target(PackageSet.PaneToken.childId, PackageSet.UpdateMethod.Operations, model, MemoryDesigner.PublishResource(1496), new PaneEventArgs(local_file_break));

            if (PackageSet.PaneToken.activeLog == null)
            {
                PackageSet.PaneToken.activeLog = CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, MemoryDesigner.PublishResource(195472), null, typeof(PackageSet), new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            PackageSet.PaneToken.activeLog.Target(PackageSet.PaneToken.activeLog, PackageSet.UpdateMethod.Operations, model, MemoryDesigner.PublishResource(195653), new PaneEventArgs(local_priority));

            return model;
        }
    }

}
