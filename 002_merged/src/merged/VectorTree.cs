using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// A model that the paged PDF exports lay out. It also holds small helpers that the exports,
	/// the request builders and the backup readers share.
	/// </summary>
	public interface VectorTree
	{
		/// <summary>
		/// Turns one item into another, as Array.ConvertAll takes it.
		/// </summary>
		delegate TOutput DockingPaneInfo<TOutput, TInput> (TInput input);

		/// <summary>
		/// The data tag declared on a view model's type.
		/// </summary>
		static DVMTagAttribute CopyAddin (Type type)
		{
			return ActionLoader.JoinCommand (type);
		}

		static TOutput[] CopyAddin<TOutput, TInput> (TInput[] items, DockingPaneInfo<TOutput, TInput> converter)
		{
			return Array.ConvertAll (items, new Converter<TInput, TOutput> (converter));
		}

		/// <summary>
		/// Loads the items, keeps those that pass the filter and casts each one.
		/// </summary>
		static IEnumerable<TOutput> CopyAddin<TOutput, TInput> (Func<IEnumerable<TInput>> load, Func<TInput, TOutput> cast, Func<TInput, bool> filter)
		{
			return load ().Where (filter).Select (cast);
		}

		/// <summary>
		/// A request body from its fields, as a JSON object.
		/// </summary>
		static string CopyAddin (Dictionary<string, string> fields)
		{
			return JsonConvert.SerializeObject (fields);
		}

		/// <summary>
		/// Splits a backup path ("a/b/name.ext") into its folder, its base name and its extension
		/// without the dot; a part that is missing comes back empty.
		/// </summary>
		static void CopyAddin (string path, out string folder, out string baseName, out string extension)
		{
			int slash = path.LastIndexOf ('/');
			folder = slash < 0 ? string.Empty : path.Substring (0, slash);
			string name = path.Substring (slash + 1);
			int dot = name.LastIndexOf ('.');
			if (dot <= 0) {
				baseName = name;
				extension = string.Empty;
			} else {
				baseName = name.Substring (0, dot);
				extension = name.Substring (dot + 1);
			}
		}

		static class TreeNodeFactory
		{
			/// <summary>
			/// A database column's value as T: null and DBNull give T's default, a value of another
			/// type is converted.
			/// </summary>
			public static T CopyAddin<T> (object value)
			{
				if (value == null || value is DBNull)
					return default (T);
				if (value is T)
					return (T)value;
				Type target = Nullable.GetUnderlyingType (typeof (T)) ?? typeof (T);
				return (T)Convert.ChangeType (value, target, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
