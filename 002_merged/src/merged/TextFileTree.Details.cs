namespace merged
{
	public sealed partial class TextFileTree
	{
		// Written from the details page (IconSettings), which shows them when they are there. The
		// backups read here record none of them, so they stay unset.

		/// <summary>The second line's ICCID and phone number (next to the second IMEI, valuesLength).</summary>
		public readonly string childId, firstHandler;

		/// <summary>True for a backup whose optional parts (windowCount, generatorHeader) and extra stored value the page counts and loads.</summary>
		public readonly bool addressCount;

		/// <summary>Optional parts of the backup, counted with rootKeywords when present.</summary>
		public readonly object windowCount, generatorHeader;
	}
}
