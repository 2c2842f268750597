/*
 * Exports voicemail items: their recordings are handed to the FileDictionary base export, and the
 * full voicemail list is then written as JSON under extractDirectory. EnableStore reports 1
 * whatever the outcome.
 */
using merged;

namespace norbera.presenter.ViewModels
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;

    using norbera.presenter.DataViewModels;

    using Newtonsoft.Json;

    [ViewResolver(1, true, false, 0)]
    internal sealed class Toolbar : FileDictionary
    {
        public override string BatchBuildPackage {
            get {
                return PartitionFactory.ToggleRegistry(26240);
            }
        }

        public override int EnableStore {
            get {
                return 1;
            }
        }

        protected override DVMTagAttribute[] AttachStore {
            get {
                return new[] {
                    merged.ActionLoader.JoinCommand(typeof(VoicemailVM))
                };
            }
        }

        public override void ConnectPath (params DataViewModel[] a)
        {
            var voicemails = a.Select (v => v as VoicemailVM).ToArray ();
            // Voicemails without a recording are skipped, so the base export only sees existing
            // recordings.
            var sounds = voicemails.Select (v => v.recording).Where (v => v != null).ToArray ();
            base.ConnectPath (sounds);
            // This is set after the base call, so the total reflects the recording count, e.g. 3
            // voicemails with 2 recordings give 2.
            normalTotalSelectedCount = sounds.Count ();
            var voicemailListJson = JsonConvert.SerializeObject (voicemails);
            CommandTree.ToggleRegistry (Path.Combine (extractDirectory, PartitionFactory.ToggleRegistry(81387)), voicemailListJson, Encoding.UTF8);
        }
    }
}
