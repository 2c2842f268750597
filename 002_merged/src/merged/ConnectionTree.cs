/*
 * Prepares chat messages for display by setting layout flags lazily as a sequence is walked.
 * PublishResource chains ApplyDatesAndTics and then ApplyShowName, so no flag is set until the
 * result is enumerated, and each message gets both passes in input order. The date pass keeps
 * per-conversation state keyed by SearchToolbar. DeleteBitmap and IsSeparated compare two
 * neighbouring messages, and QuoteBookmark builds a synthetic thread header. NodeList wraps a
 * DialogList, forwards most fields to it and keeps the layout flags itself; UncheckSelection
 * numbers its instances so CompareTo can order equal dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;
using Contact = norbera.presenter.DataViewModels.Contact;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
    public static class ConnectionTree
    {
        /// <summary>
        /// Returns the ToggleVector text wrapped in two resource strings, but only for a message
        /// from someone else whose name is shown; otherwise, or when that text is null or empty,
        /// returns null.
        /// </summary>
        public static string IncreaseFile(AspectConverter currentMessage)
        {
            var threadReply = AssemblyConverter.ToggleVector(currentMessage);
            if (currentMessage.ShowName && !currentMessage.IsFromMe && threadReply != null && threadReply != "")
                return MemoryDesigner.PublishResource(66804) + threadReply + MemoryDesigner.PublishResource(2664);
            return null;
        }

        /// <summary>
        /// Runs lazily: each message passes through the date pass first and the name pass second,
        /// so both flags are set by the time the caller receives it.
        /// </summary>
        public static IEnumerable<AspectConverter> PublishResource(IEnumerable<AspectConverter> allMessages) =>
            ApplyShowName(ApplyDatesAndTics(allMessages));

        private static IEnumerable<AspectConverter> ApplyShowName(IEnumerable<AspectConverter> sortedMessages)
        {
            // The setting is read once, when enumeration starts, not for each message.
            var showAllNames = DeviceToken.ald.AttachClient;
            foreach (var message in sortedMessages)
            {
                // Own messages never show a name; others show it in group chats, or in any chat
                // when the setting is on.
                message.ShowName = !message.IsFromMe && (showAllNames || message.IsGroupChat);
                yield return message;
            }
        }

        private static IEnumerable<AspectConverter> ApplyDatesAndTics(IEnumerable<AspectConverter> allMessages)
        {
            // With this setting on, every message shows its date and keeps its existing tic and
            // spacing values.
            if (DeviceToken.ald.AttachClient)
            {
                foreach (var message in allMessages)
                {
                    message.ShowDate = true;
                    yield return message;
                }
            }
            else
            {
                // Both maps are keyed by SearchToolbar: one holds the last message seen in each
                // conversation, the other the date of the last message there that showed a date.
                var dictionary = new Dictionary<string, AspectConverter>();
                var dictionary2 = new Dictionary<string, DateTime>();
                foreach (var message in allMessages)
                {
                    var currentMessage = message;
                    // On a conversation's first message the lookup misses, time is
                    // DateTime.MinValue and the gap is huge, so that message always shows its
                    // date.
                    dictionary2.TryGetValue(currentMessage.SearchToolbar, out var time);
                    dictionary.TryGetValue(currentMessage.SearchToolbar, out var aspectConverter);
                    // The gap is measured from the last shown date, not from the previous message;
                    // for messages at 10:00, 10:30 and 11:10, only 10:00 and 11:10 show dates.
                    var num = (currentMessage.Date - time).TotalHours;
                    currentMessage.ShowDate = num > 1.0 || num < -1.0;
                    currentMessage.ShowTic = false;
                    currentMessage.MessageSpacing = MemoryDesigner.PublishResource(66883);
                    // A tic and the other spacing apply when the actor and group match the
                    // conversation's previous message and the thread state qualifies: a thread
                    // reply after a normal message, the last message in a thread, or a known
                    // earlier thread count.
                    if (currentMessage.Actor == aspectConverter?.Actor &&
                        currentMessage.Group == aspectConverter?.Group &&
                        ((currentMessage.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.ThreadReply &&
                          aspectConverter != null &&
                          aspectConverter.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.Normal) ||
                         currentMessage.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.LastMessageInThread ||
                         currentMessage.ThreadInfo?.PreviousThreadMessageCount != null))
                    {
                        currentMessage.ShowTic = true;
                        currentMessage.MessageSpacing = MemoryDesigner.PublishResource(66898);
                    }
                    yield return currentMessage;
                    // State is updated only after the caller has received the message, so stopping
                    // the enumeration early leaves that message unrecorded.
                    if (currentMessage.ShowDate)
                        dictionary2[currentMessage.SearchToolbar] = currentMessage.Date;
                    dictionary[currentMessage.SearchToolbar] = currentMessage;
                }
            }
        }

        /// <summary>
        /// Needs message.ThreadInfo to be non-null. The header is dated one millisecond after the
        /// message, so sorting by date places it right after that message.
        /// </summary>
        public static AspectConverter QuoteBookmark(AspectConverter message) => new NodeList(new Sms
        {
            Message = message.ThreadInfo.PreviousThreadHeader,
            ThreadInfo = new ReferenceEventArgs {DeleteBitmap = ReferenceEventArgs.ReplyTypes.ThreadHeader,
                PreviousThreadMessageCount = message.ThreadInfo.PreviousThreadMessageCount},
            IsFromMe = message.ThreadInfo.IsFromMe,
            Date = message.Date.Add(new TimeSpan(0, 0, 0, 0, 1)),
            Group = message.Group,
            Attachments = new List<OptionsTable>(),
            iMessage = false
        });

        /// <summary>
        /// Returns (separated, show-break). The second value is also true when, in a group chat,
        /// the previous message came from someone else and the sender or group changes, or a thread
        /// header follows a message without default thread state.
        /// </summary>
        public static (bool, bool) DeleteBitmap(AspectConverter currentMessage, AspectConverter previousMessage)
        {
            var flag = IsSeparated(currentMessage, previousMessage);
            var sortedTimestampReply = flag;
            if (previousMessage.IsGroupChat)
                if (!previousMessage.IsFromMe &&
                    (previousMessage.Actor != currentMessage.Actor ||
                     previousMessage.Group != currentMessage.Group ||
                     (currentMessage.ThreadInfo?.PreviousThreadHeader != null &&
                      (previousMessage.ThreadInfo == null ||
                       previousMessage.ThreadInfo.DeleteBitmap != default(ReferenceEventArgs.ReplyTypes)))))
                    sortedTimestampReply = true;
            return (flag, sortedTimestampReply);
        }

        /// <summary>
        /// True when the dates are more than one hour apart in either direction or the groups
        /// differ; 10:00 against 11:30 gives 1.5 hours, so true.
        /// </summary>
        private static bool IsSeparated(AspectConverter currentMessage, AspectConverter previousMessage) =>
            (currentMessage.Date - previousMessage.Date).TotalHours is var totalHoursApart &&
            (totalHoursApart > 1.0 || totalHoursApart < -1.0 || currentMessage.Group != previousMessage.Group);

        /// <summary>
        /// Holds ShowDate, MessageSpacing, ShowName and ShowTic itself, so wrapping the same inner
        /// message twice gives two independent sets of layout flags.
        /// </summary>
        public class NodeList : AspectConverter, DialogList, OptionsType, ControlFactory, OptionsResolver, IconTree, IComparable
        {
            private bool showDate;
            private string messageSpacing;
            private readonly DialogList innerMessage;

            public NodeList(DialogList message)
            {
                innerMessage = message;
            }

            public virtual bool ShowName { get; set; }
            public virtual bool ShowTic { get; set; }

            public string Id
            {
                get => innerMessage.Id;
                set => innerMessage.Id = value;
            }

            public DialogList CloseEditor => innerMessage;

            public bool IsFromMe
            {
                get => innerMessage.IsFromMe;
                set => innerMessage.IsFromMe = value;
            }

            public string Group
            {
                get => innerMessage.Group;
                set => innerMessage.Group = value;
            }

            public DateTime Date
            {
                get => innerMessage.Date;
                set => innerMessage.Date = value;
            }

            public bool IsGroupChat => innerMessage.IsGroupChat;

            public virtual string Message
            {
                // Leading U+FFFC object-replacement characters are stripped on read, while the
                // stored text keeps them.
                get => innerMessage.Message?.TrimStart('￼');
                set => innerMessage.Message = value;
            }

            public string State
            {
                get => innerMessage.State;
                set => innerMessage.State = value;
            }

            public bool deleted
            {
                get => innerMessage.deleted;
                set => innerMessage.deleted = value;
            }

            public string MessageType => innerMessage.MessageType;

            public virtual List<OptionsTable> Attachments
            {
                get => innerMessage.Attachments;
                set => innerMessage.Attachments = value;
            }

            public string Actor
            {
                get => innerMessage.Actor;
                set => innerMessage.Actor = value;
            }

            public Contact contact
            {
                get => innerMessage.contact;
                set => innerMessage.contact = value;
            }

            public bool selected
            {
                get => innerMessage.selected;
                set => innerMessage.selected = value;
            }

            public bool maskedInPreviewer
            {
                get => innerMessage.maskedInPreviewer;
                set => innerMessage.maskedInPreviewer = value;
            }

            public virtual bool ShowDate
            {
                get => showDate;
                set => showDate = value;
            }

            public bool SelectFile
            {
                // Reads false for non-Sms messages, and the setter ignores them.
                get => innerMessage is Sms && (innerMessage as Sms).iMessage;
                set
                {
                    if (innerMessage is Sms) (innerMessage as Sms).iMessage = value;
                }
            }

            public virtual string MessageSpacing
            {
                get => messageSpacing;
                set => messageSpacing = value;
            }

            /// <summary>
            /// Conversation key used by ApplyDatesAndTics: the group, else the actor, else a fixed
            /// resource string.
            /// </summary>
            public string SearchToolbar => innerMessage.Group ?? innerMessage.Actor ?? MemoryDesigner.PublishResource(66815);

            public virtual ReferenceEventArgs ThreadInfo
            {
                get => innerMessage.ThreadInfo;
                set => innerMessage.ThreadInfo = value;
            }

            /// <summary>
            /// Set only by UncheckSelection; it stays 0 until that runs.
            /// </summary>
            private int OrderDisambiguator { get; set; }

            public int CompareTo(object obj)
            {
                // Any instance sorts after null; comparing with a different type throws.
                if (obj == null) return 1;

                if(!(obj is NodeList otherList))
                    throw new Exception(MemoryDesigner.PublishResource(66828));

                // For equal dates the operands are swapped, so a higher disambiguator sorts first:
                // messages numbered 0, 1 and 2 sort as 2, 1, 0.
                return Date != otherList.Date ? Date.CompareTo(otherList.Date) : otherList.OrderDisambiguator.CompareTo(OrderDisambiguator);
            }

            public static IEnumerable<AspectConverter> UncheckSelection(IEnumerable<AspectConverter> allMessages)
            {
                var keyValuePairs = new Dictionary<DateTime, int>();

                // Cast throws InvalidCastException for elements of other types; a null element
                // casts to null and raises ArgumentException.
                foreach (var message in allMessages.Cast<NodeList>())
                {
                    if (message == null) throw new ArgumentException();
                    // The first message with a given Date gets 0 and later ones get 1, 2 and so
                    // on, because the pre-increment stores and returns the new count.
                    message.OrderDisambiguator = keyValuePairs.ContainsKey(message.Date)
                        ? ++keyValuePairs[message.Date]
                        : keyValuePairs[message.Date] = 0;
                    yield return message;
                }
            }
        }
    }
}
