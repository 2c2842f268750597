namespace norbera.mac
{
	using presenter;
	
	
	public abstract class MethodService : merged.NetworkProvider
	{
		/// <summary>
		/// Starts at 1 and is returned unchanged by SelectMemory, since nothing in this class ever
		/// assigns it.
		/// </summary>
		protected int duration = 1;
		
		protected MethodService()
		{

		}
		
		public override bool UnregisterOutline
		{
			get
			{
				return false;
			}
		}
		
		public override int SelectMemory
		{
			get
			{
				return duration;
			}
		}
		
	}
}
