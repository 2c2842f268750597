/*
 * Maps each voicemail to a toolbox item holding its index, formatted date, sender and duration in
 * seconds, plus a callback that decodes the recording only when invoked.
 */
using norbera.presenter.DataViewModels;
using System;
using System.Threading;

namespace merged
{
    public sealed class OptionsList : MenuInfo<VoicemailVM, ToolboxService>
    {
        public OptionsList() : base()
        {

        }

        protected override ToolboxService FormatMenuItem(int index, VoicemailVM container)
        {
            return new ToolboxService(index, PathToken.FormatMenuItem(container.date), ReferenceResolver.ExtractPlugin(container), container.sender, TimeSpan.FromSeconds(container.duration), () => DecodeRecording(container));
        }

        private static EmulatorTree DecodeRecording(VoicemailVM container)
        {
            if (container.recording == null || container.recording.native == null)
                throw new System.Exception(WindowSite.FormatMenuItem(66567));

            EmulatorTree decoder = EditorOptions.FormatMenuItem(MethodList.FormatMenuItem(container.recording.native));
            // Blocks until the native recording has been written into the decoder, so the caller
            // gets a filled decoder; missing recording data throws before this point.
            container.recording.native.IncreaseServer(EmulatorTree.ConnectLine(decoder), CancellationToken.None).Wait();
            return decoder;
        }
    }
}
