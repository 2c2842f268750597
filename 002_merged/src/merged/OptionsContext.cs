/*
 * Declares a disposable interface whose only added member is a parameterless ToggleRegistry
 * method.
 */
namespace merged
{
    public interface OptionsContext
        : System.IDisposable
    {
        void ToggleRegistry();
    }
}
