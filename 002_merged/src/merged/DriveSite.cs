/*
 * Serves as a view controller whose view is always treated as a SymbolOptions, and runs page
 * rebuilds and publishing against that view. Work that touches the view is sent to the main
 * thread. PublishDisk keeps the command in a field so that the ShowStore callback can later read
 * its attributes, and OpenContext checks a tag against the list in valuesCache.
 */
using System;
using System.Linq;
using System.Threading;
using Foundation;
using AppKit;
using FileContext = Obneto.FileContext;
using norbera.presenter;
using TemplateDictionary = norbera.services.TemplateDictionary;

namespace merged
{
    [Register("EVDANORImagePreviewerViewController")]
    public sealed class DriveSite: NSViewController, SolutionHelper, XmlFileSet, TemplateDictionary
    {
        public DomainResolver valuesCache;
        IconHelper nextUri;
        CommandType dataList;

        public DriveSite(IntPtr handle) : base(handle)
        {
            Setup();
        }

        [Export("initWithCoder:")]
        public DriveSite(NSCoder coder) : base(coder)
        {
            Setup();
        }

        public DriveSite()

            : base(MemoryDesigner.PublishResource(142823), NSBundle.MainBundle)
        {
            Setup();
        }

        private void Setup()
        {
        }

        public void RebuildPage(bool enabled, DialogSite dialog)
        {
            base.InvokeOnMainThread(delegate
            {
                var qiOpenEnabled = get_outputEnabled();
                // windowCache is assigned before DisconnectMenu runs, so by the time the helper
                // receives the view, the view already forwards to dialog with a null argument.
                qiOpenEnabled.windowCache = delegate
                {
                    dialog(null);
                };
                nativeShowOverride.DisconnectMenu(get_outputEnabled(), dialog, enabled);
            });
        }

        public IconHelper nativeShowOverride
        {
            get { return nextUri; }
            set { nextUri = value; }
        }

        public void PublishDisk(CommandType command, CancellationToken token)
        {
            SymbolOptions qiOpenEnabled = null;
            // This is stored before any work starts because ShowStore reads dataList.attributes
            // when the RegistryService callback fires, and a later call replaces it.
            dataList = command;
            // InvokeOnMainThread waits for the delegate to finish, so qiOpenEnabled is set before
            // the line below uses it.
            base.InvokeOnMainThread(delegate
            {
                qiOpenEnabled = get_outputEnabled();
            });
            qiOpenEnabled.UnregisterOutline(valuesCache.PublishResource(command, token), new RegistryService(ShowStore), false);
        }

        private bool ShowStore()
        {
            return DeviceToken.alb.TestBuilder(FileContext.DeleteBitmap(dataList.attributes), MemoryDesigner.PublishResource(142753), false);
        }

        public bool OpenContext(DVMTagAttribute tag)
        {
            // Each entry is compared with ==, and an empty CanPresent gives false.
            return valuesCache.CanPresent.Any((DVMTagAttribute item) => item == tag);
        }

        public string EditOutline
        {
            get { return MemoryDesigner.PublishResource(142792); }
        }

        public SymbolOptions get_outputEnabled()
        {
            // This is a direct cast, so it throws InvalidCastException when the view is not a
            // SymbolOptions.
            return (SymbolOptions)View;
        }

        private void Process()
        {
        }
    }
}
