/*
 * Exports Appointment items into one file. ShowAddin keeps the Appointment instances from the
 * input view models and makes sure the JoinRegistry folder exists. It then writes the text from
 * ServerScope.DeleteBitmap to a fixed file name through FormCollection.PublishResource.
 */
namespace merged {
	using System;
	using System.IO;
	using System.Text;
	using norbera.presenter.DataViewModels;
	using AssemblyConverter = norbera.presenter.AssemblyConverter;
	
	[ComponentStream (1, false, false, 0)]
	sealed class AspectInfo: ProjectSerializer {
		public AspectInfo ()
		{
		}
		public override String DisableComponent
		{
			get { return MemoryDesigner.PublishResource (74363);}
		}
		public override String TestConnection
		{
			get { return EditOutline;}
		}
		public override String
		EditOutline
		{
			get { return MemoryDesigner.PublishResource (18651);}
		}
		protected override norbera.presenter.DVMTagAttribute [] 
		UnregisterPane
		{
			get {
				return new[] { ActionLoader.JoinCommand (typeof (Appointment))};
			}
		}
		public override void ShowAddin (norbera.presenter.DataViewModel [] a)
		{
			// The selector casts with as, so any item that isn't an Appointment reaches AttachFile
			// as null.
			var z = AssemblyConverter.AttachFile <Appointment, norbera.presenter.DataViewModel> (a, x => x as Appointment);
			if (!Directory.Exists (JoinRegistry)) {
				var dz = Directory.CreateDirectory (JoinRegistry);
			}
			// new UTF8Encoding(false) is UTF-8 with the byte order mark turned off.
			var dd = FormCollection.PublishResource (Path.Combine (JoinRegistry, MemoryDesigner.PublishResource (74413)),  ServerScope.DeleteBitmap (z), new UTF8Encoding (false));
		}
	}
}
