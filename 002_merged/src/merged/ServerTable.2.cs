using System;
using System.Collections.Generic;
using norbera.services;

namespace merged
{
	/// <summary>
	/// The preferences view (AddinLayout.preferencesView) as its presenter Obneto.VectorContext
	/// drives it and its window controller implements it: it opens on a tab, shows the stored
	/// settings and reports each change through its events.
	/// </summary>
	public interface ServerTable
	{
		event FunctionAttribute timerID;
		event FunctionAttribute queryLength;
		event FunctionAttribute idLength;
		event Action<string> containerToken;
		event Action<string> firstAddress;
		event Action<bool> variable;
		event Action<bool> currentSession;
		event Action categoryCollection;
		event Action<bool> cancelSet;
		event Action<bool> reasonCount;
		event Action<string> fontCollection;
		event Action<string> sessionPosition;
		event Action<string> idPosition;
		event FunctionAttribute keywordsMap;
		event FunctionAttribute versionHeader;
		event FunctionAttribute handlerCollection;
		event FunctionAttribute colorID;

		void SearchTextFile(AssemblyType tab);

		bool HideDatabase { set; }
		bool PublishSolution { set; }
		bool QuoteFunction { set; }
		bool ListProcess { set; }
		string[] BuildComponent { get; set; }
		string[] LoadVector { get; set; }
		IEnumerable<string> AvailableLocationExtractionTypes { set; }
		string LocationExtractionType { set; }
		IEnumerable<string> AvailableMessagesExtractionTypes { set; }
		string MessagesExtractionType { set; }
		IEnumerable<string> AvailableAppointmentExtractionTypes { set; }
		string AppointmentExtractionType { set; }
		StreamResolver NavigateProject { set; }
		string iTunesBackupDirectory { get; set; }
	}
}
