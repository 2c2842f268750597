using System.Collections.Generic;

namespace norbera.presenter.ControlViewModel
{
    /// <summary>
    /// A list of pairs that allows duplicate keys and keeps insertion order, unlike a dictionary.
    /// </summary>
    sealed class ViewToken<TKey, TValue> : List<KeyValuePair<TKey,TValue>>
    {
        public void ResolveTextFile(TKey key, TValue value)
        {
            base.Add(new KeyValuePair<TKey, TValue>(key, value));
        }
    }
}
