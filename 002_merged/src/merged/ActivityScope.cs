/*
 * Decides, for each chat message in a list, whether to show a date divider and the sender's name,
 * and rewrites group labels. Raw XmlFileResolver models are wrapped in OutlineCollection adapters.
 * ShowDate is set from gaps of more than an hour, and the MethodFactory overload of ConnectLine
 * then sets ShowName from changes of sender. Every pipeline is a lazy iterator, so flags are
 * written only as the caller enumerates. fca is separate: it relabels grouped messages with a
 * joined list of sender names.
 */
namespace merged
{
    #region physicalFile/Cache/ActivityScope.cs

    using System;
    using System.Collections.Generic;
    using norbera.presenter.DataViewModels;
    using System.Linq;

    public static class ActivityScope
    {
        /// <summary>
        /// Returns true when the global flag is set or the message is more than one hour after
        /// lastDate. The comparison is strict, so a message exactly 60 minutes later gets no
        /// divider.
        /// </summary>
        static bool FormatMenuItem(ReferenceConverter m, DateTime lastDate) => ActivatorResolver.akq.FormatMenuItem || m.Date - lastDate > new TimeSpan(1, 0, 0);

        /// <summary>
        /// Yields each distinct sender string once, taken from messages not sent by the current
        /// user, in the order each first appears.
        /// </summary>
        public static IEnumerable<string> FormatMenuItem(IEnumerable<ReferenceConverter> messageCollection) => messageCollection
            .Where(m => !m.IsFromMe)
            .Select(m => PcitureHelper.FormatMenuItem((PackageProvider)m))
            .Distinct();

        public static void fca(IEnumerable<ReferenceConverter> messageCollection)
        {
            // GroupBy reads the whole source on the first MoveNext, so rewriting Group inside the
            // loop does not change which group a message belongs to.
            using var messageListIter = messageCollection.Where(message => message.Group?.Contains(WindowSite.FormatMenuItem(66656)) == true)
                .GroupBy(m => m.Group)
                .Select(g => g.ToList()).GetEnumerator();
            while (messageListIter.MoveNext())
            {
                var messageList = messageListIter.Current;

                // Every message in one group gets the same label: its distinct non-own senders
                // joined by the separator. With senders A, B, A the label is A, the separator,
                // then B.
                var timeGroupStr = string.Join(WindowSite.FormatMenuItem(66638), ActivityScope.FormatMenuItem(messageList));
                foreach (var message in messageList)
                {
                    message.Group = timeGroupStr;
                }
            }
        }

        /// <summary>
        /// Returns null unless the name is meant to be shown, the message is from someone else, and
        /// the resolved actor is non-empty. Otherwise it returns the actor wrapped in a fixed
        /// prefix and suffix.
        /// </summary>
        public static string FormatMenuItem(MethodFactory m)
        {
            var mActor = PcitureHelper.FormatMenuItem((PackageProvider)m);
            if (m.ShowName && !m.IsFromMe && mActor != null && mActor != "")
                return $"{WindowSite.FormatMenuItem(66645)}{mActor}{WindowSite.FormatMenuItem(2768)}";
            return null;
        }

        public static IEnumerable<MethodFactory> FormatMenuItem(IEnumerable<MethodFactory> messageCollection)
        {
            // Dates are set first and names second. Both steps run only while the result is
            // enumerated.
            foreach (var m in ConnectLine(CheckPage(messageCollection)))
            {
                yield return m;
            }
        }

        public static IEnumerable<MethodFactory> FormatMenuItem(IEnumerable<XmlFileResolver> msgCollection)
        {
            // The inner call wraps the models and sets ShowDate and a provisional ShowName. The
            // outer call replaces ShowName based on changes of sender.
            foreach (var m in ConnectLine(ConnectLine(msgCollection)))
            {
                yield return m;
            }
        }


        /// <summary>
        /// Adapter that forwards every message property to the wrapped model, except ShowDate and
        /// ShowName, which live only on the wrapper.
        /// </summary>
        public sealed class OutlineCollection : MethodFactory, ReferenceConverter, PackageProvider, ActivitySet, VectorTree
        {
            public bool ShowDate { get; set; } = false;

            public bool ShowName { get; set; } = false;

            private readonly XmlFileResolver messageModel;

            public string Id { get => this.messageModel.Id; set => this.messageModel.Id = value; }
            public bool IsFromMe { get => this.messageModel.IsFromMe; set => this.messageModel.IsFromMe = value; }
            public string Group { get => this.messageModel.Group; set => this.messageModel.Group = value; }
            public DateTime Date { get => this.messageModel.Date; set => this.messageModel.Date = value; }
            public string Message
            {
                // Leading object replacement characters are removed only when reading. The stored
                // text keeps them.
                get => this.messageModel.Message?.TrimStart('￼'); 
                set => this.messageModel.Message = value; 
            }
            public string State { get => this.messageModel.State; set => this.messageModel.State = value; }
            public bool deleted { get => this.messageModel.deleted; set => this.messageModel.deleted = value; }
            public string MessageType => this.messageModel.MessageType;
            public List<MenuItemResolver> Attachments { get => this.messageModel.Attachments; set => this.messageModel.Attachments = value; }
            public string Actor { get => this.messageModel.Actor; set => this.messageModel.Actor = value; }
            public Contact contact { get => this.messageModel.contact; set => this.messageModel.contact = value; }
            public bool selected { get => this.messageModel.selected; set => this.messageModel.selected = value; }
            public bool maskedInPreviewer { get => this.messageModel.maskedInPreviewer; set => this.messageModel.maskedInPreviewer = value; }
            /// <summary>
            /// True only for an Sms model with iMessage set. For any other model type, setting it
            /// has no effect.
            /// </summary>
            public bool FormatMenuItem { get => this.messageModel is Sms sms && sms.iMessage; set { if (this.messageModel is Sms sms) sms.iMessage = value; } }

            public OutlineCollection(XmlFileResolver messageModel)
            {
                this.messageModel = messageModel;
            }
        }

        private static IEnumerable<MethodFactory> ConnectLine(IEnumerable<MethodFactory> list)
        {
            // The flag is read once, so each message in this pass uses the same value.
            var isShowName = ActivatorResolver.akq.FormatMenuItem;
            var messageIter = list.GetEnumerator();

            // If there is at most one distinct actor (including none), each message gets the
            // global flag instead of comparing senders.
            if (!PcitureHelper.FormatMenuItem<MethodFactory, string>(list, msg => msg.Actor).Distinct().Skip(1).Any())
            {
                foreach (var m in list)
                {
                    m.ShowName = isShowName;
                    yield return m;
                }
                yield break;
            }

            string lastActor = null;
            while (messageIter.MoveNext())
            {
                var message = messageIter.Current;
                // A name is shown for a message from someone else whose actor differs from the
                // last named sender.
                message.ShowName = !message.IsFromMe && lastActor != message.Actor;
                // Own messages do not reset lastActor. For A, A, me, A only the first A gets a
                // name, while A, B shows both.
                lastActor = lastActor != null && !message.ShowName ? lastActor : message.Actor;
                yield return message;
            }
        }

        private static IEnumerable<MethodFactory> CheckPage(IEnumerable<MethodFactory> list)
        {
            // An empty input yields nothing. Otherwise the first message always gets a date.
            var modelIter = list.GetEnumerator();
            if (!modelIter.MoveNext())
                yield break;

            var firstModel = modelIter.Current;
            var dividerDate = firstModel.Date;
            firstModel.ShowDate = true;
            yield return firstModel;

            while (modelIter.MoveNext())
            {
                var nthModel = modelIter.Current;
                var isShowDate = FormatMenuItem((ReferenceConverter)nthModel, dividerDate);
                nthModel.ShowDate = isShowDate;
                // The divider moves only when a date is shown. For 10:00, 10:40, 11:05 and 11:30,
                // dates appear at 10:00 and 11:05.
                dividerDate = isShowDate ? nthModel.Date : dividerDate;
                yield return nthModel;
            }
        }

        private static IEnumerable<MethodFactory> ConnectLine(IEnumerable<XmlFileResolver> msgCollection)
        {
            // The source is enumerated again by First and Skip. ShowName is set to true here only
            // as a placeholder for the outer ConnectLine.
            if (msgCollection.Any())
            {
                var lastDate = msgCollection.First().Date;
                yield return new OutlineCollection(msgCollection.First())
                {
                    ShowDate = true,
                    ShowName = true,
                };

                foreach (var elem in msgCollection.Skip(1))
                {
                    var isShowDate = FormatMenuItem((ReferenceConverter)elem, lastDate);
                    yield return new OutlineCollection(elem)
                    {
                        ShowDate = isShowDate,
                        ShowName = true,
                    };
                    // This runs when the next item is requested, after the current wrapper has
                    // been yielded.
                    lastDate = isShowDate ? elem.Date : lastDate;
                }
            }
        }
    }

    #endregion
}
