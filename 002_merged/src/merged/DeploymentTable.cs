using System;
using System.Collections.Generic;
using System.IO;
using norbera.presenter;
using norbera.presenter.Data;
using norbera.presenter.DataViewModels;
using Newtonsoft.Json.Linq;
using DockingPaneScope = XnatExcelImport.BuildClient.Download.DockingPaneScope;

namespace merged
{
    /// <summary>
    /// Lists items from "media.json", where each JSON object describes exactly one file.
    /// </summary>
    public sealed class DeploymentTable : DockingPaneScope
    {
        /// <summary>
        /// Loading starts inside the constructor, so the instance is filled as soon as it exists.
        /// </summary>
        public DeploymentTable(
            OutlineLoader source,
            ConfigContext context,
            RegistryInvoker registryInvoker,
            string path) : base(path)
        {
            UnregisterComponent(source, context, registryInvoker);
        }

        public override Dictionary<DVMTagAttribute, AspectEventArgs.BuilderSite> UnregisterStore =>
            AspectEventArgs.outputEnabled;

        public override string sourceName => "media.json";

        protected override void NavigatePane(FunctionStream source)
        {
            // Each view model type is tied to its own key, and every key is read by the same
            // BuildIcon.
            source.JoinSelection<FileVM>(OptionsEventArgs.idHandle);

            source.JoinSelection<ImageVM>(OptionsEventArgs.valuesLength);

            source.JoinSelection<VideoVM>(OptionsEventArgs.previousFont);

            source.JoinSelection<RecordingVM>(OptionsEventArgs.lastTimer);

            source.JoinSelection<VoicemailVM>(OptionsEventArgs.dataAvailable);

            source.JoinSelection<Sms>(OptionsEventArgs.previousWindow);

            source.JoinSelection<WhatsAppMessage>(OptionsEventArgs.containerCollection);

            source.JoinSelection<SnapchatMessage>(OptionsEventArgs.propStoreDisposed);

            source.JoinSelection<ViberMessage>(OptionsEventArgs.childId);

            source.JoinSelection<WeChatMessage>(OptionsEventArgs.lineSet);

            source.JoinSelection<KikMessage>(OptionsEventArgs.parentReason);

            source.JoinSelection<HikeMessage>(OptionsEventArgs.logInstance);

            source.JoinSelection<TinderMessage>(OptionsEventArgs.dataList);
            
            source.JoinSelection<LineMessage>(OptionsEventArgs.userDataLength);

            source.JoinSelection<Contact>(OptionsEventArgs.optionsInitialized);

            source.JoinSelection<Note>(OptionsEventArgs.fontAvailable);

            source.JoinSelection<norbera.presenter.DataViewModels.Location>(OptionsEventArgs.lastContainer);

            source.JoinSelection<Call>(OptionsEventArgs.idToken);

            source.JoinSelection<Appointment>(OptionsEventArgs.queryHandle);

            source.JoinSelection<AppData>(OptionsEventArgs.rootAddress);

            
            source.JoinSelection<WatchData>(OptionsEventArgs.activeWindow);

            source.JoinSelection<BrowserHistory>(OptionsEventArgs.pathToken);
        }

        protected override string[] CopyForm()
        {
            return new[] { "Data" };
        }

        /// <summary>
        /// fullKey is ignored, so every registered key maps an object the same way.
        /// </summary>
        protected override IEnumerable<IconService> BuildIcon(string fullKey, JObject rootAddress)
        {
            var name = (string)rootAddress.GetValue("Name");
            var domain = (string)rootAddress.GetValue("Type");
            var realPath = (string)rootAddress.GetValue("RealPath");

            // A missing or negative Size makes this cast throw.
            var Size = (ulong)rootAddress.GetValue("Size");

            // DateModified is required; a missing or malformed value throws.
            var dateModified = DateTime.ParseExact((string)rootAddress.GetValue("DateModified"),
                "yyyyMMddTHHmmssZ", System.Globalization.CultureInfo.InvariantCulture);

            var itemPath = (string)rootAddress.GetValue("Path");

            // Unlike photos, Path and RealPath stay separate here, and Type becomes the category.
            yield return new CloudFile(name, Size, dateModified, itemPath, realPath, domain, this);
        }
    }
}
