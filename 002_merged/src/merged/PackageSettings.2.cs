/*
 * Drives an activation window in Cocoa with two tabs, one where the user signs in with email and
 * password and one where they enter a name and key. AwakeFromNib wires the link outlets, tab
 * changes and text edits to private handlers, which report enum values through the caller-assigned
 * action and change callbacks. Activation is handed to the activateOnline or activateOffline
 * callback, and a true result closes the window through CloseDevice. ToggleRegistry resets every
 * field and calls QuoteNode, while GenerateConfig and ExitDockingPane later enable the two
 * activate buttons. Outlet reads and writes are wrapped in delegates passed to
 * DeviceDictionary.TestBuilder.
 */
using System;

using Foundation;
using AppKit;

namespace merged
{
    /// <summary>
    /// The Register name ties this managed class to the controller class of the same name in the
    /// nib, so renaming it breaks loading from the XIB.
    /// </summary>
    [Register("SDKActivationViewController")]
    public sealed class PackageSettings : PackageOptions, AssemblyService
    {
        #region Constructors

        // Called when created from unmanaged code
        public PackageSettings(IntPtr handle) : base(handle)
        {
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public PackageSettings(NSCoder coder) : base(coder)
        {
        }
        // Call to load from the XIB/NIB file
        public PackageSettings() : base("initSDKActivate")
        {
        }

        #endregion

        /// <summary>
        /// Raised with true from QuoteNode and with false from CloseDevice, in both cases
        /// before the base implementation runs.
        /// </summary>
        public event Action<bool> BuildDisk;

        /// <summary>
        /// Outlets are only connected by the time awakeFromNib runs, so every event subscription is
        /// made here and not in a constructor.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Each link outlet forwards its urlInitialized event to a handler that passes its own
            // OptionsStream value to action.
            linkCopy.urlInitialized += delegate {
                PublishURL();
            };

            linkPurchase.urlInitialized += delegate {
                PurchaseURL();
            };

            linkHelp.urlInitialized += delegate {
                HelpURL();
            };

            linkLicense.urlInitialized += delegate {
                TrialURL();
            };

            linkResetPassword.urlInitialized += delegate {
                ResetPasswordURL();
            };

            // The URL is the string UpdateFunction returns with the page path appended;
            // ActivationOnlineClicked later receives a string URL through AttachClient.
            var url = ActivityProvider.UpdateFunction(false, false, true, "register") + "mac-osx/index.php";
            linkyActivate.UncheckEditor( url, true, null );
            linkyActivate.AttachClient( ActivationOnlineClicked );

            tabControl.urlInitialized += delegate {
                TabSelectChanged();
            };

            txtEmail.Changed += delegate {
                EmailChanged();
            };

            // Password text field key up handler
            var pwField = txtPassword as NSTextField;
            pwField.Changed += delegate {
                PasswordChanged();
            };
        }

        public override void QuoteNode()
        {
            BuildDisk(true);
            base.QuoteNode();
        }

        public override void CloseDevice()
        {
            BuildDisk(false);
            base.CloseDevice();
        }

        #region Computed Properties

        //strongly typed window accessor
        public TreeNodeDictionary DisconnectFunction
        {
            get
            {
                // A window of any other class makes this cast throw InvalidCastException, and a
                // null Window yields null.
                return (TreeNodeDictionary)base.Window;
            }
        }

        /// <summary>
        /// Each accessor works on its field inside DeviceDictionary.TestBuilder. Getters copy the
        /// value out through a captured local, which is still empty if the delegate has not run by
        /// the time it is returned.
        /// </summary>
        public string RemoveOptions
        {
            // The email read here is the first argument to activateOnline, and the setter is how a
            // newly created account's value is copied into the field.
            get
            {
                string email = "";
                DeviceDictionary.TestBuilder(delegate {
                    email = txtEmail.StringValue;
                });
                return email;
            }

            set
            {
                DeviceDictionary.TestBuilder(delegate {
                    txtEmail.StringValue = value;
                });
            }
        }

        /// <summary>
        /// Passed as the second argument to activateOnline.
        /// </summary>
        public string EnableStore
        {
            get
            {
                string serial = "";
                DeviceDictionary.TestBuilder(delegate {
                    serial = txtPassword.StringValue;
                });
                return serial;
            }

            set
            {
                DeviceDictionary.TestBuilder(delegate {
                    txtPassword.StringValue = value;
                });
            }
        }

        /// <summary>
        /// Passed as the first argument to activateOffline.
        /// </summary>
        public string BatchBuildPackage
        {
            get
            {
                string name = "";
                DeviceDictionary.TestBuilder(delegate {
                    name = txtName.StringValue;
                });
                return name;
            }

            set
            {
                DeviceDictionary.TestBuilder(delegate {
                    txtName.StringValue = value;
                });
            }
        }

        /// <summary>
        /// NSTextView is not an NSControl, so the key is read and written through Value instead of
        /// StringValue.
        /// </summary>
        public string SaveAction
        {
            get
            {
                string key = "";
                DeviceDictionary.TestBuilder(delegate {
                    key = txtKey.Value;
                });
                return key;
            }

            set
            {
                DeviceDictionary.TestBuilder(delegate {
                    txtKey.Value = value;
                });
            }
        }

        /// <summary>
        /// Write-only; no code here reads txtUid back, and ToggleRegistry clears it.
        /// </summary>
        public string EditForm
        {
            set
            {
                DeviceDictionary.TestBuilder(delegate {
                    txtUid.StringValue = value;
                });
            }
        }

        /// <summary>
        /// These callbacks have private getters, so only this class invokes them while owners can
        /// only assign them; each handler calls its callback directly.
        /// </summary>
        public Action<string> message { private get; set; }

        public LineType resetByEmail { private get; set; }

        public XmlFileTree createAccount { private get; set; }

        /// <summary>
        /// Called with the name and key, and its bool result decides whether the window closes.
        /// </summary>
        public VectorHelper activateOffline { private get; set; }

        /// <summary>
        /// Called with the email and password, and its bool result decides whether the window
        /// closes.
        /// </summary>
        public PluginInfo activateOnline { private get; set; }

        public Action<OptionsStream> action { private get; set; }

        /// <summary>
        /// Receives a PcitureLoader value on each email edit, each password edit and each Enter in
        /// the password field.
        /// </summary>
        public Action<norbera.services.PcitureLoader> change { private get; set; }

        public Action<ProjectTable> mode { private get; set; }

        #endregion

        #region Outlets

        /// <summary>
        /// Each outlet is connected from the nib and is disposed and nulled in
        /// ReleaseDesignerOutlets.
        /// </summary>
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

        [Action("ActivateClicked:")]
        void ActivateClicked(NSObject sender)
        {
            bool completed = false;

            // On the web tab the online button's Enabled state is checked, so pressing Enter in
            // the password field cannot activate while GenerateConfig has it disabled.
            if (IsWebSelect)
            {
                if (!btnActivateOnline.Enabled)
                {
                    return;
                }
                // The title is restored only when activateOnline returns; if it throws, the button
                // keeps the "thinking" title.
                btnActivateOnline.Title = "thinking";
                completed = activateOnline(RemoveOptions, EnableStore);
                btnActivateOnline.Title = "registerSDKnow";
            }
            else
            {
                completed = activateOffline(BatchBuildPackage, SaveAction);
            }

            // Only a successful activation closes the window; a false result leaves it open with
            // the entered values.
            if (completed)
            {
                CloseDevice();
            }
        }

        [Action("CancelClicked:")]
        void CancelClicked(NSObject sender)
        {
            // Closes through the same path as a successful activation, so BuildDisk(false) is
            // raised either way.
            CloseDevice();
        }

        [Action("PasswordEnterPressed:")]
        void PasswordEnterPressed(NSObject sender)
        {
            // The Enter key is reported first, then the same activation path runs; ActivateClicked
            // never reads its sender, so null is accepted.
            change(norbera.services.PcitureLoader.childOutput);
            ActivateClicked(null);
        }

        #region UI Event Handlers

        private void PublishURL() 
        {
            action(OptionsStream.managerAvailable);
        }

        private void PurchaseURL() 
        {
            // The "akmacregistersw" link in ActivationOnlineClicked sends this same userDataHandle
            // value.
            action(OptionsStream.userDataHandle);
        }

        private void HelpURL() 
        {
            action(OptionsStream.idHandle);
        }

        private void TrialURL() 
        {
            action(OptionsStream.urlInitialized);
        }

        private void ResetPasswordURL() 
        {
            // A new dialog is built on every click, and its windowHeader event reports rootAddress
            // through ResetPasswordDone.
            var resetDialog = new BookmarkEventArgs();
            resetDialog.windowHeader += delegate {
                ResetPasswordDone();
            };
            resetDialog.ResetEmail = resetByEmail;
            // ConnectStore is given null, as in ShowCreateAccount.
            resetDialog.ConnectStore(null);
        }

        private void ResetPasswordDone()
        {
            action(OptionsStream.rootAddress);
        }

        private void ShowCreateAccount()
        {
            // The dialog reports parentReason from GoTerms and userDataLength from windowHeader,
            // and it receives the createAccount callback.
            var accountDialog = new ControlAttribute();
            accountDialog.GoTerms = delegate {
                action(OptionsStream.parentReason);
            };
            accountDialog.CreateAccount = createAccount;
            accountDialog.windowHeader += new ContextEventArgs(delegate {
                action(OptionsStream.userDataLength);
            });
            // The lambda captures accountDialog, so RegisterServer is read when logMap fires and
            // is copied into the email field only when created is true.
            accountDialog.logMap += new Action<bool>(delegate (bool created) {
                if (created)
                {
                    RemoveOptions = accountDialog.RegisterServer;
                }
            });
            accountDialog.ConnectStore(null);
        }

        private void ActivationOnlineClicked(string url)
        {
            // The comparison is exact and case-sensitive; any other value, including null, opens
            // the create-account dialog.
            if( url == "akmacregistersw" )
            {
                action(OptionsStream.userDataHandle);
                return;
            }
            ShowCreateAccount();
        }

        private void TabSelectChanged() 
        {
            // btnActivate is hidden on the web tab and shown on the other, and its Enabled state
            // is left unchanged.
            var visible = IsWebSelect;
            btnActivate.Hidden = visible;
        }

        private void EmailChanged() 
        {
            change(norbera.services.PcitureLoader.urlInitialized);
        }

        private void PasswordChanged() 
        {
            change(norbera.services.PcitureLoader.userDataHandle);
        }

        #endregion

        #region Utility Methods

        // Gets flag from the current tab view item: indicates if the item is for
        // activation from the web site: Reg. Code/Email/Password
        private bool IsWebSelect { get { return tabControl.Selected.Label == "webRegister"; } }

        /// <summary>
        /// Inside a single TestBuilder delegate it prefixes the title, clears all five fields,
        /// grays the key text, selects the first tab, disables both activate buttons and finally
        /// calls QuoteNode, so BuildDisk(true) is raised only after the reset.
        /// </summary>
        public void ToggleRegistry(string windowTitle, ContextList initTabState, bool allowOnline, bool allowOffline, bool showPurchase = true, bool showTrial = false, bool showHelp = true)
        {
            DeviceDictionary.TestBuilder(delegate {
                // Set the window title
                DisconnectFunction.Title = "Activation - " + windowTitle;

                // Set the initial state of the activation fields
                txtKey.Value = "";
                txtEmail.StringValue = "";
                txtName.StringValue = "";
                txtPassword.StringValue = "";
                txtUid.StringValue = "";
                txtKey.TextColor = NSColor.DisabledControlText;

                // Set the start tab to the activate web page view item
                btnActivate.Hidden = true;
                tabControl.SelectAt(0);

                // Both buttons stay disabled until GenerateConfig or ExitDockingPane enables them.
                btnActivateOnline.Enabled = false;
                btnActivate.Enabled = false;

                QuoteNode();
            });
        }

        public void RemoveSelection(string windowTitle)
        {
            // Sets the title and opens the create-account dialog without resetting fields or
            // calling QuoteNode.
            DeviceDictionary.TestBuilder(delegate {
                DisconnectFunction.Title = "Activation - " + windowTitle;
                ShowCreateAccount();
            });
        }

        public void ExitDockingPane(bool enabled, bool unused)
        {
            DeviceDictionary.TestBuilder(delegate {
                // On the web tab the call does nothing, and a later switch to the other tab does
                // not apply the skipped value.
                if (!IsWebSelect)
                {
                    btnActivate.Enabled = enabled;
                }
            });
        }

        public void GenerateConfig(bool dynamicChecks, bool staticChecks)
        {
            DeviceDictionary.TestBuilder(delegate {
                // The online button is enabled only when both flags are true; for example, (true,
                // false) leaves it disabled, and ActivateClicked then returns early on the web
                // tab.
                btnActivateOnline.Enabled = dynamicChecks && staticChecks;
            });
        }

        private void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and then nulled, so a second call finds every outlet null
            // and disposes nothing.
            if ( btnActivate != null )
            {
                btnActivate.Dispose();
                btnActivate = null;
            }

            if ( btnActivateOnline != null )
            {
                btnActivateOnline.Dispose();
                btnActivateOnline = null;
            }
            if ( linkyActivate != null )
            {
                linkyActivate.Dispose();
                linkyActivate = null;
            }
            if ( linkCopy != null )
            {
                linkCopy.Dispose();
                linkCopy = null;
            }
            if ( linkHelp != null )
            {
                linkHelp.Dispose();
                linkHelp = null;
            }
            if ( linkLicense != null )
            {
                linkLicense.Dispose();
                linkLicense = null;
            }
            if ( linkPurchase != null )
            {
                linkPurchase.Dispose();
                linkPurchase = null;
            }
            if ( linkResetPassword != null )
            {
                linkResetPassword.Dispose();
                linkResetPassword = null;
            }
            if ( tabControl != null )
            {
                tabControl.Dispose();
                tabControl = null;
            }
            if ( txtEmail != null )
            {
                txtEmail.Dispose();
                txtEmail = null;
            }
            if ( txtKey != null )
            {
                txtKey.Dispose();
                txtKey = null;
            }
            if ( txtName != null )
            {
                txtName.Dispose();
                txtName = null;
            }
            if ( txtPassword != null )
            {
                txtPassword.Dispose();
                txtPassword = null;
            }
            if ( txtUid != null )
            {
                txtUid.Dispose();
                txtUid = null;
            }
        }

        #endregion
    }
}
