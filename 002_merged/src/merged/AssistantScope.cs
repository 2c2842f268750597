/*
 * Exposes files from the app's main bundle as byte arrays, streams and images. Nearly every
 * property asks PartitionFactory.ToggleRegistry for a resource name, finds that file in the main
 * bundle and loads it with NSData. Nothing is cached, so each property access reads the file from
 * disk again. Three members differ: ToggleRegistry gets its name from the Info.plist, RemoveDomain
 * looks the file up by name and type, and UncheckNetwork returns a factory instead of data. A
 * resource that is not found is not handled here, so whatever the lookup or NSData does with it
 * reaches the caller.
 */
using System;
using Foundation;
using System.IO;
using AppKit;

namespace merged
{
	public sealed class AssistantScope : ConditionCollection {
		static string lockCollection;

		/// <summary>
		/// The file name comes from the main bundle's Info dictionary, under the key string for
		/// 141855, so the plist decides which image is read.
		/// </summary>
		public byte[] ToggleRegistry {
			get { return ReadImageResource (PublishOptions (PartitionFactory.ToggleRegistry (141855))); }
		}

		/// <summary>
		/// Returns the resolved string itself rather than any file contents.
		/// </summary>
		public string BuildDisk {
			get { return PartitionFactory.ToggleRegistry (141888); }
		}

		/// <summary>
		/// Uses HideFunction's name-plus-type lookup rather than the image lookup, so the type
		/// string for 48260 picks the file's extension.
		/// </summary>
		public byte[] RemoveDomain {
			get { return HideFunction (PartitionFactory.ToggleRegistry (141921), PartitionFactory.ToggleRegistry (48260)); }
		}

		/// <summary>
		/// Like the properties below it, this reads the whole image file into a new array on every
		/// access, so callers that need the bytes more than once should keep the result.
		/// </summary>
		public byte[] EditMenuItem {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (141974)); }
		}

		public byte[] RemoveSelection {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142005)); }
		}

		public byte[] ExitDockingPane {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142034)); }
		}

		public byte[] GenerateConfig {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142067)); }
		}
		
		/// <summary>
		/// A plain method rather than a property, but it loads its image the same way the
		/// properties do.
		/// </summary>
		public byte[] get_PublishOptions () {
			return ReadImageResource (PartitionFactory.ToggleRegistry (142096));
		}

		public byte[] RemoveOptions {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142123)); }
		}

		public byte[] EnableStore {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142150)); }
		}

		public byte[] BatchBuildPackage {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142189)); }
		}

		public byte[] SaveAction {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142222)); }
		}

		public byte[] EditForm {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142257)); }
		}

		public byte[] ReplaceConfig {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142290)); }
		}

		public byte[] SplitQueue {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142319)); }
		}
		
		public byte[] InsertProject {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142354)); }
		}
		
		public byte[] CopyPage {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142385)); }
		}
		
		public byte[] UpdateToolbar {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142414)); }
		}

		public byte[] ReduceAssistant {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142449)); }
		}
		
		public byte[] EnableFile {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142488)); }
		}
		
		public byte[] ConnectPath {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142531)); }
		}
		
		public byte[] AttachConnection {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142568)); }
		}
		
		public byte[] InsertActivator {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142609)); }
		}

		public byte[] AttachStore {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142652)); }
		}
		public byte[] ReplaceWindow {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142695)); }
		}
		
		
		public byte[] BuildStore {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142726)); }
		}

		
		public byte[] DeleteDomain {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142757)); }
		}
		
		public byte[] FreeEmulator {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142796)); }
		}

		/// <summary>
		/// The path is only resolved when the returned delegate runs, and each call opens a new
		/// stream that the caller must dispose.
		/// </summary>
		public Func<Stream> UncheckNetwork {
			get { return ExecuteMethod (PartitionFactory.ToggleRegistry (142829)); }
		}

		public byte[] GeneratePciture {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142852)); }
		}

		public byte[] OpenPciture {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142899)); }
		}

		public byte[] QuoteContext {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142928)); }
		}

		public byte[] AllocateDisk {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142967)); }
		}

		public byte[] RegisterEditor {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (142996)); }
		}
		
		
		public byte[] BuildReference {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (143023)); }
		}
		
		public byte[] SaveWindow {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (143046)); }
		}

		public byte[] IncreasePlugin {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (143081)); }
		}

		public byte[] JoinProcess {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (143116)); }
		}
		
		public byte[] UpdateLine {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (143151)); }
		}
		
		public byte[] DeployForm {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (143182)); }
		}
		
		public byte[] ShowConfig {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (143215)); }
		}
		
		public byte[] ViewPath {
			get { return ReadImageResource (PartitionFactory.ToggleRegistry (143244)); }
		}

		
		/// <summary>
		/// Reads an Info.plist value and turns it into text. It shares its name with the
		/// two-argument overload, which returns an NSImage instead.
		/// </summary>
		public static string PublishOptions (string a) {
			return NSBundle.MainBundle.ObjectForInfoDictionary (a).ToString ();
		}

		/// <summary>
		/// Resolving and opening the file is deferred to each invocation, so one delegate can
		/// supply any number of independent streams.
		/// </summary>
		public static Func<System.IO.Stream> ExecuteMethod (string resName) {
			return () => NSData.FromFile (NSBundle.MainBundle.PathForImageResource (resName)).AsStream ();
		}

		/// <summary>
		/// PathForImageResource searches the bundle's image resources by base name, and the file's
		/// whole contents are copied into a managed array.
		/// </summary>
		public static byte[] ReadImageResource (string a) {
			return NSData.FromFile (NSBundle.MainBundle.PathForImageResource (a)).ToArray ();
		}
		
		/// <summary>
		/// Loads an NSImage from the resource named a with extension b, using the general
		/// PathForResource lookup.
		/// </summary>
		public static NSImage PublishOptions (string a, string b) {
			return new NSImage (NSBundle.MainBundle.PathForResource (a, b));
		}
		
		/// <summary>
		/// Lets NSBundle choose the image file by name alone, with no extension needed.
		/// </summary>
		public static NSImage ClearColumn (string a) {
			return NSBundle.MainBundle.ImageForResource (a);
		}
		
		/// <summary>
		/// The byte-array counterpart of MoveSelection, using the same name-and-type lookup.
		/// </summary>
		public static byte[] HideFunction (string path, string type) {
			return NSData.FromFile (NSBundle.MainBundle.PathForResource (path, type)).ToArray ();
		}
		
		/// <summary>
		/// Returns a stream over the file's loaded data, not an open file handle.
		/// </summary>
		public static System.IO.Stream MoveSelection (string path, string type) {
			return NSData.FromFile (NSBundle.MainBundle.PathForResource (path, type)).AsStream ();
		}
	}
}
