using norbera.presenter.ControlViewModel;
using merged;

namespace norbera.presenter.DVM
{
    static class NetworkFactory
    {
        /// <summary>
        /// Every read builds a new DialogSettings, so two reads never share an instance.
        /// </summary>
        public static WindowToken ResolveTextFile
        {
            get
            {
                return new DialogSettings();
            }
        }
    }
}
