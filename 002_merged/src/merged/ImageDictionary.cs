/*
 * Backs an NSComboBox with an in-memory string list, matching case-insensitively under the
 * invariant culture; PublishResource replaces the whole list.
 */
using AppKit;
using Foundation;
using System.Collections.Generic;

namespace merged
{
	public sealed class ImageDictionary : NSComboBoxDataSource
	{
		List<string> items = new List<string>();

		public ImageDictionary() : base() { }

		/// <summary>
		/// Completes to the first item starting with the typed text, or null when none matches.
		/// </summary>
		public override string CompletedString(NSComboBox comboBox, string uncompletedString) => items.Find(delegate (string item)
		{
			return item.StartsWith(uncompletedString, System.StringComparison.InvariantCultureIgnoreCase);
		});

		/// <summary>
		/// FindIndex yields -1 when no item is equal.
		/// </summary>
		public override nint IndexOfItem(NSComboBox comboBox, string value) => items.FindIndex(delegate (string item)
		{
			return item.Equals(value, System.StringComparison.InvariantCultureIgnoreCase);
		});

		public override nint ItemCount(NSComboBox comboBox) => items.Count;

		public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index) => NSObject.FromObject(items[(int)index]);

		public void PublishResource(IEnumerable<string> values) { items.Clear(); items.AddRange(values); }
	}
}
