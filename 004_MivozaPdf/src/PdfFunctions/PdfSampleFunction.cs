/*
 * Evaluates a sampled function held in a PDF stream. Size, BitsPerSample, Order, Encode and Decode
 * live in the stream's dictionary, and Samples is the stream's raw data. On first use, Calculate
 * loads the samples into a cached table of values scaled to 0..1. It then clamps and encodes each
 * input into table coordinates and blends neighbouring samples linearly: inline for one or two
 * inputs, and through the recursive Interpolate for more. SplitMenu folds an RGB function into one
 * output channel by weighting its ranges, decode pairs and 8-bit samples. The cache is filled once
 * and is not refreshed if Samples or Size change afterwards.
 */
namespace Mivoza.Pdf.PdfFunctions
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using Mivoza.Pdf;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.NetStandard;

	public class PdfSampleFunction : PdfFunction
	{
		/**
		 * Stores sample values.
		 */
		private double[] sampleValues;

		internal PdfSampleFunction(PdfCosDictionary dictionary) : base(dictionary)
		{
		}

		/// <summary>
		/// Initializes a new Sample function.
		/// </summary>
		public PdfSampleFunction() : base()
		{
			// FunctionType 0 marks the sampled kind, and the other entries stay unset until
			// assigned.
			this.RemoveIcon[PdfNames.FunctionType] = new PdfCosNumber(0);
		}

		/// <summary>
		/// Initializes a new Sample function.
		/// </summary>
		/// <param name="size">The number of samples in each input dimension of the sample table.</param>
		/// <param name="bitsPerSample">The number of bits used to represent each sample.</param>
		/// <param name="interpolationMode">The order of interpolation between samples. 
		/// See PDF Reference, Third Edition, Section 3.9.1 for information on interpolation.</param>
		/// <param name="encode">An array of 2 x NumberOfInputs numbers that specify the linear mapping of input values 
		/// into the domain of the function’s sample table</param>
		/// <param name="decode">An array of 2 x NumberOfInputs numbers that specify the linear mapping of 
		/// sample values into the range appropriate for the function’s output values.</param>
		/// <param name="samples">Stream of samples.</param>
		public PdfSampleFunction(int[] size, int bitsPerSample, PdfFunctionInterpolationMode interpolationMode, double[] encode, double[] decode, byte[] samples)
			: this()
		{
			this.Size = size;
			this.BitsPerSample = bitsPerSample;
			this.InterpolationMode = interpolationMode;
			this.Encode = encode;
			this.Decode = decode;
			// Size and Samples throw on null, while a null Encode or Decode clears that entry so
			// that Calculate builds its defaults.
			this.Samples = samples;
		}

		/// <summary>
		/// Represents array of sample stream.
		/// </summary>
		public byte[] Samples
		{
			get
			{
				// RemoveIcon must be a PdfCosStream here, or the cast yields null and the access
				// throws.
				var stream = this.RemoveIcon as PdfCosStream;
				return stream.Stream;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Samples");
				}

				var stream = this.RemoveIcon as PdfCosStream;
				stream.Stream = value;
			}
		}

		/// <summary>
		/// Gets or sets array of sample sizes.
		/// </summary>
		public int[] Size
		{
			get
			{
				int[] size = null;

				var sizeCos = this.RemoveIcon[PdfNames.Size] as PdfCosArray;
				if (sizeCos != null)
				{
					size = sizeCos.AllocateReference();
				}

				return size;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Size");
				}

				this.RemoveIcon[PdfNames.Size] = new PdfCosArray(value);
			}
		}

		/// <summary>
		/// Gets or sets array of the linear mapping of input values into the domain of the function’s sample table.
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
				if (value != null)
				{
					this.RemoveIcon[PdfNames.Encode] = new PdfCosArray(value);
				}
				else
				{
					this.RemoveIcon[PdfNames.Encode] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets array of the linear mapping of sample values into the range appropriate for the function’s output values.
		/// </summary>
		public double[] Decode
		{
			get
			{
				double[] decode = null;

				var decodeCos = this.RemoveIcon[PdfNames.Decode] as PdfCosArray;
				if (decodeCos != null)
				{
					decode = decodeCos.ExtractXmlFile();
				}

				return decode;
			}
			set
			{
				if (value != null)
				{
					this.RemoveIcon[PdfNames.Decode] = new PdfCosArray(value);
				}
				else
				{
					this.RemoveIcon[PdfNames.Decode] = null;
				}
			}
		}

		/// <summary>
		/// Gets number of bits to represent each sample.
		/// </summary>
		public int BitsPerSample
		{
			get
			{
				// A missing key reads as 0. LoadSamples then skips the length check and, since no
				// case matches, leaves every sample at 0.
				return (int)this.RemoveIcon.AttachControl("/BitsPerSample", 0);
			}
			set
			{
				this.RemoveIcon[PdfNames.BitsPerSample] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets order of interpolation between samples. 
		/// </summary>
		public PdfFunctionInterpolationMode InterpolationMode
		{
			get
			{
				// A missing Order reads as 1 and is cast straight to the enum.
				return (PdfFunctionInterpolationMode)this.RemoveIcon.AttachControl("/Order", 1);
			}
			set
			{
				this.RemoveIcon[PdfNames.Order] = new PdfCosNumber((int)value);
			}
		}

		/// <inheritdoc />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override double[] Calculate(double[] input)
		{
			// sampleValues is filled on the first call only and is reused afterwards.
			if (this.sampleValues == null)
			{
				this.LoadSamples();
			}

			// These scratch arrays for per-input indexes, strides and weights have 32 slots, which
			// bounds m at 32.
			int[] i0 = new int[32];
			int[] i1 = new int[32];
			int[] factor = new int[32];

			double[] weight = new double[32];
			int[] size = this.Size;
			// m, read from DisposePane, counts input dimensions, and n, read from SearchBuilder,
			// counts outputs. Domain, encode and size are indexed per input, while decode and
			// range are indexed per output.
			int m = this.DisposePane;
			int n = this.SearchBuilder;
			double[] output = new double[n];
			double[] domain = this.Domain;
			double[] range = this.Range;
			double[] encode = this.Encode;
			int j;

			// The default Encode maps each input onto [0, size-1]; for example, size 5 gives [0,
			// 4].
			if (encode == null)
			{
				encode = new double[2 * m];
				for (j = 0; j < m; j++)
				{
					encode[2 * j] = 0;
					encode[2 * j + 1] = size[j] - 1;
				}
			}

			// The default Decode copies Range pair by pair.
			double[] decode = this.Decode;
			if (decode == null)
			{
				decode = new double[2 * n];
				for (j = 0; j < n; j++)
				{
					decode[2 * j] = range[2 * j];
					decode[2 * j + 1] = range[2 * j + 1];
				}
			}

			for (j = 0; j < m; j++)
			{
				// Each input is clamped to its domain, encoded, then clamped into [0, size-1]. For
				// example, e = 2.3 gives i0 = 2, i1 = 3 and weight 0.3, while e = 4 exactly gives
				// i0 = i1 = 4 and weight 0.
				double e = input[j] > domain[2 * j + 1] ? domain[2 * j + 1] : input[j] < domain[2 * j] ? domain[2 * j] : input[j];
				e = AssistantHelper.CheckActivator(e, domain[2 * j], domain[2 * j + 1], encode[2 * j], encode[2 * j + 1]);
				e = e > size[j] - 1 ? size[j] - 1 : e < 0 ? 0 : e;
				i0[j] = (int)Math.Floor(e);
				i1[j] = (int)Math.Ceiling(e);
				weight[j] = e - i0[j];
			}

			// These are the strides for the recursive case: factor[0] is n, and each later entry
			// multiplies by size[j]. With n = 3 and size [4, 5, 6], this gives 3, 15 and 90.
			factor[0] = n;
			for (j = 1; j < m; j++)
			{
				factor[j] = factor[j - 1] * size[j];
			}

			for (j = 0; j < n; j++)
			{
				// Samples are stored with outputs innermost, so sample i of output j sits at i * n
				// + j. The values a and b are blended by weight[0], decoded from 0..1, then
				// clamped to Range.
				if (m == 1)
				{
					double a = this.sampleValues[i0[0] * n + j];
					double b = this.sampleValues[i1[0] * n + j];
					double value = a + (b - a) * weight[0];

					output[j] = AssistantHelper.CheckActivator(value, 0, 1, decode[2 * j], decode[2 * j + 1]);
					output[j] = output[j] > range[2 * j + 1] ? range[2 * j + 1] : output[j] < range[2 * j] ? range[2 * j] : output[j];
				}
				else if (m == 2)
				{
					// Bilinear case: values are blended along the first input at both second-input
					// indexes, then those two results are blended by weight[1]. The first input
					// steps by n and the second by n * size[0].
					int f0 = n;
					int f1 = f0 * size[0];

					double a = this.sampleValues[i0[0] * f0 + i0[1] * f1 + j];
					double b = this.sampleValues[i1[0] * f0 + i0[1] * f1 + j];
					double c = this.sampleValues[i0[0] * f0 + i1[1] * f1 + j];
					double d = this.sampleValues[i1[0] * f0 + i1[1] * f1 + j];

					double a0 = a + (b - a) * weight[0];
					double a1 = c + (d - c) * weight[0];
					double value = a0 + (a1 - a0) * weight[1];

					output[j] = AssistantHelper.CheckActivator(value, 0, 1, decode[2 * j], decode[2 * j + 1]);
					output[j] = output[j] > range[2 * j + 1] ? range[2 * j + 1] : output[j] < range[2 * j] ? range[2 * j] : output[j];
				}
				else
				{
					// More than two inputs go through Interpolate, starting at the last dimension
					// (m - 1) with the output index j as the base offset.
					output[j] = AssistantHelper.CheckActivator(this.Interpolate(this.sampleValues, factor, i0, i1, weight, m - 1, j), 0, 1, decode[2 * j], decode[2 * j + 1]);
					output[j] = output[j] > range[2 * j + 1] ? range[2 * j + 1] : output[j] < range[2 * j] ? range[2 * j] : output[j];
				}
			}

			return output;
		}

		/// <summary>
		/// Recursively evaluated function for above dimensions 2.
		/// </summary>
		private double Interpolate(double[] samples, int[] factors, int[] lowIndices, int[] highIndices, double[] weights, int dimension, int offset)
		{
			// Each level adds its low or high index times its stride to the offset and recurses
			// toward dimension 0, where the two samples are read. It then blends the pair by that
			// level's weight, so 2^(dimension+1) samples feed one result.
			int i1 = lowIndices[dimension] * factors[dimension] + offset;
			int i2 = highIndices[dimension] * factors[dimension] + offset;
			double a, b;

			if (dimension == 0)
			{
				a = samples[i1];
				b = samples[i2];
			}
			else
			{
				a = this.Interpolate(samples, factors, lowIndices, highIndices, weights, dimension - 1, i1);
				b = this.Interpolate(samples, factors, lowIndices, highIndices, weights, dimension - 1, i2);
			}

			return (a + (b - a) * weights[dimension]);
		}

		/// <summary>
		/// Evaluates samples and output table.
		/// </summary>
		private void LoadSamples()
		{
			int i, j;

			// The table size is the output count times the product of Size; for example, 3 outputs
			// and Size [2, 2] give 12 values. The product is kept in a long, so exceeding
			// int.MaxValue is caught before the cast.
			int nsm = this.DisposePane;
			int[] size = this.Size;

			long total = this.SearchBuilder;
			if (total < 0)
			{
				throw new InvalidDataException("Invalid number of sample function outputs.");
			}

			for (i = 0; i < nsm; i++)
			{
				// A zero or negative size, like a negative output count, is rejected as invalid
				// data.
				if (size[i] <= 0)
				{
					throw new InvalidDataException("Sample function size values must be positive.");
				}

				total *= size[i];
				if (total > int.MaxValue)
				{
					throw new InvalidDataException("Sample function table is too large.");
				}
			}

			int ns = (int)total;

			var ss = this.RemoveIcon as PdfCosStream;
			Stream stream = ss.DecodedStream;
			int bps = this.BitsPerSample;
			// On a seekable stream, the required bits are checked against the bytes left; 12
			// samples at 8 bits need 96 bits, which is 12 bytes. Non-seekable streams skip this
			// check.
			if (bps > 0 && stream.CanSeek && (long)ns * bps > (stream.Length - stream.Position) * 8)
			{
				throw new InvalidDataException("Sample function stream does not contain enough samples.");
			}

			this.sampleValues = new double[ns];
			BitStreamReader reader = new BitStreamReader(stream);
			double value = 0;
			for (j = 0; j < ns; j++)
			{
				// Each sample is divided by 2^bps - 1 to fall in 0..1, so a 4-bit 15 gives 1.0 and
				// an 8-bit 51 gives 0.2. Widths 8, 16, 24 and 32 read whole bytes directly from
				// the stream, high byte first, while 1, 2, 4 and 12 go through BitStreamReader.
				switch (bps)
				{
					case 1:
						value = reader.ReadBits(1);
						break;
					case 2:
						value = reader.ReadBits(2) / 3.0;
						break;
					case 4:
						value = reader.ReadBits(4) / 15.0;
						break;
					case 8:
						value = stream.ReadByte() / 255.0;
						break;
					case 12:
						value = reader.ReadBits(12) / 4095.0;
						break;
					case 16:
						value = (((uint)stream.ReadByte()) << 8 | ((uint)stream.ReadByte())) / 65535.0;
						break;
					case 24:
						value = (((uint)stream.ReadByte()) << 16 | ((uint)stream.ReadByte()) << 8 | ((uint)stream.ReadByte())) / 16777215.0;
						break;
					case 32:
						value = (((uint)stream.ReadByte()) << 24 | ((uint)stream.ReadByte()) << 16 | ((uint)stream.ReadByte()) << 8 | ((uint)stream.ReadByte())) / 4294967295.0;
						break;
				}

				this.sampleValues[j] = value;
			}
		}

		internal override void SplitMenu(PdfColorSpace colorSpace)
		{
			// Only an RGB target with a 6-entry Range is changed: each bound becomes a weighted
			// sum of the three channel bounds. The weights add up to 1, so [0, 1] on every channel
			// stays [0, 1].
			if (colorSpace.Type == PdfColorSpaceType.Rgb)
			{
				var range = this.Range;
				if (range.Length == 6)
				{
					double[] newRange = new double[2];
					newRange[0] = 0.2126 * range[0] + 0.7152 * range[2] + 0.0722 * range[4];
					newRange[1] = 0.2126 * range[1] + 0.7152 * range[3] + 0.0722 * range[5];

					var decode = this.Decode;
					double[] newDecode = null;
					if (decode != null && decode.Length == 6)
					{
						newDecode = new double[2];
						newDecode[0] = 0.2126 * decode[0] + 0.7152 * decode[2] + 0.0722 * decode[4];
						newDecode[1] = 0.2126 * decode[1] + 0.7152 * decode[3] + 0.0722 * decode[5];
					}

					// Only Size[0] is read, and samples are taken as RGB triples, so an 8-bit
					// (255, 0, 0) becomes 54. Other bit depths produce no new samples, and in that
					// case Range and Decode are also left unchanged.
					var size = this.Size[0];
					byte[] newSamples = null;

					var samples = this.Samples;

					if (this.BitsPerSample == 8)
					{
						newSamples = new byte[size];
						for (int i = 0; i < size; i++)
						{
							newSamples[i] = (byte)(0.2126 * samples[3 * i] + 0.7152 * samples[3 * i + 1] + 0.0722 * samples[3 * i + 2]);
						}
					}

					if (newSamples != null)
					{
						this.Samples = newSamples;
						this.Range = newRange;
						if (newDecode != null)
						{
							this.Decode = newDecode;
						}
					}
				}
			}
		}
	}
}
