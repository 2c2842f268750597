/*
 * Produces SelectionConverter objects. Each one is built around a delegate that reports through
 * out parameters whether a command is available, together with the command, an optional length and
 * a restore text taken from MemoryDesigner.PublishResource. The factory methods copy their
 * arguments into a private holder object and pass on its method, so the values travel with the
 * delegate. The holders behind DisposeOutline, QuoteBookmark, DeleteBitmap and AddDomain report
 * false when fkt() returns 2 or more or when manager has the DirectoryFactory.idHandle flag, and
 * on success the command comes from a new RegistryManager. The two static converters come from the
 * DefaultSelections singleton.
 */
using System;
using static merged.AssistantType;
using static merged.MemoryDesigner;
using static merged.CommandDesigner;
using System.Runtime.CompilerServices;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace Obneto
{
    public static class FileContext
    {
        /// <summary>
        /// Both static converters are created once from the stateless DefaultSelections singleton,
        /// so every converter shares the same checks.
        /// </summary>
        public static SelectionConverter urlInitialized = new SelectionConverter(DefaultSelections.Instance.PublishResource);

        public static SelectionConverter userDataHandle = new SelectionConverter(DefaultSelections.Instance.JoinCommand);

        /// <summary>
        /// The arguments are copied into a new CommandCollection, whose CleanVector becomes the
        /// converter's delegate; manager's userDataHandle flag later sets both the restore suffix
        /// and the flag passed to RegistryManager.JoinCommand.
        /// </summary>
        public static SelectionConverter DisposeOutline(string name, string path, DirectoryFactory type, int pageNumber, Uri uri) =>
            new SelectionConverter(new CommandCollection()
            {
                manager = type,
                name = name,
                path = path,
                pageNumber = pageNumber,
                uri = uri
            }.CleanVector);

        public static SelectionConverter QuoteBookmark(DirectoryFactory manager) =>
            new SelectionConverter(new OptionsSite()
            {
                manager = manager
            }.PublishResource);

        public static SelectionConverter DeleteBitmap(DirectoryFactory manager) =>
            new SelectionConverter(new Page()
            {
                manager = manager
            }.PublishResource);

        public static SelectionConverter AddDomain(DirectoryFactory manager) =>
            new SelectionConverter(new AspectToken()
            {
                manager = manager
            }.PublishResource);

        sealed class CommandCollection
        {
            public DirectoryFactory manager;
            public string name;
            public string path;
            public int pageNumber;
            public Uri uri;

            /// <summary>
            /// length is 10 on every path, the false returns included, and restore always carries
            /// name, followed by an extra resource text when the flag is set. Example: with the
            /// flag set and fkt() returning 1, restore is prefix + name + suffix and the command is
            /// a JoinCommand built with flag true.
            /// </summary>
            internal bool CleanVector(out Activity command, out int? length, out string restore)
            {
                var flag = manager.HasFlag(DirectoryFactory.userDataHandle);
                restore = MemoryDesigner.PublishResource(39715) + name + (flag ? MemoryDesigner.PublishResource(39732) : "");
                command = null;
                var messageStatus = fkt();
                length = new int?(10);
                if (messageStatus >= 2)
                {
                    return false;
                }
                if (manager.HasFlag(DirectoryFactory.idHandle))
                {
                    return false;
                }
                command = new RegistryManager().JoinCommand(name, path, flag, pageNumber, uri);
                length = 10;
                return true;
            }
        }

        sealed class OptionsSite
        {
            public DirectoryFactory manager;

            /// <summary>
            /// length is always null. Once the gate passes, the fkt() value already read, now below
            /// 2, goes to RegistryManager.QuoteBookmark along with the userDataHandle flag.
            /// </summary>
            internal bool PublishResource(out Activity command, out int? length, out string restore)
            {
                var flag = manager.HasFlag(DirectoryFactory.userDataHandle);
                restore = MemoryDesigner.PublishResource(39753);
                length = null;
                command = null;
                var messageStatus = fkt();
                if (messageStatus >= 2)
                {
                    return false;
                }
                if (manager.HasFlag(DirectoryFactory.idHandle))
                {
                    return false;
                }
                command = new RegistryManager().QuoteBookmark(flag, messageStatus);
                return true;
            }
        }

        sealed class Page
        {
            public DirectoryFactory manager;

            /// <summary>
            /// Same gate and outputs as OptionsSite; only the restore resource and
            /// RegistryManager.DeleteBitmap differ.
            /// </summary>
            internal bool PublishResource(out Activity command, out int? length, out string restore)
            {
                var flag = manager.HasFlag(DirectoryFactory.userDataHandle);
                restore = MemoryDesigner.PublishResource(39784);
                length = null;
                command = null;
                var messageStatus = fkt();
                if (messageStatus >= 2)
                {
                    return false;
                }
                if (manager.HasFlag(DirectoryFactory.idHandle))
                {
                    return false;
                }
                command = new RegistryManager().DeleteBitmap(flag, messageStatus);
                return true;
            }
        }

        sealed class AspectToken
        {
            public DirectoryFactory manager;

            /// <summary>
            /// Here the command is built before the gate and never cleared, so command is non-null
            /// even when false is returned; manager is read only for the idHandle check.
            /// </summary>
            internal bool PublishResource(out Activity command, out int? length, out string restore)
            {
                restore = MemoryDesigner.PublishResource(39821);
                length = null;
                command = new RegistryManager().DisposeOutline();
                if (fkt() >= 2)
                {
                    return false;
                }
                if (manager.HasFlag(DirectoryFactory.idHandle))
                {
                    return false;
                }
                return true;
            }
        }

        [Serializable]
        private sealed class DefaultSelections
        {
            public static readonly DefaultSelections Instance = new DefaultSelections();

            internal bool PublishResource(out Activity command, out int? length, out string restore)
            {
                restore = MemoryDesigner.PublishResource(39854);
                length = null;
                // Allowed only while FormatMenuItem() returns null. The return value mirrors whether
                // command was set.
                command = ((FormatMenuItem() == null) ? new RegistryManager().AddDomain : null);
                return command != null;
            }

            /// <summary>
            /// Returns true only when fkt() gives 1 or less, with the UncheckEditor method of a
            /// fresh RegistryManager as command; restore is set either way.
            /// </summary>
            internal bool JoinCommand(out Activity command, out int? length, out string restore)
            {
                restore = MemoryDesigner.PublishResource(39887);
                length = null;
                if (fkt() <= 1)
                {
                    command = new RegistryManager().UncheckEditor;
                    return true;
                }
                command = null;
                return false;
            }
        }
    }
}
