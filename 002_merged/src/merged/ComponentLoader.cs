/*
 * Converts CoreFoundation objects reached through raw pointers into managed values, and builds a
 * CFDictionary from managed string keys. ExitGroup reads an object's CF type ID, compares it with
 * the IDs cached in ContextDictionary, and hands strings, dictionaries, arrays, booleans, numbers
 * and data to the matching converter. The dictionary and array converters call ExitGroup again for
 * each element, so nested structures are converted depth first. JoinWindow is the entry point for
 * a dictionary and takes an optional key filter. The extern declarations bind CoreFoundation
 * functions under other names, and PluginType and GroupInvoker supply the range struct and
 * number-type codes those functions take.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace merged
{
  internal static class ComponentLoader
  {
		/// <summary>
		/// Bound to CFDictionaryCreate. IncreaseFile is its caller here and passes parallel key and
		/// value arrays, of which the first numValues entries are read.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFDictionaryCreate")]
		public extern static IntPtr PublishResource (IntPtr allocator, IntPtr[] keys, IntPtr[] values, int numValues, IntPtr keyCallBacks, IntPtr valueCallBacks);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFDictionaryGetCount")]
		unsafe internal extern static int JoinCommand (void* theDict);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFArrayGetCount")]
		unsafe internal extern static int DisposeOutline (void* theArray);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFDictionaryGetKeysAndValues")]
		unsafe internal extern static void QuoteBookmark (void* theDict, void*[] keys, void*[] values);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFDictionaryGetValue")]
		unsafe internal extern static void* DeleteBitmap (void* theDict, void* key);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFArrayGetValues")]
		unsafe internal extern static void AddDomain (void* theArray, PluginType range, void*[] values);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFArrayGetValueAtIndex")]
		unsafe internal extern static void* UncheckEditor (void* theArray, int idx);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFGetTypeID")]
		unsafe internal extern static int LoadActivity (void* cf);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFStringGetLength")]
		unsafe internal extern static int UncheckQueue (void* theString);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFStringGetCharactersPtr")]
		unsafe internal extern static char* UpdateMethod (void* theString);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFStringGetCharacters")]
		unsafe internal extern static void TestBuilder (void* theString, PluginType range, IntPtr buffer);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFStringGetCharacterAtIndex")]
		unsafe internal extern static char DisposePackage (void* theString, uint idx);		

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFBooleanGetValue")]
		unsafe internal extern static bool NavigateDisk (void* boolean);		

		/// <summary>
		/// Returns the CFNumber's stored type as a GroupInvoker code, which CloseComponent switches
		/// on to decide how to read the 8-byte buffer filled by FreeBitmap.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFNumberGetType")]
		unsafe internal extern static GroupInvoker FreeDevice (void* number);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFNumberGetValue")]
		unsafe internal extern static bool FreeBitmap (void* number, GroupInvoker type, IntPtr valuePtr);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFDataGetLength")]
		unsafe internal extern static int AttachClient (void* theData);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFDataGetBytes")]
		unsafe internal extern static void CloneToolbox (void* theData, PluginType range, IntPtr buffer);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFDataGetBytePtr")]
		unsafe internal extern static IntPtr UpdateFunction (void* theData);

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFStringGetTypeID")]
		internal extern static int JoinSelection ();

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFDictionaryGetTypeID")]
		internal extern static int CloseConfig ();

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFArrayGetTypeID")]
		internal extern static int SelectFile ();

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFBooleanGetTypeID")]
		internal extern static int SearchToolbar ();

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFDataGetTypeID")]
		internal extern static int CloseEditor ();

		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CallingConvention=CallingConvention.Cdecl, EntryPoint="CFNumberGetTypeID")]
		internal extern static int UncheckSelection ();

		// These aren't a constant, but it's ok if we compute them twice, as long
		// as we always compute them the same way.
		public static class ContextDictionary {
			/// <summary>
			/// Each field is filled by one native call when ContextDictionary is first touched.
			/// ExitGroup and JoinWindow compare CFGetTypeID results against these: urlInitialized
			/// is the string ID, userDataHandle dictionary, childOutput array, idHandle boolean,
			/// managerAvailable number and outputEnabled data.
			/// </summary>
			public static int urlInitialized = JoinSelection ();
			public static int userDataHandle = CloseConfig ();
			public static int childOutput = SelectFile ();
			public static int idHandle = SearchToolbar ();
			public static int managerAvailable = UncheckSelection ();
			public static int outputEnabled = CloseEditor ();
		}

		/// <summary>
		/// Builds a CFDictionary whose keys come from the managed strings and whose values are the
		/// given pointers, pairing keys[i] with values[i].
		/// </summary>
		unsafe public static IntPtr IncreaseFile (string[] keys, IntPtr[] values) {
			IntPtr[] keysPtr = new IntPtr[keys.Length];
			for (int i = 0; i < keys.Length; i++) {
				keysPtr [i] = new IntPtr (Store.CFStringMakeConstantString (Store.ToCString (keys [i])));
			}

			// Each of the three lookups below can come back as IntPtr.Zero, and the method then
			// returns IntPtr.Zero without creating a dictionary, so callers must check the result.
			IntPtr nsdictTypeId = NetworkStack.JoinCommand (MemoryDesigner.PublishResource (156605), 0);
			if (nsdictTypeId == IntPtr.Zero) {
				return IntPtr.Zero;
			}
			// The key and value callback pointers are both looked up against the handle found
			// above; CFDictionaryCreate uses such callbacks to retain, release and compare
			// entries.
			IntPtr keyCallbacks = NetworkStack.PublishResource (nsdictTypeId, MemoryDesigner.PublishResource (162322));
			if (keyCallbacks == IntPtr.Zero) {
				return IntPtr.Zero;
			}
			IntPtr valueCallbacks = NetworkStack.PublishResource (nsdictTypeId, MemoryDesigner.PublishResource (162381));
			if (valueCallbacks == IntPtr.Zero) {
				return IntPtr.Zero;
			}
			// A zero allocator selects CoreFoundation's default allocator. The count is
			// keys.Length, so values must hold at least that many pointers. Under CoreFoundation's
			// Create rule the caller owns the returned dictionary.
			return ComponentLoader.PublishResource (IntPtr.Zero, keysPtr, values, keys.Length, keyCallbacks, valueCallbacks);
		}

		/// <summary>
		/// Keys must be CF strings, and any other key type throws TextFileProvider even if the
		/// filter would have skipped it, because the type check runs first. A null filter keeps
		/// every entry; a list keeps only listed keys, e.g. filter ["a"] on {a:1, b:2} yields
		/// {a:1}, and an empty list yields an empty dictionary. Nested dictionaries reached through
		/// ExitGroup get no filter.
		/// </summary>
		unsafe public static Dictionary <string, object> JoinWindow (void* theDict, List <string> keys = null) {
			int count = JoinCommand (theDict);
			// Capacity is sized to the full count even when the filter later drops entries.
			Dictionary <string, object> managed_dict = new Dictionary <string, object> (count);
			void*[] CFkeys = new void*[count];
			void*[] CFvalues = new void*[count];
			// Fills both arrays in matching order, so CFkeys[i] pairs with CFvalues[i]; both need
			// count slots, which is why the count is read first.
			QuoteBookmark (theDict, CFkeys, CFvalues);
			for (int i = 0; i < count; i++) {
				// Is the key a string?
				if (LoadActivity (CFkeys [i]) != ContextDictionary.urlInitialized) {
					throw new TextFileProvider (MemoryDesigner.PublishResource (162444));
				}
				// Only use this key if we have no filter explicitly declared or its is present in the filter list
				string key = ReplacePartition (CFkeys [i]);
				if (keys != null && !keys.Contains (key)) {
					continue;
				}

				// Convert the value for that key
				object value = ExitGroup (CFvalues [i]);
				managed_dict.Add (key, value);
			}

			return managed_dict;
		}

		/// <summary>
		/// Copies the CFString one UTF-16 unit at a time through CFStringGetCharacterAtIndex. A
		/// length of 0 gives an empty string, and surrogate pairs come through as two chars.
		/// </summary>
		unsafe static string ReplacePartition (void* CFString) {
			int count = UncheckQueue (CFString);
			PluginType range;
			range.length = count;
			range.pct = 0;

			char[] charBuf = new char[count];
			for (int i = 0; i < count; i++) {
				charBuf [i] = DisposePackage (CFString, (uint) i);
			}
			
			return new string (charBuf);
		}

		/// <summary>
		/// Reads every element pointer first, then converts each one through ExitGroup, and returns
		/// an object[] typed as System.Array. Elements of unsupported CF types become null entries,
		/// and an empty CFArray gives a zero-length result.
		/// </summary>
		unsafe static System.Array OpenPlugin (void* theArray) {
			int count = DisposeOutline (theArray);
			
			object[] objects = new object[count];
			void*[] CFvalues = new void*[count];
			
			for (int i = 0; i < count; i++) {
				CFvalues[i] = UncheckEditor (theArray, i);
			}
			
			for (int i = 0; i < count; i++) {
				objects[i] = ExitGroup (CFvalues[i]);
			}

			return objects;
		}
		
		/// <summary>
		/// Copies the CFData bytes into a new managed array of CFDataGetLength bytes, so the result
		/// does not depend on the CF object's lifetime.
		/// </summary>
		unsafe static byte[] GenerateComponent (void* theData) {
			int count = AttachClient (theData);
			byte[] bytePtr = new byte[count];
			System.Runtime.InteropServices.Marshal.Copy (UpdateFunction (theData), bytePtr, 0, count);
			return bytePtr;
		}

		/// <summary>
		/// Reads a CFNumber through an 8-byte unmanaged buffer, 8 being the widest type handled,
		/// then reinterprets the leading bytes by stored type. userDataHandle gives short,
		/// childOutput and parentReason give int, idHandle gives long, managerAvailable and
		/// optionsInitialized give float, and outputEnabled and logInstance give double. Any other
		/// code throws TextFileProvider with the code appended to the message.
		/// </summary>
		unsafe static object CloseComponent (void* CFNumber) {
			GroupInvoker numberType = FreeDevice (CFNumber);
			IntPtr valuePtr = Marshal.AllocHGlobal (8);
			bool res = FreeBitmap (CFNumber, numberType, valuePtr);
			byte[] valueBytes = new byte[8];
			Marshal.Copy (valuePtr, valueBytes, 0, 8);
			Marshal.FreeHGlobal (valuePtr);
			// The native buffer is already freed here, so only the copied valueBytes are read;
			// BitConverter uses machine byte order, the same order in which the native value was
			// written.
			switch (numberType) {
			case GroupInvoker.userDataHandle:
				return BitConverter.ToInt16 (valueBytes, 0);
			case GroupInvoker.childOutput:
				return BitConverter.ToInt32 (valueBytes, 0);
			case GroupInvoker.parentReason:
				return BitConverter.ToInt32 (valueBytes, 0);			
			case GroupInvoker.idHandle:
				return BitConverter.ToInt64 (valueBytes, 0);
			case GroupInvoker.managerAvailable:
				return BitConverter.ToSingle (valueBytes, 0);
			case GroupInvoker.optionsInitialized:
				return BitConverter.ToSingle (valueBytes, 0);
			case GroupInvoker.outputEnabled:
				return BitConverter.ToDouble (valueBytes, 0);
			case GroupInvoker.logInstance:
				return BitConverter.ToDouble (valueBytes, 0);
			default:
				throw new TextFileProvider (MemoryDesigner.PublishResource (162483) + numberType.ToString ());
			}
		}

		/// <summary>
		/// Checks the type ID against string, dictionary, array, boolean, number and data in that
		/// order. A null result marks an unsupported type. Dictionaries and arrays recurse back
		/// here for their contents.
		/// </summary>
		public unsafe static object ExitGroup (void* cfObject) {
			int type = LoadActivity (cfObject);
			if (type == ContextDictionary.urlInitialized) {
				return ReplacePartition (cfObject);
			} else if (type == ContextDictionary.userDataHandle) {
				return JoinWindow (cfObject);
			} else if (type == ContextDictionary.childOutput) {
				return OpenPlugin (cfObject);
			} else if (type == ContextDictionary.idHandle) {
				// The native boolean is boxed as a managed bool.
				return NavigateDisk (cfObject) ? true : false;
			} else if (type == ContextDictionary.managerAvailable) {
				return CloseComponent (cfObject);
			} else if (type == ContextDictionary.outputEnabled) {
				return GenerateComponent (cfObject);
			} else {
				// We don't handle all CF types. You need to improve the list above to deal with the type you
				// are trying to convert
				return null;
			}
		}

		/// <summary>
		/// Sequential layout keeps pct before length in memory, matching the location-then-length
		/// order of the CFRange taken by the CF range functions; swapping the fields would swap the
		/// two values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct PluginType {
			internal int pct;
			internal int length;
		}

		/// <summary>
		/// Codes returned by CFNumberGetType and passed back to CFNumberGetValue. Their numeric
		/// values must stay as listed because they are compared with what CoreFoundation returns.
		/// fontAvailable shares 14 with dataList, so a switch can list only one of them.
		/// </summary>
		internal enum GroupInvoker {
			urlInitialized = 1,
			userDataHandle = 2,
			childOutput = 3,
			idHandle = 4,
			managerAvailable = 5,
			outputEnabled = 6,
			rootAddress = 7,
			userDataLength = 8,
			parentReason = 9,
			queryHandle = 10,
			idToken = 11,
			optionsInitialized = 12,
			logInstance = 13,
			// compatibility
			dataList = 14,
			// compatibility
			fontAvailable = dataList,
		}
	}
}
