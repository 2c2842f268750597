/*
 * Declares a contract whose single method returns a List of MenuSettings.
 */
namespace merged
{
    public interface OutlineType
    {
        System.Collections.Generic.List<MenuSettings> Files();
    }
}
