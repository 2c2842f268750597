/*
 * Owns one PaneTable and announces it through three events. Setting CloseConfig to true raises
 * idHandle, setting it to false raises managerAvailable, and SplitNetwork raises childOutput.
 */
namespace merged {
    using System;
    using norbera.presenter;

    public sealed class ResourceEditor : BuilderAttribute {

        public event Action<ToolboxQueue> idHandle;

        public event Action<ToolboxQueue> managerAvailable;

        public event Action<ToolboxQueue> childOutput;

        public ResourceEditor() {
            this.propStoreDisposed = new PaneTable(DeviceToken.aku);
            // Each event starts with an empty handler, so ViewMenu, ExitGroup and SplitNetwork can
            // raise it without a null check.
            this.idHandle += _ => { };
            this.managerAvailable += _ => { };
            this.childOutput += _ => { };
            this.valuesLength = new object();
            this.urlInitialized += _ => { };
        }

        public bool CloseConfig {
            get {
                return this.optionsInitialized;
            }

            set {
                // The lock makes the compare and set atomic across threads, and handlers run while
                // it is held. Setting the current value again raises nothing: true followed by
                // true raises idHandle once.
                lock (this.valuesLength) {
                    if (value != this.optionsInitialized) {
                        this.optionsInitialized = value;
                        if (this.optionsInitialized) {
                            this.ExitGroup();
                        } else {
                            this.ViewMenu();
                        }
                    }
                }
            }
        }

        private void ViewMenu() {
            this.managerAvailable(this.propStoreDisposed);
        }

        private void ExitGroup() {
            this.idHandle(this.propStoreDisposed);
        }

        public void SplitNetwork() {
            this.childOutput(this.propStoreDisposed);
        }

        public event Action<bool> urlInitialized;

        public PaneTable propStoreDisposed;

        /// <summary>
        /// Lock object for CloseConfig's setter, created in the constructor.
        /// </summary>
        private object valuesLength;

        /// <summary>
        /// Backing value for CloseConfig; it starts false, so the first set to false raises no
        /// event.
        /// </summary>
        private bool optionsInitialized;

        public bool SelectFile {
            get {
                return false;
            }
        }
    }
}
