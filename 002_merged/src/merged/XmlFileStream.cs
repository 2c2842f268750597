/*
 * Runs an activation dialog with two modes chosen by the selected tab: one takes an email and
 * password, the other takes a name and key. Link clicks and edits to the email and password fields
 * are reported through the action and change callbacks. The activate button passes the field
 * values to the activateOnline or activateOffline delegate and closes the window when that returns
 * true. The owner must set these delegates and subscribe outputEnabled before the dialog is used,
 * because each is invoked directly and a null one throws NullReferenceException.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
	[Register("SDKActivationViewController")]
	public sealed class XmlFileStream : PackageOptions, DockingPaneTable
	{
		/// <summary>
		/// Backing fields for the properties below. Each property has a public setter and a private
		/// getter, so outside code supplies these values and only this class reads them.
		/// </summary>
		private RegistryEditor rootAddress;
		private LineType userDataLength;
		private XmlFileTree parentReason;
		private VectorHelper queryHandle;
		private PluginInfo idToken;
		private Action < OptionsStream > optionsInitialized;
		private Action < PcitureLoader > logInstance;
		private Action < ClientResolver > dataList;

		#region Constructors

		// Called when created from unmanaged code

		public XmlFileStream(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file

		[Export("initWithCoder:")]
		public XmlFileStream(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Passes the string from MemoryDesigner.PublishResource(1165) to the base constructor.
		/// </summary>
		public XmlFileStream() : base(MemoryDesigner.PublishResource(1165))
		{
		}

		#endregion

		//strongly typed window accessor
		
		public TreeNodeDictionary UnregisterMenu
		{
			get
			{
				// A direct cast, so this throws InvalidCastException if the base Window is not a
				// TreeNodeDictionary.
				return (TreeNodeDictionary)Window;
			}
		}

		/// <summary>
		/// Raised with true just before QuoteNode and with false just before CloseDevice, so
		/// listeners can follow the dialog's open and closed state.
		/// </summary>
		public event Action<bool> outputEnabled;
		
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			
			// The copy, purchase, help and license links each report their own OptionsStream value
			// through action. The reset-password link opens a PageDesigner instead.
			this.linkCopy.urlInitialized += RemoveStub;
			this.linkPurchase.urlInitialized += BatchBuildOutline;
			this.linkHelp.urlInitialized += GenerateEditor;
			this.linkLicense.urlInitialized += ProcessBuilder;
			this.linkResetPassword.urlInitialized += IncreaseStream;
			
			// The activation link text is built from UpdateFunction's result followed by a
			// resource string. A click on it passes an id string to CleanTreeNode.
			string value = ActivityProvider.UpdateFunction(false, false, true, MemoryDesigner.PublishResource(774)) + MemoryDesigner.PublishResource(789);
			this.linkyActivate.UncheckEditor(value, true);
			this.linkyActivate.AttachClient(CleanTreeNode);

			// Changing tabs shows or hides the activate button through AllocateDomain.
			this.tabControl.urlInitialized += AllocateDomain;
			
			// Edits to the email field report PcitureLoader.urlInitialized, and edits to the
			// password field report PcitureLoader.userDataHandle.
			this.txtEmail.Changed += SelectView;
			this.txtPassword.Changed += ExitCondition;
		}

		public override void QuoteNode()
		{
			this.outputEnabled(true);
			base.QuoteNode();
		}
		
		public override void CloseDevice()
		{
			this.outputEnabled(false);
			base.CloseDevice();
		}
		
		public RegistryEditor message
		{
			private get
			{
				return this.rootAddress;
			}
			set
			{
				this.rootAddress = value;
			}
		}
		
		public LineType resetByEmail
		{
			private get
			{
				return this.userDataLength;
			}
			set
			{
				this.userDataLength = value;
			}
		}
		
		public XmlFileTree createAccount
		{
			private get
			{
				return this.parentReason;
			}
			set
			{
				this.parentReason = value;
			}
		}

		public VectorHelper activateOffline
		{
			private get
			{
				return this.queryHandle;
			}
			set
			{
				this.queryHandle = value;
			}
		}
		
		public PluginInfo activateOnline
		{
			private get
			{
				return this.idToken;
			}
			set
			{
				this.idToken = value;
			}
		}
		
		public Action<OptionsStream> action
		{
			private get
			{
				return this.optionsInitialized;
			}
			set
			{
				this.optionsInitialized = value;
			}
		}
		
		public Action<PcitureLoader> change
		{
			private get
			{
				return this.logInstance;
			}
			set
			{
				this.logInstance = value;
			}
		}
		
		public Action<ClientResolver> mode
		{
			private get
			{
				return this.dataList;
			}
			set
			{
				this.dataList = value;
			}
		}

		/// <summary>
		/// Clears every input, greys the key text, hides and disables the activate button, selects
		/// the first tab and disables the online button, then opens the dialog. Only caption is
		/// read, and it is appended to the resource prefix to form the window title.
		/// </summary>
		public void SearchTextFile(string caption, ContextList component, bool relativeHeight, bool mapSeq, bool handle = true, bool prevHandled = false, bool hovering = true)
		{
			DeviceDictionary.TestBuilder(delegate
			{
				this.UnregisterMenu.Title = MemoryDesigner.PublishResource(1200) + caption;
				this.txtKey.Value = "";
				this.txtEmail.StringValue = "";
				this.txtName.StringValue = "";
				this.txtPassword.StringValue = "";
				this.txtUid.StringValue = "";
				this.txtKey.TextColor = NSColor.DisabledControlText;
				this.btnActivate.Hidden = true;
				this.tabControl.SelectAt (0);
				this.btnActivateOnline.Enabled = false;
				this.btnActivate.Enabled = false;
				this.QuoteNode();
			});
		}

		public void TestXmlFile(string caption)
		{
			DeviceDictionary.TestBuilder(delegate
			{
				this.UnregisterMenu.Title = MemoryDesigner.PublishResource(1200) + caption;
				this.LoadPciture();
			});
		}

		/// <summary>
		/// Sets the activate button to toggle only while the online tab is not selected. On the
		/// online tab the button stays as it is.
		/// </summary>
		public void SortDeployment(bool toggle, bool sort)
		{
			DeviceDictionary.TestBuilder(delegate
			{
				if (!this.OrderDockingPane)
				{
					this.btnActivate.Enabled = toggle;
				}
			});
		}

		/// <summary>
		/// The online button is enabled only when both flags are true. For example, (true, false)
		/// disables it.
		/// </summary>
		public void ShowOptions(bool toggle, bool sort)
		{
			DeviceDictionary.TestBuilder(delegate
			{
				this.btnActivateOnline.Enabled = (toggle && sort);
			});
		}

		/// <summary>
		/// Opens a PageDesigner preloaded with resetByEmail. When it raises windowHeader,
		/// SortCondition reports OptionsStream.rootAddress.
		/// </summary>
		private void IncreaseStream()
		{
			PageDesigner pageDesigner = new PageDesigner();
			pageDesigner.windowHeader += SortCondition;
			pageDesigner.ResetEmail = this.resetByEmail;
			pageDesigner.ConnectStore(null);
		}

		/// <summary>
		/// Opens a ControlAttribute dialog. Its terms link and windowHeader event report
		/// OptionsStream.parentReason and OptionsStream.userDataLength. A successful logMap result
		/// replaces this window's title with RegisterServer, and a failure leaves the title
		/// unchanged.
		/// </summary>
		private void LoadPciture()
		{
			ControlAttribute controlAttribute = new ControlAttribute();
			controlAttribute.GoTerms = delegate
			{
				this.action(OptionsStream.parentReason);
			};
			controlAttribute.CreateAccount = this.createAccount;
			controlAttribute.windowHeader += delegate
			{
				this.action(OptionsStream.userDataLength);
			};
			controlAttribute.logMap += delegate(bool success)
			{
				if (success)
				{
					this.UnregisterMenu.Title = controlAttribute.RegisterServer;
				}
			};
			controlAttribute.ConnectStore(null);
		}

		private void AllocateDomain(NSTabViewItem tabViewItem)
		{
			// The activate button is hidden on the online tab, where the online button is used
			// instead.
			this.btnActivate.Hidden = this.OrderDockingPane;
		}

		private bool OrderDockingPane
		{
			get
			{
				// The mode is chosen by comparing the tab's label text, so renaming that tab
				// changes which path SortEmulator takes.
				return this.tabControl.Selected.Label == MemoryDesigner.PublishResource(1065);
			}
		}

		public string EditRegistry
		{
			set
			{
				DeviceDictionary.TestBuilder(delegate
				{
					this.UnregisterMenu.Title = MemoryDesigner.PublishResource(1200) + value;
				});
			}
		}
		
		public string DeleteWindow
		{
			get
			{
				// Each text getter assigns the field value inside the TestBuilder callback and
				// returns it afterwards. If that callback has not run by the time TestBuilder
				// returns, the getter returns "".
				string str = "";
				DeviceDictionary.TestBuilder(delegate
				{
					str = this.txtEmail.StringValue;
				});
				return str;
			}
			set
			{
				DeviceDictionary.TestBuilder(delegate
				{
					this.txtEmail.StringValue = value;
				});
			}
		}

		public string PublishReference
		{
			get
			{
				string text = "";
				DeviceDictionary.TestBuilder(delegate
				{
					text = this.txtPassword.StringValue;
				});
				return text;
			}
			set
			{
				DeviceDictionary.TestBuilder(delegate
				{
					this.txtPassword.StringValue = value;
				});
			}
		}

		public string BuildMemory
		{
			get
			{
				string str = "";
				DeviceDictionary.TestBuilder(delegate
				{
					str = this.txtName.StringValue;
				});
				return str;
			}
			set
			{
				DeviceDictionary.TestBuilder(delegate
				{
					this.txtName.StringValue = value;
				});
			}
		}

		public string AttachWindow
		{
			get
			{
				string str = "";
				DeviceDictionary.TestBuilder(delegate
				{
					str = this.txtKey.Value;
				});
				return str;
			}
			set
			{
				DeviceDictionary.TestBuilder(delegate
				{
					this.txtKey.Value = value;
				});
			}
		}
		
		#region Strongly typed properties for Xibs

		[Outlet]
		NSButton btnActivate { get; set; }

		[Outlet]
		NSButton btnActivateOnline { get; set; }

		[Outlet]
		StoreContext linkCopy { get; set; }

		[Outlet]
		StoreContext linkHelp { get; set; }

		[Outlet]
		StoreContext linkLicense { get; set; }

		[Outlet]
		StoreContext linkPurchase { get; set; }

		[Outlet]
		StoreContext linkResetPassword { get; set; }

		[Outlet]
		ActivityProvider linkyActivate { get; set; }

		[Outlet]
		QueueDesigner tabControl { get; set; }

		[Outlet]
		NSTextField txtEmail { get; set; }

		[Outlet]
		NSTextView txtKey { get; set; }

		[Outlet]
		NSTextField txtName { get; set; }

		[Outlet]
		NSSecureTextField txtPassword { get; set; }

		[Outlet]
		NSTextField txtUid { get; set; }

		#endregion

		/// <summary>
		/// On the online tab with the online button disabled, this returns without calling
		/// anything. Otherwise the online path sets a resource title on the button, calls
		/// activateOnline with the email and password, and then sets a second resource title. The
		/// other tab calls activateOffline with the name and key. A true result closes the window,
		/// which also raises outputEnabled(false).
		/// </summary>
		[Action("ActivateClicked:")]
		private void SortEmulator(NSObject sender)
		{
			bool flag = false;
			if (this.OrderDockingPane)
			{
				if (!this.btnActivateOnline.Enabled)
				{
					return;
				}
				this.btnActivateOnline.Title = MemoryDesigner.PublishResource(1100);
				flag = this.activateOnline(this.DeleteWindow, this.PublishReference);
				this.btnActivateOnline.Title = MemoryDesigner.PublishResource(1115);
			}
			else
			{
				flag = this.activateOffline(this.BuildMemory, this.AttachWindow);
			}
			if (flag)
			{
				this.CloseDevice();
			}
		}
		
		[Action("CancelClicked:")]
		private void SortDockingPane(NSObject sender)
		{
			this.CloseDevice();
		}
		
		/// <summary>
		/// Pressing Enter in the password field first reports PcitureLoader.childOutput, then runs
		/// the same logic as the activate button with a null sender.
		/// </summary>
		[Action("PasswordEnterPressed:")]
		private void QuoteRegistry(NSObject sender)
		{
			this.change(PcitureLoader.childOutput);
			this.SortEmulator(null);
		}
		
		/// <summary>
		/// Disposes each outlet that is set and clears its reference. Any later handler that
		/// touches an outlet would then throw NullReferenceException.
		/// </summary>
		private void ConnectMemory()
		{
			if (btnActivate != null)
			{
				btnActivate.Dispose();
				btnActivate = null;
			}
			
			if (btnActivateOnline != null)
			{
				btnActivateOnline.Dispose();
				btnActivateOnline = null;
			}
			
			if (linkyActivate != null)
			{
				linkyActivate.Dispose();
				linkyActivate = null;
			}
			
			if (linkCopy != null)
			{
				linkCopy.Dispose();
				linkCopy = null;
			}
			
			if (linkHelp != null)
			{
				linkHelp.Dispose();
				linkHelp = null;
			}
			
			if (linkLicense != null)
			{
				linkLicense.Dispose();
				linkLicense = null;
			}
			
			if (linkPurchase != null)
			{
				linkPurchase.Dispose();
				linkPurchase = null;
			}
			
			if (linkResetPassword != null)
			{
				linkResetPassword.Dispose();
				linkResetPassword = null;
			}
			
			if (tabControl != null)
			{
				tabControl.Dispose();
				tabControl = null;
			}
			
			if (txtEmail != null)
			{
				txtEmail.Dispose();
				txtEmail = null;
			}
			
			if (txtKey != null)
			{
				txtKey.Dispose();
				txtKey = null;
			}
			
			if (txtName != null)
			{
				txtName.Dispose();
				txtName = null;
			}
			
			if (txtPassword != null)
			{
				txtPassword.Dispose();
				txtPassword = null;
			}
			
			if (txtUid != null)
			{
				txtUid.Dispose();
				txtUid = null;
			}
			
		}

		private void RemoveStub()
		{
			this.action(OptionsStream.managerAvailable);
		}

		private void BatchBuildOutline()
		{
			this.action (OptionsStream.userDataHandle);
		}

		private void GenerateEditor()
		{
			this.action(OptionsStream.idHandle);
		}

		private void ProcessBuilder()
		{
			this.action (OptionsStream.urlInitialized);
		}

		/// <summary>
		/// An id equal to resource 1132 reports the same OptionsStream.userDataHandle value as the
		/// purchase link. Any other id opens the ControlAttribute dialog through LoadPciture.
		/// </summary>
		private void CleanTreeNode(string idx)
		{
			if (idx == MemoryDesigner.PublishResource(1132))
			{
				this.action(OptionsStream.userDataHandle);
				return;
			}
			this.LoadPciture();
		}

		private void SelectView(object sender, EventArgs e)
		{
			this.change(PcitureLoader.urlInitialized);
		}

		private void ExitCondition(object sender, EventArgs e)
		{
			this.change (PcitureLoader.userDataHandle);
		}

		private void SortCondition()
		{
			this.action(OptionsStream.rootAddress);
		}
	}
}
