/*
 * Maps a voicemail to a ResourceResolver row with formatted date, display name, sender and
 * duration, plus a deferred loader for its audio.
 */
using System;
using System.Threading;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class DomainTable : PaneList<VoicemailVM, ResourceResolver>
	{
		protected override ResourceResolver ToggleRegistry(int index, VoicemailVM voicemail)
		{
			return new ResourceResolver(index, DirectoryCollection.ToggleRegistry(voicemail.date), BuilderConverter.EditMenuItem(voicemail), voicemail.sender, TimeSpan.FromSeconds(voicemail.duration), delegate
			{
				if (voicemail.recording == null || voicemail.recording.native == null) {
					throw new Exception(PartitionFactory.ToggleRegistry(74580));
				}
				PackageResolver packageResolver = ImageCollection.ToggleRegistry(ReferenceScope.ToggleRegistry(voicemail.recording.native));
				voicemail.recording.native.CopyPage(PackageResolver.BuildDisk(packageResolver), CancellationToken.None).Wait();
				return packageResolver;
			});
		}
	}
}
