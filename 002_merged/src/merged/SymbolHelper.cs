using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;

namespace merged
{
    /// <summary>
    /// Wraps a loosely typed source as two delegates: one yields its items, the other its count.
    /// Member names for the dynamic calls come from MenuScope.ResolveTextFile, so they are not
    /// visible here.
    /// </summary>
    sealed class SymbolHelper : DiskFactory
    {
        /// <summary>
        /// The previous delegate is read again on every call, so each enumeration or count sees its
        /// current value rather than the one at construction.
        /// </summary>
        public SymbolHelper(string hasNext, string next, Func<bool> previous)
        {
            nextLine = hasNext;
            lastNode = next;
            var captureRead = new ToolbarStack();
            // The lambdas capture this instance, so the ToolbarStack keeps the helper alive for as
            // long as it is held.
            captureRead.nextLine = new Func<object, IEnumerable>(input => ReadItems(input, previous));
            captureRead.dqc = new Func<object, long>(input => ReadNumber(input, previous));
            dqb = captureRead;
        }

        /// <summary>
        /// Mirrors a dynamic call of the form Convert(input.Member(named: previous())) to
        /// IEnumerable; a missing member or a failed conversion throws RuntimeBinderException at
        /// run time.
        /// </summary>
        private IEnumerable ReadItems(object input, Func<bool> previous)
        {
            // Call sites are created lazily and cached in static fields shared by all instances. A
            // race only builds a duplicate site that replaces an equal one.
            if (StreamDesigner.nextNode == null)
            {
                StreamDesigner.nextNode = CallSite<Func<CallSite, object, IEnumerable>>.Create(
                    Binder.Convert(CSharpBinderFlags.None, typeof(IEnumerable), typeof(SymbolHelper)));
            }
            if (StreamDesigner.OwnCall == null)
            {
                // InvokeSimpleName with the compile-time type of this binds to a method on
                // SymbolHelper itself, and the source object is only the argument.
                StreamDesigner.OwnCall = CallSite<Func<CallSite, SymbolHelper, object, object>>.Create(
                    Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName, MenuScope.ResolveTextFile(141656), null, typeof(SymbolHelper), new[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
            }
            if (StreamDesigner.nextLine == null)
            {
                StreamDesigner.nextLine = CallSite<Func<CallSite, object, bool, object>>.Create(
                    Binder.InvokeMember(CSharpBinderFlags.None, MenuScope.ResolveTextFile(141665), null, typeof(SymbolHelper), new[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.NamedArgument, MenuScope.ResolveTextFile(141680))
                    }));
            }

            // The source is queried first and its result is then handed to the method on this
            // class. The conversion to IEnumerable comes last.
            var items = StreamDesigner.nextLine.Target(StreamDesigner.nextLine, input, previous());
            var result = StreamDesigner.OwnCall.Target(StreamDesigner.OwnCall, this, items);
            return StreamDesigner.nextNode.Target(StreamDesigner.nextNode, result);
        }

        /// <summary>
        /// Same pattern as ReadItems, but the member result is converted to long. A result that has
        /// no conversion to long throws rather than returning a default.
        /// </summary>
        private long ReadNumber(object input, Func<bool> previous)
        {
            if (StreamDesigner.ToNumber == null)
            {
                StreamDesigner.ToNumber = CallSite<Func<CallSite, object, long>>.Create(
                    Binder.Convert(CSharpBinderFlags.None, typeof(long), typeof(SymbolHelper)));
            }
            if (StreamDesigner.lastNode == null)
            {
                StreamDesigner.lastNode = CallSite<Func<CallSite, object, bool, object>>.Create(
                    Binder.InvokeMember(CSharpBinderFlags.None, MenuScope.ResolveTextFile(40127), null, typeof(SymbolHelper), new[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.NamedArgument, MenuScope.ResolveTextFile(141680))
                    }));
            }

            // The flag is evaluated here, at read time, not when the delegate was built.
            var value = StreamDesigner.lastNode.Target(StreamDesigner.lastNode, input, previous());
            return StreamDesigner.ToNumber.Target(StreamDesigner.ToNumber, value);
        }
   
        /// <summary>
        /// Lazy: nothing is read until enumeration starts, and each item is converted only as it is
        /// reached. An input that is not IEnumerable throws on the first MoveNext.
        /// </summary>
        static IEnumerable<JObject> DSer(object input)
        {
            if (StreamCollection.nextNode == null)
            {
                StreamCollection.nextNode = CallSite<Func<CallSite, object, IEnumerable>>.Create(
                    Binder.Convert(CSharpBinderFlags.None, typeof(IEnumerable), typeof(SymbolHelper)));
            }

            foreach (var item in StreamCollection.nextNode.Target(StreamCollection.nextNode, input))
            {
                // Sites are checked inside the loop. Only the first item pays for creating them.
                if (StreamCollection.ToJObject == null)
                {
                    StreamCollection.ToJObject = CallSite<Func<CallSite, object, JObject>>.Create(
                        Binder.Convert(CSharpBinderFlags.None, typeof(JObject), typeof(SymbolHelper)));
                }
                if (StreamCollection.nextLine == null)
                {
                    StreamCollection.nextLine = CallSite<Func<CallSite, Type, object, object>>.Create(
                        Binder.InvokeMember(CSharpBinderFlags.None, MenuScope.ResolveTextFile(141711), null, typeof(SymbolHelper), new[]
                        {
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                        }));
                }

                var converted = StreamCollection.nextLine.Target(StreamCollection.nextLine, typeof(JObject), item);
                yield return StreamCollection.ToJObject.Target(StreamCollection.ToJObject, converted);
            }
        }
    
        /// <summary>
        /// Site caches for DSer, kept apart from the instance-method sites.
        /// </summary>
        private static class StreamCollection
        {
            public static CallSite<Func<CallSite, Type, object, object>> nextLine;
            public static CallSite<Func<CallSite, object, JObject>> ToJObject;
            public static CallSite<Func<CallSite, object, IEnumerable>> nextNode;
        }
    
        private static class StreamDesigner
        {
            public static CallSite<Func<CallSite, object, bool, object>> nextLine;
            public static CallSite<Func<CallSite, SymbolHelper, object, object>> OwnCall;
            public static CallSite<Func<CallSite, object, IEnumerable>> nextNode;
            public static CallSite<Func<CallSite, object, bool, object>> lastNode;
            public static CallSite<Func<CallSite, object, long>> ToNumber;
        }
    }
}
