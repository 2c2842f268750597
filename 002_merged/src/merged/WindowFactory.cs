using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Runtime;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.IO;
using System.Linq;
using System.Data;

namespace merged
{
    public sealed class WindowFactory : DirectoryTree
    {
        readonly Func<Task<Stream>, int, Task<Stream>> userDataHandle;
        readonly Func<string> childOutput;
        readonly Action<string> urlInitialized;

        public WindowFactory(Func<Task<Stream>, int, Task<Stream>> unpackImageBlock, Func<string> getNewPath, Action<string> copyToClipboard=null)
        {
            this.childOutput = getNewPath;
            this.userDataHandle = unpackImageBlock;
            this.urlInitialized = copyToClipboard ?? Console.WriteLine;
            // .NET knows the "Cyrillic" code page that UncheckQueue uses only through this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public Task<Stream> QuoteBookmark(Task<Stream> streamTask, int timeout)
        {
            return userDataHandle(streamTask, timeout);
        }

        /// <summary>
        /// This only passes path to the constructor's callback, which is Console.WriteLine by
        /// default. Nothing is deleted.
        /// </summary>
        public void DeleteBitmap(string path)
        {
            urlInitialized(path);
        }

        /// <summary>
        /// Never throws. On any parse or conversion failure it returns false and leaves json null.
        /// </summary>
        public bool UncheckQueue(string jsonText, out dynamic json)
        {
            json = null;
            try {
                // Text is encoded with the "Cyrillic" code page before parsing. Characters outside
                // that page are replaced by the encoder's fallback. Any exception, including an
                // unknown encoding name, makes this return false.
                json = NavigateDisk(NodeAttribute.ToggleRegistry(Encoding.GetEncoding("Cyrillic").GetBytes(jsonText), 0));
            } catch {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same contract, but the string names the property-list file to read.
        /// </summary>
        public bool LoadActivity(string jsonText, out dynamic json)
        {
            json = null;
            try {
                json = NavigateDisk(NodeAttribute.ToggleRegistry(jsonText));
            } catch {
                return false;
            }
            return true;
        }

        // converts C# Dictionaries and Lists into IronPython Dictionaries and Lists
        public dynamic NavigateDisk(dynamic obj)
        {
            // Converts recursively. Values that are neither Dictionary<string,dynamic> nor
            // List<dynamic>, including null, pass through unchanged.
            if (obj is Dictionary<string,dynamic>) {
                var dict = new PythonDictionary();
                foreach (var kv in (obj as Dictionary<string,dynamic>)) {
                    dict.Add(kv.Key, NavigateDisk(kv.Value));
                }
                return dict;
            }
            if (obj is List<dynamic>) {
                var list = new PythonList();
                foreach (var value in (obj as List<dynamic>)) {
                    list.Add(NavigateDisk(value));
                }
                return list;
            }
            return obj;
        }

        public IDbConnection UpdateMethod(string path)
        {
            return PageSerializer.UpdateMethod(path);
        }

        public DateTime? DisposePackage(dynamic hash, bool ignorePlatform)
        {
            return PageSerializer.AttachClient(hash, ignorePlatform);
        }

        public IEnumerable<object[]> TestBuilder(IDbConnection conn, string query)
        {
            // Only each pair's Value is returned, and its key is dropped.
            return PageSerializer.FreeDevice(conn, query)
                .Select(x => x.Value);
        }

        public string AddDomain(string str)
        {
            return System.Web.HttpUtility.UrlEncode(str);
        }

        /// <summary>
        /// The caller owns the returned holder, and disposing it deletes the file at path. This
        /// method does not create the file.
        /// </summary>
        public IDisposable UncheckEditor(out string path)
        {
            var holder = new ServerDictionary(this.childOutput());
            path = holder.urlInitialized;
            return holder;
        }

        private sealed class ServerDictionary : IDisposable
        {
            public readonly string urlInitialized;

            public ServerDictionary(string path) {
                this.urlInitialized = path;
            }

            public void Dispose() {
                // File.Delete does not throw for a missing file, so a repeated Dispose does not
                // fail.
                System.IO.File.Delete(this.urlInitialized);
            }
        }
    }
}
