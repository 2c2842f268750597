/*
 * Converts Json.NET tokens into IronPython-friendly structures: objects become PythonDictionary
 * instances and arrays become object arrays, recursively at every depth, while other tokens are
 * returned as they are.
 */
using IronPython.Runtime;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
namespace merged
{
    public static class SymbolSettings {
        /// <summary>
        /// Only arrays and objects are converted; a scalar token comes back as the JToken itself.
        /// </summary>
        public static object AsPyDynamic(this JToken jt) {
            if (jt.Type == JTokenType.Array)
                return (jt as JArray).DisposeOutline();
            if (jt.Type == JTokenType.Object)
                return (jt as JObject).IncreaseFile();
            return jt;
        }
        public static IDictionary<object, object> IncreaseFile(this JObject json) {
            PythonDictionary dictionary = json.ToObject<PythonDictionary>();
            // These passes replace any values still held as JObject or JArray after ToObject,
            // objects first, then arrays.
            ConvertNestedObjects(dictionary);
            ConvertNestedArrays(dictionary);
            return dictionary;
        }
        static void ConvertNestedObjects(IDictionary<object, object> dictionary) {
            // Matching keys are collected into a list before any assignment, because writing to
            // the dictionary during the LINQ query would change the collection while it is being
            // enumerated.
            List<object> keys = new List<object>(dictionary.Select(
                entry => new AssistantSite<KeyValuePair<object, object>, object>(entry, entry.Key)).Select(
                item => new ContextService<AssistantSite<KeyValuePair<object, object>, object>, object>(item, item.property.Value)).
                Where(item => item.value is JObject).Select(item => item.ld().propertyName));
            // Each nested object is converted recursively through IncreaseFile.
            keys.ForEach(key => dictionary[key] = IncreaseFile(dictionary[key] as JObject));
        }
        static void ConvertNestedArrays(IDictionary<object, object> dictionary) {
            List<object> keys = new List<object>(dictionary.Select(
                entry => new AssistantSite<KeyValuePair<object, object>, object>(entry, entry.Key)).Select(
                item => new ContextService<AssistantSite<KeyValuePair<object, object>, object>, object>(item, item.property.Value)).
                Where(item => item.value is JArray).Select(item => item.ld().propertyName)); // JArray of Json can't be cast into a Array
            keys.ForEach(key => dictionary[key] = (dictionary[key] as JArray).DisposeOutline());
        }

        public static object[] DisposeOutline(this JArray array) { 
            // Each element passes through ConvertItem, so an array holding objects or further
            // arrays is converted all the way down.
            return array.ToObject<object[]>().Select(ConvertItem).ToArray();
        }
        static object ConvertItem(object item) {
            // Recursion point shared by both paths: a JObject element becomes a dictionary, a
            // JArray element an object array, and anything else is kept unchanged.
            if (item is JObject) 
                return IncreaseFile((JObject)item);
            else if (item is JArray)
                return DisposeOutline((JArray)item);
            else 
                return item;
        }
    }
}
