using System;

namespace norbera.presenter.ControlViewModel
{
    public static class ImageResolver
    {
        /// <summary>
        /// Converts the value to T. If conversion fails, the default is stored back into vm and
        /// returned.
        /// </summary>
        public static T ResolveTextFile<T>(this ObservableDetailVM vm, T defaultValue)
        {
            try
            {
                return (T)Convert.ChangeType(vm.Value, typeof(T));
            }
            catch
            {
                return (T)(vm.Value = defaultValue);
            }
        }
    }
}
