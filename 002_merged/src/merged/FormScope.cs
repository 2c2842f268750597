/*
 * Exposes files and settings from the app's main bundle through read-only properties. Each getter
 * passes a fixed number to MenuScope.ResolveTextFile and uses the resulting string in one of three
 * ways: as an Info.plist key, as a resource name (sometimes with a second resolved string as the
 * extension), or as an Info.plist key whose value then names an image resource. The static helpers
 * near the end do the bundle lookups and return strings, byte arrays, images, streams or stream
 * factories. Nothing is cached, so every property read repeats the lookup and re-reads the file.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// Instances carry no per-instance state, so any two instances return the same results.
	/// </summary>
	public sealed class FormScope
	{
		private static string nextLine;
		private static string lastNode;
		private static string currentLog;

		/// <summary>
		/// Returns the resolved string itself, with no bundle lookup.
		/// </summary>
		public string CheckRegistry 
		{
			get {
				return MenuScope.ResolveTextFile (105615);
			}
		}	
		
		/// <summary>
		/// Treats the resolved string as an Info.plist key and returns the stored value's text. If
		/// the lookup yields null, the ToString call throws NullReferenceException.
		/// </summary>
		public string ResolveTextFile 
		{
			get {
				return SaveAddin (MenuScope.ResolveTextFile (105648));
			}
		}	
		
		public string SplitCommand 
		{
			get {
				return SaveAddin (MenuScope.ResolveTextFile (105701));
			}
		}	
		
		/// <summary>
		/// Resolves in two steps: the resolved string is an Info.plist key, and the value stored
		/// under it is the name of the image resource whose bytes are returned.
		/// </summary>
		public byte[] EditProject 
		{
			get {
				return ReadImageBytes (SaveAddin (MenuScope.ResolveTextFile (105740)));
			}
		}	
		
		/// <summary>
		/// Looks up by name plus extension rather than as an image. This property and FormatPane
		/// resolve the same extension number, 23907, so only the resource name differs between
		/// them.
		/// </summary>
		public byte[] FormatTextFile 
		{
			get {
				return ReadResourceBytes (MenuScope.ResolveTextFile (105773), MenuScope.ResolveTextFile (23907));
			}
		}	
		
		public byte[] FormatPane 
		{
			get {
				return ReadResourceBytes (MenuScope.ResolveTextFile (7162), MenuScope.ResolveTextFile (23907));
			}
		}	
		
		/// <summary>
		/// Uses its own extension number, 36875, so it reads a file of a different type than
		/// FormatTextFile and FormatPane.
		/// </summary>
		public byte[] UncheckPlugin 
		{
			get {
				return ReadResourceBytes (MenuScope.ResolveTextFile (105790), MenuScope.ResolveTextFile (36875));
			}
		}	
		
		/// <summary>
		/// This property and every later byte[] property use the same pattern: the resolved string
		/// names an image resource, and the whole file is read into a new array on each access.
		/// </summary>
		public byte[] AttachBitmap 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (105843));
			}
		}	
		
		public byte[] PrintDatabase 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (105874));
			}
		}	
		
		public byte[] UncheckSelection 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (105903));
			}
		}	
		
		public byte[] CheckMenu 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (105936));
			}
		}	
		
		public byte[] FormatView 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (105965));
			}
		}	
		
		public byte[] CheckOutline 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (105992));
			}
		}	
		
		public byte[] DeleteLine 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106019));
			}
		}	
		
		public byte[] ViewEditor 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106058));
			}
		}	
		
		public byte[] LoadProject 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106091));
			}
		}	
		
		public byte[] ListCondition 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106126));
			}
		}	
		
		public byte[] DisableFunction 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106159));
			}
		}	
		
		public byte[] ReduceEmulator 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106188));
			}
		}	
		
		public byte[] RebuildMethod 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106223));
			}
		}	
		
		public byte[] UncheckStore 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106254));
			}
		}	
		
		public byte[] ExtractDirectory 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106283));
			}
		}	
		
		public byte[] EnableVector 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106318));
			}
		}	
		
		public byte[] RegisterDockingPane 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106357));
			}
		}	
		
		public byte[] SaveDisk 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106400));
			}
		}	
		
		public byte[] NavigateQueue 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106437));
			}
		}	
		
		public byte[] ConnectStore 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106478));
			}
		}	
		
		public byte[] FindCommand 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106521));
			}
		}	
		
		public byte[] LoadDirectory 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106564));
			}
		}	
		
		public byte[] ReplaceTreeNode 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106595));
			}
		}	
		
		public byte[] ViewToolbar 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106626));
			}
		}	
		
		public byte[] DisableIcon 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106665));
			}
		}	
		
		public byte[] EditImage 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106698));
			}
		}	
		
		public byte[] OrderDatabase 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106725));
			}
		}	
		
		public byte[] GenerateBuilder 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106754));
			}
		}	
		
		public byte[] QuoteMenu 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106787));
			}
		}	
		
		public byte[] UpdateTemplate 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106814));
			}
		}	
		
		public byte[] EditDevice 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106837));
			}
		}	
		
		public byte[] HideGroup 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106876));
			}
		}	
		
		public byte[] CloneResource 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106909));
			}
		}	
		
		public byte[] BatchBuildGroup 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106934));
			}
		}	
		
		public byte[] ToggleConnection 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106963));
			}
		}	
		
		public byte[] ResolveLine 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (106990));
			}
		}	
		
		public byte[] RemoveReference 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107017));
			}
		}	
		
		public byte[] UnregisterServer 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107052));
			}
		}	
		
		public byte[] ViewDevice 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107077));
			}
		}	
		
		public byte[] CleanWindow 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107110));
			}
		}	
		
		public byte[] UncheckDrive 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107149));
			}
		}	
		
		/// <summary>
		/// Returns a factory instead of data. The path isn't looked up until the factory is called,
		/// and each call opens a separate stream that the caller must dispose.
		/// </summary>
		public Func<System.IO.Stream> CloseToolbox 
		{
			get {
				return CreateImageStreamFactory (MenuScope.ResolveTextFile (107182));
			}
		}	
		
		/// <summary>
		/// Same deferred pattern as CloseToolbox, for a different resolved image name.
		/// </summary>
		public Func<System.IO.Stream> ReduceNode 
		{
			get {
				return CreateImageStreamFactory (MenuScope.ResolveTextFile (107211));
			}
		}	
		
		public byte[] AddStore 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107234));
			}
		}	
		
		public byte[] PrintClient 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107267));
			}
		}	
		
		public byte[] LoadSolution 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107294));
			}
		}	
		
		public byte[] DeployStore 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107323));
			}
		}	
		
		public byte[] AttachNetwork 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107360));
			}
		}	
		
		public byte[] ProcessToolbox 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107389));
			}
		}	
		
		public byte[] CheckTemplate 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107426));
			}
		}	
		
		public byte[] EnablePath 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107461));
			}
		}	
		
		public byte[] FreeDialog 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107506));
			}
		}	
		
		public byte[] CloneDeployment 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107541));
			}
		}	
		
		public byte[] SplitActivity 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107602));
			}
		}	
		
		public byte[] ReduceForm 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107651));
			}
		}	
		
		public byte[] ClearForm 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107684));
			}
		}	
		
		public byte[] BatchBuildDomain 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107715));
			}
		}	
		
		public byte[] EnableReference 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107756));
			}
		}	
		
		public byte[] ListAction 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107777));
			}
		}	
		
		public byte[] SortDirectory 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107796));
			}
		}	
		
		public byte[] NavigateVector 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107835));
			}
		}	
		
		public byte[] RebuildDrive 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107876));
			}
		}	
		
		public byte[] DisconnectPage 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107909));
			}
		}	
		
		public byte[] ViewDatabase 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107942));
			}
		}	
		
		public byte[] GenerateOutline 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (107975));
			}
		}	
		
		public byte[] RemoveDialog 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108018));
			}
		}	
		
		public byte[] DisposePane 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108041));
			}
		}	
		
		public byte[] RegisterEmulator 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108062));
			}
		}	
		
		public byte[] SearchActivator 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108109));
			}
		}	
		
		public byte[] OpenMenuItem 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108138));
			}
		}	
		
		public byte[] AttachEditor 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108177));
			}
		}	
		
		public byte[] CloneCommand 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108206));
			}
		}	
		
		public byte[] RegisterAddin 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108233));
			}
		}	
		
		public byte[] IncreaseDockingPane 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108256));
			}
		}	
		
		public byte[] JoinPartition 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108291));
			}
		}	
		
		public byte[] UnregisterNode 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108326));
			}
		}	
		
		public byte[] DisposeActivator 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108361));
			}
		}	
		
		public byte[] SearchCommand 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108392));
			}
		}	
		
		public byte[] JoinCondition 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108425));
			}
		}	
		
		public byte[] JoinEditor 
		{
			get {
				return ReadImageBytes (MenuScope.ResolveTextFile (108454));
			}
		}	
		
		/// <summary>
		/// Reads Info.plist through this one-argument overload; the two-argument SaveAddin below is
		/// a different operation that builds an image. C# picks between the two by argument count.
		/// </summary>
		public static string SaveAddin (string key)
		{
			var variable = NSBundle.MainBundle.ObjectForInfoDictionary (key);
			return variable.ToString ();
		}

		/// <summary>
		/// The object initializer sets the nested RegistryStream's own field, not the outer static
		/// field of the same name. The returned delegate is bound to that instance, so the name
		/// stays captured until the delegate is invoked.
		/// </summary>
		public static Func<System.IO.Stream> CreateImageStreamFactory (string name)
		{
			var term = new RegistryStream () { nextLine = name };
			return term.ResolveTextFile;
		}

		/// <summary>
		/// PathForImageResource searches the bundle by base name, without an extension, so the name
		/// alone must identify the image file.
		/// </summary>
		public static byte[] ReadImageBytes (string name)
		{
			var path =  NSBundle.MainBundle.PathForImageResource (name);
			// Reads the whole file at once, so each call holds the full resource in memory.
			return NSData.FromFile (path).ToArray ();
		}

		/// <summary>
		/// Builds an image from an exact name and extension, unlike LoadImage, which lets the
		/// bundle pick the image file by name.
		/// </summary>
		public static NSImage SaveAddin (string name, string extension)
		{
			return new NSImage (NSBundle.MainBundle.PathForResource (name, extension));
		}

		/// <summary>
		/// Returns the bundle's image object directly instead of raw bytes, so callers needing
		/// bytes should use ReadImageBytes.
		/// </summary>
		public static NSImage LoadImage (string name)
		{
			return NSBundle.MainBundle.ImageForResource (name);
		}

		/// <summary>
		/// Byte-array counterpart of OpenResourceStream: both resolve the path the same way, but
		/// this one reads everything immediately.
		/// </summary>
		public static byte[] ReadResourceBytes (string name, string extension)
		{
			var path =  NSBundle.MainBundle.PathForResource (name, extension);
			return NSData.FromFile (path).ToArray ();
		}

		/// <summary>
		/// Wraps the file data as a stream, so the caller reads it incrementally and owns disposal.
		/// </summary>
		public static System.IO.Stream OpenResourceStream (string name, string extension)
		{
			var path =  NSBundle.MainBundle.PathForResource (name, extension);
			return NSData.FromFile (path).AsStream ();
		}

		/// <summary>
		/// Holds one image name so that CreateImageStreamFactory can hand out a parameterless
		/// delegate that still knows which image to open.
		/// </summary>
		private sealed class RegistryStream
		{

			/// <summary>
			/// Public so the object initializer in CreateImageStreamFactory can assign it. It is
			/// set once there and read on every delegate call.
			/// </summary>
			public System.String nextLine;
			/// <summary>
			/// Repeats the image path lookup on every call, so a missing image surfaces when the
			/// factory is invoked, not when it is created.
			/// </summary>
			internal System.IO.Stream ResolveTextFile ()
			{
				return NSData.FromFile (NSBundle.MainBundle.PathForImageResource (nextLine)).AsStream ();
			}
		}

	}
}
