using norbera.presenter;

namespace merged
{
    
    /// <summary>
    /// BuildDisk answers a bool for one DVMTagAttribute. The program's TemplateDictionary under
    /// another name (ToggleRegistry is its EditOutline, BuildDisk its OpenContext).
    /// </summary>
    public interface LineProvider : norbera.services.TemplateDictionary
    {
        string ToggleRegistry { get; }
        bool BuildDisk(DVMTagAttribute p0);
        string norbera.services.TemplateDictionary.EditOutline => ToggleRegistry;
        bool norbera.services.TemplateDictionary.OpenContext(DVMTagAttribute p0) => BuildDisk(p0);
    }
}
