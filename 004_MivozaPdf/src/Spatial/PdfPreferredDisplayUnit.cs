namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Preferred display unit.
	/// </summary>
	public enum PdfPreferredDisplayUnit
	{
		/// <summary>
		/// 1 meter (m).
		/// </summary>
		Metre = 1,
		/// <summary>
		/// 1000 meter (m).
		/// </summary>
		Kilometre = 2,
		/// <summary>
		/// Foot. 1 foot is equal to 0.3048 meters.
		/// </summary>
		Foot = 3,
		/// <summary>
		/// Foot (US survey). 1 foot is equal to 1200/3937 meters.
		/// </summary>
		USFoot = 4,
		/// <summary>
		/// 1609.344 meters.
		/// </summary>
		Mile = 5,
		/// <summary>
		/// 1852 meters.
		/// </summary>
		NauticalMile = 6,
		/// <summary>
		/// 1 square meter (m2).
		/// </summary>
		SquareMetre = 101,
		/// <summary>
		/// 10000 square meter (m2).
		/// </summary>
		Hectare = 102,
		/// <summary>
		/// 1000000 square meter (m2).
		/// </summary>
		SquareKilometre = 103,
		/// <summary>
		/// 0.09290341 square meter.
		/// </summary>
		SquareUSFoot = 104,
		/// <summary>
		/// 4046.856 square meter (m2).
		/// </summary>
		Acre = 105,
		/// <summary>
		/// 2589988.110336 square meter (m2).
		/// </summary>
		SquareMile = 106,
		/// <summary>
		/// 1 degree.
		/// </summary>
		Degree = 201,
		/// <summary>
		/// 0.9 degree.
		/// </summary>
		Grad = 202
    }
}
