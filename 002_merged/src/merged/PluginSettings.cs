/*
 * Turns Json.NET tokens into IronPython-friendly values: objects become PythonDictionary and
 * arrays become object arrays, with nested objects and arrays converted recursively, while any
 * other token is returned unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using System.Xml.XPath;

using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

using ExifLib;

using System.Collections;
using System.Collections.Generic;


using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

using IronPython.Runtime;

namespace merged
{
    public static class PluginSettings
    {
        /// <summary>
        /// The result's runtime type varies: a dictionary, an object array or the original JToken.
        /// </summary>
        public static dynamic AsPyDynamic(this JToken jt)
        {
            if (jt.Type == JTokenType.Array)
				return (jt as JArray).FormatMenuItem();
			if (jt.Type == JTokenType.Object)
				return (jt as JObject).FormatMenuItem();
			return jt;
        }

        public static IDictionary<object, object> FormatMenuItem(this JObject a)
        {
            PythonDictionary pd = a.ToObject<PythonDictionary>();
            // Object values are replaced first, then array values; each pass collects matching
            // keys with ToList before writing, since assigning while enumerating the dictionary
            // would throw.
            FormatMenuItem(pd);
            ConnectLine(pd);
            return pd;
        }
        static void FormatMenuItem(IDictionary<object, object> a)
        {
            a.Select(y => new { property = y, key = y.Key }).
			Select(y => new { property = y, value = y.property.Value }).
				Where(y => y.value is JObject).
				Select(y => y.property.key).ToList().
					ForEach((keys) => { a[keys] = ((JObject)a[keys]).FormatMenuItem(); });			
        }
        static void ConnectLine(IDictionary<object, object> a)
        {
            a.Select(y => new { property = y, key = y.Key }).
			Select(y => new { property = y, value = y.property.Value }).
				Where(y => y.value is JArray).
				Select(y => y.property.key).ToList().
					ForEach((keys) => { a[keys] = ((JArray)a[keys]).FormatMenuItem(); });
        }
        public static object[] FormatMenuItem(this JArray a)
        {
            // Each element goes through the object overload, so for [{"b":1},[2]] the first
            // element becomes a dictionary and the second an object array.
            return a.ToObject<object[]>().Select(FormatMenuItem).ToArray();
        }
		static object FormatMenuItem(object a)
		{
			if (a is JObject)
				return (a as JObject).FormatMenuItem();
			if(a is JArray)
				return (a as JArray).FormatMenuItem();
			return a;
		}
    }

}
