/*
 * Gathers text, byte, XML, stream, cipher and error-report helpers around a static registry of
 * application services. ReferenceFactory finds a free file name by bumping a numeric suffix,
 * normalizes text into a length-limited name, joins, formats and searches byte arrays.
 * ImageCollection must receive its TextFileList and ConfigHelper through its ToggleRegistry
 * overloads before its config-backed properties are read. DomainDesigner needs keys set before it
 * can round-trip data, and PackageSite flattens an exception into id-linked tables of types and
 * frames held by PackageTable.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

using ICSharpCode.SharpZipLib;

namespace merged 
{
	public static class ReferenceFactory  
	{
		public readonly static Encoding lockCollection = Encoding.GetEncoding (PartitionFactory.ToggleRegistry (158066));
		public readonly static Encoding userDataList = new UTF8Encoding ();
		/// <summary>
		/// Keeps rewriting the name through BuildDisk until it names neither a file nor a
		/// directory, then returns that first free name.
		/// </summary>
		public static string ToggleRegistry (string a)
		{
			while (File.Exists (a) || Directory.Exists (a))
			{
				a = BuildDisk (a);
			}
			return a;
		}
		/// <summary>
		/// Splits off the extension, then picks one of three cases from the text after the last
		/// '-'. For "x-9.txt", c is "txt" and a becomes "x-9"; the suffix "9" parses, so "x-", 10
		/// and the extension part go to the format.
		/// </summary>
		static string BuildDisk (string a)
		{
			var c = ToggleRegistry (a.ToCharArray ()) ?? "";
			if (c.Length > 0)
			{
				// Drops the extension and its dot, which accounts for the extra 1 in the length.
				a = a.Substring (0, a.Length - c.Length - 1);
				c = PartitionFactory.ToggleRegistry (2206) + c;
			}
			var b = a.LastIndexOf ('-');
			if (b == a.Length - 1)
			{
				return string.Format (PartitionFactory.ToggleRegistry (38120), a, PartitionFactory.ToggleRegistry (155134), c);
			}
			int number;
			if (b != -1 && int.TryParse (a.Substring (b + 1), out number))
			{
				return string.Format (PartitionFactory.ToggleRegistry (38120), a.Substring (0, b + 1), ++number, c);
			}
			return string.Format (PartitionFactory.ToggleRegistry (38120), a, PartitionFactory.ToggleRegistry (157794), c);
		}
		/// <summary>
		/// Strips diacritics, applies two regex rewrites, cuts the result to at most b characters
		/// and trims again. The second trim removes a space exposed by the cut. The suffix added on
		/// a match comes after the cut, so the result can be longer than b.
		/// </summary>
		public static string ToggleRegistry (string a, int b = 50)
		{
			var c = RemoveDomain (a);
			c = Regex.Replace (c, PartitionFactory.ToggleRegistry (157799), "");
			c = Regex.Replace (c, PartitionFactory.ToggleRegistry (157832), PartitionFactory.ToggleRegistry (2648)).Trim ();
			c = c.Substring (0, c.Length > b ? b : c.Length).Trim ();
			var d = new string[] {PartitionFactory.ToggleRegistry (157839), PartitionFactory.ToggleRegistry (157846),PartitionFactory.ToggleRegistry (157853),PartitionFactory.ToggleRegistry (157860),PartitionFactory.ToggleRegistry (157867),PartitionFactory.ToggleRegistry (157876),PartitionFactory.ToggleRegistry (157885),PartitionFactory.ToggleRegistry (157894),PartitionFactory.ToggleRegistry (157903),PartitionFactory.ToggleRegistry (157912),PartitionFactory.ToggleRegistry (157921),PartitionFactory.ToggleRegistry (157930),PartitionFactory.ToggleRegistry (157939),
				PartitionFactory.ToggleRegistry (157948),PartitionFactory.ToggleRegistry (157957),PartitionFactory.ToggleRegistry (157966),PartitionFactory.ToggleRegistry (157975),PartitionFactory.ToggleRegistry (157984),PartitionFactory.ToggleRegistry (157993),PartitionFactory.ToggleRegistry (158002),PartitionFactory.ToggleRegistry (158011),PartitionFactory.ToggleRegistry (158020)};
			// Checks the whole lowercased string against the 22 looked-up entries. Only an exact
			// match counts, and the suffix is appended once.
			var e = c.ToLower ();
			for (int x = 0; x < d.Length; x++)
			{
				if (e == d [x])
				{
					c += PartitionFactory.ToggleRegistry (75730);
					break;
				}
			}
			return c;
		}
		/// <summary>
		/// FormD splits a letter such as "é" into "e" plus a combining mark; dropping
		/// NonSpacingMark characters and recomposing with FormC leaves "e".
		/// </summary>
		static string RemoveDomain (string a)
		{
			var f = a.Normalize (NormalizationForm.FormD);
			int b = f.Length;
			var d = new StringBuilder ();
			for (int x = 0; x < b; x++)
			{
				if (CharUnicodeInfo.GetUnicodeCategory (f [x]) != UnicodeCategory.NonSpacingMark)
				{
					d.Append (f [x]);
				}
			}
			return d.ToString ().Normalize (NormalizationForm.FormC);
		}
		/// <summary>
		/// Returns "" for null input, and also when ToString itself returns null.
		/// </summary>
		public static string ToggleRegistry (object a)
		{
			if (a == null)
			{
				return "";
			}
			return a.ToString () ?? "";
		}
		/// <summary>
		/// Appends the separator after every element and then cuts the trailing one, so ["a","b"]
		/// with "," gives "a,b". The capacity is only a starting size.
		/// </summary>
		public static string ToggleRegistry (string[] a, string b)
		{
			var e = new StringBuilder (a.Length * 3);
			if (a.Length == 0)
			{
				return "";
			}
			foreach (string el in a)
			{
				e.Append (el).Append (b);
			}
			return e.ToString (0, e.Length - b.Length);
		}
		/// <summary>
		/// Zero gets its own looked-up text. Every other value goes through a looked-up format.
		/// </summary>
		public static string ToggleRegistry (long a)
		{
			if (a == 0)
			{
				return PartitionFactory.ToggleRegistry (30509);
			}
			return string.Format (PartitionFactory.ToggleRegistry (158029), a);
		}
		static string EditMenuItem (string a)
		{
			return ToggleRegistry (a.ToCharArray ());
		}
		/// <summary>
		/// Returns the text after the last '.', or null when there is no dot or the dot comes
		/// before the last '/'. Only '/' counts as a separator. "a/b.txt" gives "txt",
		/// "dir.v1/file" gives null, and "file." gives an empty string.
		/// </summary>
		static string ToggleRegistry (char[] a)
		{
			int b = Array.LastIndexOf (a, '/');
			if (b == -1)
			{
				b = 0;
			}
			int c = Array.LastIndexOf (a, '.') + 1;
			if (c == 0 || b > c)
			{
				return null;
			}
			return new string (a).Substring (c, a.Length - c);
		}
		/// <summary>
		/// Formats each byte with a looked-up format string. The capacity allows two characters per
		/// byte.
		/// </summary>
		public static string ToggleRegistry (byte[] a)
		{
			var b = new StringBuilder (a.Length * 2);
			foreach (byte e in a)
			{
				b.AppendFormat (PartitionFactory.ToggleRegistry (158048), e);
			}
			return b.ToString ();
		}
		public static string ToggleRegistry (byte a)
		{
			return BuildDisk (new byte[] { a });
		}
		/// <summary>
		/// Formats each byte with byte.ToString and a looked-up format string, then concatenates
		/// the results.
		/// </summary>
		public static string BuildDisk (byte[] a)
		{
			var b = new StringBuilder ();
			for (int x = 0; x < a.Length; x++)
			{
				b.Append (a [x].ToString (PartitionFactory.ToggleRegistry (158061)));
			}
			return b.ToString ();
		}
		public static int BuildDisk (byte[] a, byte[] b)
		{
			return RemoveSelection (a, b, 0);
		}
		/// <summary>
		/// Searches a for the whole pattern b, starting at d. Array.IndexOf jumps to the next copy
		/// of b's first byte, and the remaining bytes are then compared. After a mismatch, the
		/// search resumes one byte past that candidate. For a={1,2,1,3} and b={1,3}, the candidate
		/// at 0 fails and 2 is returned. An empty b makes b[0] throw.
		/// </summary>
		public static int RemoveSelection (byte[] a, byte[] b, int d)
		{
			while (d < a.Length)
			{
				d = Array.IndexOf (a, b [0], d);
				// Gives up once too few bytes remain after the candidate to hold b.
				if (d == -1 || (a.Length - d) < b.Length)
				{
					return -1;
				}
				bool c = true;
				for (int y = 1; y < b.Length; y++)
				{
					if (a [d + y] != b [y])
					{
						c = false;
						break;
					}
				}
				if (c)
				{
					return d;
				}
				d++;
			}
			return -1;
		}
	}
	public static class ActivityConverter 
	{
		/// <summary>
		/// Parses the bytes as an XML document and returns its root element. Null or empty input
		/// throws before parsing. With XmlResolver set to null, external resources are not fetched.
		/// Parse errors are rethrown with extra text, and the original error is kept as the inner
		/// exception.
		/// </summary>
		public static XmlNode ToggleRegistry (byte[] a)
		{
			if (a == null || a.Length == 0)
			{
				throw new XmlException (PartitionFactory.ToggleRegistry (158150));
			}
			var b = new XmlDocument ();
			b.XmlResolver = null;
			try
			{
				b.Load (new MemoryStream (a));
			}
			catch (XmlException ex)
			{
				throw new XmlException (ex.Message + PartitionFactory.ToggleRegistry (158205) + a + PartitionFactory.ToggleRegistry (85777), ex);
			}
			return b.DocumentElement;
		}
	}
	public static class BuilderStack
	{
		static int lockCollection = 0;
		/// <summary>
		/// Copies in 128 KiB chunks until Read returns 0. Neither stream is rewound or flushed
		/// here.
		/// </summary>
		public static void ToggleRegistry (Stream a, Stream b)
		{
			byte[] c = new byte[131072];
			int x = 0;
			while ((x = a.Read (c, 0, c.Length)) > 0)
			{
				b.Write (c, 0, x);
			}
		}
		public static void ToggleRegistry (Stream a, string b)
		{
			using (FileStream exeFile = new FileStream (b, FileMode.OpenOrCreate, FileAccess.ReadWrite))
			{
				// Truncation clears bytes left over from a longer earlier file, which OpenOrCreate
				// alone would keep.
				exeFile.SetLength (0);
				ToggleRegistry (a, exeFile);
			}
		}
	}
	public static class ImageCollection
	{
		static ConfigHelper config;
		static ProjectInvoker threadHandler;
		static Action killApplication;
		static Func<string> errorUrl;
		static Func<string> dumpUrl;
		static Func<string> userAgent;
		static ServerAttribute fallbackShowMessageView;
		static TemplateSite tracker;
		static AssistantLayout symbolicHandler;
		static PackageContext positionAttachmentExecutor;
		/// <summary>
		/// Starts with an empty handler, so ShuttingDown() can be invoked even when nobody has
		/// subscribed.
		/// </summary>
		public static event AssemblyToken ShuttingDown = () => { };
		static ConditionDesigner preferences = null;
		/// <summary>
		/// Copies the host's delegates. KillApplication falls back to Environment.Exit(-77) when
		/// none is supplied. With b true, it hooks the domain's unhandled exceptions and both
		/// ThreadHandler events. ThreadHandler must then be non-null, and each such call adds
		/// another subscription.
		/// </summary>
		public static void ToggleRegistry (TextFileList a, bool b)
		{
			FallbackShowMessageView = a.messageFallback;
			ThreadHandler = a.threadHandler;
			KillApplication = a.ToggleRegistry ?? (() => Environment.Exit (-77));
			ErrorUrl = a.errorUrl;
			DumpUrl = a.dumpUrl;
			UserAgent = a.userAgent;
			if (b)
			{
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(BookmarkCollection.ToggleRegistry);
				ThreadHandler.ToggleRegistry += new Action<Exception>(BookmarkCollection.fna);
				ThreadHandler.BuildDisk += new Action<Exception>(BookmarkCollection.fna);
			}
		}
		public static void ToggleRegistry (ConfigHelper a)
		{
			// config is assigned first because SupportEmail reads config.emailSupport on the very
			// next step.
			config = a;
			if (a.injectedUI != null)
			{
				if (config.injectedUI.messageView != null)
				{
					config.injectedUI.messageView.RemoveDomain (SupportEmail);
				}
				// Each platform piece replaces the current one only when supplied. Event handlers
				// attached by the other overload stay on whichever ThreadHandler object was held
				// when they were added.
				if (config.injectedUI.platform?.threadHandler != null)
				{
					ThreadHandler = config.injectedUI.platform.threadHandler;
				}
				if (config.injectedUI.platform?.symbolicHandling != null)
				{
					SymbolicHandler = new AssistantLayout (config.injectedUI.platform.symbolicHandling.ToggleRegistry, config.injectedUI.platform.symbolicHandling.BuildDisk);
				}
				if (config.injectedUI.platform?.positionAttachmentExecutor != null)
				{
					PositionAttachmentExecutor = config.injectedUI.platform.positionAttachmentExecutor;
				}
				GroupInvoker.ToggleRegistry (a.injectedUI.openSqliteDatabase, a.injectedUI.createSqliteDatabase);
			}
		}
		public static void ToggleRegistry (TemplateSite a)
		{
			Tracker = a;
		}
		public static ProjectInvoker ThreadHandler { get => threadHandler; private set => threadHandler = value; }
		public static Action KillApplication { get => killApplication; private set => killApplication = value; }
		public static Func<string> ErrorUrl { get => errorUrl; private set => errorUrl = value; }
		public static Func<string> DumpUrl { get => dumpUrl; private set => dumpUrl = value; }
		public static Func<string> UserAgent { get => userAgent; private set => userAgent = value; }
		public static ServerAttribute FallbackShowMessageView { get => fallbackShowMessageView; private set => fallbackShowMessageView = value; }
		internal static TemplateSite Tracker { get => tracker; private set => tracker = value; }
		public static AssistantLayout SymbolicHandler { get => symbolicHandler; private set => symbolicHandler = value; }
		public static PackageContext PositionAttachmentExecutor { get => positionAttachmentExecutor; private set => positionAttachmentExecutor = value; }
		/// <summary>
		/// These read config without a null check, so they throw until ToggleRegistry(ConfigHelper)
		/// has run. AppLongName and ShowMessageView instead yield null.
		/// </summary>
		public static string SupportEmail => config.emailSupport;
		public static BuilderStream Clipboard => config.injectedUI.clipboard;
		/// <summary>
		/// Builds the TreeNodeProvider from appLongName on first access and reuses it afterwards.
		/// It throws when the name is missing.
		/// </summary>
		public static ConditionDesigner Preferences
		{
			get
			{
				if (preferences == null)
				{
					if (config.appLongName == null)
					{
						throw new NullReferenceException ();
					}
					preferences = new TreeNodeProvider (config.appLongName);
				}
				return preferences;
			}
		}
		public static DirectoryFactory Directories => config.injectedUI.platform.ToggleRegistry;
		public static string AppLongName => config?.appLongName;
		public static ContextList AppIcon => config.appIcon;
		/// <summary>
		/// Each read wraps the message view in a new ServerAttribute.
		/// </summary>
		public static ServerAttribute ShowMessageView => config == null ? null : new ServerAttribute (config.injectedUI.messageView.ToggleRegistry);
		public static string RemoveDomain () => DiskEventArgs.userDataList;
		public static string EditMenuItem () => DiskEventArgs.cancelHandle;
		public static PackageResolver ToggleRegistry (string a = null)
		{
			return DiskEventArgs.ToggleRegistry (a);
		}
		/// <summary>
		/// Raises ShuttingDown so subscribers run first, then shuts down DiskEventArgs and reports
		/// through Tracker. Tracker must have been set through ToggleRegistry(TemplateSite).
		/// </summary>
		public static void ToggleRegistry ()
		{
			ShuttingDown ();
			DiskEventArgs.ToggleRegistry ();
			Tracker.BuildDisk (PartitionFactory.ToggleRegistry (23143), PartitionFactory.ToggleRegistry (158979), "", -1);
			Tracker.EditMenuItem ();
		}
	}
	/// <summary>
	/// Rijndael with a 256-bit block, a 32-byte key and IV, and no padding. Input is zero-filled to
	/// a multiple of 32 bytes, and its true length is stored in a 4-byte trailer so the fill can be
	/// removed on decryption.
	/// </summary>
	public sealed class DomainDesigner 
	{
		byte[] lockCollection = new byte [32];
		byte[] userDataList = new byte [32];
		public DomainDesigner ()
		{
		}
		/// <summary>
		/// Takes the first 32 bytes of each array. A null or short array makes Array.Copy throw,
		/// which yields false. If only b fails, the key has already been replaced.
		/// </summary>
		public bool ToggleRegistry (byte[] a, byte[] b)
		{
			try
			{
				Array.Copy (a, lockCollection, lockCollection.Length);
				Array.Copy (b, userDataList, userDataList.Length);
				return true;
			}
			catch {
				return false;
			}
		}
		/// <summary>
		/// UTF-8 encodes the characters, then encrypts them.
		/// </summary>
		public byte[] ToggleRegistry (char[] a)
		{
			var exampleBytes = Encoding.UTF8.GetBytes (a);
			return this.ToggleRegistry (exampleBytes);
		}
		/// <summary>
		/// Decrypts, then decodes as UTF-8. It returns null if either step fails.
		/// </summary>
		public char[] BuildDisk (byte[] a)
		{
			try
			{
				var decrypted = this.fmw (a);
				if (decrypted == null)
				{
					return null;
				}
				return Encoding.UTF8.GetChars (decrypted);
			}
			catch {
				return null;
			}
		}
		/// <summary>
		/// For a 40-byte input, num is 71/32*32 = 64. The result is 64 cipher bytes plus the
		/// trailer 40,0,0,0, giving 68 bytes. The length is written low byte first.
		/// </summary>
		public byte[] ToggleRegistry (byte[] a)
		{
			int length = a.Length;
			int num = (length + 31) / 32 * 32;
			byte[] toEncrypt = new byte[num];
			Array.Copy (a, toEncrypt, length);
			var rijndaelManaged = new RijndaelManaged ();
			// 32 << 3 is 256 bits, matching the 32-byte IV.
			rijndaelManaged.BlockSize = 32 << 3;
			rijndaelManaged.Key = lockCollection;
			rijndaelManaged.IV = userDataList;
			rijndaelManaged.Padding = PaddingMode.None;
			var transform = rijndaelManaged.CreateEncryptor ();
			var cryptoStream = new CryptoStream (new MemoryStream (toEncrypt, 0, num), transform, CryptoStreamMode.Read);
			var result = new byte[num + 4];
			int count = cryptoStream.Read (result, 0, num);
			int num2 = length;
			int num3 = num;
			result [num3++] = (byte)num2;
			num2 >>= 8;
			result [num3++] = (byte)num2;
			num2 >>= 8;
			result [num3++] = (byte)num2;
			num2 >>= 8;
			result [num3] = (byte)num2;
			return result;
		}
		/// <summary>
		/// Reads the original length from the last 4 bytes, low byte first, decrypts everything
		/// before them, and keeps that many bytes. Input shorter than 4 bytes, or a length larger
		/// than the data, throws inside the try and returns null.
		/// </summary>
		public byte[] fmw (byte[] a)
		{
			if (a == null)
			{
				return null;
			}
			try
			{
				int num = a.Length - 4;
				int num2 = 0;
				int num3 = num + 3;
				num2 |= a [num3--];
				num2 <<= 8;
				num2 |= a [num3--];
				num2 <<= 8;
				num2 |= a [num3--];
				num2 <<= 8;
				num2 |= a [num3];
				var rijndaelManaged = new RijndaelManaged ();
				rijndaelManaged.BlockSize = 32 << 3;
				rijndaelManaged.Key = this.lockCollection;
				rijndaelManaged.IV = this.userDataList;
				rijndaelManaged.Padding = PaddingMode.None;
				var transform = rijndaelManaged.CreateDecryptor ();
				var cryptoStream = new CryptoStream (new MemoryStream (a, 0, num), transform, CryptoStreamMode.Read);
				var array2 = new byte[num];
				int count = cryptoStream.Read (array2, 0, num);
				byte[] array3 = new byte[num2];
				Array.Copy (array2, array3, num2);
				return array3;
			}
			catch {
				return null;
			}
		}
	}
	/// <summary>
	/// Builds one report per exception. Each distinct Type and MethodBase gets a numbered entry
	/// once, and other entries refer to it by id, with 0 meaning none.
	/// </summary>
	internal sealed class PackageSite
	{
		public readonly Dictionary<Type, PcitureInvoker> lockCollection = new Dictionary<Type, PcitureInvoker> ();
		public readonly Dictionary<MethodBase, TemplateSerializer> dya = new Dictionary<MethodBase, TemplateSerializer> ();
		int nextFrameId = 1;
		int nextTypeId = 1;
		PackageSite ()
		{
		}
		/// <summary>
		/// A fresh instance restarts ids at 1 for each report. DescribeException runs before the
		/// dictionaries are read, so the lists are complete.
		/// </summary>
		public static PackageTable ToggleRegistry (Exception a)
		{
			var packageSite = new PackageSite();
			return new PackageTable
			{
				error = packageSite.DescribeException (a),
				typerefs = packageSite.lockCollection.Values.ToList (),
				framerefs = packageSite.dya.Values.ToList ()
			};
		}
		/// <summary>
		/// Falls back to a BitmapAttribute's stored trace when the exception's own trace is empty.
		/// Recurses into every InnerExceptions entry of an AggregateException, or else into the
		/// single InnerException.
		/// </summary>
		ClientConverter DescribeException (Exception a)
		{
			var stackTrace = new StackTrace (a);
			if (stackTrace.FrameCount == 0)
			{
				var detailException = a as BitmapAttribute;
				if (detailException != null)
				{
					stackTrace = detailException.strace;
				}
			}
			var frames = new List<int> ();
			for (int i = 0, iMax = stackTrace.FrameCount; i < iMax; i++)
			{
				var method = stackTrace.GetFrame (i).GetMethod ();
				frames.Add (this.ToggleRegistry (method));
			}
			var exceptions = new List<Exception> ();
			var aggregateException = a as AggregateException;
			if (aggregateException != null)
			{
				exceptions.AddRange (aggregateException.InnerExceptions);
			}
			else if (a.InnerException != null)
			{
				exceptions.Add (a.InnerException);
			}
			var causes = exceptions.Select (DescribeException).ToList ();
			return new ClientConverter
			{
				message = a.Message,
				@type = this.ToggleRegistry (a.GetType ()),
				causes = causes,
				frames = frames
			};
		}
		/// <summary>
		/// Returns the cached id for a known method. Otherwise it stores the entry before resolving
		/// its related types, so those types take ids after it.
		/// </summary>
		int ToggleRegistry (MethodBase a)
		{
			if (a == null)
			{
				return 0;
			}
			if (dya.ContainsKey (a))
			{
				return dya [a].id;
			}
			var memberFrame = new TemplateSerializer
			{
				id = nextFrameId++,
				name = a.Name
			};
			dya [a] = memberFrame;
			// Constructors are not MethodInfo, so they get return type 0.
			memberFrame.returnType = a is MethodInfo ? this.ToggleRegistry (((MethodInfo)a).ReturnType) : 0;
			memberFrame.genericTypes = this.ToggleRegistry (a.IsGenericMethod, a.GetGenericArguments);
			memberFrame.declaringType = this.ToggleRegistry (a.DeclaringType);
			memberFrame.parameters = a.GetParameters ().Select (ToggleRegistry).ToList ();
			return memberFrame.id;
		}
		/// <summary>
		/// Calls the argument getter only when a is true. Otherwise it returns an empty list.
		/// </summary>
		List<int> ToggleRegistry (bool a, Func<Type[]> b)
		{
			if (!a)
			{
				return new List<int> ();
			}
			return b ().Select (ToggleRegistry).ToList ();
		}
		/// <summary>
		/// The entry is stored before its generic arguments and declaring type are resolved. A
		/// generic parameter's DeclaringType is the generic type itself, so storing first stops
		/// that lookup from recursing forever.
		/// </summary>
		int ToggleRegistry (Type a)
		{
			if (a == null)
			{
				return 0;
			}
			if (lockCollection.ContainsKey (a))
			{
				return lockCollection [a].id;
			}
			var typeFrame = new PcitureInvoker
			{
				id = nextTypeId++,
				name = a.Name,
				nameSpace = a.Namespace,
				assembly = a.Assembly.FullName,
				isGenericParameter = a.IsGenericParameter
			};
			lockCollection [a] = typeFrame;
			typeFrame.genericTypes = this.ToggleRegistry (a.IsGenericType, a.GetGenericArguments);
			typeFrame.declaringType = this.ToggleRegistry (a.DeclaringType);
			return typeFrame.id;
		}
		/// <summary>
		/// Parameters are not cached. Each one becomes a name plus the id of its type.
		/// </summary>
		IconCollection ToggleRegistry (ParameterInfo a)
		{
			return new IconCollection
			{
				name = a.Name,
				@type = this.ToggleRegistry (a.ParameterType)
			};
		}
	}
	/// <summary>
	/// Holds the result of PackageSite: the top error plus the type and frame tables that its ids
	/// point into.
	/// </summary>
	sealed class PackageTable
	{
		ClientConverter errorData;
		List<PcitureInvoker> typeList;
		List<TemplateSerializer> frameList;
		public ClientConverter error { get => errorData; set => errorData = value; }
		public List<PcitureInvoker> typerefs { get => typeList; set => typeList = value; }
		public List<TemplateSerializer> framerefs { get => frameList; set => frameList = value; }
	}
}
