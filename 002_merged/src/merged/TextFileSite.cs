using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Xml.Serialization;

namespace merged
{
	public sealed class TextFileSite
	{
				private norbera.presenter.DVMTagAttribute lockCollection;
		private string siteName;
		private string userDataList;
		private int count;
		public VectorType aar;
		public RegistryType aas;
		/// <summary>
		/// Holds one site's descriptor, name and count. Every property passes straight through
		/// without checks, so null names and negative counts are stored as given.
		/// </summary>
		public TextFileSite()
		{
		}

		public norbera.presenter.DVMTagAttribute descriptor
		{
			get
			{
				return lockCollection;
			}
			set
			{
				lockCollection = value;
			}
		}

		public string name
		{
			get
			{
				return siteName;
			}
			set
			{
				siteName = value;
			}
		}

		public string extractOutputType
		{
			get
			{
				return userDataList;
			}
			set
			{
				userDataList = value;
			}
		}

		public int exCount
		{
			get
			{
				return count;
			}
			set
			{
				count = value;
			}
		}
	}
}
