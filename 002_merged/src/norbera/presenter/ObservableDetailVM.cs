using System;
using System.ComponentModel;

namespace norbera.presenter
{
    /// <summary>
    /// One value of a details panel (written from its callers): the views follow Value through
    /// PropertyChanged; Action, when set, is offered as a link named ActionText.
    /// </summary>
    public class ObservableDetailVM : INotifyPropertyChanged
    {
        object value;

        public ObservableDetailVM(object value, Action action = null, string actionText = null)
        {
            this.value = value;
            Action = action;
            ActionText = actionText;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public Action Action { get; }
        public string ActionText { get; }
    }
}
