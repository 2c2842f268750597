/*
 * Converts any object to type T by serializing it to JSON and deserializing the text with
 * Newtonsoft.Json.
 */
using System;

namespace merged
{
	internal static class CommandProvider
	{
		public static T IncreaseFile<T>(Object source){
			String json = Newtonsoft.Json.JsonConvert.SerializeObject(source);
			T result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);

			return result;
		}
	}
}
