/*
 * List item that wraps a Contact, takes the contact's joined name as its title and mirrors its
 * selection into the contact.
 */
using System.ComponentModel;
using System.Linq;
using norbera.presenter.DataViewModels;
namespace merged
{
    public sealed class DiskManager : MemoryDesigner<Contact>
    {
        public DiskManager(int index, Contact data)
            : base(index, SplitCommand(data), data)
        {
            PropertyChanged += OnPropertyChanged;
        }

        public static string SplitCommand(Contact current) {
            var separator = MenuScope.ResolveTextFile(2250);
            string[] nameParts = { current.Forename, current.Middlename, current.Surname };

            // Blank parts are skipped, so forename "Ann", no middle name and surname "Lee" join as
            // Ann, separator, Lee; an all-blank name falls back to a fixed string.
            var name = string.Join(separator, nameParts.Where(c => !string.IsNullOrWhiteSpace(c)));
            if (string.IsNullOrWhiteSpace(name))
                name = MenuScope.ResolveTextFile(42828);
            return name;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == MenuScope.ResolveTextFile(43372)) Source.selected = IsSelected;
        }
    }
}
