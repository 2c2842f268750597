/*
 * Declares an interface with two methods: a five-argument ToggleRegistry that returns a
 * RegistryLayout, and a parameterless BuildDisk.
 */
namespace merged
{
    public interface OutlineManager
    {
        RegistryLayout ToggleRegistry(
            string p0,
            string p1,
            string[] p2,
            AspectEditor.AssistantProvider[] p3,
            DeploymentOptions p4
        );

        void BuildDisk();

    }
}
