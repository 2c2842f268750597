using Foundation;
using AppKit;

namespace merged
{
	public sealed class AssemblyToken : NSWindowDelegate
	{
		#region Computed Properties
		private PackageOptions urlInitialized;
		private PackageOptions controller {
			get { return urlInitialized; }
			set {
				urlInitialized = value;
			}
		}
		#endregion

		#region Constructors
		public AssemblyToken (PackageOptions controller) {
			this.controller = controller;
		}
		#endregion

		#region Override Methods
		/// <summary>
		/// Returning false keeps the window open; the controller decides how to close it.
		/// </summary>
		public override bool WindowShouldClose (NSObject sender) {
			controller.CloseDevice ();
			return false;
		}
		#endregion
	}
}
