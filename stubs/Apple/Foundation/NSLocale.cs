// Stand-in for Foundation.NSLocale: the current culture of the process.
using System;
using System.Globalization;

namespace Foundation
{
	[Register ("NSLocale", true)]
	public partial class NSLocale : NSObject
	{
		readonly CultureInfo culture;

		protected internal NSLocale (IntPtr handle) : base (handle) { culture = CultureInfo.CurrentCulture; }
		public NSLocale (string identifier) { culture = CultureInfo.GetCultureInfo (identifier.Replace ('_', '-')); }
		NSLocale (CultureInfo culture) { this.culture = culture; }

		public static NSLocale AutoUpdatingCurrentLocale => new NSLocale (CultureInfo.CurrentCulture);

		public string Identifier => culture.Name.Replace ('-', '_');
		public string LocaleIdentifier => Identifier;
		public string CountryCode => culture.Name.Contains ("-") ? culture.Name.Substring (culture.Name.LastIndexOf ('-') + 1) : null;
		public string CurrencySymbol => culture.NumberFormat.CurrencySymbol;
	}
}
