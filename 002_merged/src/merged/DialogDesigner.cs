/*
 * Writes the items of view-model type A, each also an OptionsResolver, into one file through
 * DomainSite.AddDomain. The constructor derives both the display name returned by DisableComponent
 * and the output file name from A's tag. ShowAddin creates the output folder when needed, opens
 * that file and hands a UTF-8 writer to AddDomain.
 */
namespace merged {
	using System;
	using System.IO;
	using System.Text;
	using norbera.presenter.DataViewModels;
	using AssemblyConverter = norbera.presenter.AssemblyConverter;
	
	[ComponentStream (1, false, false, 2)]
	sealed class DialogDesigner<A>: ProjectSerializer where A: norbera.presenter.DataViewModel, OptionsResolver {
		/// <summary>
		/// Output file name inside JoinRegistry, set once in the constructor.
		/// </summary>
		readonly String namesHandle;
		readonly String lineCollection;
		public DialogDesigner ()
		{
			var z = ActionLoader.JoinCommand (typeof (A));
			// For Sms the prefix is empty, so its file name is just the resource suffix, and its
			// display name is a separate fixed resource string.
			var x = z == ActionLoader.JoinCommand (typeof (norbera.presenter.DataViewModels.Sms))? "": z.Named;
			lineCollection = z == ActionLoader.JoinCommand (typeof (norbera.presenter.DataViewModels.Sms))? MemoryDesigner.PublishResource (42123): x + MemoryDesigner.PublishResource (74243);
			namesHandle = x +MemoryDesigner.PublishResource (74262);
		}
		public override String DisableComponent
		{
			get { return lineCollection;}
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
				return new[] { ActionLoader.JoinCommand (typeof (A))};
			}
		}
		public override void ShowAddin (norbera.presenter.DataViewModel [] a)
		{
			var o = AssemblyConverter.AttachFile <OptionsResolver, norbera.presenter.DataViewModel> (a, y => y as OptionsResolver);
			if (!Directory.Exists (JoinRegistry)) {
				var dz = Directory.CreateDirectory (JoinRegistry);
			}
			// FileMode.Create replaces an existing file. The two using blocks close the writer and
			// the stream even when AddDomain throws.
			using (var zq = File.Open (Path.Combine (JoinRegistry, namesHandle),  FileMode.Create,  FileAccess.ReadWrite))
			using (var t = new  StreamWriter (zq, Encoding.UTF8)) {
				DomainSite.AddDomain (o,  t);
			}
		}
	}
}
