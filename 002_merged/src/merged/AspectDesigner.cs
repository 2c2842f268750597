using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// The file operations of a backup source that can be written: each returns false with the
	/// reason when the source refuses it. PublishResource tells whether the source accepts them at
	/// all.
	/// </summary>
	public interface AspectDesigner
	{
		bool PublishResource { get; }

		bool QuoteBookmark(string outputFilePath, string appendAfter, ConditionSet customTokens, out string reason);

		bool DeleteBitmap(string[] filesToDelete, string workingLocation, ConditionSet customTokens, out string reason);

		bool JoinCommand(IconService unzipService, out string reason);

		bool DisposeOutline(List<string> files, List<string> toDelete, out string reason);

		bool AddDomain(IconService zipService, string unzipDirectory, out string reason);
	}
}
