/*
 * Holds a char, an integer code and a byte pattern, and measures the pattern's total width in
 * units of its narrow element.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal class ComponentList
	{
		protected char currentAddress;
		protected int nextLine;
		protected byte[] userDataSet;
		internal ComponentList()
		{
		}
		internal ComponentList(char symbol, int code, byte[] pattern)
		{
			this.currentAddress = symbol;
			this.nextLine = code;
			this.userDataSet = pattern;
		}
		internal char OpenPane
		{
			get
			{
				return this.currentAddress;
			}
			set
			{
				this.currentAddress = value;
			}
		}
		internal int ExtractDomain
		{
			get
			{
				return this.nextLine;
			}
			set
			{
				this.nextLine = value;
			}
		}
		internal byte[] DeployContext
		{
			get
			{
				return this.userDataSet;
			}
			set
			{
				this.userDataSet = value;
			}
		}
		/// <summary>
		/// A null pattern gives 0. With wideRatio exactly 1.0, the entries are summed as widths;
		/// otherwise each entry above 1 counts as wideRatio and every other entry as 1. For pattern
		/// {1,2,1}, ratio 1.0 gives 4 and ratio 2.5 gives 1 + 2.5 + 1 = 4.5.
		/// </summary>
		internal virtual double HideStream(double wideRatio)
		{
			double width = 0.0;
			double narrowWidth = 1.0;
			if (this.userDataSet != null)
			{
				if (wideRatio == 1.0)
				{
					for (int i = 0; i < this.userDataSet.Length; i++)
					{
						width += (double)this.userDataSet[i];
					}
				}
				else
				{
					for (int j = 0; j < this.userDataSet.Length; j++)
					{
						if (this.userDataSet[j] > 1)
						{
							width += wideRatio * narrowWidth;
						}
						else
						{
							width += narrowWidth;
						}
					}
				}
			}
			return width;
		}
	}
}
