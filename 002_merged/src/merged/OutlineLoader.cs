// Stand-in for the iCloud service that this client signs in to and downloads from. That service
// can't be had here: the client keeps its shape and its local work (the secret's text form), and
// every call that would reach the service fails with OutlineLoader.Unavailable, which the callers
// report as a failed sign-in or download. No address is built in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using norbera.services;
using norbera.provider;

namespace merged
{
    /// <summary>
    /// The iCloud client: signs in to an account, lists its backups (metadata) and downloads their files.
    /// </summary>
    public sealed class OutlineLoader
    {
        private readonly Action onFinished;

        /// <summary>
        /// The account's backups, set by a successful sign-in; null until then.
        /// </summary>
        public PageEventArgs metadata { get; private set; }

        public OutlineLoader(object settings, Action onFinished)
        {
            this.onFinished = onFinished;
        }

        /// <summary>
        /// Signs in to the account with a stored secret.
        /// </summary>
        public Task NavigateDisk(string account, SecureString secret)
        {
            return Task.FromException(Unavailable());
        }

        /// <summary>
        /// Signs in to the account with the toolbox's password, asking through queueType where the
        /// service wants more; gives the secret to store for later sign-ins.
        /// </summary>
        public Task<string> UpdateMethod(ToolboxAttribute toolbox, QueueType queueType)
        {
            return Task.FromException<string>(Unavailable());
        }

        /// <summary>
        /// Starts one download task for each item; every task fails, as the service can't be reached.
        /// </summary>
        public List<KeyValuePair<ClientContext, Task>> CloseEditor(List<ClientContext> downloads, string backupId, DiskLayout layout, CancellationToken token)
        {
            return downloads.Select(download => new KeyValuePair<ClientContext, Task>(download, Task.FromException(Unavailable()))).ToList();
        }

        /// <summary>
        /// Lists the JSON records under path in a backup.
        /// </summary>
        public Task<IEnumerable<JObject>> CloseConfig(string backupId, string path, CancellationToken token)
        {
            return Task.FromException<IEnumerable<JObject>>(Unavailable());
        }

        /// <summary>
        /// Gives the number of records under path in a backup.
        /// </summary>
        public Task<int> SelectFile(string backupId, string path, CancellationToken token)
        {
            return Task.FromException<int>(Unavailable());
        }

        /// <summary>
        /// The secret's text as a read-only SecureString; null gives null.
        /// </summary>
        public static SecureString AttachClient(string text)
        {
            if (text == null)
                return null;
            SecureString secret = new SecureString();
            foreach (char c in text)
                secret.AppendChar(c);
            secret.MakeReadOnly();
            return secret;
        }

        /// <summary>
        /// The text of a SecureString; null gives null.
        /// </summary>
        public static string CloneToolbox(SecureString secret)
        {
            if (secret == null)
                return null;
            IntPtr text = Marshal.SecureStringToGlobalAllocUnicode(secret);
            try
            {
                return Marshal.PtrToStringUni(text);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }

        private static Exception Unavailable()
        {
            return new InvalidOperationException("The iCloud service is not available.");
        }
    }
}
