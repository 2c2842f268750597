/*
 * Wraps native calls into CoreFoundation and the MobileDevice private framework behind one static
 * partial class, so the rest of the program can query attached devices, start services and work
 * with AFC file connections through plain C# types. Managed strings become NUL-terminated ASCII
 * byte arrays through ToCString, are wrapped as CoreFoundation strings and are passed as raw
 * pointers. CoreFoundation results come back as handles that the private CloseDisk helper turns
 * into .NET strings. Device, service and AFC connection pointers are opaque native handles that
 * are only passed through, and the wrapper methods keep no per-device state between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace merged
{
    internal sealed partial class Store
    {
        public static string keywordsID;
        public static string idMap;
        private static uint lastResult;

        /// <summary>
        /// Reads the next entry name from an open AFC directory listing. A status of 0 with a
        /// non-null entry pointer gives the name decoded as UTF-8. Any other outcome sets entry to
        /// null and returns the native status unchanged, so a caller looping over a listing stops
        /// when the status is non-zero or entry comes back null.
        /// </summary>
        public static unsafe int ReadDirectory(void* connection, void* directory, ref string entry)
        {
            // Starts null so that a call which writes no pointer is read as "no entry".
            void* entryPtr = null;
            // The returned pointer refers to memory held by the native directory object, so the
            // name is copied into a managed string before the next read.
            int status = AFCDirectoryRead(connection, directory, ref entryPtr);
            // A zero status with a null pointer is treated like failure: entry becomes null while
            // the status returned is still 0, which is how the end of a listing shows up to
            // callers.
            if (status == 0 && entryPtr != null)
            {
                // PtrToStringUTF8 reads bytes up to the first zero byte and builds a new managed
                // string from them.
                entry = Marshal.PtrToStringUTF8(new IntPtr(entryPtr));
                return status;
            }
            // Cleared on every path that yields no name, so a caller never sees a value left in
            // its ref variable by an earlier read.
            entry = null;
            return status;
        }

        /// <summary>
        /// Asks a device for one named value, optionally within a domain, and returns it as text.
        /// For example, a null domain with name "X" sends a null domain pointer and a CFString for
        /// "X", and the returned handle becomes a .NET string, or null when the handle is zero. Any
        /// exception along the way, including the one ToCString throws for a null name, is caught,
        /// and the fixed string from DriveTree.CloseDisk is returned instead.
        /// </summary>
        public static unsafe string CopyDeviceValue(void* device, string domain, string name)
        {
            string result;
            try
            {
                // ToCString builds a terminated ASCII buffer, so characters outside ASCII reach
                // the native side as '?'.
                void* nameRef = CFStringMakeConstantString(ToCString(name));
                // A null domain is passed as a null pointer rather than as a CFString, so the
                // query runs without a domain.
                void* domainRef = domain == null ? null : CFStringMakeConstantString(ToCString(domain));
                // The handle may be zero, and CloseDisk turns a zero handle into null rather than
                // throwing.
                IntPtr value = AMDeviceCopyValue(device, domainRef, nameRef);
                result = CloseDisk(value);
            }
            catch (Exception)
            {
                // DriveTree.CloseDisk is a different method from this class's private CloseDisk.
                // It takes the integer shown, and its string is returned whenever anything in the
                // try block throws.
                result = DriveTree.CloseDisk(44531);
            }
            return result;
        }

        /// <summary>
        /// Runs the same device query as CopyDeviceValue but compares the raw result handle with a
        /// pointer read from a native symbol instead of turning it into text. The comparison is by
        /// identity, so the answer is true only when the device returns exactly the object that the
        /// symbol refers to. A zero library handle, a zero symbol address or any exception each
        /// give false.
        /// </summary>
        public static unsafe bool IsDeviceValueTrue(void* device, string domain, string name)
        {
            try
            {
                void* nameRef = CFStringMakeConstantString(ToCString(name));
                void* domainRef = domain == null ? null : CFStringMakeConstantString(ToCString(domain));
                IntPtr value = AMDeviceCopyValue(device, domainRef, nameRef);

                // The library handle comes from NetworkStack.JoinCommand, given a name produced by
                // DriveTree.CloseDisk and a flag of 0. It is fetched again on every call, after
                // the device query has already run.
                IntPtr library = NetworkStack.JoinCommand(DriveTree.CloseDisk(102166), 0);
                if (library == IntPtr.Zero)
                    return false;

                // PublishResource is given the library handle and a second name from
                // DriveTree.CloseDisk, and a zero result ends the check with false.
                IntPtr symbol = NetworkStack.PublishResource(library, DriveTree.CloseDisk(102355));
                if (symbol == IntPtr.Zero)
                    return false;

                // The symbol address is dereferenced once with Marshal.ReadIntPtr, so the
                // comparison uses the pointer stored at that address, not the address itself. For
                // example, if the symbol holds 0x1000 and the device returned 0x1000 the result is
                // true, and a device value of zero is unequal unless the stored pointer is also
                // zero.
                return value == Marshal.ReadIntPtr(symbol);
            }
            catch (Exception)
            {
                // Exceptions such as a failed native load or lookup are folded into false, so
                // callers cannot tell "not that object" apart from "query failed".
                return false;
            }
        }

        /// <summary>
        /// The text of a CoreFoundation string; a null reference gives null.
        /// </summary>
        static string CloseDisk(IntPtr value) => Foundation.NSString.FromHandle(value);

        /// <summary>
        /// Turns a status code returned by the MobileDevice calls below into readable text through
        /// AMDCopyErrorText and CloseDisk.
        /// </summary>
        public static string GetErrorText(uint code)
        {
            return CloseDisk(AMDCopyErrorText(code));
        }

        /// <summary>
        /// Returns the framework's pairing record directory as a .NET string, or null when the
        /// framework returns a zero handle.
        /// </summary>
        public static string GetPairingRecordDirectoryPath()
        {
            return CloseDisk(AMDGetPairingRecordDirectoryPath());
        }

        /// <summary>
        /// Returns the identifier string of a device. The pointer is passed through unchecked, so
        /// it must be a live device reference obtained from the framework.
        /// </summary>
        public static unsafe string GetDeviceIdentifier(void* device)
        {
            return CloseDisk(AMDeviceCopyDeviceIdentifier(device));
        }

        /// <summary>
        /// Converts text into a NUL-terminated byte array for native calls that take a C string.
        /// For example, "ab" gives the three bytes 0x61, 0x62, 0x00. A null text throws
        /// NullReferenceException on text.Length.
        /// </summary>
        public static byte[] ToCString(string text)
        {
            // The extra byte is never written by GetBytes and stays zero, which makes it the
            // terminator.
            byte[] buffer = new byte[text.Length + 1];
            // For ASCII input exactly text.Length bytes are written, one byte per char, and
            // characters outside ASCII are replaced by '?'.
            Encoding.ASCII.GetBytes(text, 0, text.Length, buffer, 0);
            return buffer;
        }

        #region EntryPoints
        /// <summary>
        /// Builds a CoreFoundation string from a C string. This is the function behind
        /// CoreFoundation's CFSTR macro. The byte array is pinned for the call and must already end
        /// in a zero byte, as ToCString ensures.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "__CFStringMakeConstantString", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void* CFStringMakeConstantString(byte[] cString);
        /// <summary>
        /// Copies a CFString into a caller buffer of bufferSize bytes using the given
        /// CFStringEncoding value. The byte result is nonzero on success and zero when the buffer
        /// is too small or the conversion fails.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCString", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe byte CFStringGetCString(void* theString, void* buffer, int bufferSize, uint encoding);
        /// <summary>
        /// Runs the calling thread's CoreFoundation run loop and returns only once that loop is
        /// stopped. Callbacks from the device notification registrations below arrive while a run
        /// loop runs.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFRunLoopRun", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void CFRunLoopRun();

        /// <summary>
        /// The string is marshaled by the runtime's default rules as a narrow C string, and the int
        /// result is the raw native status.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceSendMessage", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int sendMessageToDevice(string text);
        /// <summary>
        /// Returns a CoreFoundation string handle for a status code, which GetErrorText reads
        /// through CloseDisk.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDCopyErrorText", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern IntPtr AMDCopyErrorText(uint amCode);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDGetPairingRecordDirectoryPath", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern IntPtr AMDGetPairingRecordDirectoryPath();
        /// <summary>
        /// socket and message are raw pointers. The message is a CoreFoundation string such as
        /// CFStringMakeConstantString produces, and userData is passed through as given.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDPostNotification", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDPostNotification(void* socket, void* message, uint userData);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDShutdownNotificationProxy", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDShutdownNotificationProxy(void* cb);

        /// <summary>
        /// Takes the connection ID from AMDeviceGetConnectionID as its middle argument, and the two
        /// unknown values are passed through as given.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMRestoreModeDeviceCreate", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AMRestoreModeDeviceCreate(uint unknown0, int connectionID, uint unknown1);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMRestorePerformDFURestore", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void AMRestorePerformDFURestore(void* device);
        /// <summary>
        /// The delegates behind these pointers must stay referenced from managed code for as long
        /// as the registration can fire, because a function pointer from
        /// GetFunctionPointerForDelegate does not keep its delegate alive.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMRestoreRegisterForDeviceNotifications", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        // The four callbacks go as function pointers (Marshal.GetFunctionPointerForDelegate): here
        // MemoryQueue names the grid cell class, not this version's callback delegate.
        public static extern unsafe int AMRestoreRegisterForDeviceNotifications(IntPtr dfuConnect, IntPtr recovery, IntPtr restoreConnect, IntPtr unknown0, uint unknown1, void* userInfo);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "sendCommandToDevice", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int sendCommandToDevice(void* device, void* command, int verbose);

        /// <summary>
        /// The device calls follow the framework's usual order: AMDeviceConnect, then the pairing
        /// checks and AMDeviceStartSession before any service starts, then AMDeviceStopSession and
        /// AMDeviceDisconnect. The uint results are status codes where 0 means success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceConnect", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceConnect(void* device);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceCopyDeviceIdentifier", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe IntPtr AMDeviceCopyDeviceIdentifier(void* device);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceCopyValue", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe IntPtr AMDeviceCopyValue(void* amDeviceRef, void* domain, void* name);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceDisconnect", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceDisconnect(void* device);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceEnterRecovery", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void AMDeviceEnterRecovery(void* device);
        /// <summary>
        /// The int returned here is the connectionID that AMRestoreModeDeviceCreate takes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceGetConnectionID", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AMDeviceGetConnectionID(void* device);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceIsPaired", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceIsPaired(void* device);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDevicePair", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDevicePair(void* device);
        /// <summary>
        /// result receives a pointer to a CoreFoundation dictionary written by the framework
        /// through the ref parameter.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceLookupApplications", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceLookupApplications(void* device, void* options, ref void* result);
        /// <summary>
        /// bundleId is a CFString pointer naming the app, and handle receives the service
        /// connection through ref; options and unknown are passed through as given.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceStartHouseArrestService", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceStartHouseArrestService(void* device, void* bundleId, IntPtr options, ref void* handle, int unknown);
        /// <summary>
        /// The three unused arguments are passed through as given, and subscription receives the
        /// registration handle through an out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceNotificationSubscribe", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceNotificationSubscribe(ControlStack callback, uint unused0, uint unused1, uint unused2, out void* subscription);
        /// <summary>
        /// serviceName is a CFString pointer, and handle receives the started service connection
        /// through ref.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceStartService", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceStartService(void* device, void* serviceName, ref void* handle, void* unknown);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceStartSession", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceStartSession(void* device);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceStopSession", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AMDeviceStopSession(void* device);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceValidatePairing", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceValidatePairing(void* device);

        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMRecoveryModeDeviceReboot", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void AMRecoveryModeDeviceReboot(void* device);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMRecoveryModeDeviceSetAutoBoot", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void AMRecoveryModeDeviceSetAutoBoot(void* device);

        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMRestoreModeDeviceReboot", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void AMRestoreModeDeviceReboot(void* device);

        /// <summary>
        /// Both of these take the connection handle filled in by AMDeviceSecureStartService, and
        /// the socket comes back as a raw descriptor number.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDServiceConnectionGetSecureIOContext", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDServiceConnectionGetSecureIOContext(void* handle);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDServiceConnectionGetSocket", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDServiceConnectionGetSocket(void* handle);
        /// <summary>
        /// Unlike AMDeviceStartService, the handle parameter comes last here and the third argument
        /// is an IntPtr passed through as given.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AMDeviceSecureStartService", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AMDeviceSecureStartService(void* device, void* serviceName, IntPtr unknown, ref void* handle);


        /// <summary>
        /// Path arguments typed byte[] expect ToCString output, while those typed string are
        /// marshaled by the runtime. AFC calls return int status codes where 0 means success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCRemovePath", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCRemovePath(void* connectionRef, byte[] path);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCRenamePath", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCRenamePath(void* connectionRef, string oldName, string newName);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCConnectionClose", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCConnectionClose(void* connectionRef);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCConnectionInvalidate", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCConnectionInvalidate(void* connectionRef);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCConnectionIsValid", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCConnectionIsValid(void* connectionRef);
        /// <summary>
        /// The first argument is passed through as given, and connectionRef receives the AFC
        /// connection that the AFC functions below take first.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCConnectionOpen", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe uint AFCConnectionOpen(void* deviceRef, uint timeout, ref void* connectionRef);
        /// <summary>
        /// Closes a listing opened by AFCDirectoryOpen once ReadDirectory has reached its end.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCDirectoryClose", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCDirectoryClose(void* connectionRef, void* directoryRef);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCDirectoryCreate", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCDirectoryCreate(void* connectionRef, string path);
        /// <summary>
        /// directoryRef receives the listing handle that ReadDirectory and AFCDirectoryClose take.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCDirectoryOpen", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCDirectoryOpen(void* connectionRef, byte[] path, ref void* directoryRef);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCDirectoryRead", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCDirectoryRead(void* connectionRef, void* directoryRef, ref void* directoryEntry);
        /// <summary>
        /// infoRef receives a key-value handle that AFCKeyValueRead walks and AFCKeyValueClose
        /// releases.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileInfoOpen", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileInfoOpen(void* connectionRef, byte[] path, ref void* infoRef);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefClose", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefClose(void* connectionRef, long handle);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefLock", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefLock(void* connectionRef, long handle);
        /// <summary>
        /// handle receives a 64-bit file reference used by every AFCFileRef call below and released
        /// by AFCFileRefClose, and fileMode is passed through as given.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefOpen", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefOpen(void* connectionRef, byte[] path, long fileMode, out long handle);
        /// <summary>
        /// length carries a byte count in and the native count back out through ref, so the buffer
        /// must hold at least the length passed in.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefRead", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefRead(void* connectionRef, long handle, byte[] buffer, ref long length);
        /// <summary>
        /// The offset is a 64-bit unsigned value, and opaque is passed through as given.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefSeek", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefSeek(void* connectionRef, long handle, ulong offset, uint opaque);
        /// <summary>
        /// size is a uint, so sizes above 4,294,967,295 bytes cannot be expressed through this
        /// signature. AFCFileRefTell likewise reports the offset as a uint.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefSetFileSize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefSetFileSize(void* connectionRef, long handle, uint size);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefTell", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefTell(void* connectionRef, long handle, ref uint offsetInFile);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefUnlock", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefUnlock(void* connectionRef, long handle);
        /// <summary>
        /// length is the number of bytes taken from the start of buffer and must not exceed
        /// buffer.Length.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFileRefWrite", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFileRefWrite(void* connectionRef, long handle, byte[] buffer, uint length);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCFlushData", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCFlushData(void* connectionRef, long handle);
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCKeyValueClose", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCKeyValueClose(void* dictionary);
        /// <summary>
        /// key and value receive pointers into the dictionary opened by AFCFileInfoOpen. That
        /// handle is released afterwards with AFCKeyValueClose.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("/System/Library/PrivateFrameworks/MobileDevice.framework/MobileDevice", EntryPoint = "AFCKeyValueRead", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe int AFCKeyValueRead(void* dictionary, out void* key, out void* value);
        #endregion
    }
}
