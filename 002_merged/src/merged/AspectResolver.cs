/*
 * Builds a tree of typed resolvers over IronPython objects. CheckFile calls one member of the
 * Python model, converts another member's dictionary result into info, then creates a child
 * resolver for each Python item of each sub-source and groups the children in _mapping by content
 * type. Children are created by reflection and seeded through PageSettings, so the converter,
 * model, ssource and sscs must be set before CheckFile runs.
 */
using System;
using System.Collections.Generic;
using Ionic.Zip;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Diagnostics;
using Microsoft.CSharp.RuntimeBinder;
using System.Reflection;
using IronPython.Runtime.Types;

namespace merged
{
    public sealed class AspectResolver<T> : StubResolver<T>, PageSettings
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T _keywordsID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IPythonObject _model;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DatabaseDesigner _photoServer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ProjectSerializer<AssemblyLayout<object>>[] _navFactory;
        private DirectoryList<T> _browserDataView;
        private bool _taskCancelled;
        private readonly Dictionary<Type, List<StubResolver<object>>> _mapping;

        public AspectResolver()
        {
            _mapping = new Dictionary<Type, List<StubResolver<object>>>();
        }

        /// <summary>
        /// The cast throws if file is not a T.
        /// </summary>
        public void BatchBuildBookmark(object file)
        {
            this.info = (T)file;
        }
        public void PublishDockingPane(DirectoryList<object> createInfo)
        {
            // Wraps an untyped converter in a typed one, and its result is cast to T on every
            // call.
            _browserDataView = entity => (T)createInfo(entity);
        }
        public T info { get => _keywordsID; set => _keywordsID = value; }
        public MethodSet CloseDisk => _photoServer;
        public IPythonObject model { get => _model; set => _model = value; }
        public DatabaseDesigner ssource { get => _photoServer; set => _photoServer = value; }
        public ProjectSerializer<AssemblyLayout<object>>[] sscs { get => _navFactory; set => _navFactory = value; }

        public void CheckFile()
        {
            if (_taskCancelled)
            {
                return;
            }

            // The flag is set before any Python call, so a later call returns at once even if this
            // one threw partway through.
            _taskCancelled = true;
            DockingPaneInvoker.CloseDisk.Operations.GetMember<Action>(model, DriveTree.CloseDisk(24224))();
            info = _browserDataView(DockingPaneInvoker.CloseDisk.Operations.GetMember<Func<IronPython.Runtime.PythonDictionary>>(model, DriveTree.CloseDisk(24239))());

            foreach (var tempValues in _navFactory)
            {
                var project = new DockingPaneInvoker.ActionLayout<IPythonObject>(model, tempValues.target);
                foreach (var file in tempValues.creators)
                {
                    // The key is the first type argument of the first type argument of the
                    // creator's runtime type; for a creator of type A<B<C>>, it is C.
                    var contentType = file.GetType().GetGenericArguments()[0].GetGenericArguments()[0];

                    // Each key gets one list, created on first use, and later creators with the
                    // same key append to it.
                    if (!this._mapping.ContainsKey(contentType))
                    {
                        this._mapping[contentType] = new List<StubResolver<object>>();
                    }

                    foreach (IPythonObject item in project.csh(this._photoServer.keywordsID))
                    {
                        var newDataView = file(item, this._photoServer.keywordsID);
                        this._mapping[contentType].Add(AspectResolver<T>.SearchToolbox(item, this._photoServer.keywordsID, this._photoServer.attributes, newDataView));
                    }
                }
            }
        }

        private static StubResolver<object> SearchToolbox(IPythonObject streamsrc, TextFileStack pathsource, LineService csource, AssemblyLayout<object> layout)
        {
            // The child's T comes from the layout's runtime type: if its first type argument is
            // Contact, an AspectResolver<Contact> is built.
            Type type = layout.GetType().GetGenericArguments()[0];
            PageSettings wrapper = (PageSettings)Activator.CreateInstance(typeof(AspectResolver<>).MakeGenericType(type));
            // The child's info is filled here from the same dictionary member that CheckFile
            // reads; this method does not call the child's CheckFile.
            wrapper.BatchBuildBookmark(layout.createInfo(DockingPaneInvoker.CloseDisk.Operations.GetMember<Func<IronPython.Runtime.PythonDictionary>>(streamsrc, DriveTree.CloseDisk(24239))()));
            wrapper.PublishDockingPane(layout.createInfo);
            wrapper.model = streamsrc;
            wrapper.ssource = new DatabaseDesigner(pathsource, csource, layout.data, streamsrc);
            wrapper.sscs = layout.subsources;
            return (StubResolver<object>)wrapper;
        }
    }
}
