/*
 * An OptionsTable that links to another table through managerAvailable and exposes one computed
 * string.
 */
using System.Threading;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
  public sealed class TreeNodeList : OptionsTable
  {
    public OptionsTable managerAvailable;

    public TreeNodeList() {
    }

    /// <summary>
    /// Blocks on childOutput.OpenServer through .Result, passes the result through
    /// UncheckSelection, and returns null instead of an empty string.
    /// </summary>
    public string FreeBitmap { get {
      var text = AssemblyConverter.UncheckSelection(this.childOutput.OpenServer(CancellationToken.None).Result);
      if (!string.IsNullOrEmpty(text))
        return text;
      else
        return null;
    } }
  }
}
