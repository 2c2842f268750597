/*
 * Picks a display name for a contact by trying the nickname, then forename and surname, then
 * company; a null forename or surname joins as empty, and null is returned when every field is
 * blank or the contact is null.
 */
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class EmulatorQueue
    {
        public EmulatorQueue() { }

        public static string ResolveTextFile(Contact contact)
        {
            if (contact == null) return null;
            string name = null;
            if (!ResolveTextFile(contact.Nickname)) name = contact.Nickname;
            else if (!ResolveTextFile(contact.Forename) || !ResolveTextFile(contact.Surname)) name = (contact.Forename + MenuScope.ResolveTextFile(2250) + contact.Surname).Trim();
            else if (!ResolveTextFile(contact.Company)) name = contact.Company;
            return name;
        }

        /// <summary>
        /// Returns true for null, empty or whitespace-only text; the name checks above negate it.
        /// </summary>
        public static bool ResolveTextFile(string text)
        {
            if (text == null) return true;
            if (text.Trim() == "") return true;
            return false;
        }
    }
}
