namespace merged
{
	/// <summary>
	/// The kinds of entry that the selection list of PcitureHelper registers, each with its
	/// version and names.
	/// </summary>
	public enum ActivatorConverter
	{
		variableHandle,
		uriList,
		versionInstance,
		fontAvailable,
		versionSet,
		idAvailable,
		variableMap,
		syncObjectToken,
		lineID,
		cancelEnabled,
		childSyncObject,
		nextOutput,
		messagePosition,
		lineList,
		fontInstance,
		outputEnabled,
		fontCache,
		userDataInitialized,
		lineMap,
		childManager,
		variableEnabled,
		childMessage,
		keywordsHeader,
		valuesCache,
		outputCount,
		namesPosition,
		versionEnabled,
		values,
		rootData,
		cancelHandle,
		propStorePosition,
		categoryInstance,
		childLog,
		lastReason,
		dataList,
		managerToken,
		namesDisposed,
		fontDisposed,
		namesHeader,
		queryCount,
		lastKeywords,
		outputDisposed
	}
}
