/*
 * Event arguments carrying an array of selected indexes, kept by reference as given.
 */
using System;

namespace merged
{
	public sealed class ConfigStack : EventArgs
	{
		int[] indexes;

		public int[] Indexes { get => indexes; private set => indexes = value; }

		public ConfigStack(int[] selectedIndexes) : base()
		{
			Indexes = selectedIndexes;
		}
	}
}
