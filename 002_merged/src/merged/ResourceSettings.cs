/*
 * Reads typed settings out of a string-keyed object dictionary. A stored value already of the
 * target type is returned as is; otherwise it goes through the first converter whose source type
 * matches. A missing key yields the default, and other cases throw ReferenceLayout.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace merged{
    internal static class ResourceSettings{

		        public static A GetValue<A, T1>(this IDictionary<string, object> dict, string key, A defaultValue, Converter<T1, A> converter){

            		// Passing one converter three times means only values of A or T1 are accepted;
            		// e.g. A=int, T1=string, stored "5" with int.Parse yields 5.
            		return GetValue<A, T1, T1, T1>(dict, key, defaultValue, converter, converter, converter);

        		}

        		public static A GetValue<A, T1, T2, T3>(this IDictionary<string, object> dict, string key, A defaultValue, Converter<T1, A> converter_0, Converter<T2, A> converter_1, Converter<T3, A> converter_2)
        		{

            		if (!ReferenceEquals(dict, null))
            		{

                		if (dict.ContainsKey(key))
                		{

                    		object value = dict[key];

                    		// A stored null passes none of these type tests and reaches the throw.
                    		if (value is A) return (A)value;

							else if (value is T1) return converter_0((T1)value);

                    		else if (value is T2) return converter_1((T2)value);

							else if (value is T3) return converter_2((T3)value);

							else throw new ReferenceLayout(String.Format("value for key '{0}' was of unsupported type: '{1}'", key, value == null ? "null" : value.GetType().ToString()));                

				        }

				        return defaultValue;

            		}
            		else
            		{

               		 throw new ReferenceLayout(key + " could not be retrieved from dict because dictionary was null eh type was '" + (ReferenceEquals(dict, null) ? "null" : dict.GetType().ToString()));

            		}

        		}
    }
}
