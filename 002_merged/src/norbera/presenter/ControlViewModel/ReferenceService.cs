namespace norbera.presenter.ControlViewModel
{
    public sealed class ReferenceService
    {
        public ReferenceService()
        {

        }
        /// <summary>
        /// Shared lock objects. They are static, so every instance locks on the same two objects.
        /// </summary>
        public static readonly object nextLine = new object();
        public static readonly object lastNode = new object();
    }
}
