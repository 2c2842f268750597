/*
 * Maps data view model types, and lowercase string keys, to short category strings, then formats a
 * category into relative URIs. Both tables are static and are filled when the type is first used.
 * Keys for the type table come from LoadActivity, which asks ActionLoader.JoinCommand for the tag
 * attribute of each view model type. The AddDomain and UncheckEditor overloads read these tables,
 * so their results rest entirely on the entries below. Several keys share a category; for example,
 * all three photo view models map to "photo".
 */
using System;
using System.Collections.Generic;
using norbera.presenter.Properties;
using merged;
using Reincubate.Presenter.Presenter.Views.Collections;

namespace norbera
{
	internal sealed class MethodStack
	{
        /// <summary>
        /// Public, static and mutable, built once from a resource string as a relative URI.
        /// </summary>
        public static Uri userDataHandle = new Uri(Resources.QC_AppData, UriKind.Relative);
        private static string urlInitialized;

        /// <summary>
        /// Keyed by the tag attribute that JoinCommand returns for each type. If two types yield
        /// equal attributes, the collection initializer's Add throws ArgumentException and the type
        /// fails to initialize.
        /// </summary>
        private static readonly Dictionary<presenter.DVMTagAttribute, string> childOutput = new Dictionary<presenter.DVMTagAttribute, string>
        {
            {LoadActivity<presenter.DataViewModels.ImageVM>(),           	"photo"        },
            {LoadActivity<presenter.DataViewModels.PhotoStreamItemVM>(), 	"photo"        },
            {LoadActivity<presenter.DataViewModels.PhotoLibraryItemVM>(),	"photo"        },
            {LoadActivity<presenter.DataViewModels.Contact>(),           	"contact"      },
            {LoadActivity<presenter.DataViewModels.Appointment>(),       	"meeting"      },
            {LoadActivity<presenter.DataViewModels.Sms>(),               	"sms"          },
            {LoadActivity<presenter.DataViewModels.RecordingVM>(),       	"#"          },
            {LoadActivity<presenter.DataViewModels.WhatsAppMessage>(),   	"whatsapp"     },
            {LoadActivity<presenter.DataViewModels.VideoVM>(),           	"#"          },
            {LoadActivity<presenter.DataViewModels.VoicemailVM>(),       	"#"          },
            {LoadActivity<presenter.DataViewModels.Note>(),              	"note"         },
            {LoadActivity<presenter.DataViewModels.Call>(),              	"call"         },
            {LoadActivity<presenter.DataViewModels.Location>(),          	"location"     },
            {LoadActivity<presenter.DataViewModels.SnapchatStory>(),     	"list_snap"    },
            {LoadActivity<presenter.DataViewModels.SnapchatMessage>(),   	"list_snap"    },
            {LoadActivity<presenter.DataViewModels.WeChatMessage>(),     	"list_wechat"  },
			{LoadActivity<presenter.DataViewModels.KikMessage>(),     		"list_kik" },
			{LoadActivity<presenter.DataViewModels.LineMessage>(),     		"list_line" },
			{LoadActivity<presenter.DataViewModels.ViberMessage>(),     	"list_viber" },
			{LoadActivity<presenter.DataViewModels.HikeMessage>(),     		"list_hike" },
			{LoadActivity<presenter.DataViewModels.HikePost>(),     		"list_hike" },
			{LoadActivity<presenter.DataViewModels.TinderMessage>(),     	"list_tinder" },
			{LoadActivity<presenter.DataViewModels.BrowserHistory>(),     	"list_browser" }
        };

        /// <summary>
        /// Every key is lowercase because DeleteBitmap lowercases its input before the lookup. Keys
        /// need not match type names: "account" yields "list_snap" and "contact" yields
        /// "list_wechat".
        /// </summary>
        private static readonly Dictionary<string, string> idHandle = new Dictionary<string, string>
        {
            { "photolibraryitem",           "photo"     },
            { "linked_contact",             "contact"   },
            { "sms",                        "sms"       },
            { "calendar_item",              "meeting"   },
            { "whatsapp",                   "whatsapp"  },
            { "video_item",                 "#"  },
			{ "recordingitem",				"#"  },
            { "note",                       "note"      },
            { "call",                       "call"      },
            { "account",                    "list_snap" },
            { "contact",                    "list_wechat" },
            { "kik_message",                    "list_kik" },
            { "message_line",                 "list_line" },
            { "message_viber",                 "list_viber" },
            { "message_hike",                    "list_hike" },
            { "message_tinder",                    "list_tinder" },
            { "browserhistoryitem",         "list_browser" }
        };

		/// <summary>
		/// Lowercases and looks up, so "SMS" and "sms" both yield "sms". An unknown key returns
		/// null, and a null argument throws from ToLower.
		/// </summary>
		public static string DeleteBitmap(string a) {
            string b;

            if (!idHandle.TryGetValue(a.ToLower(), out b))
            	return null;

            return b;
		}

		/// <summary>
		/// Uses the indexer, so a tag missing from the table throws KeyNotFoundException instead of
		/// returning null.
		/// </summary>
		public static string AddDomain(AddinCollection a) {
			return childOutput[a.alt];
		}
		public static string AddDomain(presenter.DVMTagAttribute a) {
			return childOutput[a];
		}

		/// <summary>
		/// Formats QC_OutlineSetting with QC_AppLineSetting as argument 0 and the category as
		/// argument 1. A missing tag throws through AddDomain.
		/// </summary>
		public static Uri UncheckEditor(AddinCollection a) {
			return new Uri(string.Format(Resources.QC_OutlineSetting, Resources.QC_AppLineSetting, AddDomain(a)), UriKind.Relative);
		}

		public static Uri UncheckEditor(presenter.DVMTagAttribute a) {
            // Checking first makes this overload return null for unknown tags, where the
            // AddinCollection overload throws.
            if (!childOutput.ContainsKey(a))
                return null;
			return new Uri(string.Format(Resources.QC_OutlineSetting, Resources.QC_AppLineSetting, AddDomain(a)), UriKind.Relative);
		}

        public static Uri UncheckEditor(string a) {
            // Takes a category directly, so a null result from DeleteBitmap can be passed in and
            // comes back as null.
            if (a != null)
                return new Uri(string.Format(Resources.QC_OutlineSetting, Resources.QC_AppLineSetting, a), UriKind.Relative);
            
            return null;
        }

		/// <summary>
		/// The constraint limits keys to DataViewModel subclasses, and the key is whatever
		/// JoinCommand returns for that type.
		/// </summary>
		private static presenter.DVMTagAttribute LoadActivity<A>() where A : presenter.DataViewModel {
			return ActionLoader.JoinCommand(typeof(A));
		}

	}
}
