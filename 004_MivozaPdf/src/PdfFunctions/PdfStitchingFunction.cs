/*
 * Evaluates a stitching function. Its single input is clamped to Domain, the subdomain holding it
 * is found from Bounds, and the value is re-encoded onto that subdomain's Encode pair before the
 * matching entry of Functions computes the result. Both constructors build the Functions
 * collection over the PdfCosArray stored under the Functions key, creating that array when it is
 * absent. SplitMenu folds an RGB Range to one channel, then forwards to every subfunction.
 */
namespace Mivoza.Pdf.PdfFunctions
{
	using System;
	using System.ComponentModel;
	using Mivoza.Pdf;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.NetStandard;

	public class PdfStitchingFunction : PdfFunction
	{
		protected PdfFunctionCollection functions;

		internal PdfStitchingFunction(PdfCosDictionary dictionary) : base(dictionary)
		{
			// An existing Functions array is kept, and only a missing one is replaced with an
			// empty array.
			var array = this.RemoveIcon[PdfNames.Functions] as PdfCosArray;
			if (array == null)
			{
				array = new PdfCosArray();
				this.RemoveIcon[PdfNames.Functions] = array;
			}

			this.functions = new PdfFunctionCollection(array);
		}

		/// <summary>
		/// Initializes a new stitching function. 
		/// </summary>
		public PdfStitchingFunction() : base()
		{
			var array = new PdfCosArray();
			this.RemoveIcon[PdfNames.Functions] = array;
			this.functions = new PdfFunctionCollection(array);

			// FunctionType 3 marks the stitching kind, while Bounds and Encode stay unset until
			// assigned.
			this.RemoveIcon[PdfNames.FunctionType] = new PdfCosNumber(3);
		}

		/// <summary>
		/// Gets collection of one dimensional functions.
		/// </summary>
		public PdfFunctionCollection Functions
		{
			get
			{
				return this.functions;
			}
		}

		/// <summary>
		/// Gets or sets array of the boundary values dividing the domain of the stitching function.
		/// </summary>
		public double[] Bounds
		{
			get
			{
				double[] bounds = null;
				var boundsCos = this.RemoveIcon[PdfNames.Bounds] as PdfCosArray;
				if (boundsCos != null)
				{
					bounds = boundsCos.ExtractXmlFile();
				}

				return bounds;
			}
			set
			{
				// Bounds and Encode reject null instead of clearing the entry.
				if (value == null)
				{
					throw new ArgumentNullException("Bounds");
				}

				this.RemoveIcon[PdfNames.Bounds] = new PdfCosArray(value);
			}
		}

		/// <summary>
		/// Gets or sets array of the parameters used to map the sub-domains defined by the Bounds to the domain.
		/// </summary>
		public double[] Encode
		{
			get
			{
				double[] encode = null;
				var encodeCos = this.RemoveIcon[PdfNames.Encode] as PdfCosArray;
				if (encodeCos != null)
				{
					encode = encodeCos.ExtractXmlFile();
				}

				return encode;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Encode");
				}

				this.RemoveIcon[PdfNames.Encode] = new PdfCosArray(value);
			}
		}

		/// <inheritdoc />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override double[] Calculate(double[] input)
		{
			int n = this.functions.Count;
			var bounds = this.Bounds;
			var domain = this.Domain;
			var encode = this.Encode;
			int i;

			// The default Encode maps every subdomain onto [0, 1].
			if (encode == null)
			{
				encode = new double[2 * n];
				for (i = 0; i < n; i++)
				{
					encode[2 * i] = 0;
					encode[2 * i + 1] = 1;
				}
			}

			// input[0] is clamped here and re-encoded further down, both in place, so the caller's
			// array is changed.
			input[0] = input[0] > domain[1] ? domain[1] : input[0] < domain[0] ? domain[0] : input[0];

			//determine index of the function to be called
			for (i = 0; i < n - 1; i++)
			{
				// i stops at the first bound above the input, or otherwise ends at n - 1. With
				// Domain [0, 1], Bounds [0.25, 0.5] and three functions, 0.4 gives i = 1 and 0.7
				// gives i = 2, and an input equal to a bound goes to the higher function.
				if (input[0] < bounds[i])
				{
					break;
				}
			}

			double fi1, fi2;

			// The subdomain is the whole Domain for a single function, Domain[0] to Bounds[0] for
			// the first, the last bound to Domain[1] for the last, and otherwise the two bounds
			// around i. For i = 1 in the example above, that is [0.25, 0.5].
			if (i == 0 && n == 1)
			{
				fi1 = domain[0];
				fi2 = domain[1];
			}
			else if (i == 0)
			{
				fi1 = domain[0];
				fi2 = bounds[0];
			}
			else if (i == n - 1)
			{
				fi1 = bounds[n - 2];
				fi2 = domain[1];
			}
			else
			{
				fi1 = bounds[i - 1];
				fi2 = bounds[i];
			}

			// Only input[0] is encoded, and the same array is passed on to the chosen function.
			input[0] = AssistantHelper.CheckActivator(input[0], fi1, fi2, encode[2 * i], encode[2 * i + 1]);

			//call function 
			return this.functions[i].Calculate(input);
		}

		internal override void SplitMenu(PdfColorSpace colorSpace)
		{
			if (colorSpace.Type == PdfColorSpaceType.Rgb)
			{
				var range = this.Range;

				if (range.Length == 6)
				{
					double[] newRange = new double[2];

					newRange[0] = 0.2126 * range[0] + 0.7152 * range[2] + 0.0722 * range[4];
					newRange[1] = 0.2126 * range[1] + 0.7152 * range[3] + 0.0722 * range[5];

					this.Range = newRange;
				}
			}

			// Subfunctions are visited whatever the color space type is, and each applies its own
			// conversion.
			int m = 0;
			while (m < this.functions.Count)
			{
				this.functions[m].SplitMenu(colorSpace);
				m++;
			}
		}
	}
}
