using System;
using System.Collections.ObjectModel;
using System.Linq;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// Stand-in written from its callers (PathSet): the export registry. managerAvailable holds the
	/// message types (data types with a message page, OptionsResolver), whose destination is the
	/// messages format; idHandle the UI factory's data pages; childOutput the converters, each
	/// DialogCollection class marked [ComponentStream], a generic one made for each data type it takes.
	/// </summary>
	public static class XmlFileInfo
	{
		static readonly Type[] models = typeof(XmlFileInfo).Assembly.GetTypes ()
			.Where (t => !t.IsAbstract && !t.ContainsGenericParameters && typeof(DataViewModel).IsAssignableFrom (t) && ActionLoader.JoinCommand (t) != null).ToArray ();

		public static readonly ReadOnlyCollection<DVMTagAttribute> managerAvailable = models
			.Where (t => typeof(OptionsResolver).IsAssignableFrom (t)).Select (ActionLoader.JoinCommand).ToList ().AsReadOnly ();

		public static readonly PendingDownloads userDataHandle = new PendingDownloads ();

		static SolutionHelper[] pages;

		static DialogCollection[] converters;

		public static SolutionHelper[] idHandle => pages ?? (pages = DeviceToken.aku.uiFactory.JoinCommand ());

		public static DialogCollection[] childOutput => converters ?? (converters = typeof(XmlFileInfo).Assembly.GetTypes ()
			.Where (t => !t.IsAbstract && typeof(DialogCollection).IsAssignableFrom (t) && t.IsDefined (typeof(ComponentStream), false))
			.SelectMany (t => t.IsGenericTypeDefinition ? models.Select (m => Close (t, m)).Where (c => c != null) : new[] { t })
			.Where (t => t.GetConstructor (Type.EmptyTypes) != null)
			.Select (t => (DialogCollection) Activator.CreateInstance (t)).ToArray ());

		static Type Close (Type converter, Type model)
		{
			try {
				return converter.MakeGenericType (model);
			} catch (ArgumentException) {
				// model breaks one of the converter's constraints
				return null;
			}
		}
	}
}
