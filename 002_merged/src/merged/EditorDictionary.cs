/*
 * Three parameterless calls, one of them returning bool, plus an update view and an activation
 * view.
 */
namespace merged
{
    public interface EditorDictionary
    {
        bool ToggleRegistry();
        void BuildDisk();
        void RemoveDomain();

        ResourceQueue updateView { get; }
        AssemblyService activationView { get; }
    }
}
