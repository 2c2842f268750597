/*
 * A string-keyed store of objects. Each read and each write locks the instance, and reading a key
 * that is not present returns null instead of throwing.
 */
using System.Collections.Generic;

namespace merged {
    sealed public class ActivityLayout : MenuItemDictionary {
        private IDictionary<string,object> entries;
        public ActivityLayout() {
            entries=new Dictionary<string,object>();
        }
        /// <summary>
        /// Keeps the passed dictionary itself as the backing store, not a copy.
        /// </summary>
        public ActivityLayout(IDictionary<string,object> values) {
            entries=values;
        }
        public object CloseDisk(string key) {
            lock(this) {
                if(!entries.ContainsKey(key)) {
                    return null;
                }
                else {
                    return entries[key];
                }
            }
        }
        public void CheckFile(string key, object value) {
            lock(this) {
                entries[key]=value;
            }
        }
    }
}
