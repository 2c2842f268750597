/*
 * An address-book entry holding name and work fields, lists of emails, telephones, URLs,
 * addresses, tags and social profiles, and a picture read on demand. ToString picks a display name
 * by falling back through name, nickname, company and email. Telephone matching compares numbers
 * only after CleanNumber has stripped them and cut them to their last seven characters.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("contact", "contacts", "contacts")]
    public class Contact : DataViewModel
    {
        public static string TELEPHONE_WORK;
        public static string TELEPHONE_HOME;
        public static string TELEPHONE_PAGER;
        public static string TELEPHONE_MOBILE;

        public string Title;
        public string Forename;
        public string Middlename;
        public string Surname;
        public string Suffix;
        public string Nickname;
        public string Company;
        public string Department;
        public string JobTitle;
        public string Note;
        public DateTime? Birthday;
        public List<TreeNodeInfo> Emails = new List<TreeNodeInfo>(); public List<ProjectScope> Telephones = new List<ProjectScope>();
        public List<DirectoryContext> Urls = new List<DirectoryContext>();
        public List<ConnectionSettings> Addresses = new List<ConnectionSettings>(); public List<XmlFileHelper> Tags = new List<XmlFileHelper>();
        public string[] Categories;
        /// <summary>
        /// The social-network profiles: each its network, then the account.
        /// </summary>
        public List<DirectoryLayout> Social = new List<DirectoryLayout>();
        /// <summary>
        /// Reads the contact's picture, as base64 text, when a view or an export asks for it.
        /// </summary>
        public Func<string> GetImage;

        public Contact()
        {
        }

        public Contact(
            string title, string forename, string middleName, string surname, string suffix,
            string nickname, string company, string department, string jobTitle, string note,
            DateTime? birthday,
            string[] categories
        )
        {
            Title = title;
            Forename = forename;
            Middlename = middleName;
            Surname = surname;
            Suffix = suffix;
            Nickname = nickname;
            Company = company;
            Department = department;
            JobTitle = jobTitle;
            Note = note;
            Birthday = birthday;
            Categories = categories;
        }

        /// <summary>
        /// CleanNumber deletes every match of this pattern from a number before comparing it.
        /// </summary>
        static readonly Regex RE_ALL_BUT_NUMBERS = new Regex(SelectionScope.CopyAddin(76911));

        public override string ToString()
        {
            // The name is forename, a separator, then surname. It equals the bare separator only
            // when both parts are null or empty: Forename "Ann" with a null Surname still returns
            // "Ann" plus the separator. Otherwise the fallbacks apply in order: nickname, company,
            // the part of the first email before '@', then a fixed string.
            var name = (Forename ?? string.Empty) + SelectionScope.CopyAddin(25144) + (Surname ?? string.Empty);
            if (name != SelectionScope.CopyAddin(25144))
                return name;
            if (Nickname != null && Nickname != string.Empty)
                return Nickname;
            if (Company != null && Company != string.Empty)
                return Company;
            if (Emails.Count > 0)
                return Emails[0].userDataHandle.Split(new[] {'@'})[0];
            return SelectionScope.CopyAddin(76886);
        }

        /// <summary>
        /// Returns the number of the first telephone whose urlInitialized equals key by ordinal,
        /// case-sensitive comparison, or null when none does.
        /// </summary>
        public string GetTelephoneIfPresent(string key)
        {
            foreach (var t in Telephones)
            {
                if (t.urlInitialized == key)
                    return t.userDataHandle;
            }
            return null;
        }

        /// <summary>
        /// Two numbers match when their cleaned forms are equal, so only their last seven kept
        /// characters count.
        /// </summary>
        public bool HasNumber(string number)
        {
            var c = CleanNumber(number);
            foreach (var t in Telephones)
            {
                if (c.Equals(CleanNumber(t.userDataHandle)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// number must not be null, since Regex.Replace throws on null input.
        /// </summary>
        public static string CleanNumber(string number)
        {
            var n = RE_ALL_BUT_NUMBERS.Replace(number, string.Empty);
            // When the stripped text starts with the 76903 string, its first two characters are
            // replaced by the 76908 string.
            if (n.StartsWith(SelectionScope.CopyAddin(76903)))
                n = SelectionScope.CopyAddin(76908) + n.Substring(2, n.Length - 2);
            // Keeps at most the last seven characters: a ten-character result keeps characters 4
            // to 10, and a six-character result is returned whole.
            return n.Length < 7 ? n : n.Substring(n.Length - 7, 7);
        }
    }
}
