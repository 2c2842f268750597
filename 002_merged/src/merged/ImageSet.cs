using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
namespace merged
{
    /// <summary>
    /// Checks the app's own entry executable once, on a timer thread.
    /// </summary>
    internal sealed class ImageSet
    {
        private static Timer verifyTimer;
        private static Timer userDataList;

        public ImageSet()
        {
            // Fires once 443 ms after construction; a period of -1 turns off repeats.
            ImageSet.userDataList = new Timer(new TimerCallback(ImageSet.ToggleRegistry), (object)Environment.HasShutdownStarted, 443, -1);
        }

        private static string lockCollection = ImageSet.ToggleRegistry().Location;

        /// <summary>
        /// Reads the first 1024 bytes and, unless one header byte is 4, the last 8 bytes. Any
        /// exception, short file or zero first byte ends the check with no action.
        /// </summary>
        private static void ToggleRegistry(object kString)
        {
            byte[] numArray;
            byte[] buffer = null;
            try
            {
                numArray = new byte[1024];
                FileStream fileStream = new FileStream(ImageSet.lockCollection, FileMode.Open, FileAccess.Read);
                if (fileStream.Read(numArray, 0, numArray.Length) != numArray.Length || numArray[0] == 0)
                    return;
                if (numArray[213] != 4)
                {
                    buffer = new byte[8];
                    fileStream.Seek(-8L, SeekOrigin.End);
                    if (fileStream.Read(buffer, 0, 8) != 8)
                        buffer = null;
                }
            }
            catch
            {
                return;
            }
            // Runs BuildDisk at once on its own one-shot timer, then spins until
            // AssistantType.eig.eku is set. That delegate must be assigned eventually, or this
            // thread never returns.
            if (numArray[213] != 2 || new List<char>(Path.GetInvalidFileNameChars()).Contains('\\') || numArray[536] == 46 || numArray[285] == 0 || buffer != null && (buffer[1] == 0 || buffer[6] != 0))
            {
                ImageSet.verifyTimer = new Timer(new TimerCallback(ImageSet.BuildDisk), (object)Environment.HasShutdownStarted, 0, -1);
            }
            else
            {
                return;
            }
            while (AssistantType.eig == null || AssistantType.eig.eku == null)
            {
            }
            AssistantType.eig.eku();
        }

        public static Assembly ToggleRegistry()
        {
            // An AppDomainManager is created when the domain has none, so EntryAssembly is never
            // read from null.
            return (AppDomain.CurrentDomain.DomainManager ?? new AppDomainManager()).EntryAssembly;
        }

        private static void BuildDisk(object kString)
        {
            // Invokes the first public BitmapSite method returning object, with one null argument;
            // FindMembers order decides which method runs if several match.
            object obj = ((MethodInfo)typeof(BitmapSite).FindMembers(MemberTypes.Method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public, new MemberFilter(ImageSet.ToggleRegistry), null)[0]).Invoke(null, new object[1]);
        }

        public static bool ToggleRegistry(MemberInfo memberInfo, object criteria)
        {
            MethodInfo methodInfo = (MethodInfo)memberInfo;
            return methodInfo.ReturnType == typeof(object);
        }
    }
}
