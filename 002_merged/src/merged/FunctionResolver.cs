/*
 * Turns arrays of contact view-model objects into two text exports: PublishResource builds one
 * buffer with a header of columns followed by one row per contact, and JoinCommand builds one
 * multi-line block per contact. Every fixed piece of text comes from
 * MemoryDesigner.PublishResource by numeric id. In the tabular export, a first pass over all
 * contacts collects the telephone, address, email and social column sets. The header is then
 * written from those sets, and a second pass writes each contact's fields in the same order
 * through ActionSet.PublishResource. The first pass renames repeated telephone types on the
 * caller's own contact objects, and text values in the block export go through QuoteBookmark,
 * which picks the first encoding in the static list that can encode them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace merged {
    static class FunctionResolver {
        /// <summary>
        /// Ordered encodings tried by QuoteBookmark: first code page 0, the platform default, with
        /// exception fallbacks so that a character it cannot represent throws
        /// EncoderFallbackException instead of being silently replaced, and then UTF-8.
        /// </summary>
        private static Encoding[] urlInitialized = new Encoding[] { Encoding.GetEncoding(0,
            new EncoderExceptionFallback(),
            new DecoderExceptionFallback()), Encoding.UTF8 };
        /// <summary>
        /// Builds the tabular export in two passes over contact, and each row writes its fields in
        /// the same order in which the header lists the columns. An empty contact array produces
        /// only the header text.
        /// </summary>
        public static string PublishResource(norbera.presenter.DataViewModels.Contact[] contact)
    {
            StringBuilder result = new StringBuilder();
            // Distinct non-empty social types across all contacts, compared case-sensitively.
            // HashSet gives no ordering guarantee, but this one list drives both the header and
            // every row, so they stay aligned.
            var groups = new List<string>(new HashSet<string>(contact.Select(c => c.Social).SelectMany(s => s).Where(s => s.urlInitialized != "").Select(s => s.urlInitialized)));

            // Address-type columns, seeded with three resource entries, to which the first pass
            // appends each further address type not already present, compared case-insensitively.
            List<string> uniqueSocials = new List<string>()
            {
                MemoryDesigner.PublishResource(68586),
                MemoryDesigner.PublishResource(75816),
                MemoryDesigner.PublishResource(67524),
            };

            List<string> uniqueMail = new List<string>();

            // Telephone columns as ordered key/value pairs: IncreaseFile appends a pair, FindIndex
            // returns a position or -1, and the indexer yields the pair. Ten pairs are seeded;
            // rows look up by the key, and the header prints the value.
            BookmarkSite<string, string> uniqueTelephones = new BookmarkSite<string, string>();
            {
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(75825), MemoryDesigner.PublishResource(12639));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(75838), MemoryDesigner.PublishResource(75847));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(75868), MemoryDesigner.PublishResource(75883));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(75900), MemoryDesigner.PublishResource(75913));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(75938), MemoryDesigner.PublishResource(75947));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(75968), MemoryDesigner.PublishResource(75983));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(76000), MemoryDesigner.PublishResource(76011));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(76034), MemoryDesigner.PublishResource(76047));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(76072), MemoryDesigner.PublishResource(76081));
                uniqueTelephones.IncreaseFile(MemoryDesigner.PublishResource(76102), MemoryDesigner.PublishResource(76113));
                

            }

            // build a unique list of telephone numbers adding a counter to any telephone signifier found more than once
            // while we're parsing the structure we might as well build a list of all the other columns we're going to
            // need
            foreach (var person in contact)
            {
                // Counts the occurrences of each telephone type within this contact only, keyed
                // case-sensitively by the type as it was before any renaming.
                var telephoneCounter = new Dictionary<string, int>();

                // first gather telephone numbers
                foreach (var telephone in person.Telephones)
                {
                    
                        // A new type, compared case-insensitively and ignoring blank text, becomes
                        // a column whose key and value are both the type text.
                        if(uniqueTelephones.FindIndex(t => t.Key.ToLower() == telephone.urlInitialized.ToLower())==-1)
                        {
                            if (!string.IsNullOrEmpty(telephone.urlInitialized.Trim()))
                            {
                                uniqueTelephones.IncreaseFile(telephone.urlInitialized, telephone.urlInitialized);
                            }
                    }

                    // Keeps the original type, because the branch below may overwrite
                    // telephone.urlInitialized while the counter must stay keyed by the original.
                    var telephoneSignifier = telephone.urlInitialized;
                    // A repeated type in this contact gets a numbered column. For three phones of
                    // type T, the first sets the counter to 2, the second is renamed to the column
                    // value for T plus separator resource 2564 plus 2, and the third is renamed
                    // the same way with 3. Each new name is added as a column and is written back
                    // onto the caller's telephone object.
                    if (telephoneCounter.ContainsKey(telephone.urlInitialized))
                    {
                        // if we need to use the counter then we're going to replace an unused number
                        // from the globally unique one with a counter appended number instead
                        if (uniqueTelephones.FindIndex(t => t.Key.ToLower() == telephone.urlInitialized.ToLower()) != -1)
                        {
                            // For a type already in the columns, the mapped column value, not the
                            // raw type text, is the base of the new name.
                            telephone.urlInitialized = uniqueTelephones[uniqueTelephones.FindIndex(t => t.Key.ToLower() == telephone.urlInitialized.ToLower())].Value + MemoryDesigner.PublishResource(2564) + telephoneCounter[telephone.urlInitialized].ToString();

                            uniqueTelephones.IncreaseFile(telephone.urlInitialized, telephone.urlInitialized);

                        }
                        else
                        {
                            // This branch is reached only for a repeated blank type, since every
                            // non-blank type was added as a column just above.
                            telephone.urlInitialized = telephone.urlInitialized + MemoryDesigner.PublishResource(2564) + telephoneCounter[telephone.urlInitialized].ToString();

                            uniqueTelephones.IncreaseFile(telephone.urlInitialized, telephone.urlInitialized);

                        }
                    }
                    // First sighting stores 1 and the increment makes it 2, so the unnumbered
                    // original counts as the first and the first repeat is numbered 2.
                    if (!telephoneCounter.ContainsKey(telephoneSignifier))
                    {
                        telephoneCounter[telephoneSignifier] = 1;
                    }
                    telephoneCounter[telephoneSignifier]++;
                }

                    foreach (var address in person.Addresses)
                {
                    if (uniqueSocials.FindIndex(a => a.ToLower() == address.urlInitialized.ToLower()) == -1)
                    {
                        if (!string.IsNullOrEmpty(address.urlInitialized.Trim()))
                        {
                            uniqueSocials.Add(address.urlInitialized);
                        }
                    }
                }

                // Email header names restart per contact: three emails add resource 76124, then
                // resource 76151 followed by 2, then resource 76151 followed by 3.
                int emailCounter = 1;

                foreach (var person_email in person.Emails)
                {

                    if (emailCounter == 1)
                    {
                        uniqueMail.Add(MemoryDesigner.PublishResource(76124));
                    }
                    else
                    {
                        uniqueMail.Add(MemoryDesigner.PublishResource(76151) + emailCounter.ToString());
                    }

                    emailCounter++;
                }
            }

            // The header starts with a fixed resource, then adds one entry per telephone column
            // value using format 76414.
            var vCardFormat = result.Append(MemoryDesigner.PublishResource(76180));

            foreach (var i in uniqueTelephones)
            {
                var tel = result.AppendFormat(MemoryDesigner.PublishResource(76414), i.Value);
            }

            // A fixed resource separates the telephone and email headers, and the email headers
            // reuse format 76414.
            var vCardSocial = result.Append(MemoryDesigner.PublishResource(76427));

            foreach (string i in uniqueMail)
            {
                var mail = result.AppendFormat(MemoryDesigner.PublishResource(76414), i);
            }

            foreach (var grp in uniqueSocials)
            {
                var soc = result.AppendFormat(MemoryDesigner.PublishResource(76454), grp);
            }

            // Social group headers are joined with resource 8031, then the header is closed with
            // resource 76611.
            var categories = result.AppendFormat(MemoryDesigner.PublishResource(76600), string.Join(MemoryDesigner.PublishResource(8031), groups.ToList()));
            var categories_end = result.Append(MemoryDesigner.PublishResource(76611));

            // The writer wraps the same StringBuilder, so field writes land in result directly
            // after the header.
            StringWriter stringWriter = new StringWriter(result);

            foreach (var person in contact)
            {
                ActionSet.PublishResource(stringWriter, person.Title, false, false);
                ActionSet.PublishResource(stringWriter, person.Forename, false, false);
                ActionSet.PublishResource(stringWriter, person.Middlename, false, false);
                ActionSet.PublishResource(stringWriter, person.Surname, false, false);
                ActionSet.PublishResource(stringWriter, person.Suffix, false, false);

                ActionSet.PublishResource(stringWriter, person.Nickname, false, false);
                ActionSet.PublishResource(stringWriter, person.Company, false, false);
                ActionSet.PublishResource(stringWriter, person.Department, false, false);
                ActionSet.PublishResource(stringWriter, person.JobTitle, false, false);
                ActionSet.PublishResource(stringWriter, person.Note, false, false);

                // A null Birthday formats as an empty placeholder, so the field is still written
                // and the row keeps its column count.
                ActionSet.PublishResource(stringWriter, string.Format(MemoryDesigner.PublishResource(76638),person.Birthday), false, false);

                // Iterates the telephone columns, not the contact's phones, so every row gets one
                // field per telephone column.
                foreach (var telephone in uniqueTelephones)
                {
                    ActionSet.PublishResource(stringWriter, person.GetTelephoneIfPresent(telephone.Key), true, false);
                }
                    

                // Only the first URL is exported, and a contact with no URLs gets a null field.
                ActionSet.PublishResource(stringWriter, person.Urls.Count == 0 ? null : person.Urls[0].userDataHandle, false, false);

                
                // Tags are copied in order and joined by LoadActivity with separator resource
                // 76663.
                var catergory = new string[person.Tags.Count];
                int e = 0;
                foreach (var tag in person.Tags)
                {
                    catergory[e++] = tag.userDataHandle;
                }

                ActionSet.PublishResource(stringWriter, MethodInvoker.LoadActivity(catergory,MemoryDesigner.PublishResource(76663)), false, false);

                foreach (var email in person.Emails)
                {
                    ActionSet.PublishResource(stringWriter, email.userDataHandle, false, false);
                }

                foreach(string socialType in uniqueSocials)
                {

                    // Matching uses a case-insensitive substring, not equality, so an address
                    // whose type merely contains the column type also matches. Only the first
                    // match is used and its six parts are written, or six null fields when nothing
                    // matches, which keeps the column count fixed.
                    var socialList = person.Addresses.FindAll(address => address.urlInitialized.ToLower().Contains(socialType.ToLower()));
                    var addressPoint = socialList.Count > 0 ? socialList[0] : null;

                    ActionSet.PublishResource(stringWriter, addressPoint == null ? null : addressPoint.userDataHandle, false, false);
                    ActionSet.PublishResource(stringWriter, addressPoint == null ? null : addressPoint.idHandle, false, false);
                    ActionSet.PublishResource(stringWriter, addressPoint == null ? null : addressPoint.childOutput, false, false);
                    ActionSet.PublishResource(stringWriter, addressPoint == null ? null : addressPoint.rootAddress, false, false);
                    ActionSet.PublishResource(stringWriter, addressPoint == null ? null : addressPoint.managerAvailable, false, false);
                    ActionSet.PublishResource(stringWriter, addressPoint == null ? null : addressPoint.outputEnabled, false, false);
                }

                // For each group, holds this contact's social entries with exactly that type, and
                // string.Join renders each DirectoryLayout through its ToString.
                var groupDictionary = groups.ToDictionary(grp => grp, grp => person.Social.Where(soc => soc.urlInitialized == grp).ToList());
                foreach (var grp in groups)
                {
                    var publish = groupDictionary.ContainsKey(grp) ? groupDictionary[grp] : new List<DirectoryLayout>();
                    ActionSet.PublishResource(stringWriter, string.Join(MemoryDesigner.PublishResource(76663), publish.ToList()), false, false);
                }

                ActionSet.PublishResource(stringWriter, string.Join(MemoryDesigner.PublishResource(76663), person.Categories), false, false);

                // Replaces the last character in the buffer with a newline to end this contact's
                // row.
                if(result.Length > 0)
                {
                    result.Remove(result.Length - 1, 1).Append('\n');
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Single-contact overload that wraps the contact in an array and delegates to the array
        /// version.
        /// </summary>
        public static string JoinCommand(norbera.presenter.DataViewModels.Contact contact)
    {
            return JoinCommand(new[] { contact });
        }

        /// <summary>
        /// Builds one block of resource-prefixed lines per contact. Values passed through
        /// QuoteBookmark turn null into an empty string.
        /// </summary>
        public static string JoinCommand(norbera.presenter.DataViewModels.Contact[] contacts)
    {
            var result = new StringBuilder();
            foreach(var person in contacts)
            {
                result.AppendLine(MemoryDesigner.PublishResource(76666));
                result.AppendLine(MemoryDesigner.PublishResource(76689));

                result.Append(MemoryDesigner.PublishResource(76712));
                result.AppendLine(QuoteBookmark(person.Nickname));

                // Name parts fill format placeholders 0 to 4 in the order surname, forename,
                // middle name, title, suffix.
                var name = string.Format(MemoryDesigner.PublishResource(76719), person.Surname, person.Forename, person.Middlename, person.Title, person.Suffix);
                result.Append(MemoryDesigner.PublishResource(76760));
                result.AppendLine(QuoteBookmark(name));

                result.Append(MemoryDesigner.PublishResource(76765));
                result.AppendLine(QuoteBookmark(person.JobTitle));

                // The birthday line is written only when a value exists.
                if (person.Birthday.HasValue)
                {
                    result.AppendFormat(MemoryDesigner.PublishResource(76778));
                    result.Append(string.Format(MemoryDesigner.PublishResource(76789), person.Birthday));
                    result.AppendLine();
                }

                foreach (var address in person.Addresses)
                {
                    // Five address parts fill the value, and the line's type comes from
                    // ConnectLine on the address type, upper-cased and followed by separator
                    // resource 61158.
                    string value = string.Format(MemoryDesigner.PublishResource(76818), address.userDataHandle, address.idHandle, address.childOutput, address.rootAddress, address.managerAvailable);

                    result.AppendFormat(MemoryDesigner.PublishResource(76861));
                    result.Append(ConnectionLayout.ConnectLine(address.urlInitialized).ToUpper());
                    result.Append(MemoryDesigner.PublishResource(61158));
                    result.AppendLine(QuoteBookmark(value));
                }

                

                foreach (var email in person.Emails)
                {
                    // An empty result from UncheckEditor selects the untyped email line; otherwise
                    // the type from ConnectLine is written before the address.
                    var emailType = MethodInvoker.UncheckEditor(email.urlInitialized);

                    if (emailType.Length == 0)
                    {
                        result.Append(MemoryDesigner.PublishResource(76880));
                        result.AppendLine(QuoteBookmark(email.userDataHandle));
                    } else
                    {
                        result.Append(MemoryDesigner.PublishResource(76921));
                        result.Append(ConnectionLayout.ConnectLine(email.urlInitialized).ToUpper());
                        result.Append(MemoryDesigner.PublishResource(61158));
                        result.AppendLine(QuoteBookmark(email.userDataHandle));
                    }

                }

                // Per-contact flag: the first telephone normalised to type 76996 keeps it, and any
                // later one in the same contact gets type 77005. For example, two phones whose
                // upper-cased types contain resource 76972 or 76983 come out as 76996 and then
                // 77005.
                bool phonePlusUsed = false;
                foreach (var telephone in person.Telephones)
                {
                    var telephoneType = ConnectionLayout.ConnectLine(telephone.urlInitialized).ToUpper();

                    if (telephoneType.IndexOf(MemoryDesigner.PublishResource(76972)) >= 0 || telephoneType.IndexOf(MemoryDesigner.PublishResource(76983)) >= 0)
                    {
                        telephoneType = MemoryDesigner.PublishResource(76996);
                    }

                    if (telephoneType == MemoryDesigner.PublishResource(76996))
                    {
                        if (phonePlusUsed)
                        {
                            telephoneType = MemoryDesigner.PublishResource(77005);
                        } else
                        {
                            phonePlusUsed = true;
                        }
                    }

                    result.Append(MemoryDesigner.PublishResource(77014));
                    result.Append(telephoneType);
                    result.Append(MemoryDesigner.PublishResource(61158));
                    result.AppendLine(QuoteBookmark(telephone.userDataHandle));
                }

                foreach (var urL in person.Urls)
                {
                    result.Append(MemoryDesigner.PublishResource(77033));
                    result.AppendLine(QuoteBookmark(urL.userDataHandle));
                }

                foreach(var soc in person.Social)
                {

                var socialType = soc;

                // Social entries are formatted directly with format 77042 and are not passed
                // through QuoteBookmark.
                result.Append(string.Format(MemoryDesigner.PublishResource(77042), socialType.urlInitialized, socialType.userDataHandle));

                result.AppendLine();
                }

                // GetImage is invoked once per contact, and the image line is added only when the
                // result contains anything.
                var img = person.GetImage.Invoke();

                if (img.Any())
                {
                    result.Append(MemoryDesigner.PublishResource(77099));
                    result.Append(img);
                    result.AppendLine();
                }

                result.Append(MemoryDesigner.PublishResource(77154));
                result.AppendLine(QuoteBookmark(person.Company));

                result.Append(MemoryDesigner.PublishResource(77163));
                result.AppendLine(QuoteBookmark(person.Note));

                // Each contact's block ends with resource 77174 on its own line.
                result.Append(MemoryDesigner.PublishResource(77174));
                result.AppendLine();

            }

            string result_joined = result.ToString();

            return result_joined;
        }

        /// <summary>
        /// Splits str into consecutive chunks of chunkSize characters, and integer division drops
        /// any tail: length 10 with size 4 gives two chunks covering characters 0 to 7, and the
        /// last two are dropped. A chunkSize of 0 throws DivideByZeroException.
        /// </summary>
        private static IEnumerable<string> DisposeOutline(string str, int chunkSize)
    {
            return Enumerable.Range(0, str.Length / chunkSize)
                .Select(i => str.Substring(i * chunkSize, chunkSize));
        }

        /// <summary>
        /// Returns empty for null. Otherwise it probes the encodings in urlInitialized in order,
        /// using GetBytes only as a test, and picks the first that encodes addr without throwing.
        /// The result combines that encoding's HeaderName with FormatMenuItem's rendering of addr
        /// through format 77193.
        /// </summary>
        private static string QuoteBookmark(string addr)
        {
            if (addr == null)
            {
                return "";
            }
            Encoding encoding = null;
            for (int i = 0; i < urlInitialized.Length; i++)
            {
                var enc = urlInitialized[i];
                try
                {
                    byte[] binary = enc.GetBytes(addr);
                }
                catch (EncoderFallbackException)
                {
                    // Rethrows only on the last encoding, so earlier failures move on to the next
                    // one.
                    if (i == urlInitialized.Length - 1)
                        throw;
                    continue;
                }
                encoding = enc;
                break;
            }

            return string.Format(MemoryDesigner.PublishResource(77193), encoding.HeaderName, ConnectionLayout.FormatMenuItem(addr, encoding));
        }
    }
}
