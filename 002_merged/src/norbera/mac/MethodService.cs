namespace norbera.mac
{
	using presenter;
	
	
	public abstract class MethodService : ResourceSet
	{
		/// <summary>
		/// Starts at 1 and is returned unchanged by CheckMenu, since nothing in this class ever
		/// assigns it.
		/// </summary>
		protected int duration = 1;
		
		protected MethodService()
		{

		}
		
		public override bool CheckRegistry
		{
			get
			{
				return false;
			}
		}
		
		public override int CheckMenu
		{
			get
			{
				return duration;
			}
		}
		
	}
}
