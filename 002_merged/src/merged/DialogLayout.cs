/*
 * Exports Contact items into one file. ShowAddin keeps the Contact instances from the input and
 * makes sure the JoinRegistry folder exists. It then writes the text from
 * FunctionResolver.PublishResource to a fixed file name with Encoding.UTF8.
 */
namespace merged {
	using System;
	using System.IO;
	using System.Text;
	using Newtonsoft.Json;
	using norbera.presenter.DataViewModels;
	using AssemblyConverter = norbera.presenter.AssemblyConverter;
	
	[ComponentStream (1, true, false, 2)]
	sealed class DialogLayout: ProjectSerializer {
		public DialogLayout ()
		{
		}
		public override String DisableComponent
		{
			get { return MemoryDesigner.PublishResource (27022);}
		}
		public override String TestConnection
		{
			get { return EditOutline;}
		}
		public override String
		EditOutline
		{
			get { return MemoryDesigner.PublishResource (18628);}
		}
		protected override norbera.presenter.DVMTagAttribute [] 
		UnregisterPane
		{
			get {
				return new[] { ActionLoader.JoinCommand (typeof (Contact))};
			}
		}
		public override void ShowAddin (norbera.presenter.DataViewModel [] a)
		{
			// Items that aren't a Contact become null in the selector before AttachFile sees them.
			var z = AssemblyConverter.AttachFile <Contact, norbera.presenter.DataViewModel> (a, x => x as Contact);
			if (!Directory.Exists (JoinRegistry)) {
				var dz = Directory.CreateDirectory (JoinRegistry);
			}
			var dd = FormCollection.PublishResource (Path.Combine (JoinRegistry, MemoryDesigner.PublishResource (74438)), FunctionResolver.PublishResource (z), Encoding.UTF8);
		}
	}
}
