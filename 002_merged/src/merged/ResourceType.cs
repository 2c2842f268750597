/*
 * Exports Note items grouped by their Folder value. ShowAddin first maps each folder name to its
 * notes in input order. For each group it creates a subfolder named through
 * ReferenceType.JoinCommand, and one ReferenceDesigner writes the group there.
 */
namespace merged {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Security.Cryptography.X509Certificates;
	using norbera.presenter.DataViewModels;
	using AssemblyConverter = norbera.presenter.AssemblyConverter;
	
	sealed class ResourceType : ProjectSerializer {
		public ResourceType ()
		{
		}
		
		public override String DisableComponent
		{
			get { return MemoryDesigner.PublishResource (27114);}
		}
		public override String TestConnection
		{
			get { return EditOutline;}
		}
		public override String
		EditOutline
		{
			get { return MemoryDesigner.PublishResource (18621);}
		}
		protected override norbera.presenter.DVMTagAttribute [] 
		UnregisterPane
		{
			get {
				return new[] { ActionLoader.JoinCommand (typeof (Note))};
			}
		}
		public override void ShowAddin (norbera.presenter.DataViewModel [] a)
		{
			var l = AssemblyConverter.AttachFile <Note, norbera.presenter.DataViewModel> (a, x => x as Note);
			var be = new Dictionary <String, List <Note>> ();
			var z = 0;
			foreach (var n in l) {
				z++;
				// Fetches or creates the list, then stores it back. Notes in folders "A", "B", "A"
				// give A with the first and third, and B with the second.
				var h = be.ContainsKey (n.Folder) ? be [n.Folder] : new List <Note> ();
				h.Add (n);
				be [n.Folder] = h;
			}
			var c = new ReferenceDesigner ();
			foreach (var t in be) {
				// Notes with an empty Folder are written straight into JoinRegistry with no
				// subfolder.
				var zc = t.Key != "" ? Path.Combine (JoinRegistry, ReferenceType.JoinCommand (t.Key)) : JoinRegistry;
				if (!Directory.Exists (zc)) {
					var dz = Directory.CreateDirectory (zc);
				}
				c.DisableGroup (t.Value, zc, u => { });
			}
		}
	}
}
