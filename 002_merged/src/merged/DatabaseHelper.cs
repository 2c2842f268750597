using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Xml.Serialization;

namespace merged
{
	public sealed class DatabaseHelper
	{
				public DatabaseHelper()
		{
		}

		/// <summary>
		/// Null yields null. DateTime.MinValue counts as empty and gets a looked-up placeholder.
		/// For any other date, fieldName must be non-null, since its suffix picks the format.
		/// </summary>
		public static string ToggleRegistry(string fieldName, object value)
		{
			if (value == null)
			{
				return null;
			}
			if (value is DateTime)
			{
				DateTime dateTime = (DateTime)value;
				if (dateTime == DateTime.MinValue)
				{
					return PartitionFactory.ToggleRegistry(6053);
				}
				if (fieldName.EndsWith(PartitionFactory.ToggleRegistry(15107)))
				{
					return dateTime.ToShortTimeString();
				}
				if (fieldName.EndsWith(PartitionFactory.ToggleRegistry(15116)))
				{
					return dateTime.ToShortDateString();
				}
				return dateTime.ToString();
			}
			if (value is ulong)
			{
				return ResourceDictionary.fgj((ulong)value);
			}
			return value.ToString();
		}
	}
}
