using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;
using merged;

namespace norbera.presenter.DVM
{
    /// <summary>
    /// Category rules for files. Each key maps to a predicate over the file's domain and its item
    /// path.
    /// </summary>
    public static class ConditionFactory
    {
        /// <summary>
        /// A file matches a category when its path contains certain parts, or when its path ends
        /// with one of the listed endings. Entries are tested independently, so one file can fall
        /// into several categories.
        /// </summary>
        public static Dictionary<string, Predicate<FileVM>> nextLine = new Dictionary<string, Predicate<FileVM>>
        {
              { MenuScope.ResolveTextFile(31997), vm => (vm.ViewFrame(MenuScope.ResolveTextFile(32258), MenuScope.ResolveTextFile(32283), MenuScope.ResolveTextFile(32306))
                                                         && vm.SplitCommand(MenuScope.ResolveTextFile(23321), MenuScope.ResolveTextFile(23515), MenuScope.ResolveTextFile(23430)))
                                                        || vm.SplitCommand(MenuScope.ResolveTextFile(32339)) },
              { MenuScope.ResolveTextFile(32010), vm => (vm.ViewFrame(MenuScope.ResolveTextFile(32258), MenuScope.ResolveTextFile(32283), MenuScope.ResolveTextFile(32366))
                                                         && vm.SplitCommand(MenuScope.ResolveTextFile(23844), MenuScope.ResolveTextFile(23837)))
                                                        || vm.SplitCommand(MenuScope.ResolveTextFile(32339)) },
              { MenuScope.ResolveTextFile(32023), vm => vm.ViewFrame(new[] { MenuScope.ResolveTextFile(32258) }) },
              { MenuScope.ResolveTextFile(32040), vm => vm.ViewFrame(new[] { MenuScope.ResolveTextFile(32397) }) },
              { MenuScope.ResolveTextFile(32057), vm => vm.ViewFrame(new[] { MenuScope.ResolveTextFile(32438) }) && vm.SplitCommand(MenuScope.ResolveTextFile(32475)) },
              { MenuScope.ResolveTextFile(32076), vm => vm.SplitCommand(MenuScope.ResolveTextFile(3757)) || vm.SplitCommand(MenuScope.ResolveTextFile(32482)) },
              { MenuScope.ResolveTextFile(32101), vm => vm.ViewFrame(new[] { MenuScope.ResolveTextFile(32525) }) || vm.ViewFrame(MenuScope.ResolveTextFile(32554)) },
              { MenuScope.ResolveTextFile(32112), vm => vm.ViewFrame(new[] { MenuScope.ResolveTextFile(32597) }) },
              { MenuScope.ResolveTextFile(23065), vm => vm.ViewFrame(new[] { MenuScope.ResolveTextFile(32632) }) && vm.SplitCommand(MenuScope.ResolveTextFile(32667)) },
              { MenuScope.ResolveTextFile(32129), vm => vm.ViewFrame(MenuScope.ResolveTextFile(32674)) }
        };

        public static string GlobalExcludePath = MenuScope.ResolveTextFile(32146);
        public static List<string> GlobalIncludePath = new List<string> { MenuScope.ResolveTextFile(32177) };
        /// <summary>
        /// Case-insensitive substring test against the domain, for example a domain "AppDomain-X"
        /// matches the name "appdomain".
        /// </summary>
        private static bool ViewFrame(this FileVM fileVM, string name)
        {
            return fileVM.domain.ToLower().Contains(name.ToLower());
        }

        /// <summary>
        /// True if the item path contains any of the names, ignoring case. An empty list matches
        /// nothing.
        /// </summary>
        private static bool ViewFrame(this FileVM fileVM, params string[] names)
        {
            return names.Any(name => fileVM.itemPath.ToLower().Contains(name.ToLower()));
        }
        /// <summary>
        /// True if the item path ends with any of the names, ignoring case. For example "a/B.PLIST"
        /// ends with ".plist".
        /// </summary>
        private static bool SplitCommand(this FileVM fileVM, params string[] names)
        {
            return names.Any(name => fileVM.itemPath.ToLower().EndsWith(name.ToLower()));
        }


    }
}
