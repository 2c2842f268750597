using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;

namespace merged
{
    internal sealed partial class AssemblyContext : MemoryResolver
    {
        private unsafe void* variableHandle;
        private long sessionId;
        private static int reservedCount;
        private static int uriList;
        private static int versionInstance;
        private static int fontAvailable;
        private static int idAvailable;

        private static uint reservedCode1;
        private static uint reservedCode2;
        private static uint reservedCode3;
        private static uint reservedCode4;
        private static uint reservedCode5;
        private static uint versionSet;
        private static uint variableMap;
        private static uint syncObjectToken;
        private static uint lineID;

        private unsafe void* startedService;
        private unsafe void* sessionService;
        private unsafe void* serviceConnection;

        private string cachedValue;
        private string deviceName;
        private string productVersion;
        private int? interfaceType;
        private SelectionCollection selectionCollection;

        public unsafe AssemblyContext(IntPtr a)
        {
            variableHandle = a.ToPointer();
        }

        /// <summary>
        /// Always throws. Known codes map to specific device exceptions through
        /// CreateDeviceException. All other codes become a Toolbar with the formatted message.
        /// </summary>
        private static void ProcessSelection(uint a, string b)
        {
            string d = string.Format(WindowSite.FormatMenuItem(149769), b, ProcessSelection(a));
            Exception e = CreateDeviceException(a, d);
            if (e == null)
            {
                e = new Toolbar(d);
            }
            throw e;
        }

        private static string ProcessSelection(uint a)
        {
            string b = ToolboxTable.fiu(a);
            return string.Format(WindowSite.FormatMenuItem(149798), a, b);
        }

        /// <summary>
        /// Returns null for unmapped codes so the caller can fall back to a generic exception.
        /// </summary>
        private static Exception CreateDeviceException(uint a, string b)
        {
            if (a == 3892314244u || a == 3892314146u)
            {
                return new USB.DeviceDisconnectedException(b);
            }
            if (a == 3892314119u)
            {
                return new USB.DeviceNotPairedException(b);
            }
            if (a == 3892314241u || a == 3892314138u)
            {
                return new USB.DevicePasscodeProtectedException(b);
            }
            return null;
        }

        /// <summary>
        /// Loads both device values together on first use. A null result is not cached, so the
        /// device is queried again on the next access.
        /// </summary>
        public string FormatMenuItem
        {
            get
            {
                if (deviceName == null)
                {
                    AddNetwork();
                }
                return deviceName;
            }
        }

        private string ProductVersion
        {
            get
            {
                if (productVersion == null)
                {
                    AddNetwork();
                }
                return productVersion;
            }
        }

        /// <summary>
        /// The connection type is read once and cached. The value 2 means WiFi, and every other
        /// value is treated as USB.
        /// </summary>
        public unsafe USB.ConnectionType ConnectLine
        {
            get
            {
                if (!interfaceType.HasValue)
                {
                    interfaceType = new int?(ToolboxTable.BuildControl(variableHandle));
                }
                if (interfaceType.Value != 2)
                {
                    return USB.ConnectionType.USB;
                }
                return USB.ConnectionType.WiFi;
            }
        }

        private bool IsWiFi
        {
            get
            {
                return ConnectLine == USB.ConnectionType.WiFi;
            }
        }

        /// <summary>
        /// Opens a session on the session service. A busy result (19) is retried every 200 ms up to
        /// 50 times, which is about 10 seconds, before giving up.
        /// </summary>
        public unsafe void CheckPage()
        {
            ExtractDeployment(WindowSite.FormatMenuItem(149849));
            sessionId = 0L;
            ProcessSelection(WindowSite.FormatMenuItem(149924));
            int i = 0;
            int num = 0;
            ExtractDeployment(WindowSite.FormatMenuItem(149951));
            try
            {
                do
                {
                    num = ToolboxTable.FormatMenuItem(sessionService, Encoding.UTF8.GetBytes(WindowSite.FormatMenuItem(150030)), 2L, out sessionId);
                    if (!(num == 0))
                    {
                        if (ToolboxTable.FormatMenuItem(sessionService, sessionId) != 0)
                        {
                            EditorContext.FormatMenuItem(WindowSite.FormatMenuItem(150464), WindowSite.FormatMenuItem(150495), true);
                        }
                        throw new USB.USBMessageException(string.Format(WindowSite.FormatMenuItem(150556), num));
                    }
                    num = ToolboxTable.ConnectLine(sessionService, sessionId);
                    if (num == 0)
                    {
                        ExtractDeployment(WindowSite.FormatMenuItem(150085));
                        break;
                    }
                    if (num != 19)
                    {
                        throw new USB.USBMessageException(string.Format(WindowSite.FormatMenuItem(150158), num));
                    }
                    Thread.Sleep(200);
                    i++;
                }
                while (i < 50);
                if (num != 0)
                {
                    throw new USB.USBMessageException(string.Format(WindowSite.FormatMenuItem(150862), num));
                }
            }
            finally
            {
                // If the loop ends with a failure after a session id was issued, the session is
                // closed here, so a failed start does not leave it open.
                if (num != 0 && sessionId != 0L && ToolboxTable.FormatMenuItem(sessionService, sessionId) != 0)
                {
                    EditorContext.FormatMenuItem(WindowSite.FormatMenuItem(150464), WindowSite.FormatMenuItem(150495), true);
                }
            }
        }

        /// <summary>
        /// Runs b and turns pairing and device failures into USBMessageException so callers handle
        /// a single type. Toolbar errors are logged under a before rethrowing. d always runs,
        /// whether b succeeds or throws.
        /// </summary>
        public void ExtractPlugin(string a, Action b, Action d = null)
        {
            try
            {
                b();
            }
            catch (MenuQueue)
            {
                throw new USB.USBMessageException(WindowSite.FormatMenuItem(151168));
            }
            catch (USB.CannotPairOverNetworkExeption)
            {
                throw new USB.USBMessageException(WindowSite.FormatMenuItem(151302));
            }
            catch (Toolbar ex)
            {
                EditorContext.FormatMenuItem(a, ex);
                throw new USB.USBMessageException(ex.Message);
            }
            finally
            {
                if (d != null)
                {
                    d();
                }
            }
        }

        /// <summary>
        /// Closes the connection. It does nothing if the service was never started. It sends the
        /// closing message before stopping the session, and failures while stopping are only
        /// logged.
        /// </summary>
        public unsafe void SelectXmlFile()
        {
            if (serviceConnection == null)
            {
                return;
            }
            ProcessSelection(serviceConnection, new List<object>
            {
                WindowSite.FormatMenuItem(151536),
                WindowSite.FormatMenuItem(151575)
            });
            if (sessionId != 0L)
            {
                ExtractDeployment(WindowSite.FormatMenuItem(151628));
                if (ToolboxTable.CheckPage(sessionService, sessionId) != 0)
                {
                    EditorContext.FormatMenuItem(WindowSite.FormatMenuItem(151703), WindowSite.FormatMenuItem(151722), true);
                }
                if (ToolboxTable.FormatMenuItem(sessionService, sessionId) != 0)
                {
                    EditorContext.FormatMenuItem(WindowSite.FormatMenuItem(151703), WindowSite.FormatMenuItem(150495), true);
                }
            }
            cachedValue = null;
        }

        /// <summary>
        /// Any failure here, including a pairing error, is logged and surfaces as
        /// DeviceDisconnectedException.
        /// </summary>
        public bool ReduceGroup()
        {
            bool flag = false;
            try
            {
                ProcessSelection(true, out flag, true);
            }
            catch (Exception ex)
            {
                DialogQueue.FormatMenuItem(WindowSite.FormatMenuItem(151785), DialogQueue.MenuItemList.versionInstance, ex);
                throw new USB.DeviceDisconnectedException(WindowSite.FormatMenuItem(151858) + ex);
            }
            return flag;
        }

        /// <summary>
        /// Pairing is checked before the value is read. Every failure is rethrown as
        /// DeviceDisconnectedException.
        /// </summary>
        public unsafe object GenerateDockingPane(string a, string b, out bool paramOut)
        {
            try
            {
                ProcessSelection(true, out paramOut, true);
                return ToolboxTable.FormatMenuItem(variableHandle, a, b);
            }
            catch (Exception ex)
            {
                DialogQueue.FormatMenuItem(WindowSite.FormatMenuItem(151885), DialogQueue.MenuItemList.versionInstance, ex);
                throw new USB.DeviceDisconnectedException(WindowSite.FormatMenuItem(151964) + ex);
            }
        }

        public void BuildControl(string a, string b, IEnumerable<string> d)
        {
        }

        /// <summary>
        /// Failures are logged through the local action and never thrown. The handle obtained in
        /// ptr2 is released in the finally block even when the inner call fails.
        /// </summary>
        public unsafe void ExtractDeployment(string a)
        {
            Action<string> action =
                delegate (string paramErrMsg)
                {
                    EditorContext.FormatMenuItem(WindowSite.FormatMenuItem(154610), paramErrMsg, false);
                };
            void* ptr = ToolboxTable.FormatMenuItem(ToolboxTable.fir(WindowSite.FormatMenuItem(151997)));
            void* ptr2 = null;
            if (ToolboxTable.FormatMenuItem(variableHandle, ptr, ref ptr2, null) != 0u)
            {
                action(WindowSite.FormatMenuItem(152198));
                return;
            }
            try
            {
                void* issueDate = ToolboxTable.FormatMenuItem(ToolboxTable.fir(a));
                if (ToolboxTable.SelectXmlFile(ptr2, issueDate, 0u) != 0u)
                {
                    action(WindowSite.FormatMenuItem(152068));
                }
            }
            finally
            {
                if (ptr2 != null && ToolboxTable.fiq(ptr2) != 0u)
                {
                    action(WindowSite.FormatMenuItem(152123));
                }
            }
        }

        /// <summary>
        /// The stream argument is not used. The message is always read from the service connection.
        /// </summary>
        public unsafe byte[] SelectSolution(NetworkStream a)
        {
            return SelectSolution(serviceConnection);
        }

        /// <summary>
        /// Reads one length-prefixed message from the stream. The 4-byte prefix is read in a loop
        /// because a single read may return fewer than 4 bytes. A zero length yields null. The body
        /// is then read in reads of at most 32768 bytes.
        /// </summary>
        private static unsafe byte[] SelectSolution(void* a)
        {
            byte[] array = new byte[4];
            int num = 0;
            int num2 = 0;
            ProcessSelection(a, array, 4, ref num);
            if (num == 0)
            {
                return null;
            }
            num2 += num;
            while (num2 < 4)
            {
                byte[] array2 = new byte[4 - num2];
                ProcessSelection(a, array2, 4 - num2, ref num);
                Array.Copy(array2, 0, array, num2, num);
                num2 += num;
            }
            uint num3 = ClientOptions.ConnectLine(array);
            if (num3 == 0u)
            {
                return null;
            }
            // The buffer starts at no more than 32768 bytes and grows only as data arrives, so a
            // large announced length does not allocate everything up front.
            byte[] array3 = new byte[Math.Min(num3, 32768u)];
            uint num4 = 0u;
            do
            {
                byte[] array4 = new byte[Math.Min(num3 - num4, 32768u)];
                ProcessSelection(a, array4, array4.Length, ref num);
                // This only matches when one read returns the whole body. That chunk is returned
                // as it is, with no copy.
                if (num == num3)
                {
                    return array4;
                }
                long needed = (long)num4 + num;
                if (needed > array3.Length)
                {
                    // The buffer doubles but never exceeds the announced length. For example, with
                    // a length of 100000, the buffer starts at 32768, grows to 65536 after the
                    // second chunk, and then to min(100000, 131072) = 100000.
                    long newSize = Math.Min((long)num3, Math.Max(needed, (long)array3.Length * 2));
                    // The checked cast throws instead of wrapping if the size does not fit in an
                    // int.
                    Array.Resize(ref array3, checked((int)newSize));
                }
                Array.Copy(array4, 0L, array3, num4, num);
                num4 += (uint)num;
            }
            while (num4 < num3);
            return array3;
        }

        /// <summary>
        /// Throws on a zero or negative count, so callers only ever see a positive count of bytes
        /// read.
        /// </summary>
        private static unsafe void ProcessSelection(void* a, byte[] b, int d, ref int e)
        {
            e = ToolboxTable.ConnectLine(a, b, d);
            if (e <= 0)
            {
                throw new USB.DeviceDisconnectedException(WindowSite.FormatMenuItem(152267) + e);
            }
        }

        /// <summary>
        /// Created lazily and reused, so all callers share one reader.
        /// </summary>
        public StreamSite JoinMemory()
        {
            if (selectionCollection == null)
            {
                selectionCollection = new SelectionCollection(this);
            }
            return selectionCollection;
        }

        public unsafe void CloseProcess(Dictionary<string, object> a)
        {
            ProcessSelection(serviceConnection, new List<object>()
            {
                WindowSite.FormatMenuItem(152308),
                a
            });
        }

        public unsafe void SavePage(byte[] a)
        {
            SavePage(serviceConnection, a);
        }

        public unsafe void ToggleDockingPane(int a, string b)
        {
            ProcessSelection(serviceConnection, new List<object>
            {
                WindowSite.FormatMenuItem(152355),
                a,
                b,
                WindowSite.FormatMenuItem(151575)
            });
        }

        public unsafe void ToggleDockingPane(int a, string b, ulong d)
        {
            ProcessSelection(serviceConnection, new List<object>
            {
                WindowSite.FormatMenuItem(152355),
                a,
                b,
                d
            });
        }

        public unsafe void ToggleDockingPane(int a, string b, Dictionary<string, object> d)
        {
            ProcessSelection(serviceConnection, new List<object>
            {
                WindowSite.FormatMenuItem(152355),
                a,
                b,
                d
            });
        }

        /// <summary>
        /// Handshake. The order is fixed: open the service, expect the first tag, check the version
        /// against 300, expect the second tag, send the options, then expect the reply tag that
        /// CloseProcess sends. Any tag mismatch throws through the local action.
        /// </summary>
        public unsafe void FormatAction()
        {
            HideControl();
            Action<string, string> action =
                delegate (string paramStr, string paramStr2)
                {
                    throw new Exception(string.Format(WindowSite.FormatMenuItem(154643), paramStr, paramStr2));
                };
            // Element 0 of every decoded reply is compared as a string. A non-string element
            // becomes null and fails the comparison.
            List<object> list = ClientOptions.FormatMenuItem(SelectSolution(serviceConnection));
            string text = list[0] as string;
            if (text != WindowSite.FormatMenuItem(152402))
            {
                action(text, WindowSite.FormatMenuItem(152402));
            }
            ProcessSelection(serviceConnection, WindowSite.FormatMenuItem(152451), list, 300, 0);
            list = ClientOptions.FormatMenuItem(SelectSolution(serviceConnection));
            text = (list[0] as string);
            if (text != WindowSite.FormatMenuItem(152476))
            {
                action(text, WindowSite.FormatMenuItem(152476));
            }
            CloseProcess(new Dictionary<string, object>
            {
                { WindowSite.FormatMenuItem(152517), ResourceFactory.dwp.Select<double, object>(paramDouble => paramDouble).ToList() },
                { WindowSite.FormatMenuItem(152568), WindowSite.FormatMenuItem(152591) }
            });
            list = ClientOptions.FormatMenuItem(SelectSolution(serviceConnection));
            text = (list[0] as string);
            if (text != WindowSite.FormatMenuItem(152308))
            {
                action(text, WindowSite.FormatMenuItem(152308));
            }
        }

        public unsafe void IncreaseServer()
        {
            ToolboxTable.fih(variableHandle);
        }

        public void DetachWindow()
        {
            ProcessSelection(WindowSite.FormatMenuItem(152602), WindowSite.FormatMenuItem(152602));
        }

        public void SplitImage()
        {
            ProcessSelection(WindowSite.FormatMenuItem(14643), WindowSite.FormatMenuItem(14643));
        }

        /// <summary>
        /// Sends a single request on a freshly started service and checks the reply field. A
        /// mismatched reply is logged, not thrown. The stream is closed afterwards in both cases.
        /// </summary>
        private unsafe void ProcessSelection(string a, string b)
        {
            void* stream = null;
            this.ProcessSelection(WindowSite.FormatMenuItem(152619), a, ref stream);
            this.ProcessSelection(stream, new Dictionary<string, object>
            {
                {
                    WindowSite.FormatMenuItem(152688),
                    b
                },
                {
                    WindowSite.FormatMenuItem(152703),
                    true
                }
            });
            Dictionary<string, object> dictionary = SolutionDesigner.FormatMenuItem(SelectSolution(stream), 0) as Dictionary<string, object>;
            if (dictionary[WindowSite.FormatMenuItem(9546)].ToString() != WindowSite.FormatMenuItem(42286))
            {
                EditorContext.FormatMenuItem(a, WindowSite.FormatMenuItem(152738) + dictionary[WindowSite.FormatMenuItem(9546)], true);
            }
            ProcessSelection(a, stream);
            uint num = ToolboxTable.fip(stream);
        }

        /// <summary>
        /// Opens a named service into clientStream. If the first attempt fails with one of the
        /// three listed codes, pairing is re-checked once. An unpaired device throws
        /// DeviceNotPairedException, and otherwise the start is tried one more time. A remaining
        /// failure always throws.
        /// </summary>
        private unsafe void ProcessSelection(string a, string b, ref void* clientStream)
        {
            void* ptr = ToolboxTable.FormatMenuItem(ToolboxTable.fir(a));
            IntPtr intPtr = AspectStack.FormatMenuItem(new string[0], new IntPtr[0]);
            uint num = ToolboxTable.FormatMenuItem(variableHandle, ptr, intPtr, ref clientStream);
            if (num != 0u)
            {
                if (num == 3892314157u || num == 3892330494u || num == 3892314119u)
                {
                    bool paramBool;
                    ProcessSelection(true, out paramBool, true);
                    if (!paramBool)
                    {
                        throw new USB.DeviceNotPairedException();
                    }
                    num = ToolboxTable.FormatMenuItem(variableHandle, ptr, intPtr, ref clientStream);
                }
                if (num != 0u)
                {
                    ProcessSelection(num, string.Format(WindowSite.FormatMenuItem(152795), a, b));
                }
            }
        }

        private static unsafe void ProcessSelection(string a, void* b)
        {
            uint num = ToolboxTable.fip(b);
            if (num != 0u)
            {
                EditorContext.FormatMenuItem(a, string.Format(WindowSite.FormatMenuItem(152862), num), true);
            }
        }

        /// <summary>
        /// Pairing check and repair. Here a forces a fresh connect first, and b reports whether the
        /// device was already paired. A result of 1 from the first call means a distinct MenuQueue
        /// error. Every other nonzero code goes through ProcessSelection(uint, string), which
        /// always throws.
        /// </summary>
        public unsafe void ProcessSelection(bool a, out bool b, bool d = true)
        {
            if (a)
            {
                DisposeMemory();
            }
            uint num = ToolboxTable.fid(variableHandle);
            if (num != 0u)
            {
                if (num == 1u)
                {
                    throw new MenuQueue();
                }
                ProcessSelection(num, WindowSite.FormatMenuItem(152953));
            }
            num = ToolboxTable.fij(variableHandle);
            // b is true only when the device reports paired. When it reports unpaired, a pair
            // request is attempted instead.
            b = (num == 1u);
            if (num != 1u)
            {
                if (num != 0u)
                {
                    ProcessSelection(num, WindowSite.FormatMenuItem(153009));
                }
                else
                {
                    num = ToolboxTable.fim(variableHandle);
                    if (num != 0u)
                    {
                        // These two codes from the pair request end the method early and leave b
                        // false. Callers read that as "not paired", not as an exception.
                        if (num == 3892314140u || num == 3892314138u)
                        {
                            return;
                        }
                        if (num == 3892314349u)
                        {
                            throw new USB.CannotPairOverNetworkExeption();
                        }
                        ProcessSelection(num, WindowSite.FormatMenuItem(152984));
                    }
                }
            }
            num = ToolboxTable.ReduceGroup(variableHandle);
            if (num != 0u)
            {
                // This code is retried once by recursing with d set to false. The second pass
                // cannot recurse again, so the recursion depth is bounded at one.
                if (num == 3892314157u & d)
                {
                    ProcessSelection(true, out b, false);
                    return;
                }
                ProcessSelection(num, WindowSite.FormatMenuItem(153042));
            }
            num = ToolboxTable.SelectXmlFile(variableHandle);
            if (num != 0u)
            {
                ProcessSelection(num, WindowSite.FormatMenuItem(153089));
            }
        }

        private unsafe void AddNetwork()
        {
            object obj = ToolboxTable.FormatMenuItem(variableHandle, null, WindowSite.FormatMenuItem(153130));
            string text;
            if (obj == null)
            {
                text = null;
            }
            else
            {
                text = obj.ToString();
            }
            deviceName = text;
            object obj2 = ToolboxTable.FormatMenuItem(variableHandle, null, WindowSite.FormatMenuItem(153159));
            string text2;
            if (obj2 == null)
            {
                text2 = null;
            }
            else
            {
                text2 = obj2.ToString();
            }
            productVersion = text2;
        }

        private unsafe void HideControl()
        {
            IntPtr intPtr = PackageService.FormatMenuItem(WindowSite.FormatMenuItem(153188), 0);
            if (intPtr == IntPtr.Zero)
            {
                throw new Toolbar(string.Format(WindowSite.FormatMenuItem(153322), WindowSite.FormatMenuItem(153188)));
            }
            IntPtr intPtr2 = PackageService.FormatMenuItem(intPtr, WindowSite.FormatMenuItem(153377));
            if (intPtr2 == IntPtr.Zero)
            {
                throw new Toolbar(string.Format(WindowSite.FormatMenuItem(153406), WindowSite.FormatMenuItem(153188)));
            }
            IntPtr value = Marshal.ReadIntPtr(intPtr2);
            IntPtr intPtr3 = AspectStack.FormatMenuItem(new string[]
            {
                WindowSite.FormatMenuItem(153487)
            }, new IntPtr[]
            {
                value
            });
            bool flag = true;
            void* ptr = ToolboxTable.FormatMenuItem(ToolboxTable.fir(WindowSite.FormatMenuItem(153518)));
            uint num;
            // Starts the service, retrying until it succeeds. The first failure with one of the
            // three listed codes triggers a pairing repair and then another attempt. Any later
            // failure reaches ProcessSelection(uint, string), which always throws, so the loop
            // cannot spin forever.
            while ((num = ToolboxTable.FormatMenuItem(variableHandle, ptr, intPtr3, ref serviceConnection)) != 0u)
            {
                if ((num == 3892314157u || num == 3892330494u || num == 3892314119u) && flag)
                {
                    flag = false;
                    bool flag2;
                    ProcessSelection(true, out flag2, true);
                    if (!flag2)
                    {
                        throw new USB.DeviceNotPairedException();
                    }
                }
                else
                {
                    ProcessSelection(num, WindowSite.FormatMenuItem(153565));
                }
            }
        }

        private unsafe void DisposeMemory()
        {
            uint num = ToolboxTable.fig(variableHandle);
            if (num != 0u)
            {
                ProcessSelection(num, WindowSite.FormatMenuItem(153600));
            }
        }

        /// <summary>
        /// Adds the extra start option only when RequiresServiceOption is true. Otherwise, no
        /// options are passed.
        /// </summary>
        private unsafe uint ProcessSelection(void* a)
        {
            IntPtr intPtr = IntPtr.Zero;
            if (RequiresServiceOption)
            {
                intPtr = AspectStack.FormatMenuItem(new string[]
                {
                    WindowSite.FormatMenuItem(154207)
                }, new IntPtr[]
                {
                    new IntPtr(ToolboxTable.FormatMenuItem(ToolboxTable.fir(WindowSite.FormatMenuItem(154222))))
                });
            }
            return ToolboxTable.FormatMenuItem(variableHandle, a, intPtr, ref startedService, 0);
        }

        private bool RequiresServiceOption
        {
            get
            {
                // Depends on ProductVersion, which may query the device on first access.
                return !ProjectSettings.FormatMenuItem(WindowSite.FormatMenuItem(154249), ProductVersion);
            }
        }

        /// <summary>
        /// Frames an object as a 4-byte length followed by its serialized bytes. This is the same
        /// layout that SelectSolution reads back.
        /// </summary>
        private unsafe void ProcessSelection(void* a, object b)
        {
            byte[] array = SolutionDesigner.FormatMenuItem(b);
            byte[] array2 = new byte[array.Length + 4];
            Array.Copy(ClientOptions.FormatMenuItem((uint)array.Length), array2, 4);
            Array.Copy(array, 0, array2, 4, array.Length);
            SavePage(a, array2);
        }

        /// <summary>
        /// Sends the buffer in pieces of at most 1024 bytes. It advances by the count the device
        /// reports as written, so a partial write re-sends the remainder. A negative count throws.
        /// Because this is a do-while, an empty buffer still makes one write call with zero bytes.
        /// </summary>
        private unsafe void SavePage(void* a, byte[] b)
        {
            int i = 0;
            int num = b.Length;
            do
            {
                int num2 = Math.Min(1024, b.Length - i);
                byte[] array = new byte[num2];
                Array.Copy(b, i, array, 0, num2);
                int num3 = ToolboxTable.CheckPage(a, array, array.Length);
                if (num3 < 0)
                {
                    throw new USB.DeviceDisconnectedException(WindowSite.FormatMenuItem(154256) + num3);
                }
                i += num3;
            }
            while (num > i);
        }

        /// <summary>
        /// Version gate for the handshake. The reply must have at least 3 elements, with the major
        /// version in element 1 and the minor version in element 2. Anything below (e, i) is
        /// rejected. With e = 300 and i = 0, 299.9 fails and 300.0 passes. On success, the reply
        /// echoes the first tag with e as the agreed version.
        /// </summary>
        private unsafe void ProcessSelection(void* a, string b, List<object> d, int e, int i)
        {
            if (d.Count < 3)
            {
                throw new Toolbar(string.Format(WindowSite.FormatMenuItem(154287), d.Count, 3));
            }
            int num = Convert.ToInt32(d[1]);
            int num2 = Convert.ToInt32(d[2]);
            if (num < e || (num == e && num2 < i))
            {
                throw new Toolbar(WindowSite.FormatMenuItem(154475) + b + WindowSite.FormatMenuItem(154520) + num + WindowSite.FormatMenuItem(2226) + num2);
            }
            ProcessSelection(a, new List<object>
            {
                WindowSite.FormatMenuItem(152402),
                WindowSite.FormatMenuItem(154585),
                e
            });
        }

        /// <summary>
        /// Pulls one message per call. FormatMenuItem returns false once a read yields null,
        /// meaning a zero-length message.
        /// </summary>
        private sealed class SelectionCollection : StreamSite
        {
            private AssemblyContext variableHandle;
            private byte[] current;

            public SelectionCollection(AssemblyContext a)
            {
                variableHandle = a;
            }

            public byte[] Current
            {
                get
                {
                    return current;
                }
                private set
                {
                    current = value;
                }
            }

            public bool FormatMenuItem()
            {
                Current = variableHandle.SelectSolution(new NetworkStream(false));
                return Current != null;
            }
        }
    }
}
