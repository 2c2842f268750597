using System.Collections.Generic;
using norbera.presenter;
using norbera.presenter.DataViewModels;
namespace merged
{
    /// <summary>
    /// Tags the presenter can show, and images built from a source.
    /// </summary>
    public interface TemplateInfo
    {
        DVMTagAttribute[] CanPresent { get; }
        IEnumerable<ImageVM> FormatMenuItem(DriveHelper source);
    }
}
