/*
 * Extension helpers for streams and Newtonsoft JSON. They read a stream fully as UTF-8, wrap a
 * callback-based client request in a Task, turn a SymbolConverter request into a string
 * dictionary, and hash a string dictionary with MD5. They also read typed JSON properties,
 * throwing StreamList when a property is missing or cannot be converted. The JObject parser builds
 * a SymbolConverter from properties that may hold a single value or appear under an alternate
 * suffixed name holding a collection.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace merged
{
    public static class MemoryEventArgs
    {
        public static string ToggleRegistry(this Stream self)
        {
            var ms = new MemoryStream();
            self.CopyTo(ms);
            // GetBuffer returns the underlying array, which can be longer than the data written,
            // so the count is limited to ms.Length to leave out the unused tail.
            return Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length);
        }

        public static Task<MenuCollection> ToggleRegistry(this ClientStream clientStream,
                                                       string language,
                                                       Dictionary<string, string> functions,
                                                       int timeoutMs = 3600000,
                                                       IconInfo progress = null)
        {
            var taskSource = new TaskCompletionSource<MenuCollection>();
            // The callback completes the task with the delivered data and passes false back. A
            // TaskCompletionSource can be completed only once, so SetResult throws if the callback
            // runs a second time. A null progress is replaced by a new Method.
            clientStream.ToggleRegistry(new ComponentAttribute(language, functions, (data, callback) =>
            {
                taskSource.SetResult(data);
                callback(false);
            }, timeoutMs, progress ?? new Method()));
            return taskSource.Task;
        }

        public static Dictionary<string, string> ToggleRegistry(this SymbolConverter requestPayload)
        {
            // The first value is converted through AddinCollection; the other two fields are
            // stored as they are.
            return new Dictionary<string, string>()
            {
                { PartitionFactory.ToggleRegistry(437029), SymbolConverter.AddinCollection.ToggleRegistry(requestPayload.lockCollection) },
                { PartitionFactory.ToggleRegistry(296553), requestPayload.userDataList },
                { PartitionFactory.ToggleRegistry(130262), requestPayload.ezu },
            };
        }

        public static string ToggleRegistry(this Dictionary<string, string> parameters)
        {
            var md5 = System.Security.Cryptography.MD5.Create();

            using (var ms = new MemoryStream())
            using (var writer = new BinaryWriter(ms))
            {
                // BinaryWriter writes each string with a length prefix, so the hash depends on the
                // dictionary's enumeration order as well as its content. An empty dictionary
                // hashes zero bytes, and a null value throws.
                foreach (var kv in parameters)
                {
                    writer.Write(kv.Key);
                    writer.Write(kv.Value);
                }

                return Convert.ToBase64String(md5.ComputeHash(ms.ToArray()));
            }
        }

        public static bool ToggleRegistry(this JToken node, out SymbolConverter request)
        {
            // A token that is not a JObject becomes null here, so the JObject overload returns
            // true with the default request from MenuCollection.
            return (node as JObject).ToggleRegistry(out request);
        }

        private static bool ToggleRegistry(this JToken token, string property, out JToken value)
        {
            // SelectToken treats property as a JSON path and returns null when nothing matches.
            value = token.SelectToken(property);
            return value != null;
        }

        private static IEnumerable<string> ToggleRegistry(this JToken token, string property)
        {
            // If the property itself exists, exactly one string is yielded. Otherwise two suffixed
            // names are tried in turn: the first is read as pairs, each emitted as element 1, a
            // separator, then element 0; the second is read as a list whose children are emitted
            // with ToString.
            if (token.ToggleRegistry(property, out JToken value))
            {
                yield return value.Value<string>();
            }
            else
            {
                if (token.ToggleRegistry(property + PartitionFactory.ToggleRegistry(521423), out value))
                {
                    foreach (var child in value)
                    {
                        yield return $"{child[1]}{PartitionFactory.ToggleRegistry(2648)}{child[0]}";
                    }
                }
                else if (token.ToggleRegistry(property + PartitionFactory.ToggleRegistry(61332), out value))
                {
                    foreach (var child in value)
                    {
                        yield return child.ToString();
                    }
                }
            }
        }

        public static bool ToggleRegistry(this JObject payload, out SymbolConverter request)
        {
            request = null;
            if (payload != null)
            {
                var path = ((JToken)payload).ToggleRegistry(PartitionFactory.ToggleRegistry(1480));
                var method = ((JToken)payload).ToggleRegistry(PartitionFactory.ToggleRegistry(296553));
                var source = ((JToken)payload).ToggleRegistry(PartitionFactory.ToggleRegistry(130262));
                // path is a lazy iterator, so Count and First each run the lookup again.
                var pathCount = path.Count();
                // When no path value is found, request stays null and the method returns false.
                if (pathCount > 0)
                {
                    var debugStr = string.Join(Environment.NewLine, method);
                    request = new SymbolConverter()
                    {
                        lockCollection = SymbolConverter.AddinCollection.BuildDisk(pathCount == 1 ?
                            path.First() : PartitionFactory.ToggleRegistry(521196)),
                        userDataList = pathCount == 1 ? debugStr : 
                            $"{PartitionFactory.ToggleRegistry(521231)}{string.Join(PartitionFactory.ToggleRegistry(2552), path)}{Environment.NewLine}{debugStr}"
                    };

                    request.ezu = null;
                    GroupInfo.get_ToggleRegistry().BuildDisk(PartitionFactory.ToggleRegistry(521248), payload.ToString());
                }
            }
            else
            {
                request = MenuCollection.get_GenerateConfig();
                return true;
            }
            // True only when a request was built above.
            return request != null;
        }

        public static bool ToggleRegistry<T>(this JObject obj, string propertyName, Predicate<T> valuePredicate)
        {
            // A missing property returns false without calling the predicate; a present value that
            // cannot be converted to T throws from Value<T>.
            if (!obj.TryGetValue(propertyName, out JToken token))
            {
                return false;
            }
            return valuePredicate(token.Value<T>());
        }

        public static T ToggleRegistry<T>(this JObject obj, string propertyName)
        {
            obj.TryGetValue(propertyName, out JToken token);
            // Only an absent property is null here; a JSON null is a JValue, so it goes on to
            // conversion.
            if (token == null)
            {
                throw new StreamList(propertyName, PartitionFactory.ToggleRegistry(521323));
            }
            return token.ToggleRegistry<T>(propertyName);
        }

        public static T ToggleRegistry<T>(this JToken token, string genericArgName = "n/a")
        {
            try
            {
                return token.Value<T>();
            }
            catch
            {
                // Any conversion failure becomes a StreamList naming T and the token's JSON type,
                // tagged with genericArgName.
                throw new StreamList(genericArgName, string.Format(PartitionFactory.ToggleRegistry(521342), typeof(T).Name, token.Type.ToString()));
            }
        }

        public static string ToggleRegistry(this JObject obj, string propertyName, string defaultValue = null)
        {
            // A null object and a missing property both give defaultValue; a present value is
            // converted to string.
            if (obj == null)
            {
                return defaultValue;
            }
            if (!obj.TryGetValue(propertyName, out JToken token))
            {
                return defaultValue;
            }
            return token.Value<string>();
        }

        public static string ToggleRegistry(this string self)
        {
            // A non-null string gets the same lookup string added before and after it, while null
            // gives an empty string rather than null.
            if (self != null)
            {
                return $"{PartitionFactory.ToggleRegistry(2648)}{self}{PartitionFactory.ToggleRegistry(2648)}";
            }

            return "";
        }
    }
}
