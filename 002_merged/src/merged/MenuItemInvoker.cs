/*
 * A fixed PackageSerializer implementation. It reports ready as true, attention and working as
 * false, the icon as ToolbarDesigner.nextLine, and null for every reference-typed value. Its
 * methods do nothing, and ResolveTextFile returns false. The constructor's flag is stored in
 * nextLine but used by nothing in this class.
 */
using System;
using norbera.presenter;

namespace merged {
    internal sealed class MenuItemInvoker : PackageSerializer {
        public readonly bool nextLine;

        public MenuItemInvoker(bool isNotifySearchStarted) {
            this.nextLine = isNotifySearchStarted;
        }

        public bool ready {
            get {
                return true;
            }
        }

        public DockingPaneList source {
            get {
                return null;
            }
        }

        public EditorSettings category {
            get {
                return null;
            }
        }

        public string name {
            get {
                return null;
            }
        }

        public string subtext {
            get {
                return null;
            }
        }

        public DateTime date {
            get {
                // Read afresh from the clock on every get, so two reads return different times.
                return System.DateTime.Now;
            }
        }

        public ToolbarDesigner icon {
            get {
                return ToolbarDesigner.nextLine;
            }
        }

        public bool attention {
            get {
                return false;
            }
        }

        public bool working {
            get {
                return false;
            }
        }

        public string groupKey {
            get {
                return null;
            }
        }

        public DetailsVM details {
            get {
                return null;
            }
        }

        public void SplitCommand() {}
        public bool ResolveTextFile() {
            return false;
        }
        public void EditProject() {}
    }
}
