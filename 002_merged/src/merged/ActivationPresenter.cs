namespace merged
{
    /// <summary>
    /// The licence activation presenter of the registration presenter QueueSite (another version's
    /// activation presenter, whose name is here an unrelated enum): QueueSite hands it the activation
    /// view (AssemblyService, which PackageSettings implements) when the start context is set.
    /// Written from its caller; it decides nothing about the licence, which AssistantType checks.
    /// </summary>
    public sealed class ActivationPresenter
    {
        AssemblyService view;

        /// <summary>
        /// The activation view this presenter drives from now on.
        /// </summary>
        public void ToggleRegistry(AssemblyService activationView)
        {
            view = activationView;
        }
    }
}
