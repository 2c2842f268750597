/*
 * Reads named values either from a MessagePack stream or, when the stream is a FileManager, from
 * the PythonDictionary in its @file field. For MessagePack input, IncreaseFile advances to the
 * value stored under a key in the first map found. DisposeOutline or DeleteBitmap then unpack that
 * value from the stream as a string array or a dictionary. DeleteBitmap wraps the result in a
 * ContextHelper, whose DisposeOutline tries several keys and falls back to a default.
 * DockingPaneCollection answers through dynamic member calls on a Python object; ConnectionService
 * looks keys up in a MessagePackObjectDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using IronPython.Runtime;
using Microsoft.CSharp.RuntimeBinder;
using MsgPack;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
	internal static class ServerQueue
	{
		/// <summary>
		/// Reads tokens until the first map header. Reaching the end of input, or any read error,
		/// rewinds the stream, so it must be seekable, and puts its whole content, as read by
		/// AssemblyConverter.UncheckSelection, into the exception message. Each map key is read as
		/// a string and compared ordinally. On a match it returns, so the caller can read the value
		/// that follows; otherwise that value is skipped. A key absent from the map throws with the
		/// key in the message.
		/// </summary>
		public static void IncreaseFile(this Stream stream, string key)
		{
			Unpacker unpacker = Unpacker.Create(stream);
			try
			{
				while (!unpacker.IsMapHeader)
				{
					if (!unpacker.Read())
					{
						throw new InvalidDataException();
					}
				}
			}
			catch
			{
				stream.Seek(0L, SeekOrigin.Begin);
				string content = AssemblyConverter.UncheckSelection(stream);
				throw new InvalidDataException(MemoryDesigner.PublishResource(118865) + content);
			}
			long count = unpacker.ItemsCount;
			string name;
			for (long index = 0L; index < count; index += 1L)
			{
				unpacker.ReadString(out name);
				if (name == key)
				{
					return;
				}
				unpacker.Skip();
			}
			throw new InvalidDataException(MemoryDesigner.PublishResource(118920) + key + MemoryDesigner.PublishResource(118945));
		}

		/// <summary>
		/// Returns fallback when the key is missing. A present value goes through
		/// Convert.ChangeType, which throws if it cannot convert to A.
		/// </summary>
		private static A PublishResource<A>(this MessagePackObjectDictionary dictionary, object key, A fallback)
		{
			MessagePackObject value;
			object result;
			if (dictionary.TryGetValue(MessagePackObject.FromObject(key), out value))
			{
				result = Convert.ChangeType(value.ToObject(), typeof(A));
			}
			else
			{
				result = fallback;
			}
			return (A)((object)result);
		}

		/// <summary>
		/// Writes into value only when the key exists, so on a miss the caller's value is
		/// untouched. The return value says whether the key was found.
		/// </summary>
		private static bool JoinCommand<A>(this MessagePackObjectDictionary dictionary, object key, ref A value)
		{
			MessagePackObject found;
			bool result = dictionary.TryGetValue(MessagePackObject.FromObject(key), out found);
			if (result)
			{
				value = (A)((object)Convert.ChangeType(found.ToObject(), typeof(A)));
			}
			return result;
		}

		public static string[] DisposeOutline(this Stream stream, string key)
		{
			string[] result;
			if (stream is FileManager)
			{
				// Each element of the Python sequence becomes its ToString text.
				result = (((stream as FileManager).@file as PythonDictionary)[key] as IEnumerable<object>).Select((object item) => item.ToString()).ToArray<string>();
			}
			else
			{
				stream.IncreaseFile(key);
				result = (from item in Unpacking.UnpackArray(stream)
				select item.AsString()).ToArray<string>();
			}
			return result;
		}

		/// <summary>
		/// Single-key form of ContextHelper.DisposeOutline.
		/// </summary>
		public static A QuoteBookmark<A>(this ServerQueue.ContextHelper helper, object key, A fallback)
		{
			return helper.DisposeOutline(new object[]
			{
				key
			}, fallback);
		}

		public static ServerQueue.ContextHelper DeleteBitmap(this Stream stream, string key)
		{
			ServerQueue.ContextHelper result;
			if (stream is FileManager)
			{
				// The FileManager branch wraps the raw Python value without converting it. The
				// MessagePack branch unpacks the value under key as a dictionary.
				result = new ServerQueue.DockingPaneCollection(((stream as FileManager).@file as PythonDictionary)[key]);
			}
			else
			{
				stream.IncreaseFile(key);
				result = new ServerQueue.ConnectionService(Unpacking.UnpackDictionary(stream));
			}
			return result;
		}

		public sealed class DockingPaneCollection : ServerQueue.ContextHelper
		{
			private readonly object urlInitialized;

			public DockingPaneCollection(object dict)
			{
				this.urlInitialized = dict;
			}

			/// <summary>
			/// Keys are tried in order. Each is tested by calling the member named by string 118978
			/// on the wrapped object, first with the key itself and then with key.ToString(). A
			/// truthy test returns the member named by 118993, called with that key and fallback,
			/// explicitly converted to A. Example: keys {7} test 7, then "7"; if no test passes for
			/// any key, fallback is returned.
			/// </summary>
			public A DisposeOutline<A>(object[] keys, A fallback)
			{
				foreach (object key in keys)
				{
					// Call sites are created lazily on first use and cached in WindowHelper<A>, so
					// they are shared by every instance using the same A.
					if (WindowHelper<A>.userDataHandle == null)
					{
						WindowHelper<A>.userDataHandle = CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsTrue, typeof(ServerQueue.DockingPaneCollection), new CSharpArgumentInfo[]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
						}));
					}
					if (WindowHelper<A>.urlInitialized == null)
					{
						WindowHelper<A>.urlInitialized = CallSite<Func<CallSite, object, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, MemoryDesigner.PublishResource(118978), null, typeof(ServerQueue.DockingPaneCollection), new CSharpArgumentInfo[]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
						}));
					}
					object keyTest = WindowHelper<A>.urlInitialized.Target(WindowHelper<A>.urlInitialized, this.urlInitialized, key);
					if (WindowHelper<A>.userDataHandle.Target(WindowHelper<A>.userDataHandle, keyTest))
					{
						if (WindowHelper<A>.idHandle == null)
						{
							WindowHelper<A>.idHandle = CallSite<Func<CallSite, object, A>>.Create(Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(A), typeof(ServerQueue.DockingPaneCollection)));
						}
						if (WindowHelper<A>.childOutput == null)
						{
							WindowHelper<A>.childOutput = CallSite<Func<CallSite, object, object, A, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, MemoryDesigner.PublishResource(118993), null, typeof(ServerQueue.DockingPaneCollection), new CSharpArgumentInfo[]
							{
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
							}));
						}
						object value = WindowHelper<A>.childOutput.Target(WindowHelper<A>.childOutput, this.urlInitialized, key, fallback);
						return WindowHelper<A>.idHandle.Target(WindowHelper<A>.idHandle, value);
					}
					// Second attempt for the same key, passed as a string. It needs its own call
					// sites because the argument type differs.
					if (WindowHelper<A>.outputEnabled == null)
					{
						WindowHelper<A>.outputEnabled = CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsTrue, typeof(ServerQueue.DockingPaneCollection), new CSharpArgumentInfo[]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
						}));
					}
					if (WindowHelper<A>.managerAvailable == null)
					{
						WindowHelper<A>.managerAvailable = CallSite<Func<CallSite, object, string, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, MemoryDesigner.PublishResource(118978), null, typeof(ServerQueue.DockingPaneCollection), new CSharpArgumentInfo[]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
						}));
					}
					object nameTest = WindowHelper<A>.managerAvailable.Target(WindowHelper<A>.managerAvailable, this.urlInitialized, key.ToString());
					if (WindowHelper<A>.outputEnabled.Target(WindowHelper<A>.outputEnabled, nameTest))
					{
						if (WindowHelper<A>.userDataLength == null)
						{
							WindowHelper<A>.userDataLength = CallSite<Func<CallSite, object, A>>.Create(Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(A), typeof(ServerQueue.DockingPaneCollection)));
						}
						if (WindowHelper<A>.rootAddress == null)
						{
							WindowHelper<A>.rootAddress = CallSite<Func<CallSite, object, string, A, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, MemoryDesigner.PublishResource(118993), null, typeof(ServerQueue.DockingPaneCollection), new CSharpArgumentInfo[]
							{
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
							}));
						}
						object value = WindowHelper<A>.rootAddress.Target(WindowHelper<A>.rootAddress, this.urlInitialized, key.ToString(), fallback);
						return WindowHelper<A>.userDataLength.Target(WindowHelper<A>.userDataLength, value);
					}
				}
				return fallback;
			}

			/// <summary>
			/// One cache class exists per closed type A. Each group of four fields serves one
			/// attempt: the test call, its truth check, the value call and the conversion to A.
			/// </summary>
			private static class WindowHelper<A>
			{
				public static CallSite<Func<CallSite, object, object, object>> urlInitialized;

				public static CallSite<Func<CallSite, object, bool>> userDataHandle;

				public static CallSite<Func<CallSite, object, object, A, object>> childOutput;

				public static CallSite<Func<CallSite, object, A>> idHandle;

				public static CallSite<Func<CallSite, object, string, object>> managerAvailable;

				public static CallSite<Func<CallSite, object, bool>> outputEnabled;

				public static CallSite<Func<CallSite, object, string, A, object>> rootAddress;

				public static CallSite<Func<CallSite, object, A>> userDataLength;
			}
		}

		private sealed class ConnectionService : ServerQueue.ContextHelper
		{
			public ConnectionService(MessagePackObjectDictionary dictionary)
			{
				this.userDataHandle = dictionary;
			}

			/// <summary>
			/// Tries each key as given, then as key.ToString(). JoinCommand overwrites fallback on
			/// a hit, so the loop stops at the first key found and returns its converted value;
			/// otherwise the original fallback comes back. Example: keys {5, "a"} with only "5"
			/// stored return the value under "5".
			/// </summary>
			public A DisposeOutline<A>(object[] keys, A fallback)
			{
				foreach (object key in keys)
				{
					if (this.userDataHandle.JoinCommand(key, ref fallback) || this.userDataHandle.JoinCommand(key.ToString(), ref fallback))
					{
						break;
					}
				}
				return fallback;
			}

			private readonly MessagePackObjectDictionary userDataHandle;
		}

		/// <summary>
		/// Looks up the first of several keys that is found and returns its value as A, or fallback
		/// when none is found.
		/// </summary>
		public interface ContextHelper
		{
			A DisposeOutline<A>(object[] keys, A fallback);
		}
	}
}
