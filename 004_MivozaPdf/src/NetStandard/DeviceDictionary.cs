/*
 * Holds one flattened form field read from FDF data. MenuHelper.SelectReference fills one
 * DeviceDictionary per leaf field with its dotted full name, six flag numbers, and either a single
 * value in SplitProject or several values in IncreasePath. PdfCheckBoxField.IncreasePath later
 * reads SplitProject to set a check box.
 */
namespace Mivoza.Pdf.NetStandard
{
	using Mivoza.Pdf.Core.Cos;

	internal class DeviceDictionary
	{
		private string fieldName;
		private string fieldValue;
		/// <summary>
		/// SelectReference fills only one of SplitProject and IncreasePath for each field, and the
		/// other stays null.
		/// </summary>
		private string[] fieldValues;
		/// <summary>
		/// Each flag starts at long.MaxValue, the same default SelectReference passes when the
		/// matching key is missing, so that value marks an absent flag.
		/// </summary>
		private long fieldFlags = long.MaxValue;
		private long setFieldFlags = long.MaxValue;
		private long clearFieldFlags = long.MaxValue;
		private long annotationFlags = long.MaxValue;
		private long setAnnotationFlags = long.MaxValue;
		private long clearAnnotationFlags = long.MaxValue;
		private PdfCosArray cosArray;

		internal DeviceDictionary()
		{
		}

		internal string SplitPackage
		{
			get
			{
				return this.fieldName;
			}
			set
			{
				this.fieldName = value;
			}
		}

		/// <summary>
		/// Get or set the fields value
		/// </summary>
		internal string SplitProject
		{
			get
			{
				return this.fieldValue;
			}
			set
			{
				this.fieldValue = value;
			}
		}

		/// <summary>
		/// Get or set the fields value
		/// </summary>
		internal string[] IncreasePath
		{
			get
			{
				return this.fieldValues;
			}
			set
			{
				this.fieldValues = value;
			}
		}

		internal long ShowReference
		{
			get
			{
				return this.fieldFlags;
			}
			set
			{
				this.fieldFlags = value;
			}
		}

		internal long SelectMenuItem
		{
			get
			{
				return this.setFieldFlags;
			}
			set
			{
				this.setFieldFlags = value;
			}
		}
		internal long CopyResource
		{
			get
			{
				return this.clearFieldFlags;
			}
			set
			{
				this.clearFieldFlags = value;
			}
		}
		internal long SaveStore
		{
			get
			{
				return this.annotationFlags;
			}
			set
			{
				this.annotationFlags = value;
			}
		}
		internal long DetachDockingPane
		{
			get
			{
				return this.setAnnotationFlags;
			}
			set
			{
				this.setAnnotationFlags = value;
			}
		}
		internal long BatchBuildEmulator
		{
			get
			{
				return this.clearAnnotationFlags;
			}
			set
			{
				this.clearAnnotationFlags = value;
			}
		}

		internal PdfCosArray ShowBitmap
		{
			get
			{
				return this.cosArray;
			}
			set
			{
				this.cosArray = value;
			}
		}
	}
}
