/*
 * Event arguments carrying one TData value, set in the constructor and read-only afterwards.
 */
using System;

namespace merged
{
	public sealed class ImageConverter<TData>
		:
			EventArgs
	{
		#region Fields

		TData data;

		#endregion

		#region Constructors

		public ImageConverter(TData value)
		{
			Data = value;
		}

		#endregion

		#region Properties

		public TData Data {
			get { return data; }

			private set { data = value; }
		}

		#endregion
	}
}
