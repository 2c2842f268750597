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

		public static NSLocale CurrentLocale => new NSLocale (CultureInfo.CurrentCulture);
		public static NSLocale AutoUpdatingCurrentLocale => new NSLocale (CultureInfo.CurrentCulture);
		public static NSLocale SystemLocale => new NSLocale (CultureInfo.InvariantCulture);
		public static string [] PreferredLanguages => new [] { CultureInfo.CurrentUICulture.Name.Length > 0 ? CultureInfo.CurrentUICulture.Name : "en" };

		public string Identifier => culture.Name.Replace ('-', '_');
		public string LocaleIdentifier => Identifier;
		public string LanguageCode => culture.TwoLetterISOLanguageName;
		public string CountryCode => culture.Name.Contains ("-") ? culture.Name.Substring (culture.Name.LastIndexOf ('-') + 1) : null;
		public string DecimalSeparator => culture.NumberFormat.NumberDecimalSeparator;
		public string GroupingSeparator => culture.NumberFormat.NumberGroupSeparator;
		public string CurrencySymbol => culture.NumberFormat.CurrencySymbol;
		public bool UsesMetricSystem => culture.Name.Length == 0 || new RegionInfo (culture.Name).IsMetric;
	}
}
