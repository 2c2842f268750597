namespace merged {
	using System;
	using System.IO;
	using norbera.presenter.DataViewModels;
	using AssemblyConverter = norbera.presenter.AssemblyConverter;
	
	/// <summary>
	/// Writes conversation graphs for threads of type A into the output folder.
	/// </summary>
	[ComponentStream (1, false, false, 1)]
	sealed class QueueStack<A>: ProjectSerializer where A: norbera.presenter.DataViewModel, OptionsResolver {
		readonly String lineCollection;
		public QueueStack ()
		{
			var z = ActionLoader.JoinCommand (typeof (A));
			lineCollection = z == ActionLoader.JoinCommand (typeof (norbera.presenter.DataViewModels.Sms))? z.Named: z.Named + MemoryDesigner.PublishResource (74243);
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
			get { return MemoryDesigner.PublishResource (18621);}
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
			// The selector always builds a NodeList. An item that isn't a DialogList
			// reaches the constructor as null.
			var z = AssemblyConverter.AttachFile <ConnectionTree.NodeList, norbera.presenter.DataViewModel> (a, x => new ConnectionTree.NodeList (x as DialogList));
			if (!Directory.Exists (JoinRegistry)) {
				var dz = Directory.CreateDirectory (JoinRegistry);
			}
			var i =  DeviceToken.Platform;
			 // Graph output is written directly into the output folder. It uses the resources and
			 // fonts held by DeviceToken.Platform.
			 new IconEditor (i.resources.CloseComponent, i.resources.GenerateComponent, i.systemFonts).DisableGroup (z, JoinRegistry, u => { });
		}
	}
}
