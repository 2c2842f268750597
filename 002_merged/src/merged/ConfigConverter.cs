/*
 * Fills a menu collection with five tab entries, each a PackageToken passed to DisposeOutline with
 * an integer from 0 to 4, and keeps two of them current as state changes. DeleteBitmap gets the
 * collection from the platform, subscribes to the reporter's activeLog event and writes every
 * entry. Entries 0 and 3 come from UpdateMethod and TestBuilder, whose label and action depend on
 * the LoadActivity and UncheckQueue flags. Those two methods do nothing until DeleteBitmap has
 * stored the collection, so flags set earlier only show once DeleteBitmap calls them.
 */
namespace merged {
    using System;
    using norbera.presenter;

    public sealed class ConfigConverter {
        private MenuItemCollection urlInitialized;

        /// <summary>
        /// Backing flag for UncheckEditor, copied from the conflictModeAllowed argument of each
        /// activeLog event.
        /// </summary>
        private bool userDataHandle;

        /// <summary>
        /// Backing flag for LoadActivity; true selects the first branch in UpdateMethod for entry
        /// 0.
        /// </summary>
        private bool childOutput;

        /// <summary>
        /// Backing flag for UncheckQueue; true when the latest activeLog event reported
        /// updatesOnlyMode above 1.
        /// </summary>
        private bool idHandle;

        public void DeleteBitmap(TemplateSerializer platform, FormLoader reporter) {
            // Must be assigned before UpdateMethod and TestBuilder run below, since both return
            // early while this field is null.
            this.urlInitialized = platform.get_ConnectContext();

            // After this subscription, every activeLog event can rebuild entry 3 through
            // AddDomain.
            reporter.add_activeLog(this.AddDomain);
            // Writes entry 0 from whatever LoadActivity value was set before this call.
            this.UpdateMethod();

            this.urlInitialized.DisposeOutline(new PackageToken(
                DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(61619)),
                MemoryDesigner.PublishResource(61652),
                DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(61677)),
                () => DeviceToken.ald.ReplacePartition(AssemblyType.userDataHandle)
            ), 1);

            this.urlInitialized.DisposeOutline(new PackageToken(
                DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(61712)),
                MemoryDesigner.PublishResource(61751),
                DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(61788)),
                () => ControlDictionary.QuoteBookmark(MemoryDesigner.PublishResource(62281) + AssistantType.versionSet)
            ), 2);

            this.TestBuilder();

            // The null action is turned into a no-op by PackageToken, so this entry can still be
            // clicked.
            this.urlInitialized.DisposeOutline(new PackageToken(
                DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(61829)),
                MemoryDesigner.PublishResource(1626),
                DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(61876)),
                null
            ), 4);

            this.urlInitialized.QuoteBookmark(() => ControlDictionary.QuoteBookmark(MemoryDesigner.PublishResource(62400) + AssistantType.versionSet + MemoryDesigner.PublishResource(62493)));
        }

        /// <summary>
        /// Handler for activeLog. conflictModeAllowed is stored as is, while updatesOnlyMode
        /// becomes a flag: 2 gives true, 0 or 1 give false. The second setter also rewrites entry
        /// 3.
        /// </summary>
        private void AddDomain(string platformIssuerName, int updatesOnlyMode, bool conflictModeAllowed) {
            this.set_UncheckEditor(conflictModeAllowed);
            this.set_UncheckQueue(updatesOnlyMode > 1);
        }

        private bool get_UncheckEditor() {
            return this.userDataHandle;
        }

        private void set_UncheckEditor(bool value) {
            this.userDataHandle = value;
        }

        private bool get_LoadActivity() {
            return this.childOutput;
        }

        /// <summary>
        /// Stores the flag and rewrites entry 0. Before DeleteBitmap the rewrite is skipped but the
        /// flag is kept.
        /// </summary>
        public void set_LoadActivity(bool value) {
            this.childOutput = value;
            this.UpdateMethod();
        }

        private bool get_UncheckQueue() {
            return this.idHandle;
        }

        private void set_UncheckQueue(bool value) {
            // Every set rewrites entry 3, even when the value is unchanged.
            this.idHandle = value;
            this.TestBuilder();
        }

        private void UpdateMethod() {
            if (this.urlInitialized == null) {
                return;
            }

            string updatingLabel;
            Action action = null;
            if (this.get_LoadActivity()) {
                updatingLabel = DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(61925));
                // The method group binds to the object CommandDesigner.childOutput holds now, so a
                // later change to that field does not reach this entry. The lambda in the other
                // branch reads DeviceToken.ald only when invoked.
                action = CommandDesigner.childOutput.SplitNetwork;
            } else {
                updatingLabel = DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(61980));
                action = () => DeviceToken.ald.ReplacePartition(AssemblyType.urlInitialized);
            }

            // Uses index 0, the slot DeleteBitmap first fills through this method.
            this.urlInitialized.DisposeOutline(new PackageToken(
                DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(62037)),
                MemoryDesigner.PublishResource(62076),
                updatingLabel,
                action
            ), 0);
        }

        private void TestBuilder() {
            if (this.urlInitialized == null) {
                return;
            }

            string setLabel;
            Action action;
            if (this.get_UncheckQueue()) {
                setLabel = DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(62101));
                // Both branches call the same DeleteBitmap and differ only in the
                // DeploymentCollection value. The lambda reads DeviceToken.alg at click time.
                action = () => DeviceToken.alg.DeleteBitmap(DeploymentCollection.childOutput);
            } else {
                setLabel = DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(62156));
                action = () => DeviceToken.alg.DeleteBitmap(DeploymentCollection.userDataHandle);
            }

            this.urlInitialized.DisposeOutline(new PackageToken(
                DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(62213)),
                MemoryDesigner.PublishResource(62254),
                setLabel,
                action
            ), 3);
        }
    }
}
