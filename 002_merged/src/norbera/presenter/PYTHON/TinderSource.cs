/*
 * Builds the Messages source once, in the static constructor, from a definition whose callbacks
 * reach the underlying object only through dynamic calls, then wraps it with a mapper that turns
 * each item into a TinderMessage.
 */
using System;
using System.Collections;

namespace norbera.presenter.DataViewModels
{
    internal sealed class TinderSource
    {
        public static ModelSource<TinderMessage> Messages;

        public TinderSource()
        {
        }

        static TinderSource()
        {
            SourceDefinition definition = new SourceDefinition();
            definition.Name = "Tinder";
            definition.Key = "TinderMessages";
            definition.GetItems = GetItems;
            definition.HasFile = HasFile;
            definition.GetCount = GetCount;
            // The raw source is created with no extraction context.
            SourceFactory.RawSource<object> raw = SourceFactory.Create<object>(definition, (ExtractionContext)null);
            Func<object, MappingSettings, ExtractionContext, TinderMessage> map = ModelMapper.Map<TinderMessage>;
            Messages = ModelSource<TinderMessage>.Create(raw, map);
        }

        /// <summary>
        /// Each callback binds its method by name at run time, so an object lacking that method
        /// fails only when the callback runs.
        /// </summary>
        private static IEnumerable GetItems(object instance)
        {
            return ((dynamic)instance).GetMessages();
        }

        private static bool HasFile(object instance, string domain, string path)
        {
            return ((dynamic)instance).FileExists(domain, path);
        }

        private static long GetCount(object instance)
        {
            return ((dynamic)instance).GetCount();
        }
    }
}
