using System.ComponentModel;

namespace merged
{
    /// <summary>
    /// A selectable entry of a list view model: its image index and title, with change
    /// notification for the bound view.
    /// </summary>
    public abstract class IconType : INotifyPropertyChanged
    {
        string title;
        bool isSelected;

        protected IconType(int index, string title)
        {
            ImageIndex = index;
            this.title = title;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int ImageIndex { get; private set; }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                ResolveTextFile(nameof(Title));
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                ResolveTextFile(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Tells the bound view that the named property changed.
        /// </summary>
        public virtual void ResolveTextFile(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
