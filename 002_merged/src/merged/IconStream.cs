using System;
using System.IO;
using Foundation;
using AppKit;

namespace merged
{
    /// <summary>
    /// Serves bundled images, icons and documents as bytes or streams. Each property reads the file
    /// again from the main bundle on every access, with no caching.
    /// </summary>
    public sealed class IconStream
    {
        #region Public properties

        #region Images

        public byte[] FormatMenuItem
        {
            // The image name is taken from the bundle's Info dictionary under this key, not used
            // as a file name. If the key is absent, ToString on null throws.
            get { return ImageBytes(InfoDictionaryValue("Default-512x512@2x~retina.png")); }
        }

        public string ConnectLine
        {
            // Only the file name is returned; unlike the other properties, it does not load the
            // image.
            get { return "Bug.png"; }
        }

        public byte[] ProcessPackage
        {
            // These use PathForResource with an explicit extension, not the image lookup used
            // elsewhere.
            get { return AddDomain("Application.png", "png"); }
        }

        public byte[] CopyBuilder
        {
            get { return AddDomain("BundleApplication.png", "png"); }
        }

        public byte[] CheckPage
        {
            // Loads BundleIcon.png.icns, because the extension is appended to a name that already
            // ends in .png.
            get { return AddDomain("BundleIcon.png", "icns"); }
        }

        public byte[] ExtractPlugin
        {
            get { return ImageBytes("CustomBug.png"); }
        }

        public byte[] SelectXmlFile
        {
            get { return ImageBytes("CustomBugSelected.png"); }
        }

        public byte[] ReduceGroup
        {
            get { return ImageBytes("ExportLog.png"); }
        }

        public byte[] GenerateDockingPane
        {
            get { return ImageBytes("GeneralBug.png"); }
        }

        public byte[] ListResource
        {
            get { return ImageBytes("HelpSupport.png"); }
        }

        public byte[] BuildControl
        {
            get { return ImageBytes("Logo@2x.png"); }
        }

        public byte[] ExtractDeployment
        {
            get { return ImageBytes("NoBugsFound.png"); }
        }

        public byte[] SelectSolution
        {
            get { return ImageBytes("NoBugsFoundSelected.png"); }
        }

        public byte[] JoinMemory
        {
            get { return ImageBytes("PrivacyPoliciesCheck.png"); }
        }

        public byte[] CloseProcess
        {
            get { return ImageBytes("PrivacyPoliciesCheckSelected.png"); }
        }

        public byte[] SavePage
        {
            get { return ImageBytes("PrivacyPolicy.png"); }
        }

        public byte[] ToggleDockingPane
        {
            get { return ImageBytes("PrivacyPolicySelected.png"); }
        }

        public byte[] FormatAction
        {
            get { return ImageBytes("ProcessorsIcon.png"); }
        }

        public byte[] IncreaseServer
        {
            get { return ImageBytes("ProcessorUse.png"); }
        }

        public byte[] DetachWindow
        {
            get { return ImageBytes("ReportBug.png"); }
        }

        public byte[] SplitImage
        {
            get { return ImageBytes("ReportBugSelected.png"); }
        }

        public byte[] ProcessSelection
        {
            get { return ImageBytes("Sad.png"); }
        }

        public byte[] AddNetwork
        {
            get { return ImageBytes("SadSelected.png"); }
        }

        public byte[] HideControl
        {
            get { return ImageBytes("Save.png"); }
        }

        public byte[] DisposeMemory
        {
            get { return ImageBytes("SaveSelected.png"); }
        }

        public byte[] RebuildDialog
        {
            get { return ImageBytes("SellMyData.png"); }
        }

        public byte[] InsertDeployment
        {
            get { return ImageBytes("SellMyDataSelected.png"); }
        }

        public byte[] GenerateAspect
        {
            get { return ImageBytes("StatusIndicator.png"); }
        }

        public byte[] DetachXmlFile
        {
            get { return ImageBytes("StatusIndicatorSelected.png"); }
        }

        public byte[] ReplaceControl
        {
            get { return ImageBytes("TroubleshootingHelp.png"); }
        }

        public byte[] InsertNetwork
        {
            get { return ImageBytes("TroubleshootingHelpSelected.png"); }
        }

        public byte[] BuildXmlFile
        {
            get { return ImageBytes("Upload.png"); }
        }

        public byte[] DeleteAddin
        {
            get { return ImageBytes("UploadSelected.png"); }
        }

        public byte[] ClearMemory
        {
            get { return ImageBytes("UserNoteIcon.png"); }
        }

        public byte[] SearchCommand
        {
            get { return ImageBytes("Warning.png"); }
        }

        public byte[] ReduceActivity
        {
            get { return ImageBytes("WarningSelected.png"); }
        }

        #endregion

        #region Streams

        public Func<Stream> DisableForm
        {
            // Returns a factory, so each call opens a new stream and the caller owns and disposes
            // it.
            get { return ImageStream("LicenseAgreement.rtf"); }
        }

        public Func<Stream> OrderPane
        {
            // An .rtfd is a bundle directory, but this is read through NSData.FromFile like a
            // single file.
            get { return ImageStream("Privacy_Policy.rtfd"); }
        }

        #endregion

        #region Vector files

        public byte[] ConnectIcon
        {
            get { return ImageBytes("Document-09b31fb3-2e49-4a5d-9d9c-c5d92cb045bb.png"); }
        }

        public byte[] ToggleDrive
        {
            get { return ImageBytes("Document-1edfe747-b4e6-40f2-b965-460814501205.png"); }
        }

        public byte[] RemoveView
        {
            get { return ImageBytes("Document-244cc78b-3e0a-40c7-b6aa-d2b0ffc40f55.png"); }
        }

        public byte[] ConnectPage
        {
            get { return ImageBytes("Document-2e683df3-6e77-4d40-8470-54f671758848.png"); }
        }

        public byte[] ShowVector
        {
            get { return ImageBytes("Document-44fc6da9-19dc-459c-9936-0c70dd208d91.png"); }
        }

        public byte[] HidePage
        {
            get { return ImageBytes("Document-56d6c429-cac1-4d0b-bdb5-eaddc8e5a9ec.png"); }
        }

        public byte[] DisconnectVector
        {
            get { return ImageBytes("Document-668a78cc-d76f-40be-bf61-a8d947eecc98.png"); }
        }

        public byte[] UnregisterClient
        {
            get { return ImageBytes("Document-7487b52b-6459-47da-85aa-963a4b9cc764.png"); }
        }

        public byte[] ExitPage
        {
            get { return ImageBytes("Document-7fcfd418-9af4-49e5-8f2c-2d0bac496b55.png"); }
        }

        public byte[] ClearDisk
        {
            get { return ImageBytes("Document-8702c7b4-e8c9-425b-9e61-ba9e4b44ef88.png"); }
        }

        public byte[] DisconnectPartition
        {
            get { return ImageBytes("Document-8b49ec50-b163-457b-8379-1e5dcd8bdd1a.png"); }
        }

        public byte[] SortBookmark
        {
            get { return ImageBytes("Document-c2fac356-c36f-4fe5-a66c-947b3fa0f4df.png"); }
        }

        public byte[] TestDevice
        {
            get { return ImageBytes("Document-c493421a-75ff-4e9e-a475-616698f76768.png"); }
        }

        public byte[] CloneIcon
        {
            get { return ImageBytes("Document-d7c0bd0e-6397-4e26-9cfd-81ec3621e2a6.png"); }
        }

        public byte[] ChangeCondition
        {
            get { return ImageBytes("Document-e34e3e61-ced0-49d2-b94c-ad35d7436f67.png"); }
        }

        public byte[] SearchSymbol
        {
            get { return ImageBytes("Email.png"); }
        }

        public byte[] SearchPane
        {
            get { return ImageBytes("Facebook.png"); }
        }

        public byte[] DisposeEditor
        {
            get { return ImageBytes("Folder.png"); }
        }

        public byte[] QuoteToolbox
        {
            get { return ImageBytes("HomeScreen@2x.png"); }
        }

        public byte[] RemoveSymbol
        {
            get { return ImageBytes("Kindle.png"); }
        }

        public byte[] DisableView
        {
            get { return ImageBytes("LogMate.png"); }
        }

        public byte[] QuoteAssistant
        {
            get { return ImageBytes("Mail.png"); }
        }

        public byte[] PrintServer
        {
            get { return ImageBytes("PDF.png"); }
        }

        public byte[] SaveResource
        {
            get { return ImageBytes("Play.png"); }
        }

        public byte[] ShowToolbar
        {
            get { return ImageBytes("Suite.png"); }
        }

        public byte[] ResolveClient
        {
            get { return ImageBytes("Twitter.png"); }
        }

        #endregion

        #endregion

        #region Constructors

        public IconStream()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Throws NullReferenceException when the key is not in the Info dictionary.
        /// </summary>
        public static string InfoDictionaryValue(string value)
        {
            return NSBundle.MainBundle.ObjectForInfoDictionary(value).ToString();
        }

        public static Func<Stream> ImageStream(string resource)
        {
            // The path is resolved only when the delegate is invoked, not when ImageStream is
            // called.
            Stream ds()
            {
                var imagePath = NSBundle.MainBundle.PathForImageResource(resource);
                var result = NSData.FromFile(imagePath).AsStream();
                return result;
            }

            return ds;
        }

        public static byte[] ImageBytes(string filename)
        {
            // PathForImageResource may resolve a name without its exact extension; a missing
            // resource gives a null path, which NSData.FromFile does not load.
            var imagePath = NSBundle.MainBundle.PathForImageResource(filename);
            var result = NSData.FromFile(imagePath).ToArray();
            return result;
        }

        public static NSImage ResourceImage(string name, string extension)
        {
            var imagePath = NSBundle.MainBundle.PathForResource(name, extension);
            var result = new NSImage(imagePath);
            return result;
        }

        /// <summary>
        /// Returns null if no image by that name is in the bundle.
        /// </summary>
        public static NSImage NamedImage(string name)
        {
            return NSBundle.MainBundle.ImageForResource(name);
        }

        public static byte[] AddDomain(string name, string extension)
        {
            var imagePath = NSBundle.MainBundle.PathForResource(name, extension);
            var result = NSData.FromFile(imagePath).ToArray();
            return result;
        }

        /// <summary>
        /// Runs action on the main thread, where views and menu items may be changed.
        /// </summary>
        public static void ResolveTextFile(Action action)
        {
            NSApplication.SharedApplication.InvokeOnMainThread(action);
        }

        public static Stream ResourceStream(string name, string extension)
        {
            var imagePath = NSBundle.MainBundle.PathForResource(name, extension);
            var result = NSData.FromFile(imagePath).AsStream();
            return result;
        }

        #endregion
    }
}
