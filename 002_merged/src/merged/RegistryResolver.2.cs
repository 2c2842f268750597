/*
 * Adds audio preview to NodeContext. A token supplies a file path and a disposable registration,
 * the file plays through AVAudioPlayer, and driveToken with Playing track the current playback.
 * RebuildDialog(token) toggles: if audio is playing it stops, and when the same token comes again
 * it only clears it and calls AddNetwork; otherwise it starts the given token. Setting Playing to
 * false runs audioAction, which disposes the registration once. The virtual hooks
 * ProcessSelection, AddNetwork, HideControl and DisposeMemory throw unless a subclass overrides
 * them.
 */
using System;
using AppKit;
using System.Linq;
using AVFoundation;
using Foundation;
using ObjCRuntime;
using norbera.presenter;

namespace merged
{
    public abstract class RegistryResolver<A, T1, T2> : NodeContext<A, T1, T2>
        where A : NSView, ServerTable<T1>
        where T1 : DataViewModel
    {
        [Export ("initWithCoder:")]
        public RegistryResolver (NSCoder coder)
            : base (coder)
        {
        }

        private AVAudioPlayer audioPlayer;
        private bool isPlaying;
        private Action audioAction = () => {};

        private DriveToken driveToken;

        public RegistryResolver ()
            : base ()
        {
        }

        public RegistryResolver (IntPtr handle)
            : base (handle)
        {
        }

        private bool Playing {
            get {
                return isPlaying;
            }
            set {
                // The field is assigned inside the test, and audioAction runs only when the new
                // value is false; setting true runs nothing.
                if (!(isPlaying = value))
                    audioAction.Invoke ();
            }
        }

        /// <summary>
        /// Subscribed to the player's FinishedPlaying event, so it runs when playback ends on its
        /// own.
        /// </summary>
        private void OnFinishedPlaying (object? sender, EventArgs _)
        {
            Playing = false;

            if (driveToken != null)
                driveToken.IsPlaying = false;

            ProcessSelection ();
        }

        protected virtual void ProcessSelection ()
        {
            throw new NotImplementedException ();
        }

        #region Tool

        protected virtual void AddNetwork ()
        {
            throw new NotImplementedException ();
        }

        protected void RebuildDialog (DriveToken token)
        {
            try {
                if(Playing) {
                    StopPlaying ();

                    if (driveToken != null && driveToken == token) {
                        driveToken = null;
                        AddNetwork ();

                        return;
                    }
                }

                InsertDeployment (token);
            } catch {
                Playing = false;
                driveToken = null;
            }
        }

        private static void ShowError (Exception e)
        {
            var sb = new DiskQueue (norbera.presenter.Resources.Strings.kErrorWarning, 
                           String.Join (System.Environment.NewLine, DialogQueue.FormatMenuItem (e).Select (x => x.variableHandle + ": " + x.uriList)),
                           null, null, null);

            _ = EditorOptions.FormatMenuItem (sb);
        }

        #endregion

        #region Plugin

        private void InsertDeployment (DriveToken token)
        {
            IDisposable? registration;
            string file;
            try {
                // If the token cannot produce a file, the error is shown to the user and nothing
                // is played.
                registration = token.ConnectLine (out file);
            } catch (Exception ex) {
                ShowError (ex);
                return;
            }

            // Disposal is deferred until Playing becomes false; the action then replaces itself
            // with a no-op, so the registration is disposed at most once.
            audioAction = () => {
                registration.Dispose ();
                audioAction = () => {};
            };

            var url = new NSUrl (new NSString (file), false);
            audioPlayer = AVAudioPlayer.FromUrl (url);
            audioPlayer.FinishedPlaying += OnFinishedPlaying;
            if (!audioPlayer.PrepareToPlay () || !audioPlayer.Play ()) {
                ShowError (new InvalidOperationException (norbera.presenter.Resources.Strings.kAudioPlayErrorMessage));
                return;
            }

            // State is recorded only after Play succeeds, so a later call with the same token is
            // treated as a stop.
            token.IsPlaying = true;
            driveToken = token;
            Playing = true;

            HideControl ();
        }

        protected virtual void HideControl ()
        {
            throw new NotImplementedException ();
        }

        private void StopPlaying ()
        {
            if (audioPlayer != null)
                audioPlayer.Stop ();
            if (driveToken != null)
                driveToken.IsPlaying = false;

            Playing = false;

            DisposeMemory ();
        }

        protected virtual void DisposeMemory ()
        {
            throw new NotImplementedException ();
        }

        #endregion
    }
}
