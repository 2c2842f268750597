/*
 * Specializes the PDF export base for notes. SavePage wraps each note in its own one-element
 * group. ConnectLine records the group's first note before the base class renders it, and
 * JoinMemory takes 50 points off the usable height. FormatAction builds a heading string from that
 * recorded note and the current time. promptName shows a two-button dialog about a name and
 * returns the entered text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed partial class ConfigQueue : RegistryStream<Note>
    {
        private static float variableHandle;

        private static float uriList;

        private int noteIndex;

        private Note currentNote;

        /// <summary>
        /// Returns the dialog's variableHandle text only when arf is 0; any other answer gives an
        /// empty string, so callers cannot tell a cancel from an empty entry.
        /// </summary>
        private Func<string, string> promptName = delegate (string name)
        {
            string result = "";
            MenuItemManager answer = ActivatorResolver.akj.message.FormatMenuItem(string.Format(WindowSite.FormatMenuItem(71837), name), WindowSite.FormatMenuItem(71886), new string[2]
            {
                WindowSite.FormatMenuItem(47582),
                WindowSite.FormatMenuItem(63692)
            }, new QueueSettings.DialogDictionary[2]
            {
                QueueSettings.DialogDictionary.variableHandle,
                QueueSettings.DialogDictionary.versionInstance
            }, VectorContext.versionInstance);
            if (answer.arf == 0)
            {
                result = answer.variableHandle;
            }
            return result;
        };

        public ConfigQueue(byte[] headerImageBytes, byte[] footerImageBytes, EmulatorSet[] fonts)
            : base(headerImageBytes, footerImageBytes, fonts)
        {
        }

        protected override IEnumerable<IEnumerable<Note>> SavePage(IEnumerable<Note> collection)
        {
            return PcitureHelper.FormatMenuItem(collection, (Note item) => new List<Note> { item });
        }

        public override string ConnectLine(IEnumerable<Note> values, string name)
        {
            // Set before base.ConnectLine runs, so FormatAction, which reads currentNote, sees
            // this group's note. An empty values sequence throws here from First.
            currentNote = values.First();
            return base.ConnectLine(values, name);
        }

        protected override double JoinMemory()
        {
            // Subtracts the 50-point footer band drawn by BuildControl from the space left under
            // topMargin. For example, on a 792-point page with the 75-point margin, this gives 792
            // - 75 - 50 = 667.
            return base.JoinMemory() - 50.0;
        }

        private string FormatAction()
        {
            string format = WindowSite.FormatMenuItem(71637);
            // Throws if ConnectLine has not yet set currentNote.
            string noteType = PcitureHelper.FormatMenuItem(currentNote.NoteType);
            string text;
            DateTime now = DateTime.Now;
            string dateText = now.ToString(WindowSite.FormatMenuItem(10435));
            now = DateTime.Now;
            text = string.Format(format, noteType, dateText, now.ToString(WindowSite.FormatMenuItem(71698)).ToUpper());
            // Notes of type 0 get an extra suffix after the formatted type, date and upper-cased
            // time.
            if (currentNote.NoteType == 0)
            {
                return text + WindowSite.FormatMenuItem(71721);
            }
            return text;
        }
	}
}
