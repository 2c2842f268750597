/*
 * Combines four interfaces and adds three settable bool flags, ShowDate and ShowName among them.
 */
namespace merged
{
    public interface ImageAttribute : PartitionCollection, PaneOptions, DirectoryConverter, ControlAttribute
    {
        bool ShowDate { get; set; }
        bool ShowName { get; set; }
        bool ToggleRegistry { get; set; }
    }
}
