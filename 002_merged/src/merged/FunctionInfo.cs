/*
 * Exports MethodFactory items to PDF. ConnectLine sorts the items by Date and builds a queue of
 * break flags that marks where consecutive items change side or actor, or show a date. It also
 * picks a conversation name from the first input item. Each item is given a colour style by its
 * deleted and sender state. Pages start 5 points lower than in the base class, and 68 points are
 * reserved at the bottom. SavePage groups the input so that each group becomes one exported file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;

namespace merged
{
	public sealed partial class FunctionInfo : RegistryStream<MethodFactory>
    {
        private enum SelectionInfo
        {
            variableHandle,
            uriList,
            versionInstance,
            fontAvailable
        }

        private static double variableHandle;

        private static double uriList;

        private static double versionInstance;

        private static double fontAvailable;

        private static double idAvailable;

        private static double versionSet;

        private static double variableMap;

        private static double syncObjectToken;

        private string conversationName;

        private bool pendingBreak;

        private Queue<bool> groupBreaks = new Queue<bool>();

        public FunctionInfo(byte[] headerImageBytes, byte[] footerImageBytes, EmulatorSet[] fonts)
            : base(headerImageBytes, footerImageBytes, fonts)
        {
        }

        /// <summary>
        /// The checks run in order, so a deleted item gets fontAvailable (red background in the
        /// base tables) even if it is not from me. Otherwise, items not from me get
        /// versionInstance, MethodFactory items with FormatMenuItem set get uriList, and all others
        /// get variableHandle.
        /// </summary>
        private static LineSettings FormatAction(ReferenceConverter a)
        {
            if (a.deleted)
            {
                return LineSettings.fontAvailable;
            }
            if (!a.IsFromMe)
            {
                return LineSettings.versionInstance;
            }
            if (a is MethodFactory && ((MethodFactory)a).FormatMenuItem)
            {
                return LineSettings.uriList;
            }
            return LineSettings.variableHandle;
        }

        /// <summary>
        /// Produces one flag per item. Flag i is true when item i and item i+1 differ in IsFromMe
        /// or Actor, or either has ShowDate, and the last flag is always true. For example, three
        /// items from the same actor with no dates give false, false, true.
        /// </summary>
        private Queue<bool> FormatAction(IEnumerable<MethodFactory> list)
        {
            Queue<bool> queue = new Queue<bool>();
            IEnumerator<MethodFactory> enumerator = list.GetEnumerator();
            enumerator.MoveNext();
            MethodFactory post = enumerator.Current;
            MethodFactory post2 = post;
            Func<MethodFactory, MethodFactory, bool> func = (MethodFactory previous, MethodFactory next) =>
                previous.IsFromMe != next.IsFromMe || previous.Actor != next.Actor || previous.ShowDate || next.ShowDate;
            while (enumerator.MoveNext())
            {
                post2 = enumerator.Current;
                queue.Enqueue(func(post, post2));
                post = post2;
            }
            queue.Enqueue(item: true);
            return queue;
        }

        public override string ConnectLine(IEnumerable<MethodFactory> values, string name)
        {
            // The flags are computed over the Date-sorted order, the same order passed to the base
            // below, so flag i lines up with the i-th rendered item.
            groupBreaks = FormatAction(values.OrderBy((MethodFactory item) =>
            item.Date));
            // Uses the first item of the unsorted input, preferring Group, then Actor, then the
            // empty string; throws if values is empty.
            conversationName = (Enumerable.First(values).Group ?? Enumerable.First(values).Actor) 
                ?? "";
            return base.ConnectLine(values.OrderBy((MethodFactory item) => item.Date), 
                name);
        }

        protected override void ExtractPlugin()
        {
            base.ExtractPlugin();
            // The base ExtractPlugin resets topMargin to 75, so every new page's content starts at
            // 80.
            topMargin += 5.0;
        }

        protected override double JoinMemory()
        {
            // Reserves the 50-point footer band plus 18 more points below the content.
            return base.JoinMemory() - 50.0 - 18.0;
        }

        protected override IEnumerable<IEnumerable<MethodFactory>> SavePage(IEnumerable<MethodFactory> collection)
        {
            // Groups come from the Values of ImageService's result; each group is cast back to
            // MethodFactory and passed through ActivityScope, and each result becomes one
            // ConnectLine call.
            return PcitureHelper.FormatMenuItem<IEnumerable<ReferenceConverter>, IEnumerable<MethodFactory>>(ImageService.FormatMenuItem(collection).Values,
                (IEnumerable<ReferenceConverter> item) => ActivityScope.FormatMenuItem(item.Cast<MethodFactory>()));
        }

    }
}
