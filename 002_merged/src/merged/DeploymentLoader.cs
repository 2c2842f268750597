/*
 * Declares a contract that exposes an SVG name and a title, plus one action.
 */
namespace merged
{
    public interface DeploymentLoader
    {
        string SvgName { get; }
        string Title { get; }
        void DeleteBitmap();
    }
}
