/*
 * A ComponentList whose width ignores both the ratio and the entry values.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal class PackageInfo : ComponentList
	{
		internal PackageInfo() : base()
		{
		}
		internal PackageInfo(char symbol, int code, byte[] pattern) : base(symbol, code, pattern)
		{
		}
		/// <summary>
		/// The width is 2·length − 1, so five entries give 9. A null pattern gives 0, but an empty
		/// array gives −1.
		/// </summary>
		internal override double HideStream(double wideRatio)
		{
			double result = 0.0;
			if (this.userDataSet != null)
			{
				result = 2.0 * (double)this.userDataSet.Length - 1.0;
			}
			return result;
		}
	}
}
