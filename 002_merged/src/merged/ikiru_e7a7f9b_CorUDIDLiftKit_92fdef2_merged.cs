/*
 * Two command classes turn command-line switches into properties and then run a command. Each
 * constructor builds a Mono.Options OptionSet whose handlers store every parsed value in a
 * property, and hands that set to the base class. EditMenuItem checks that a target was given. If
 * not, it writes a message plus help text to cai.BuildDisk and returns 1. Otherwise it passes the
 * list field by reference to the inherited GenerateConfig check and hands the command object
 * itself to cah.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Options;

namespace merged
{
internal sealed class OutlineHelper : PathStack, PcitureSerializer, RegistryDictionary
{
  /// <summary>
  /// A backing field rather than an auto-property, because EditMenuItem passes it by ref, and C#
  /// cannot pass a property by ref.
  /// </summary>
  private List<string> removeSelection = new List<string>();

  public OutlineHelper(ViewSite siteContext, ResourceCollection collection, bool executable) : base(siteContext, collection, executable)
  {
    var optionSet = new OptionSet();

    var udidOrDeviceOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(138755),
      PartitionFactory.ToggleRegistry(138770),
      value => GenerateConfig(value));
    // Flag option: RemoveOptions turns its value into a boolean.
    var allOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(138793),
      PartitionFactory.ToggleRegistry(138804),
      value => RemoveOptions(value));
    var ipAddrOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(138328),
      PartitionFactory.ToggleRegistry(138357),
      value => EnableStore(value));

    base.GenerateConfig = optionSet;
  }
  public override string ToggleRegistry
  {
    get => PartitionFactory.ToggleRegistry(138527);
  }
  public override string BuildDisk
  {
    get => PartitionFactory.ToggleRegistry(138536);
  }
  public string Udid { get; private set; }
  public bool All { get; private set; }
  public List<string> RemoveSelection
  {
    get => removeSelection;
    private set => removeSelection = value;
  }
  protected override int EditMenuItem()
  {
    // The nested ifs print the error only when all three hold: Udid is null, the list is empty and
    // All is false. Any one of them is enough to go on.
    if (Udid == null)
      if (!RemoveSelection.Any())
        if (!All)
        {
          cai.BuildDisk.WriteLine(PartitionFactory.ToggleRegistry(138585));
          RemoveDomain(cai.BuildDisk, PartitionFactory.ToggleRegistry(27025));
          return 1;
        }

    // Passed by ref, so the base method may replace the list instance, not only its contents.
    if (!GenerateConfig(ref removeSelection))
      return 1;

    return cah.RemoveDomain(this);
  }
  void GenerateConfig(string value)
  {
    Udid = value;
  }
  void RemoveOptions(string value)
  {
    // Mono.Options passes null when a flag is switched off, so All is true only when the flag is
    // on.
    All = value != null;
  }
  void EnableStore(string value)
  {
    // Repeating the option adds one entry per use, in order. Nothing removes duplicates.
    RemoveSelection.Add(value);
  }
}
internal sealed class LineSettings : PathStack, FunctionFactory, NetworkSerializer, RegistryDictionary
{
  private List<string> removeSelection;
  private string exitDockingPane;

  public LineSettings(ViewSite siteContext, ResourceCollection collection, bool executable) : base(siteContext, collection, executable)
  {
    RemoveSelection = new List<string>();

    var optionSet = new OptionSet();

    var udidOrDeviceOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(138755),
      PartitionFactory.ToggleRegistry(138770),
      value => GenerateConfig(value));
    var ipAddrOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(138328),
      PartitionFactory.ToggleRegistry(138357),
      value => RemoveOptions(value));
    var passwordOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(138897),
      PartitionFactory.ToggleRegistry(138920),
      value => EnableStore(value));
    var pathOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(139234),
      PartitionFactory.ToggleRegistry(139263),
      value => BatchBuildPackage(value));
    var patternOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(139002),
      PartitionFactory.ToggleRegistry(139023),
      value => SaveAction(value));
    var allowIfInProgressOption = optionSet.Add(
      PartitionFactory.ToggleRegistry(139064),
      PartitionFactory.ToggleRegistry(139099),
      value => EditForm(value));

    base.GenerateConfig = optionSet;

    // Sets a default of the site's working directory. BatchBuildPackage overwrites it when the
    // path option is handled.
    ExitDockingPane = siteContext.WorkingDirectory;
  }
  public override string ToggleRegistry
  {
    get => PartitionFactory.ToggleRegistry(139164);
  }
  public override string BuildDisk
  {
    get => PartitionFactory.ToggleRegistry(139179);
  }
  public string Udid { get; private set; }
  public List<string> RemoveSelection
  {
    get => removeSelection;
    private set => removeSelection = value;
  }
  public string ExitDockingPane
  {
    get => exitDockingPane;
    private set => exitDockingPane = value;
  }
  public string Pattern { get; private set; }
  public string Password { get; private set; }
  public bool AllowIfInProgress { get; private set; }
  protected override int EditMenuItem()
  {
    // Unlike OutlineHelper, there is no All flag here. Either a Udid or at least one list entry
    // avoids the error.
    if (Udid == null)
      if (!RemoveSelection.Any())
      {
        cai.BuildDisk.WriteLine(PartitionFactory.ToggleRegistry(134979));
        RemoveDomain(cai.BuildDisk, PartitionFactory.ToggleRegistry(27025));
        return 1;
      }

    // Short-circuit: if the list check fails, the directory check is skipped and 1 is returned.
    if (!GenerateConfig(ref removeSelection) || !GenerateConfig(ref exitDockingPane))
      return 1;

    return cah.RemoveSelection(this);
  }
  void GenerateConfig(string value)
  {
    Udid = value;
  }
  void RemoveOptions(string value)
  {
    RemoveSelection.Add(value);
  }
  void EnableStore(string value)
  {
    Password = value;
  }
  void BatchBuildPackage(string value)
  {
    ExitDockingPane = value;
  }
  void SaveAction(string value)
  {
    Pattern = value;
  }
  void EditForm(string value)
  {
    // Same null-to-false rule as All in OutlineHelper.
    AllowIfInProgress = value != null;
  }
}
}
