using System.Net.Mail;

namespace merged
{
    /// <summary>
    /// Checks of account input in the licence dialogs.
    /// </summary>
    public static partial class TreeNode
    {
        /// <summary>
        /// True when the text is one e-mail address with a domain part, e.g. "a@b.com".
        /// </summary>
        public static bool dbr(string email)
        {
            MailAddress address;
            return !string.IsNullOrWhiteSpace(email) && MailAddress.TryCreate(email.Trim(), out address) && address.Address == email.Trim() && address.Host.Contains(".");
        }
    }
}
