namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Fixed set of predefined instances.
	/// </summary>
	internal sealed class RegistryDesigner
	{
		/// <summary>
		/// The constructor is private, so only the two static instances exist, and they are
		/// compared by reference.
		/// </summary>
		private RegistryDesigner()
		{
		}
        
          /// <summary>
          /// First predefined instance.
          /// </summary>
		internal static readonly RegistryDesigner handler = new RegistryDesigner();
        
          /// <summary>
          /// Second predefined instance.
          /// </summary>
		internal static readonly RegistryDesigner syncObjectLength = new RegistryDesigner();
	}

}
