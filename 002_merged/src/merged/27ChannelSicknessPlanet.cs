/*
 * Declares a handler delegate that takes a sender and a ProcessSite and returns a bool.
 */
namespace merged
{
    public delegate bool DeploymentManager(object sender, ProcessSite e);
}
