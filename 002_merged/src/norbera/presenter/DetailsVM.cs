using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using merged;

namespace norbera.presenter
{
    /// <summary>
    /// What a details panel shows of one item (written from its callers, in the form the
    /// program's own sources build it): the header, the picture loaded from the image task, the
    /// badge, and the rows added in order with a collection initializer. Changes are announced
    /// through the dispatcher the item hands in, so the views hear them on their own thread.
    /// </summary>
    public class DetailsVM : INotifyPropertyChanged, IEnumerable<KeyValuePair<string, ObservableDetailVM>>
    {
        /// <summary>
        /// The empty panel: no header, no picture and no rows.
        /// </summary>
        public static readonly DetailsVM None = new DetailsVM(null, false, null, null, default(MenuSerializer));

        readonly Action<Action> dispatcher;
        DetailsHeader header;

        public DetailsVM(Task<byte[]> imageTask, bool ready, DetailsHeader header, Action<Action> dispatcher, MenuSerializer badge)
        {
            // The picture is read once, when a view first asks for it.
            image = imageTask == null ? null : new Lazy<byte[]>(() => imageTask.Result);
            this.ready = ready;
            this.header = header;
            this.dispatcher = dispatcher ?? (action => action());
            Badge = badge;
            Details = new Dictionary<string, ObservableDetailVM>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Lazy<byte[]> image { get; }

        public bool ready { get; }

        public MenuSerializer Badge { get; }

        public Dictionary<string, ObservableDetailVM> Details { get; }

        public DetailsHeader Header
        {
            get { return header; }
            set
            {
                header = value;
                dispatcher(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Header))));
            }
        }

        public string title
        {
            get { return header == null ? null : header.Title; }
        }

        public string DeviceType => header?.DeviceType;

        public string Firmware => header?.Firmware;

        /// <summary>
        /// Adds a row; a later row of the same name replaces the earlier one. With a formatter
        /// the row shows the formatter's text for the value; with a handler the row is a link
        /// that runs it.
        /// </summary>
        public void Add(string name, object value, PropertyItem.FormatterCallback formatter, PropertyItem.EntityOptions options, PropertyItem.ScriptHandler handler)
        {
            object shown = formatter == null ? value : formatter(value);
            Action action = handler == null ? null : new Action(handler);
            Details[name] = new ObservableDetailVM(shown, action);
        }

        /// <summary>
        /// The rows as the metadata cards show them: one category, named by the title, holding
        /// every row.
        /// </summary>
        public DetailsContainer AllDetails
        {
            get
            {
                var category = new DetailsCategory(title ?? "");
                foreach (var row in Details)
                    category[row.Key] = row.Value;
                return new DetailsContainer { [category.Name] = category };
            }
        }

        public IEnumerator<KeyValuePair<string, ObservableDetailVM>> GetEnumerator()
        {
            return Details.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
