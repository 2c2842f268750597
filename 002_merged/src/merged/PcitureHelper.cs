/*
 * Collects static helpers that the rest of the program calls directly: text splitting and display
 * formatting for sizes, dates, time-zone offsets and digit strings; stored settings that write
 * their default back on first read; file and stream utilities for copying, partial reads, hashing,
 * zip extraction and thumbnails; extension-list file checks; and character-by-character version
 * tests. Most methods are stateless, and several reach shared services such as
 * EditorOptions.FormatMenuItem, ActivatorResolver and AssistantType instead of holding data
 * themselves. Only two pieces of mutable shared state exist: variableMap, the remembered folder
 * used by the folder prompt, and reportedErrors, which is guarded by a lock so each distinct error
 * message appears only once. A nested, lazily built registry maps identifier strings to
 * ActivatorConverter kinds for SelectXmlFile(string). A small conversion class, DiskSite, turns
 * loosely typed values into string, bool, long or int.
 */
using ExifLib;
using ICSharpCode.SharpZipLib.Zip;
using norbera.presenter.DataViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using iTunesBackupAPI;

namespace merged
{
  public static class PcitureHelper
  {
    /// <summary>
    /// Used only by FormatMenuItem(MenuItemResolver); that method parses capture groups 1 and 2 of
    /// the first match as doubles.
    /// </summary>
    private static readonly Regex locationRegex = new Regex(WindowSite.FormatMenuItem(31266));

    /// <summary>
    /// Setting key read by fah and written by FormatMenuItem(bool); a missing value is stored and
    /// returned as false.
    /// </summary>
    private static readonly string boolSettingKeyA = WindowSite.FormatMenuItem(31333);

    /// <summary>
    /// Setting key read by ConnectLine() and written by ConnectLine(bool); unlike key A, a missing
    /// value defaults to true.
    /// </summary>
    private static readonly string boolSettingKeyB = WindowSite.FormatMenuItem(31350);

    /// <summary>
    /// Setting key read by CheckPage() and written by CheckPage(bool); a missing value also
    /// defaults to true.
    /// </summary>
    private static readonly string boolSettingKeyC = WindowSite.FormatMenuItem(31367);

    /// <summary>
    /// Text setting keys: key A is used by fai and ezp, key B by fal and fad, and key C by fam and
    /// fae, each with its own fixed default written on first read.
    /// </summary>
    private static readonly string textSettingKeyA = WindowSite.FormatMenuItem(31416);

    private static readonly string textSettingKeyB = WindowSite.FormatMenuItem(31453);

    private static readonly string textSettingKeyC = WindowSite.FormatMenuItem(31490);

    /// <summary>
    /// Remembered folder for FormatMenuItem(out string, bool). An empty string means nothing is
    /// remembered. The field is public and static, so every caller shares one value for the life of
    /// the process.
    /// </summary>
    public static string variableMap = "";

    /// <summary>
    /// Unit labels indexed by the power of 1024 that fat computes: index 0 for plain bytes, index 1
    /// for multiples of 1024, and so on.
    /// </summary>
    private static readonly string[] sizeUnits = new string[]
    {
      WindowSite.FormatMenuItem(31533),
      WindowSite.FormatMenuItem(31544),
      WindowSite.FormatMenuItem(31549),
      WindowSite.FormatMenuItem(31554),
      WindowSite.FormatMenuItem(31559),
      WindowSite.FormatMenuItem(31564),
      WindowSite.FormatMenuItem(31569),
      WindowSite.FormatMenuItem(31574),
      WindowSite.FormatMenuItem(31579)
    };

    /// <summary>
    /// Pattern whose matches fas deletes from the text.
    /// </summary>
    private static Regex cleanupRegex = new Regex(WindowSite.FormatMenuItem(31584));

    /// <summary>
    /// ErrorType values already shown to the user. It is read and changed only inside a lock on
    /// reportedErrorsLock, so concurrent reports of the same error show one message.
    /// </summary>
    private static List<ErrorType> reportedErrors = new List<ErrorType>();

    private static object reportedErrorsLock = new object();

    /// <summary>
    /// Returns false without any further work when the resolver's uriList differs from a fixed
    /// string. Otherwise it returns true whether or not the regex matched, and it calls
    /// IncreaseFile only when a match exists. double.Parse uses the current culture and throws
    /// FormatException on text it cannot read.
    /// </summary>
    public static bool FormatMenuItem(MenuItemResolver resolver)
    {
      if (resolver.uriList != WindowSite.FormatMenuItem(28165))
      {
        return false;
      }
      string text = resolver.variableHandle;
      MatchCollection matches = locationRegex.Matches(text);
      if (matches.Count > 0)
      {
        // Only the first match is used; any later matches in the text are ignored.
        string firstValue = matches[0].Groups[1].ToString();
        string secondValue = matches[0].Groups[2].ToString();
        EditorOptions.PositionAttachmentExecutor.IncreaseFile(double.Parse(firstValue), double.Parse(secondValue));
      }
      return true;
    }

    /// <summary>
    /// Maps the enum's default value, LOCAL, and every other value to three display strings;
    /// ConnectLine(string) maps names back to the enum.
    /// </summary>
    public static string FormatMenuItem(NoteType type)
    {
      if (type == default(NoteType))
      {
        return WindowSite.FormatMenuItem(7380);
      }
      if (type == NoteType.LOCAL)
      {
        return WindowSite.FormatMenuItem(28182);
      }
      return WindowSite.FormatMenuItem(28193);
    }

    /// <summary>
    /// Any name matching neither fixed string, including null, falls through to EXTERNAL.
    /// </summary>
    public static NoteType ConnectLine(string name)
    {
      if (name == WindowSite.FormatMenuItem(28212))
      {
        return NoteType.LOCAL;
      }
      if (name == WindowSite.FormatMenuItem(7380))
      {
        return NoteType.ICLOUD;
      }
      return NoteType.EXTERNAL;
    }

    /// <summary>
    /// Splits on separator and drops empty segments. Each part returned by Split no longer holds
    /// the separator, so the recursive call returns either an empty list for "" or a one-item list.
    /// Example: "a,,b" with ',' splits into "a", "" and "b", which gives ["a", "b"]. A text without
    /// the separator comes back as a single item, unchanged.
    /// </summary>
    public static IEnumerable<string> FormatMenuItem(string text, char separator)
    {
      if (text == "")
      {
        return new List<string>();
      }
      if (!text.Contains(separator))
      {
        return new List<string> { text };
      }
      List<string> parts = new List<string>();
      foreach (string part in text.Split(new char[] { separator }, StringSplitOptions.None))
      {
        parts.AddRange(FormatMenuItem(part, separator));
      }
      return parts;
    }

    /// <summary>
    /// A null size gives an empty string. Otherwise the value is cast to ulong, so any fraction is
    /// dropped before fat formats it, and 1536.7 is formatted as 1536.
    /// </summary>
    public static string FormatMenuItem(double? size)
    {
      if (size.HasValue)
      {
        return fat((ulong)size.Value);
      }
      return "";
    }

    /// <summary>
    /// True when at least one character is neither '+' nor a digit. An empty string gives false
    /// because Any finds nothing.
    /// </summary>
    public static bool FormatMenuItem(string text)
    {
      return text.Any(c => c != '+' && !char.IsDigit(c));
    }

    /// <summary>
    /// Inserts grouping into a digit string chosen by its length and leading characters, using
    /// fixed format strings. Strings of six characters or fewer, and any length other than 8, 10 or
    /// 11, come back unchanged; "123456" returns as is. An 8-character string is reformatted only
    /// when its first four characters equal one of two fixed prefixes, while 10- and 11-character
    /// strings always produce some formatted result.
    /// </summary>
    public static string ezr(string number)
    {
      if (number.Length <= 6)
      {
        return number;
      }
      // Both prefixes are safe to take here because the length is at least 7 past the first check.
      string prefix2 = number.Substring(0, 2);
      string prefix3 = number.Substring(0, 3);
      if (number.Length == 8)
      {
        if (number.Substring(0, 4) == WindowSite.FormatMenuItem(28237))
        {
          return string.Format(WindowSite.FormatMenuItem(24155), number.Substring(0, 4), number.Substring(4));
        }
        if (number.Substring(0, 4) == WindowSite.FormatMenuItem(28246))
        {
          return string.Format(WindowSite.FormatMenuItem(28255), number.Substring(0, 4), number.Substring(4, 2), number.Substring(6));
        }
      }
      if (number.Length == 10)
      {
        if (number.Substring(0, 2) == WindowSite.FormatMenuItem(28278))
        {
          return string.Format(WindowSite.FormatMenuItem(24155), number.Substring(0, 5), number.Substring(5));
        }
        if (number.Substring(0, 6) == WindowSite.FormatMenuItem(28283))
        {
          return string.Format(WindowSite.FormatMenuItem(24155), number.Substring(0, 6), number.Substring(6));
        }
        return string.Format(WindowSite.FormatMenuItem(24155), number.Substring(0, 4), number.Substring(5));
      }
      if (number.Length == 11)
      {
        if (prefix2 == WindowSite.FormatMenuItem(28278))
        {
          // The three-part layout applies only when neither the third nor the fourth character is
          // '1'; otherwise the string is split after five characters.
          if (number[2] != '1' && number[3] != '1')
          {
            return string.Format(WindowSite.FormatMenuItem(28255), number.Substring(0, 4), number.Substring(3, 3), number.Substring(8));
          }
          return string.Format(WindowSite.FormatMenuItem(24155), number.Substring(0, 5), number.Substring(5));
        }
        if (prefix2 == WindowSite.FormatMenuItem(28296) || prefix3 == WindowSite.FormatMenuItem(28301) || prefix3 == WindowSite.FormatMenuItem(28308) || prefix3 == WindowSite.FormatMenuItem(28315) || prefix3 == WindowSite.FormatMenuItem(28322))
        {
          return string.Format(WindowSite.FormatMenuItem(28255), number.Substring(0, 3), number.Substring(2, 4), number.Substring(8));
        }
        if (prefix2 == WindowSite.FormatMenuItem(28329) || prefix2 == WindowSite.FormatMenuItem(28334))
        {
          return string.Format(WindowSite.FormatMenuItem(28255), number.Substring(0, 4), number.Substring(3, 3), number.Substring(8));
        }
        return string.Format(WindowSite.FormatMenuItem(24155), number.Substring(0, 5), number.Substring(5));
      }
      return number;
    }

    /// <summary>
    /// Repeatedly replaces the span from the first opening marker through the first closing marker
    /// with a fixed string. The loop ends once either marker no longer occurs, so text with only
    /// one kind of marker is returned unchanged.
    /// </summary>
    public static string ezm(string text)
    {
      while (text.Contains(WindowSite.FormatMenuItem(28350)) && text.Contains(WindowSite.FormatMenuItem(28353)))
      {
        int start = text.IndexOf(WindowSite.FormatMenuItem(28350));
        text = text.Remove(start, text.IndexOf(WindowSite.FormatMenuItem(28353)) - start + 1).Insert(start, WindowSite.FormatMenuItem(2668));
      }
      return text;
    }

    /// <summary>
    /// Shows initialText at once, then shows each step's Item2 after waiting Item1, one step at a
    /// time, by chaining timers: every shown step schedules the next. The returned Action sets a
    /// flag, and any later timer callback sees it and does nothing, which stops the sequence. With
    /// no steps, only initialText is shown. The closures share sync, stopped and nextStep.
    /// </summary>
    public static Action FormatMenuItem(Action<string> showText, string initialText = null, params Tuple<int, string>[] steps)
    {
      showText(initialText);
      object sync = new object();
      bool stopped = false;
      int nextStep = 0;
      // Declared as null first so that showNext can capture the variable before the scheduling
      // lambda is assigned to it; a lambda cannot refer to itself while it is being declared.
      Action scheduleNext = null;
      Action stop = () =>
      {
        lock (sync)
        {
          stopped = true;
        }
      };
      // Runs under the lock so a concurrent stop either happens before this step is shown or after
      // the next step is scheduled. Once stopped is seen, nothing is shown and no further timer is
      // created.
      LineLayout showNext = () =>
      {
        lock (sync)
        {
          if (stopped)
          {
            return;
          }
          showText(steps[nextStep].Item2);
          nextStep++;
          scheduleNext();
        }
      };
      scheduleNext = () =>
      {
        if (steps.Length > nextStep)
        {
          // Assigned after onElapsed is built so the callback can call ConnectLine on the object
          // SelectXmlFile returns for this same step.
          Form timer = null;
          LineLayout onElapsed = () =>
          {
            showNext();
            timer.ConnectLine();
          };
          // nextStep is read here when scheduling and advanced only in showNext, so each timer
          // carries the delay of the step that it is about to show.
          timer = ActivatorResolver.akj.threadHandler.SelectXmlFile(onElapsed, steps[nextStep].Item1);
        }
      };
      scheduleNext();
      return stop;
    }

    /// <summary>
    /// Reads from the stream's current position to its end into memory and decodes the bytes as
    /// UTF-8. The caller's stream is left open.
    /// </summary>
    public static string FormatMenuItem(this Stream stream)
    {
      using (MemoryStream buffer = new MemoryStream())
      {
        stream.CopyTo(buffer);
        return Encoding.UTF8.GetString(buffer.ToArray());
      }
    }

    /// <summary>
    /// Joins escaped key/value pairs with two fixed separators and skips any pair whose key or
    /// value is null or empty. After the loop the final character is dropped, which is the
    /// separator appended after the last pair. An empty dictionary, or one with only skipped pairs,
    /// gives "".
    /// </summary>
    public static string FormatMenuItem(Dictionary<string, string> parameters)
    {
      StringBuilder builder = new StringBuilder();
      foreach (KeyValuePair<string, string> pair in parameters)
      {
        if (pair.Key != null && pair.Key != "" && pair.Value != null && pair.Value != "")
        {
          builder.Append(EscapeDataString(pair.Key)).Append(WindowSite.FormatMenuItem(28356)).Append(EscapeDataString(pair.Value)).Append(WindowSite.FormatMenuItem(28359));
        }
      }
      if (builder.Length > 0)
      {
        builder.Length -= 1;
      }
      return builder.ToString();
    }

    /// <summary>
    /// Escapes the text in slices of 32765 characters so that each call stays under the input
    /// length Uri.EscapeDataString accepts on .NET Framework. Example: 70000 characters are escaped
    /// as 32765, 32765 and 4470 and then concatenated. An empty string skips the loop and returns
    /// "".
    /// </summary>
    private static string EscapeDataString(string text)
    {
      string result = "";
      int position = 0;
      while (position < text.Length)
      {
        int length = Math.Min(text.Length - position, 32765);
        result += Uri.EscapeDataString(text.Substring(position, length));
        position += length;
      }
      return result;
    }

    /// <summary>
    /// Returns the first item matching predicate, or fallback when none match. Count() walks the
    /// whole filtered sequence and First() walks it again, so the predicate can run more than once
    /// per item.
    /// </summary>
    public static A FormatMenuItem<A>(this IEnumerable<A> items, Func<A, bool> predicate, A fallback = default(A))
    {
      IEnumerable<A> matches = items.Where(predicate);
      if (matches.Count() > 0)
      {
        return matches.First();
      }
      return fallback;
    }

    /// <summary>
    /// Upper-cases the first character using the current culture. An empty string throws
    /// IndexOutOfRangeException at text[0].
    /// </summary>
    public static string ExtractPlugin(string text)
    {
      return char.ToUpper(text[0]).ToString() + text.Substring(1);
    }

    /// <summary>
    /// Resolution order: null comes back as null; an identifier registered in SelectionManager
    /// gives its kind's enum name; an identifier whose text before its first digit equals a fixed
    /// string gives that fixed string; anything else comes back unchanged.
    /// </summary>
    public static string SelectXmlFile(string identifier)
    {
      if (identifier == null)
      {
        return identifier;
      }
      string kind = SelectionManager.Instance[identifier];
      if (kind != null)
      {
        return kind;
      }
      if (SelectionManager.ConnectLine(identifier) == WindowSite.FormatMenuItem(11883))
      {
        return WindowSite.FormatMenuItem(11883);
      }
      return identifier;
    }

    /// <summary>
    /// Exactly four fixed strings map to uriList; every other value, null included, maps to
    /// variableHandle.
    /// </summary>
    public static ClientInvoker ezs(string value)
    {
      ClientInvoker result;
      if (value == WindowSite.FormatMenuItem(28362) || value == WindowSite.FormatMenuItem(28373) || value == WindowSite.FormatMenuItem(28388) || value == WindowSite.FormatMenuItem(28403))
      {
        result = ClientInvoker.uriList;
      }
      else
      {
        result = ClientInvoker.variableHandle;
      }
      return result;
    }

    /// <summary>
    /// Passes the reference's name and the SecureString stored by ezt to the store on
    /// EditorOptions.FormatMenuItem.
    /// </summary>
    public static MenuItemHelper FormatMenuItem(ReferenceSet reference)
    {
      return EditorOptions.FormatMenuItem.FormatMenuItem(reference.variableHandle, reference.etv);
    }

    /// <summary>
    /// Builds a ReferenceSet holding the name together with the SecureString that the store's
    /// CheckPage returns for that name.
    /// </summary>
    public static ReferenceSet ezt(string name)
    {
      SecureString secret = EditorOptions.FormatMenuItem.CheckPage(name);
      ReferenceSet reference = new ReferenceSet();
      reference.variableHandle = name;
      reference.etv = secret;
      return reference;
    }

    /// <summary>
    /// ezu, ezv and FormatMenuItem(string, byte[]) all pass the same trailing fixed string to the
    /// store, so they work with entries keyed the same way.
    /// </summary>
    public static byte[] ezu(string name)
    {
      return EditorOptions.FormatMenuItem.DetachWindow(name, false, WindowSite.FormatMenuItem(28418));
    }

    public static void ezv(string name)
    {
      EditorOptions.FormatMenuItem.BuildControl(name, WindowSite.FormatMenuItem(28418));
    }

    public static void FormatMenuItem(string name, byte[] data)
    {
      EditorOptions.FormatMenuItem.SplitImage(name, data, false, WindowSite.FormatMenuItem(28418));
    }

    /// <summary>
    /// Calls ezv for the name before checking that the name exists. For a name ezo does not find,
    /// it returns a new MenuItemHelper with urlInitialized false and a fixed userDataHandle rather
    /// than asking the store.
    /// </summary>
    public static MenuItemHelper ezw(string name)
    {
      DeviceInvoker store = EditorOptions.FormatMenuItem;
      ezv(name);
      if (ezo(name))
      {
        return store.ConnectLine(name);
      }
      MenuItemHelper result = new MenuItemHelper { urlInitialized = false };
      result.userDataHandle = WindowSite.FormatMenuItem(28449);
      return result;
    }

    /// <summary>
    /// Same leading ezv call as ezw, but with no existence check before asking the store.
    /// </summary>
    public static MenuItemHelper ezn(string name)
    {
      DeviceInvoker store = EditorOptions.FormatMenuItem;
      ezv(name);
      return store.ExtractPlugin(name);
    }

    /// <summary>
    /// Case-insensitive membership test using ToLower in the current culture. A null name gives
    /// false, and null entries in the store's list are skipped.
    /// </summary>
    public static bool ezo(string name)
    {
      if (name == null)
      {
        return false;
      }
      foreach (string existing in EditorOptions.FormatMenuItem.SelectXmlFile())
      {
        if (existing != null && name.ToLower() == existing.ToLower())
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Wraps the store's name list so that callers always get an array; a null list becomes an
    /// empty one.
    /// </summary>
    public static string[] FormatMenuItem()
    {
      string[] names = EditorOptions.FormatMenuItem.SelectXmlFile();
      if (names == null)
      {
        names = new string[0];
      }
      return names;
    }

    /// <summary>
    /// A null result means the setting was never stored, so false is written back and returned;
    /// later calls then read the stored value.
    /// </summary>
    public static bool fah()
    {
      bool? value = EditorOptions.FormatMenuItem.IncreaseServer(boolSettingKeyA, false, null);
      if (value.HasValue)
      {
        return value == true;
      }
      EditorOptions.FormatMenuItem.FormatAction(boolSettingKeyA, false, false, null);
      return false;
    }

    public static void FormatMenuItem(bool value)
    {
      EditorOptions.FormatMenuItem.FormatAction(boolSettingKeyA, value, false, null);
    }

    /// <summary>
    /// Same read-then-store-default pattern as fah, with true as the default.
    /// </summary>
    public static bool ConnectLine()
    {
      bool? value = EditorOptions.FormatMenuItem.IncreaseServer(boolSettingKeyB, false, null);
      if (value.HasValue)
      {
        return value == true;
      }
      EditorOptions.FormatMenuItem.FormatAction(boolSettingKeyB, true, false, null);
      return true;
    }

    public static void ConnectLine(bool value)
    {
      EditorOptions.FormatMenuItem.FormatAction(boolSettingKeyB, value, false, null);
    }

    /// <summary>
    /// Same pattern for key C, also defaulting to true.
    /// </summary>
    public static bool CheckPage()
    {
      bool? value = EditorOptions.FormatMenuItem.IncreaseServer(boolSettingKeyC, false, null);
      if (value.HasValue)
      {
        return value == true;
      }
      EditorOptions.FormatMenuItem.FormatAction(boolSettingKeyC, true, false, null);
      return true;
    }

    public static void CheckPage(bool value)
    {
      EditorOptions.FormatMenuItem.FormatAction(boolSettingKeyC, value, false, null);
    }

    /// <summary>
    /// A null result means the text setting is unset; the fixed default is stored and returned. fal
    /// and fam repeat this with keys B and C.
    /// </summary>
    public static string fai()
    {
      string value = EditorOptions.FormatMenuItem.ReduceGroup(textSettingKeyA, false, null);
      if (value != null)
      {
        return value;
      }
      EditorOptions.FormatMenuItem.GenerateDockingPane(textSettingKeyA, WindowSite.FormatMenuItem(16677), false, null);
      return WindowSite.FormatMenuItem(16677);
    }

    public static void ezp(string value)
    {
      EditorOptions.FormatMenuItem.GenerateDockingPane(textSettingKeyA, value, false, null);
    }

    public static string fal()
    {
      string value = EditorOptions.FormatMenuItem.ReduceGroup(textSettingKeyB, false, null);
      if (value != null)
      {
        return value;
      }
      EditorOptions.FormatMenuItem.GenerateDockingPane(textSettingKeyB, WindowSite.FormatMenuItem(16654), false, null);
      return WindowSite.FormatMenuItem(16654);
    }

    public static void fad(string value)
    {
      EditorOptions.FormatMenuItem.GenerateDockingPane(textSettingKeyB, value, false, null);
    }

    public static string fam()
    {
      string value = EditorOptions.FormatMenuItem.ReduceGroup(textSettingKeyC, false, null);
      if (value != null)
      {
        return value;
      }
      EditorOptions.FormatMenuItem.GenerateDockingPane(textSettingKeyC, WindowSite.FormatMenuItem(16684), false, null);
      return WindowSite.FormatMenuItem(16684);
    }

    public static void fae(string value)
    {
      EditorOptions.FormatMenuItem.GenerateDockingPane(textSettingKeyC, value, false, null);
    }

    /// <summary>
    /// Picks the first folder from ActivatorResolver's candidate list that exists on disk and whose
    /// related directory from fgx either is null or exists. Returns null when no candidate passes.
    /// When checkAccess is set, also returns null if listing the folder's files throws
    /// UnauthorizedAccessException. The LINQ queries are deferred, so Directory.Exists and fgx run
    /// again for each Any() and First().
    /// </summary>
    public static string fan(bool checkAccess)
    {
      IEnumerable<string> existing = ActivatorResolver.FormatMenuItem.CheckPage.Where(path => Directory.Exists(path));
      if (!existing.Any())
      {
        return null;
      }
      IEnumerable<string> usable = existing.Where(path =>
      {
        ReferenceCollection references = EditorOptions.SymbolicHandler.fgx(new DirectoryInfo(path));
        DirectoryInfo target = references.uriList;
        if (target != null)
        {
          return Directory.Exists(target.FullName);
        }
        return true;
      });
      if (!usable.Any())
      {
        return null;
      }
      string folder = usable.First();
      if (checkAccess)
      {
        try
        {
          // The file list is discarded; only whether listing throws matters here. Exceptions other
          // than UnauthorizedAccessException propagate to the caller.
          new DirectoryInfo(folder).GetFiles();
        }
        catch (UnauthorizedAccessException)
        {
          return null;
        }
      }
      return folder;
    }

    /// <summary>
    /// Records an event through AssistantType, then opens the folder from fan(false) with
    /// Process.Start. When no folder is found, it posts a DiskQueue message instead.
    /// </summary>
    public static void faj()
    {
      AssistantType.eih.ConnectLine(WindowSite.FormatMenuItem(11804), WindowSite.FormatMenuItem(28478), "", -1);
      string folder = fan(false);
      if (folder != null)
      {
        Process.Start(folder);
        return;
      }
      EditorOptions.FormatMenuItem.Invoke(new DiskQueue(WindowSite.FormatMenuItem(28529), string.Format(WindowSite.FormatMenuItem(28550), folder), null, null, null));
    }

    /// <summary>
    /// With remember set and variableMap naming an existing folder, it returns that folder and true
    /// without asking. Otherwise it prompts through uiFactory, starting at variableMap, and returns
    /// the prompt's result. With remember set, whatever the prompt put in chosen is stored in
    /// variableMap even when the prompt returned false.
    /// </summary>
    public static bool FormatMenuItem(out string folder, bool remember)
    {
      bool selected = true;
      string chosen;
      if (!remember || variableMap == "" || !Directory.Exists(variableMap))
      {
        selected = ActivatorResolver.akj.uiFactory.CheckPage(out chosen, variableMap, WindowSite.FormatMenuItem(28808));
      }
      else
      {
        chosen = variableMap;
      }
      folder = chosen;
      if (remember)
      {
        variableMap = chosen;
      }
      return selected;
    }

    /// <summary>
    /// Formats the local UTC offset that applies on the given date. A zero offset gives a fixed
    /// string. Whole hours are formatted with the hour number, and negative hours carry their own
    /// minus sign, so the prefix is empty then. Otherwise a sign is added explicitly because
    /// TimeSpan custom formats print no sign: +5:30 has minutes 30 and takes the last branch with
    /// the positive prefix.
    /// </summary>
    public static string FormatMenuItem(DateTime date)
    {
      TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(date.ToLocalTime());
      int hours = offset.Hours;
      int minutes = offset.Minutes;
      bool negative = hours < 0 || minutes < 0;
      if (hours == 0 && minutes == 0)
      {
        return WindowSite.FormatMenuItem(28817);
      }
      if (hours != 0 && minutes == 0)
      {
        return string.Format(WindowSite.FormatMenuItem(28828), negative ? "" : WindowSite.FormatMenuItem(28853), hours);
      }
      return string.Format(WindowSite.FormatMenuItem(28828), negative ? WindowSite.FormatMenuItem(20819) : WindowSite.FormatMenuItem(28853), offset.ToString(WindowSite.FormatMenuItem(28856)));
    }

    /// <summary>
    /// type stays the item's uriList unless the name starts with one of two prefixes and uriList
    /// equals a fixed value. name gains a fixed prefix under the same uriList condition, but the
    /// check accepts two more starting prefixes.
    /// </summary>
    public static void FormatMenuItem(DatabaseLoader item, out string type, out string name)
    {
      ToolbarList entry = item;
      bool knownPrefix = entry.variableHandle.StartsWith(WindowSite.FormatMenuItem(28867)) || entry.variableHandle.StartsWith(WindowSite.FormatMenuItem(28876));
      if (knownPrefix && entry.uriList == WindowSite.FormatMenuItem(28895))
      {
        type = WindowSite.FormatMenuItem(28918);
      }
      else
      {
        type = entry.uriList;
      }
      bool extendedPrefix = knownPrefix || entry.variableHandle.StartsWith(WindowSite.FormatMenuItem(28951)) || entry.variableHandle.StartsWith(WindowSite.FormatMenuItem(28984));
      string prefix = "";
      if (extendedPrefix && entry.uriList == WindowSite.FormatMenuItem(28895))
      {
        prefix = WindowSite.FormatMenuItem(29005);
      }
      name = prefix + entry.variableHandle;
    }

    /// <summary>
    /// Stops at the first tag whose status is negative and not -1, returning false. A status of -1
    /// counts as acceptable, and an empty tag list gives true.
    /// </summary>
    public static bool FormatMenuItem(DriveHelper helper, List<norbera.presenter.DVMTagAttribute> tags)
    {
      bool result = true;
      foreach (norbera.presenter.DVMTagAttribute tag in tags)
      {
        int status = helper.CheckPage(tag);
        if (status != -1 && status < 0)
        {
          result = false;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Builds cumulative prefixes of a '/'-separated path, joined with a fixed separator. For
    /// "a/b/c" there are three parts, giving two entries (the first part, then the first two
    /// parts); with parentsOnly false, a third entry covering all three parts is added. A path
    /// without '/' gives an empty array unless parentsOnly is false.
    /// </summary>
    public static string[] FormatMenuItem(string path, bool parentsOnly = true)
    {
      string[] parts = path.Split(new char[] { '/' });
      List<string> result = new List<string>();
      for (int count = 1; count < parts.Length + (parentsOnly ? 0 : 1); count++)
      {
        result.Add(string.Join(WindowSite.FormatMenuItem(29018), parts, 0, count));
      }
      return result.ToArray();
    }

    /// <summary>
    /// folder is set to the path's directory even when the method returns false. All four fixed
    /// file names must exist there for true.
    /// </summary>
    private static bool HasBackupFiles(string path, out string folder)
    {
      string[] requiredFiles = new string[]
      {
        WindowSite.FormatMenuItem(29021),
        WindowSite.FormatMenuItem(29042),
        WindowSite.FormatMenuItem(29069),
        WindowSite.FormatMenuItem(29098)
      };
      folder = Path.GetDirectoryName(path);
      foreach (string file in requiredFiles)
      {
        if (!File.Exists(Path.Combine(folder, file)))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Classifies the file at path. A first line starting with the fixed header gives
    /// variableHandle. Without it: a missing required file in the same folder gives
    /// versionInstance; a ComponentToken check that fails gives fontAvailable; and otherwise
    /// uriList. BuildControl opens the file, so a missing path throws.
    /// </summary>
    public static IconList ezx(string path)
    {
      if (!BuildControl(path))
      {
        string folder;
        if (!HasBackupFiles(path, out folder))
        {
          return IconList.versionInstance;
        }
        if (!new ComponentToken(folder).aei.eby)
        {
          return IconList.fontAvailable;
        }
        return IconList.uriList;
      }
      return IconList.variableHandle;
    }

    /// <summary>
    /// Stretches the image to exactly size, so the aspect ratio is not kept. The returned Bitmap is
    /// new and owned by the caller, and the source image is not disposed.
    /// </summary>
    public static Image FormatMenuItem(Image image, Size size)
    {
      int width = size.Width;
      int height = size.Height;
      Bitmap result = new Bitmap(width, height);
      using (Graphics graphics = Graphics.FromImage(result))
      {
        graphics.CompositingQuality = CompositingQuality.HighQuality;
        graphics.SmoothingMode = SmoothingMode.HighQuality;
        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        graphics.DrawImage(image, new Rectangle(0, 0, width, height));
      }
      return result;
    }

    /// <summary>
    /// Returns the first item the predicate accepts, or null when none do.
    /// </summary>
    public static A fap<A>(IEnumerable<A> items, Predicate<A> predicate) where A : class
    {
      foreach (A item in items)
      {
        if (predicate(item))
        {
          return item;
        }
      }
      return default(A);
    }

    /// <summary>
    /// Untyped "any" test; an empty sequence gives false.
    /// </summary>
    public static bool FormatMenuItem(IEnumerable items, Predicate<object> predicate)
    {
      foreach (object item in items)
      {
        if (predicate(item))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// "All" test that stops at the first failure; an empty sequence gives true.
    /// </summary>
    public static bool faq<A>(IEnumerable<A> items, Predicate<A> predicate)
    {
      foreach (A item in items)
      {
        if (!predicate(item))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Counts the items the predicate accepts, visiting every item.
    /// </summary>
    public static int far<A>(IEnumerable<A> items, Predicate<A> predicate)
    {
      int count = 0;
      foreach (A item in items)
      {
        if (predicate(item))
        {
          count++;
        }
      }
      return count;
    }

    /// <summary>
    /// Converts each element in order into a new array of the same length.
    /// </summary>
    public static A[] FormatMenuItem<A, T1>(T1[] items, XmlFileEventArgs<A, T1> converter)
    {
      A[] result = new A[items.Length];
      for (int i = 0; i < items.Length; i++)
      {
        result[i] = converter(items[i]);
      }
      return result;
    }

    /// <summary>
    /// True when every element of required equals some element of items, checked with nested loops
    /// in O(n·m) time. Duplicates in required are each checked separately, and an empty required
    /// gives true. A null element in required throws on its Equals call.
    /// </summary>
    public static bool FormatMenuItem<A>(IEnumerable<A> items, IEnumerable<A> required)
    {
      foreach (A wanted in required)
      {
        bool found = false;
        foreach (A candidate in items)
        {
          if (wanted.Equals(candidate))
          {
            found = true;
            break;
          }
        }
        if (!found)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Compares calendar fields only, ignoring time of day and DateTimeKind.
    /// </summary>
    private static bool IsSameDay(DateTime first, DateTime second)
    {
      return second.Day == first.Day && second.Month == first.Month && second.Year == first.Year;
    }

    private static bool IsYesterday(DateTime date)
    {
      return IsSameDay(date, DateTime.Now.AddDays(-1d));
    }

    /// <summary>
    /// Fractional hours from start to end; the result is negative when end comes before start.
    /// </summary>
    public static double FormatMenuItem(DateTime start, DateTime end)
    {
      return (end - start).TotalHours;
    }

    /// <summary>
    /// The date is first converted to local time, and an Unspecified kind is treated as UTC by
    /// ToLocalTime. When full is set, the result is a long format followed by a fixed separator and
    /// the offset from FormatMenuItem(DateTime). Otherwise the format depends on the date: today
    /// and yesterday each get a fixed prefix and the time, the current year gets a format of its
    /// own, and any other date gets a fourth one.
    /// </summary>
    public static string FormatMenuItem(DateTime date, bool full)
    {
      date = date.ToLocalTime();
      if (full)
      {
        return date.ToString(WindowSite.FormatMenuItem(29123)) + WindowSite.FormatMenuItem(2668) + FormatMenuItem(date);
      }
      if (IsSameDay(date, DateTime.Now))
      {
        return WindowSite.FormatMenuItem(29162) + date.ToString(WindowSite.FormatMenuItem(29173));
      }
      if (IsYesterday(date))
      {
        return WindowSite.FormatMenuItem(29188) + date.ToString(WindowSite.FormatMenuItem(29173));
      }
      if (date.Year == DateTime.Now.Year)
      {
        return date.ToString(WindowSite.FormatMenuItem(29207));
      }
      return date.ToString(WindowSite.FormatMenuItem(29242));
    }

    /// <summary>
    /// The full flag comes from the application-wide setting on ActivatorResolver.akq.
    /// </summary>
    public static string ConnectLine(DateTime date)
    {
      return FormatMenuItem(date, ActivatorResolver.akq.FormatMenuItem);
    }

    /// <summary>
    /// Same prefixes as FormatMenuItem(path, true).
    /// </summary>
    public static string[] ezy(string path)
    {
      string[] parts = path.Split(new char[] { '/' });
      List<string> result = new List<string>();
      for (int count = 1; count < parts.Length; count++)
      {
        result.Add(string.Join(WindowSite.FormatMenuItem(29018), parts, 0, count));
      }
      return result.ToArray();
    }

    /// <summary>
    /// Blocks on the item's content task and checks the start of the stream for the header. Any
    /// failure gives false, including faults in the task that .Result wraps in AggregateException.
    /// </summary>
    public static bool FormatMenuItem(DatabaseLoader item)
    {
      try
      {
        using (Stream stream = item.ConnectLine(CancellationToken.None).Result)
        {
          return fab(stream);
        }
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// True when the file name's extension is one of the listed fixed strings; the check is done by
    /// FormatMenuItem(List&lt;string&gt;, string).
    /// </summary>
    public static bool faf(string fileName)
    {
      return FormatMenuItem(new List<string>
      {
        WindowSite.FormatMenuItem(6155),
        WindowSite.FormatMenuItem(29277),
        WindowSite.FormatMenuItem(29286),
        WindowSite.FormatMenuItem(29295),
        WindowSite.FormatMenuItem(29302),
        WindowSite.FormatMenuItem(29309),
        WindowSite.FormatMenuItem(29320),
        WindowSite.FormatMenuItem(29327),
        WindowSite.FormatMenuItem(29334),
        WindowSite.FormatMenuItem(29341),
        WindowSite.FormatMenuItem(29348),
        WindowSite.FormatMenuItem(29355),
        WindowSite.FormatMenuItem(29362),
        WindowSite.FormatMenuItem(29369),
        WindowSite.FormatMenuItem(29378),
        WindowSite.FormatMenuItem(29387),
        WindowSite.FormatMenuItem(29394),
        WindowSite.FormatMenuItem(29401),
        WindowSite.FormatMenuItem(29410),
        WindowSite.FormatMenuItem(29419),
        WindowSite.FormatMenuItem(29428),
        WindowSite.FormatMenuItem(29437),
        WindowSite.FormatMenuItem(29444),
        WindowSite.FormatMenuItem(29451),
        WindowSite.FormatMenuItem(29458),
        WindowSite.FormatMenuItem(29467),
        WindowSite.FormatMenuItem(29476),
        WindowSite.FormatMenuItem(29487),
        WindowSite.FormatMenuItem(29494),
        WindowSite.FormatMenuItem(29503),
        WindowSite.FormatMenuItem(29510),
        WindowSite.FormatMenuItem(29517),
        WindowSite.FormatMenuItem(29526),
        WindowSite.FormatMenuItem(29533),
        WindowSite.FormatMenuItem(29540),
        WindowSite.FormatMenuItem(29547),
        WindowSite.FormatMenuItem(29554),
        WindowSite.FormatMenuItem(29561),
        WindowSite.FormatMenuItem(29568),
        WindowSite.FormatMenuItem(29575),
        WindowSite.FormatMenuItem(29588),
        WindowSite.FormatMenuItem(29595),
        WindowSite.FormatMenuItem(29602),
        WindowSite.FormatMenuItem(29609),
        WindowSite.FormatMenuItem(29616),
        WindowSite.FormatMenuItem(29625),
        WindowSite.FormatMenuItem(29632),
        WindowSite.FormatMenuItem(29639),
        WindowSite.FormatMenuItem(29652),
        WindowSite.FormatMenuItem(29661),
        WindowSite.FormatMenuItem(29668),
        WindowSite.FormatMenuItem(29652),
        WindowSite.FormatMenuItem(29675),
        WindowSite.FormatMenuItem(29684),
        WindowSite.FormatMenuItem(29693),
        WindowSite.FormatMenuItem(29700),
        WindowSite.FormatMenuItem(29707),
        WindowSite.FormatMenuItem(29714),
        WindowSite.FormatMenuItem(6718),
        WindowSite.FormatMenuItem(29721),
        WindowSite.FormatMenuItem(29728),
        WindowSite.FormatMenuItem(29735),
        WindowSite.FormatMenuItem(29742),
        WindowSite.FormatMenuItem(29749),
        WindowSite.FormatMenuItem(29756),
        WindowSite.FormatMenuItem(29769),
        WindowSite.FormatMenuItem(29778),
        WindowSite.FormatMenuItem(29787),
        WindowSite.FormatMenuItem(29796),
        WindowSite.FormatMenuItem(29803),
        WindowSite.FormatMenuItem(29810),
        WindowSite.FormatMenuItem(29817)
      }, fileName);
    }

    /// <summary>
    /// Same extension test as faf, against a separate fixed list.
    /// </summary>
    public static bool fag(string fileName)
    {
      return FormatMenuItem(new List<string>
      {
        WindowSite.FormatMenuItem(29824),
        WindowSite.FormatMenuItem(29831),
        WindowSite.FormatMenuItem(29838),
        WindowSite.FormatMenuItem(29847),
        WindowSite.FormatMenuItem(29854),
        WindowSite.FormatMenuItem(29861),
        WindowSite.FormatMenuItem(29868),
        WindowSite.FormatMenuItem(29877),
        WindowSite.FormatMenuItem(29882),
        WindowSite.FormatMenuItem(29889),
        WindowSite.FormatMenuItem(29896),
        WindowSite.FormatMenuItem(29903),
        WindowSite.FormatMenuItem(29903),
        WindowSite.FormatMenuItem(29910),
        WindowSite.FormatMenuItem(29917),
        WindowSite.FormatMenuItem(29510),
        WindowSite.FormatMenuItem(29924),
        WindowSite.FormatMenuItem(29931),
        WindowSite.FormatMenuItem(29394),
        WindowSite.FormatMenuItem(29394),
        WindowSite.FormatMenuItem(29938),
        WindowSite.FormatMenuItem(29938),
        WindowSite.FormatMenuItem(29938),
        WindowSite.FormatMenuItem(29945),
        WindowSite.FormatMenuItem(29952),
        WindowSite.FormatMenuItem(29959),
        WindowSite.FormatMenuItem(29966),
        WindowSite.FormatMenuItem(29973)
      }, fileName);
    }

    /// <summary>
    /// Leading dots are trimmed first, so ".bashrc" has no extension and gives "". The extension is
    /// lowercased but list entries are compared as they are. Example: "photo.JPG" gives "jpg". A
    /// name ending in a dot, such as "file.", also gives "".
    /// </summary>
    public static bool FormatMenuItem(List<string> extensions, string fileName)
    {
      string name = fileName.TrimStart('.');
      int dot = name.LastIndexOf('.');
      string extension = "";
      if (dot > -1 && dot < name.Length - 1)
      {
        extension = name.Substring(dot + 1);
      }
      return extensions.Contains(extension.ToLower());
    }

    /// <summary>
    /// One-entry extension list.
    /// </summary>
    public static bool ReduceGroup(string fileName)
    {
      return FormatMenuItem(new List<string> { WindowSite.FormatMenuItem(29980) }, fileName);
    }

    /// <summary>
    /// Two-entry extension list.
    /// </summary>
    public static bool GenerateDockingPane(string fileName)
    {
      return FormatMenuItem(new List<string> { WindowSite.FormatMenuItem(29991), WindowSite.FormatMenuItem(29996) }, fileName);
    }

    /// <summary>
    /// Reads at most 1024 bytes through FormatMenuItem(Stream, int) and tests them for the header.
    /// This advances the stream's position, and the caller must reset it before reusing the stream.
    /// </summary>
    public static bool fab(Stream stream)
    {
      return HasHeader(FormatMenuItem(stream, 1024));
    }

    /// <summary>
    /// Reads only the first line. An empty file gives a null line and therefore false.
    /// </summary>
    public static bool BuildControl(string path)
    {
      StreamReader reader = File.OpenText(path);
      string firstLine = reader.ReadLine();
      reader.Close();
      return firstLine != null && HasHeader(firstLine);
    }

    /// <summary>
    /// StartsWith(string) without a comparison argument uses the current culture.
    /// </summary>
    private static bool HasHeader(string text)
    {
      return text.StartsWith(WindowSite.FormatMenuItem(30009));
    }

    /// <summary>
    /// Copies the rest of source into target in 1024-byte chunks; if either stream is null, nothing
    /// happens. Neither stream is flushed or closed.
    /// </summary>
    public static void ConnectLine(Stream source, Stream target)
    {
      if (target == null || source == null)
      {
        return;
      }
      byte[] buffer = new byte[1024];
      int read;
      while ((read = source.Read(buffer, 0, 1024)) > 0)
      {
        target.Write(buffer, 0, read);
      }
    }

    /// <summary>
    /// Reads the stream to its end and decodes the bytes as UTF-8; a null stream gives "". The
    /// stream is not disposed.
    /// </summary>
    public static string ConnectLine(Stream stream)
    {
      if (stream == null)
      {
        return "";
      }
      byte[] buffer = new byte[1024];
      MemoryStream memory = new MemoryStream();
      int read;
      while ((read = stream.Read(buffer, 0, 1024)) > 0)
      {
        memory.Write(buffer, 0, read);
      }
      return Encoding.UTF8.GetString(memory.ToArray());
    }

    /// <summary>
    /// Keeps only whole reads while the running total stays within limit, and the read that crosses
    /// the limit is dropped. Example: limit 1500 over a 3000-byte stream keeps the first 1024
    /// bytes, because the second read brings the total to 2048. Limits under 1024 are raised to
    /// 1024. A multi-byte UTF-8 character cut at the end decodes as a replacement character.
    /// </summary>
    public static string FormatMenuItem(Stream stream, int limit)
    {
      if (limit < 1024)
      {
        limit = 1024;
      }
      if (stream == null)
      {
        return "";
      }
      byte[] buffer = new byte[1024];
      MemoryStream memory = new MemoryStream();
      int read;
      int total = 0;
      while ((read = stream.Read(buffer, 0, 1024)) > 0 && (total += read) <= limit)
      {
        memory.Write(buffer, 0, read);
      }
      return Encoding.UTF8.GetString(memory.ToArray());
    }

    /// <summary>
    /// Parses with invariant culture, so '.' is the decimal point. Any failure, null included,
    /// gives 0.
    /// </summary>
    public static decimal ezz(string text)
    {
      try
      {
        return decimal.Parse(text, CultureInfo.InvariantCulture);
      }
      catch
      {
        return decimal.Zero;
      }
    }

    /// <summary>
    /// Treats the value as seconds since the Unix epoch in UTC and returns local time. Values
    /// beyond DateTime's range give DateTime.MinValue, which CheckPage(DateTime) shows as a fixed
    /// string.
    /// </summary>
    public static DateTime FormatMenuItem(ulong seconds)
    {
      try
      {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime date = epoch.AddSeconds((double)seconds);
        return date.ToLocalTime();
      }
      catch
      {
        return DateTime.MinValue;
      }
    }

    /// <summary>
    /// MinValue, the failure value from FormatMenuItem(ulong), gets a fixed string; other dates use
    /// the current culture's short date format.
    /// </summary>
    public static string CheckPage(DateTime date)
    {
      if (date == DateTime.MinValue)
      {
        return WindowSite.FormatMenuItem(30040);
      }
      return date.ToShortDateString();
    }

    /// <summary>
    /// The exponent is the floor of log base 1024, and the value is divided by 2^(10·exponent); '*'
    /// binds tighter than '&lt;&lt;', so the shift amount is exponent·10. Example: 1536 gives log ≈
    /// 1.06, so the exponent is 1 and the value is 1536/1024 = 1.5 with unit index 1. Zero takes a
    /// fixed string because Log(0) is negative infinity.
    /// </summary>
    public static string fat(ulong bytes)
    {
      if (bytes == 0UL)
      {
        return WindowSite.FormatMenuItem(30065);
      }
      int exponent = (int)Math.Log((double)bytes, 1024d);
      decimal value = (decimal)bytes / (decimal)(1L << exponent * 10);
      return string.Format(WindowSite.FormatMenuItem(30080), value, sizeUnits[exponent]);
    }

    /// <summary>
    /// Splits on a multi-character separator. Empty text gives an empty list, and a trailing
    /// separator adds no final empty entry, though adjacent separators do. Example: "a--b--" on
    /// "--" finds index 1 and adds "a", moves to 3, finds 4 and adds "b", then reaches position 6,
    /// the end, giving ["a", "b"].
    /// </summary>
    public static List<string> FormatMenuItem(string text, string separator)
    {
      List<string> parts = new List<string>();
      int position = 0;
      while (position < text.Length)
      {
        int index = text.IndexOf(separator, position);
        if (index < 0)
        {
          index = text.Length;
        }
        parts.Add(text.Substring(position, index - position));
        position = index + separator.Length;
      }
      return parts;
    }

    /// <summary>
    /// Lazily yields the header wrapped in two fixed strings, then the file in Base64 chunks. Each
    /// chunk is 3072 bytes, a multiple of 3, so full chunks carry no padding and the pieces
    /// concatenate into one valid Base64 string. The file is opened only when enumeration reaches
    /// it and closed when enumeration ends or the enumerator is disposed. A file whose length is an
    /// exact multiple of 3072 ends with an empty chunk.
    /// </summary>
    public static IEnumerable<string> fau(string header, string path)
    {
      yield return WindowSite.FormatMenuItem(32988) + header + WindowSite.FormatMenuItem(32999);
      using (FileStream stream = File.OpenRead(path))
      {
        int chunkSize = 3072;
        byte[] buffer = new byte[chunkSize];
        int read;
        do
        {
          read = stream.Read(buffer, 0, chunkSize);
          yield return Convert.ToBase64String(buffer, 0, read);
        }
        while (read == chunkSize);
      }
    }

    /// <summary>
    /// Re-keys every row by its first element converted to int, and a later row with the same key
    /// replaces an earlier one. Any failure, such as an empty array or a value that cannot be
    /// converted, discards everything and returns an empty dictionary.
    /// </summary>
    public static Dictionary<int, A[]> FormatMenuItem<A>(Dictionary<int, A[]> rows)
    {
      try
      {
        Dictionary<int, A[]> result = new Dictionary<int, A[]>();
        foreach (KeyValuePair<int, A[]> pair in rows)
        {
          int key = Convert.ToInt32(pair.Value[0]);
          result[key] = pair.Value;
        }
        return result;
      }
      catch (Exception)
      {
        return new Dictionary<int, A[]>();
      }
    }

    /// <summary>
    /// Returns -1 when the text cannot be converted. A null string gives 0, because Convert.ToInt32
    /// maps null to 0.
    /// </summary>
    public static int faa(string text)
    {
      try
      {
        return Convert.ToInt32(text);
      }
      catch (Exception)
      {
        return -1;
      }
    }

    /// <summary>
    /// False only for "" or one fixed string; null gives true.
    /// </summary>
    public static bool SelectSolution(string text)
    {
      if (text == "" || text == WindowSite.FormatMenuItem(30101))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Finds the first occurrence of pattern in data, or -1. After a partial match fails, i is
    /// moved back so the scan restarts one past the previous start. Example: data [1,1,2] with
    /// pattern [1,2] matches at 0, fails at 1 and rewinds, matches at 1 and 2, and returns 1.
    /// </summary>
    public static int FormatMenuItem(byte[] data, byte[] pattern)
    {
      int index = -1;
      int matched = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if (data[i] == pattern[matched])
        {
          if (matched == pattern.Length - 1)
          {
            index = i - matched;
            break;
          }
          matched++;
        }
        else
        {
          i -= matched;
          matched = 0;
        }
      }
      return index;
    }

    /// <summary>
    /// Replaces only the first occurrence. Example: data length 10, a 3-byte pattern at index 4,
    /// and a 5-byte replacement give 12 bytes; data bytes 7–9 land at 9–11. When the pattern is
    /// absent, the same array instance is returned, not a copy.
    /// </summary>
    public static byte[] ReduceGroup(byte[] data, byte[] pattern, byte[] replacement)
    {
      byte[] result = null;
      int index = FormatMenuItem(data, pattern);
      if (index >= 0)
      {
        result = new byte[data.Length - pattern.Length + replacement.Length];
        Buffer.BlockCopy(data, 0, result, 0, index);
        Buffer.BlockCopy(replacement, 0, result, index, replacement.Length);
        Buffer.BlockCopy(data, index + pattern.Length, result, index + replacement.Length, data.Length - (index + pattern.Length));
      }
      else
      {
        result = data;
      }
      return result;
    }

    /// <summary>
    /// Computes the SHA-1 hash, 20 bytes, of the file's full contents, read through a buffered
    /// stream.
    /// </summary>
    public static byte[] ezq(string path)
    {
      using (FileStream file = new FileStream(path, FileMode.Open))
      {
        using (BufferedStream buffered = new BufferedStream(file))
        {
          using (SHA1Managed sha = new SHA1Managed())
          {
            return sha.ComputeHash(buffered);
          }
        }
      }
    }

    /// <summary>
    /// Returns false with Guid.Empty for null or unparsable text; only the three exceptions the
    /// Guid constructor throws for bad input are caught.
    /// </summary>
    public static bool FormatMenuItem(string text, out Guid guid)
    {
      guid = Guid.Empty;
      if (text == null)
      {
        return false;
      }
      try
      {
        guid = new Guid(text);
      }
      catch (ArgumentNullException)
      {
        return false;
      }
      catch (OverflowException)
      {
        return false;
      }
      catch (FormatException)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Compares single characters at positions 0, 2 and 4, so it expects one-digit parts separated
    /// by one character; positions past the end of a short version are taken from a fixed template.
    /// It returns true for versions after 2.0.1: "2.0.2" and "2.1" give true, and "2.0.1" gives
    /// false. The next four methods repeat this pattern with different thresholds.
    /// </summary>
    public static bool JoinMemory(string version)
    {
      string padded = WindowSite.FormatMenuItem(30104);
      if (version.Length < padded.Length)
      {
        padded = version + padded.Substring(version.Length);
      }
      else
      {
        padded = version;
      }
      if (padded[0] <= '2')
      {
        if (padded[0] != '2' || padded[2] <= '0')
        {
          if (padded[0] == '2' && padded[2] == '0')
          {
            return padded[4] > '1';
          }
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// True for versions after 8.0.0 under the same character comparison: "8.0.1" gives true, and
    /// "8.0.0" gives false.
    /// </summary>
    public static bool CloseProcess(string version)
    {
      string padded = WindowSite.FormatMenuItem(30104);
      if (version.Length < padded.Length)
      {
        padded = version + padded.Substring(version.Length);
      }
      else
      {
        padded = version;
      }
      if (padded[0] <= '8')
      {
        if (padded[0] != '8' || padded[2] <= '0')
        {
          if (padded[0] == '8' && padded[2] == '0')
          {
            return padded[4] > '0';
          }
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// True for versions after 2.0.2: "2.0.3" gives true, and "2.0.2" gives false.
    /// </summary>
    public static bool SavePage(string version)
    {
      string padded = WindowSite.FormatMenuItem(30104);
      if (version.Length < padded.Length)
      {
        padded = version + padded.Substring(version.Length);
      }
      else
      {
        padded = version;
      }
      if (padded[0] <= '2')
      {
        if (padded[0] != '2' || padded[2] <= '0')
        {
          if (padded[0] == '2' && padded[2] == '0')
          {
            return padded[4] > '2';
          }
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Because the outer test requires a first character below '4', the inner checks can never
    /// return true. The result is true exactly when the first character is '4' or higher: "4.0"
    /// gives true, and "3.9.9" gives false.
    /// </summary>
    public static bool ToggleDockingPane(string version)
    {
      string padded = WindowSite.FormatMenuItem(30104);
      if (version.Length < padded.Length)
      {
        padded = version + padded.Substring(version.Length);
      }
      else
      {
        padded = version;
      }
      if (padded[0] < '4')
      {
        if (padded[0] != '4' || padded[2] < '0')
        {
          if (padded[0] == '4' && padded[2] == '0')
          {
            return padded[4] >= '0';
          }
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Same structure with '9': true exactly when the first character is '9' or higher.
    /// </summary>
    public static bool FormatAction(string version)
    {
      string padded = WindowSite.FormatMenuItem(30104);
      if (version.Length < padded.Length)
      {
        padded = version + padded.Substring(version.Length);
      }
      else
      {
        padded = version;
      }
      if (padded[0] < '9')
      {
        if (padded[0] != '9' || padded[2] < '0')
        {
          if (padded[0] == '9' && padded[2] == '0')
          {
            return padded[4] >= '0';
          }
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Downloads url into path and returns false when particular response headers carry fixed
    /// values, or when anything throws. The file has already been written by the time the headers
    /// are checked, so it stays on disk even when the method returns false.
    /// </summary>
    public static bool SelectXmlFile(string path, string url)
    {
      try
      {
        using (WebClient client = new WebClient())
        {
          client.DownloadFile(url, path);
          WebHeaderCollection headers = client.ResponseHeaders;
          if (headers.Get(WindowSite.FormatMenuItem(30115)) == WindowSite.FormatMenuItem(30140))
          {
            return false;
          }
          if (headers.Get(WindowSite.FormatMenuItem(30159)) == WindowSite.FormatMenuItem(30186) || headers.Get(WindowSite.FormatMenuItem(30233)) == WindowSite.FormatMenuItem(30186))
          {
            return false;
          }
        }
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// FileMode.Open requires path to exist already. The helper's content is copied into it
    /// synchronously.
    /// </summary>
    public static bool FormatMenuItem(this DockingPaneHelper helper, string path)
    {
      using (FileStream file = new FileStream(path, FileMode.Open))
      {
        return FormatMenuItem(file, helper);
      }
    }

    /// <summary>
    /// Async form of the method above; the file stays open until the awaited copy finishes.
    /// </summary>
    public static async Task<bool> faw(this DockingPaneHelper helper, string path)
    {
      using (FileStream file = new FileStream(path, FileMode.Open))
      {
        return await fax(file, helper);
      }
    }

    /// <summary>
    /// Blocks on the helper's content task and copies it into target, returning false on any
    /// exception.
    /// </summary>
    public static bool FormatMenuItem(Stream target, DockingPaneHelper helper)
    {
      try
      {
        helper.FormatAction(CancellationToken.None).Result.CopyTo(target);
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Rewinds the source before copying, so a source that cannot seek throws and the method
    /// returns false.
    /// </summary>
    public static async Task<bool> fax(Stream target, DockingPaneHelper helper)
    {
      try
      {
        Stream source = await helper.FormatAction(CancellationToken.None);
        source.Seek(0L, SeekOrigin.Begin);
        await source.CopyToAsync(target);
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Deletes an existing destination, ignoring delete errors, then moves. If the delete failed,
    /// File.Move throws because the destination still exists.
    /// </summary>
    public static void CheckPage(string source, string destination)
    {
      if (File.Exists(destination))
      {
        try
        {
          File.Delete(destination);
        }
        catch
        {
        }
      }
      File.Move(source, destination);
    }

    /// <summary>
    /// Same delete-then-act order as CheckPage(string, string), copying instead of moving.
    /// </summary>
    public static void ExtractPlugin(string source, string destination)
    {
      if (File.Exists(destination))
      {
        try
        {
          File.Delete(destination);
        }
        catch
        {
        }
      }
      File.Copy(source, destination);
    }

    /// <summary>
    /// Extracts the zip archive into targetFolder, creating the folder first. The base path gets a
    /// trailing separator so the prefix test cannot also match a sibling such as "out2" when the
    /// base is "out". Entries that resolve outside the base, such as "../x", are skipped. Any
    /// exception ends extraction without reporting it, leaving the files written so far.
    /// </summary>
    public static void fav(string archivePath, string targetFolder)
    {
      if (!Directory.Exists(targetFolder))
      {
        Directory.CreateDirectory(targetFolder);
      }
      string baseFolder = Path.GetFullPath(targetFolder);
      if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
      {
        baseFolder += Path.DirectorySeparatorChar;
      }
      using (ZipInputStream zip = new ZipInputStream(File.OpenRead(archivePath)))
      {
        try
        {
          ZipEntry entry;
          while ((entry = zip.GetNextEntry()) != null)
          {
            string entryPath = Path.GetFullPath(Path.Combine(baseFolder, entry.Name));
            if (!entryPath.StartsWith(baseFolder, StringComparison.Ordinal))
            {
              continue;
            }
            if (entry.IsDirectory)
            {
              Directory.CreateDirectory(entryPath);
            }
            else
            {
              using (FileStream output = File.Create(entryPath))
              {
                byte[] buffer = new byte[2048];
                int read;
                while ((read = zip.Read(buffer, 0, buffer.Length)) > 0)
                {
                  output.Write(buffer, 0, read);
                }
              }
            }
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Starts from Actor and, when the contact yields a name, appends it between two fixed strings.
    /// </summary>
    public static string FormatMenuItem(this PackageProvider provider)
    {
      string name = provider.Actor;
      if (provider.contact != null)
      {
        string contactName = FormatMenuItem(provider.contact);
        if (contactName != null)
        {
          name = name + WindowSite.FormatMenuItem(30260) + contactName + WindowSite.FormatMenuItem(24199);
        }
      }
      return name;
    }

    /// <summary>
    /// Picks the first non-blank choice: nickname, then forename and surname joined and trimmed,
    /// then company. Returns null when all are blank or contact is null. A null forename or surname
    /// concatenates as "", and Trim removes the leftover separator.
    /// </summary>
    public static string FormatMenuItem(Contact contact)
    {
      if (contact == null)
      {
        return null;
      }
      string name = null;
      if (!IncreaseServer(contact.Nickname))
      {
        name = contact.Nickname;
      }
      else if (!IncreaseServer(contact.Forename) || !IncreaseServer(contact.Surname))
      {
        name = (contact.Forename + WindowSite.FormatMenuItem(2668) + contact.Surname).Trim();
      }
      else if (!IncreaseServer(contact.Company))
      {
        name = contact.Company;
      }
      return name;
    }

    /// <summary>
    /// Removes every cleanupRegex match; null passes through unchanged.
    /// </summary>
    public static string fas(string text)
    {
      if (text == null)
      {
        return null;
      }
      return cleanupRegex.Replace(text, "");
    }

    /// <summary>
    /// True for null, empty or whitespace-only text, like string.IsNullOrWhiteSpace.
    /// </summary>
    public static bool IncreaseServer(string text)
    {
      if (text == null)
      {
        return true;
      }
      if (text.Trim() == "")
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Disposes image in every case, so the caller gives up ownership of it. It scales to fit
    /// 128×128 while keeping the aspect ratio, and smaller images are enlarged too. Example:
    /// 400×200 gives scale min(0.32, 0.64) = 0.32 and a 128×64 PNG. Any failure gives false.
    /// </summary>
    public static bool FormatMenuItem(Image image, string path)
    {
      try
      {
        using (image)
        {
          int maxSize = 128;
          double scale = Math.Min((double)maxSize / image.Width, (double)maxSize / image.Height);
          using (Bitmap thumbnail = new Bitmap(image, new Size((int)(image.Width * scale), (int)(image.Height * scale))))
          {
            thumbnail.Save(path, ImageFormat.Png);
          }
          return true;
        }
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Decodes the item's content into an Image, optionally rotating it 270° clockwise, then saves
    /// it as a thumbnail. A decode or rotate failure returns false before any thumbnail is saved.
    /// </summary>
    public static bool FormatMenuItem(DatabaseLoader item, string path, bool rotate = false)
    {
      Image image = null;
      try
      {
        image = AssemblyQueue.FormatMenuItem(item.ConnectLine(CancellationToken.None).Result);
        image = RotateIfNeeded(image, rotate);
      }
      catch
      {
        return false;
      }
      return FormatMenuItem(image, path);
    }

    private static Image RotateIfNeeded(Image image, bool rotate)
    {
      if (rotate)
      {
        image.RotateFlip(RotateFlipType.Rotate270FlipNone);
      }
      return image;
    }

    /// <summary>
    /// variableHandle and any unlisted value share the same fixed string.
    /// </summary>
    public static string FormatMenuItem(FormDictionary value)
    {
      switch (value)
      {
        case FormDictionary.uriList:
          return WindowSite.FormatMenuItem(30265);
        case FormDictionary.versionInstance:
          return WindowSite.FormatMenuItem(30292);
        case FormDictionary.variableHandle:
        default:
          return WindowSite.FormatMenuItem(12299);
      }
    }

    /// <summary>
    /// Chooses one of two ConfigProvider setups depending on AssistantType.eig.ekq; both pass 1000
    /// for the last two arguments.
    /// </summary>
    public static MenuItemSettings.ConfigProvider fak()
    {
      if (AssistantType.eig.ekq)
      {
        return new MenuItemSettings.ConfigProvider(WindowSite.FormatMenuItem(30323), false, WindowSite.FormatMenuItem(30396), 1000, 1000);
      }
      return new MenuItemSettings.ConfigProvider(WindowSite.FormatMenuItem(30526), true, WindowSite.FormatMenuItem(30583), 1000, 1000);
    }

    /// <summary>
    /// Posts a message the first time each ErrorType is reported; later reports of the same value
    /// do nothing. The enum's default value gets its own title and message. The message is posted
    /// while the lock is held, so concurrent reports wait for it.
    /// </summary>
    public static void FormatMenuItem(ErrorType error)
    {
      lock (reportedErrorsLock)
      {
        if (!reportedErrors.Contains(error))
        {
          string title = WindowSite.FormatMenuItem(30713);
          string message = WindowSite.FormatMenuItem(30740);
          if (error == default(ErrorType))
          {
            title = WindowSite.FormatMenuItem(17947);
            message = WindowSite.FormatMenuItem(30815);
          }
          EditorOptions.FormatMenuItem.Invoke(new DiskQueue(title, message, null, null, null));
          reportedErrors.Add(error);
        }
      }
    }

    /// <summary>
    /// Maps EXIF orientation values 0–8 to layouts. 0 and 1 share variableMap, so a read that
    /// leaves 0 is handled like the normal orientation. The enum's declaration order does not
    /// follow the tag numbers; for example, 2 maps to syncObjectToken. Values above 8 throw.
    /// </summary>
    public static DeploymentLayout fac(Stream stream)
    {
      ushort orientation;
      using (ExifReader reader = new ExifReader(stream))
      {
        reader.GetTagValue<ushort>(ExifTags.Orientation, out orientation);
      }
      switch (orientation)
      {
        case 0:
        case 1:
          return DeploymentLayout.variableMap;
        case 2:
          return DeploymentLayout.syncObjectToken;
        case 3:
          return DeploymentLayout.uriList;
        case 4:
          return DeploymentLayout.variableHandle;
        case 5:
          return DeploymentLayout.fontAvailable;
        case 6:
          return DeploymentLayout.versionSet;
        case 7:
          return DeploymentLayout.idAvailable;
        case 8:
          return DeploymentLayout.versionInstance;
        default:
          throw new Exception(WindowSite.FormatMenuItem(31189));
      }
    }

    /// <summary>
    /// Case-insensitive match against two fixed strings; a null value throws.
    /// </summary>
    public static bool DetachWindow(string value)
    {
      if (!value.Equals(WindowSite.FormatMenuItem(31248), StringComparison.OrdinalIgnoreCase))
      {
        return value.Equals(WindowSite.FormatMenuItem(31257), StringComparison.OrdinalIgnoreCase);
      }
      return true;
    }

    /// <summary>
    /// Registry record pairing an identifier with its kind and version; the indexer of
    /// SelectionManager reads Kind.
    /// </summary>
    private sealed class MethodLayout
    {
      public string Identifier;

      public ActivatorConverter Kind;

      public Version Version;
    }

    /// <summary>
    /// Registry of identifiers created on first access to Instance by the factory delegate, which
    /// points to CreateDefault. Lookups are case-sensitive because the dictionary uses the default
    /// string comparer.
    /// </summary>
    private sealed class SelectionManager : IEnumerable<PcitureHelper.MethodLayout>, IEnumerable
    {
      private Dictionary<string, PcitureHelper.MethodLayout> entries = new Dictionary<string, PcitureHelper.MethodLayout>();

      private static SelectionManager instance = null;

      private static VectorSerializer factory = CreateDefault;

      private SelectionManager()
      {
      }

      public static SelectionManager Instance
      {
        get
        {
          SelectionManager selectionManager = instance;
          if (selectionManager == null)
          {
            selectionManager = factory();
            instance = selectionManager;
          }
          return selectionManager;
        }
      }

      /// <summary>
      /// Returns the identifier's text before its first digit, so "Abc12" gives "Abc" and "1x"
      /// gives "". An identifier with no digit gives a fixed string.
      /// </summary>
      public static string ConnectLine(string identifier)
      {
        string text = WindowSite.FormatMenuItem(11870);
        for (int i = 0; i < identifier.Length; i++)
        {
          if (char.IsDigit(identifier[i]))
          {
            text = identifier.Substring(0, i);
            break;
          }
        }
        return text;
      }

      /// <summary>
      /// Gives the enum name of the registered kind, or null when the identifier is unknown. A null
      /// key would throw, and SelectXmlFile(string) returns early for null before reaching here.
      /// </summary>
      public string this[string identifier]
      {
        get
        {
          if (!entries.ContainsKey(identifier))
          {
            return null;
          }
          return entries[identifier].Kind.ToString();
        }
      }

      /// <summary>
      /// Registers every name with the same kind and version; registering a name again replaces the
      /// earlier entry.
      /// </summary>
      public void ConnectLine(ActivatorConverter type, Version version, params string[] names)
      {
        foreach (string key in names)
        {
          PcitureHelper.MethodLayout layout = new PcitureHelper.MethodLayout
          {
            Identifier = key,
            Kind = type,
            Version = version
          };
          entries[key] = layout;
        }
      }

      public IEnumerator<PcitureHelper.MethodLayout> GetEnumerator()
      {
        return entries.Values.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      /// <summary>
      /// Fills the registry with fixed identifier groups, each tied to a kind and a version. Some
      /// kinds, such as queryCount, are registered in several calls with different versions. This
      /// works because entries are keyed by identifier, not by kind.
      /// </summary>
      private static SelectionManager CreateDefault()
      {
        SelectionManager selectionManager = new SelectionManager();
        selectionManager.ConnectLine(ActivatorConverter.variableHandle, new Version(1, 1), new string[]
        {
          WindowSite.FormatMenuItem(31595)
        });
        selectionManager.ConnectLine(ActivatorConverter.uriList, new Version(1, 2), new string[]
        {
          WindowSite.FormatMenuItem(31614)
        });
        selectionManager.ConnectLine(ActivatorConverter.versionInstance, new Version(2, 1), new string[]
        {
          WindowSite.FormatMenuItem(31633)
        });
        selectionManager.ConnectLine(ActivatorConverter.fontAvailable, new Version(3, 1), new string[]
        {
          WindowSite.FormatMenuItem(31652)
        });
        selectionManager.ConnectLine(ActivatorConverter.versionSet, new Version(3, 3), new string[]
        {
          WindowSite.FormatMenuItem(31671)
        });
        selectionManager.ConnectLine(ActivatorConverter.idAvailable, new Version(4, 1), new string[]
        {
          WindowSite.FormatMenuItem(31690)
        });
        selectionManager.ConnectLine(ActivatorConverter.variableMap, new Version(5, 2), new string[]
        {
          WindowSite.FormatMenuItem(31709),
          WindowSite.FormatMenuItem(31728)
        });
        selectionManager.ConnectLine(ActivatorConverter.syncObjectToken, new Version(5, 4), new string[]
        {
          WindowSite.FormatMenuItem(31747),
          WindowSite.FormatMenuItem(31766)
        });
        selectionManager.ConnectLine(ActivatorConverter.lineID, new Version(6, 2), new string[]
        {
          WindowSite.FormatMenuItem(31785),
          WindowSite.FormatMenuItem(31804)
        });
        selectionManager.ConnectLine(ActivatorConverter.cancelEnabled, new Version(7, 1), new string[]
        {
          WindowSite.FormatMenuItem(31823)
        });
        selectionManager.ConnectLine(ActivatorConverter.childSyncObject, new Version(7, 2), new string[]
        {
          WindowSite.FormatMenuItem(31842)
        });
        selectionManager.ConnectLine(ActivatorConverter.nextOutput, new Version(8, 2), new string[]
        {
          WindowSite.FormatMenuItem(31861)
        });
        selectionManager.ConnectLine(ActivatorConverter.messagePosition, new Version(8, 1), new string[]
        {
          WindowSite.FormatMenuItem(31880)
        });
        selectionManager.ConnectLine(ActivatorConverter.lineList, new Version(8, 4), new string[]
        {
          WindowSite.FormatMenuItem(31899)
        });
        selectionManager.ConnectLine(ActivatorConverter.fontInstance, new Version(9, 1), new string[]
        {
          WindowSite.FormatMenuItem(31918),
          WindowSite.FormatMenuItem(31937)
        });
        selectionManager.ConnectLine(ActivatorConverter.outputEnabled, new Version(9, 2), new string[]
        {
          WindowSite.FormatMenuItem(31956),
          WindowSite.FormatMenuItem(31975)
        });
        selectionManager.ConnectLine(ActivatorConverter.fontCache, new Version(10, 4), new string[]
        {
          WindowSite.FormatMenuItem(31994),
          WindowSite.FormatMenuItem(32015)
        });
        selectionManager.ConnectLine(ActivatorConverter.userDataInitialized, new Version(10, 5), new string[]
        {
          WindowSite.FormatMenuItem(32036),
          WindowSite.FormatMenuItem(32057)
        });
        selectionManager.ConnectLine(ActivatorConverter.lineMap, new Version(10, 6), new string[]
        {
          WindowSite.FormatMenuItem(32078),
          WindowSite.FormatMenuItem(32099)
        });
        selectionManager.ConnectLine(ActivatorConverter.childManager, new Version(11, 2), new string[]
        {
          WindowSite.FormatMenuItem(32120)
        });
        selectionManager.ConnectLine(ActivatorConverter.variableEnabled, new Version(11, 6), new string[]
        {
          WindowSite.FormatMenuItem(32141),
          WindowSite.FormatMenuItem(32162)
        });
        selectionManager.ConnectLine(ActivatorConverter.childMessage, new Version(11, 8), new string[]
        {
          WindowSite.FormatMenuItem(32183)
        });
        selectionManager.ConnectLine(ActivatorConverter.keywordsHeader, new Version(1, 1), new string[]
        {
          WindowSite.FormatMenuItem(32204)
        });
        selectionManager.ConnectLine(ActivatorConverter.valuesCache, new Version(2, 1), new string[]
        {
          WindowSite.FormatMenuItem(32219)
        });
        selectionManager.ConnectLine(ActivatorConverter.outputCount, new Version(3, 1), new string[]
        {
          WindowSite.FormatMenuItem(32234)
        });
        selectionManager.ConnectLine(ActivatorConverter.namesPosition, new Version(4, 1), new string[]
        {
          WindowSite.FormatMenuItem(32249)
        });
        selectionManager.ConnectLine(ActivatorConverter.versionEnabled, new Version(5, 1), new string[]
        {
          WindowSite.FormatMenuItem(32264)
        });
        selectionManager.ConnectLine(ActivatorConverter.values, new Version(1, 1), new string[]
        {
          WindowSite.FormatMenuItem(32279)
        });
        selectionManager.ConnectLine(ActivatorConverter.rootData, new Version(2, 4), new string[]
        {
          WindowSite.FormatMenuItem(32294),
          WindowSite.FormatMenuItem(32309)
        });
        selectionManager.ConnectLine(ActivatorConverter.cancelHandle, new Version(2, 2), new string[]
        {
          WindowSite.FormatMenuItem(32324)
        });
        selectionManager.ConnectLine(ActivatorConverter.propStorePosition, new Version(2, 3), new string[]
        {
          WindowSite.FormatMenuItem(32339)
        });
        selectionManager.ConnectLine(ActivatorConverter.categoryInstance, new Version(2, 7), new string[]
        {
          WindowSite.FormatMenuItem(32354),
          WindowSite.FormatMenuItem(32369),
          WindowSite.FormatMenuItem(32384)
        });
        selectionManager.ConnectLine(ActivatorConverter.childLog, new Version(3, 3), new string[]
        {
          WindowSite.FormatMenuItem(32399),
          WindowSite.FormatMenuItem(32414),
          WindowSite.FormatMenuItem(32429)
        });
        selectionManager.ConnectLine(ActivatorConverter.lastReason, new Version(3, 6), new string[]
        {
          WindowSite.FormatMenuItem(32444),
          WindowSite.FormatMenuItem(32459),
          WindowSite.FormatMenuItem(32474)
        });
        selectionManager.ConnectLine(ActivatorConverter.dataList, new Version(4, 3), new string[]
        {
          WindowSite.FormatMenuItem(32489),
          WindowSite.FormatMenuItem(32504),
          WindowSite.FormatMenuItem(32519)
        });
        selectionManager.ConnectLine(ActivatorConverter.managerToken, new Version(4, 6), new string[]
        {
          WindowSite.FormatMenuItem(32534),
          WindowSite.FormatMenuItem(32549),
          WindowSite.FormatMenuItem(32564)
        });
        selectionManager.ConnectLine(ActivatorConverter.namesDisposed, new Version(4, 9), new string[]
        {
          WindowSite.FormatMenuItem(32579),
          WindowSite.FormatMenuItem(32594),
          WindowSite.FormatMenuItem(32609)
        });
        selectionManager.ConnectLine(ActivatorConverter.fontDisposed, new Version(5, 2), new string[]
        {
          WindowSite.FormatMenuItem(32624),
          WindowSite.FormatMenuItem(32639)
        });
        selectionManager.ConnectLine(ActivatorConverter.namesHeader, new Version(5, 4), new string[]
        {
          WindowSite.FormatMenuItem(32654),
          WindowSite.FormatMenuItem(32669)
        });
        selectionManager.ConnectLine(ActivatorConverter.queryCount, new Version(6, 8), new string[]
        {
          WindowSite.FormatMenuItem(32684),
          WindowSite.FormatMenuItem(32699),
          WindowSite.FormatMenuItem(32714),
          WindowSite.FormatMenuItem(32729)
        });
        selectionManager.ConnectLine(ActivatorConverter.lastKeywords, new Version(6, 12), new string[]
        {
          WindowSite.FormatMenuItem(32744),
          WindowSite.FormatMenuItem(32761)
        });
        selectionManager.ConnectLine(ActivatorConverter.queryCount, new Version(7, 4), new string[]
        {
          WindowSite.FormatMenuItem(32778),
          WindowSite.FormatMenuItem(32793),
          WindowSite.FormatMenuItem(32808),
          WindowSite.FormatMenuItem(32823)
        });
        selectionManager.ConnectLine(ActivatorConverter.outputDisposed, new Version(7, 6), new string[]
        {
          WindowSite.FormatMenuItem(32838),
          WindowSite.FormatMenuItem(32853)
        });
        selectionManager.ConnectLine(ActivatorConverter.queryCount, new Version(8, 8), new string[]
        {
          WindowSite.FormatMenuItem(32868),
          WindowSite.FormatMenuItem(32883),
          WindowSite.FormatMenuItem(32898),
          WindowSite.FormatMenuItem(32913),
          WindowSite.FormatMenuItem(32928),
          WindowSite.FormatMenuItem(32943),
          WindowSite.FormatMenuItem(32958),
          WindowSite.FormatMenuItem(32973)
        });
        return selectionManager;
      }

      private delegate SelectionManager VectorSerializer();
    }

    /// <summary>
    /// Converts loosely typed values. null becomes "" for string. A value whose runtime type equals
    /// A, or null for a nullable or reference type, is cast directly. bool, bool?, long, long? and
    /// int go through Convert.ChangeType, with null read as 0 except that the nullable types keep
    /// null. Example: an int 5 requested as bool becomes long 5 and then true. Any other case, such
    /// as an int requested as string, throws InvalidCastException.
    /// </summary>
    public static class DiskSite
    {
      public static A FormatMenuItem<A>(object inputObject)
      {
        Type targetType = typeof(A);
        if (targetType.Equals(typeof(string)) && inputObject == null)
        {
          return (A)(object)"";
        }
        if (FormatMenuItem(targetType, inputObject))
        {
          return (A)inputObject;
        }
        if (targetType.Equals(typeof(bool)))
        {
          return (A)(object)((long)Convert.ChangeType(inputObject ?? (object)0, typeof(long)) != 0L);
        }
        if (targetType.Equals(typeof(bool?)))
        {
          long number = (long)Convert.ChangeType(inputObject ?? (object)0, typeof(long));
          return (A)(inputObject == null ? null : (object)(number != 0L));
        }
        if (targetType.Equals(typeof(long)))
        {
          return (A)(object)(long)Convert.ChangeType(inputObject ?? (object)0, typeof(long));
        }
        if (targetType.Equals(typeof(long?)))
        {
          long number = (long)Convert.ChangeType(inputObject ?? (object)0, typeof(long));
          return (A)(inputObject == null ? null : (object)number);
        }
        if (targetType.Equals(typeof(int)))
        {
          return (A)(object)(int)Convert.ChangeType(inputObject ?? (object)0, typeof(int));
        }
        throw new InvalidCastException();
      }

      /// <summary>
      /// null matches nullable and reference types only; otherwise the runtime type must equal
      /// inType exactly, with no base classes or interfaces.
      /// </summary>
      private static bool FormatMenuItem(Type inType, object value)
      {
        if (value == null)
        {
          if (Nullable.GetUnderlyingType(inType) != null)
          {
            return true;
          }
          return !inType.IsValueType;
        }
        return inType.Equals(value.GetType());
      }
    }

    /// <summary>
    /// Results of ezx.
    /// </summary>
    public enum IconList : int
    {
      variableHandle,
      uriList,
      versionInstance,
      fontAvailable
    }

    /// <summary>
    /// Results of fac, one for each EXIF orientation case.
    /// </summary>
    public enum DeploymentLayout : int
    {
      variableHandle,
      uriList,
      versionInstance,
      fontAvailable,
      idAvailable,
      versionSet,
      variableMap,
      syncObjectToken
    }

    public delegate bool VectorLayout<A>(A t1, A t2);

    /// <summary>
    /// Per-element converter used by FormatMenuItem&lt;A, T1&gt;(T1[], ...).
    /// </summary>
    public delegate A XmlFileEventArgs<A, T1>(T1 input);
  }
}
