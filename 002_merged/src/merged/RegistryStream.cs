/*
 * Builds destination paths for exported images and serves ImageVM and CameraRollPhotoVM tags.
 * JoinDevice resolves a path with ReferenceType.LoadActivity and keeps only its last segment,
 * prefixed with the iterations number and a resource separator. Images with a non-default
 * ImageType go into a folder named after that type. Others are handed with their album names to
 * SearchTextFile, which fills the result list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using merged;

namespace merged
{
	[ComponentStream(1, true, false, 0)]
	internal sealed class RegistryStream : DockingPaneQueue
	{
		public RegistryStream()
		{
		}

		public override string DisableComponent
		{
			get
			{
				return MemoryDesigner.PublishResource(16555);
			}
		}

		protected override DVMTagAttribute[] UnregisterPane
		{
			get
			{
				return new DVMTagAttribute[]
				{
					ActionLoader.JoinCommand(typeof(ImageVM)),
					ActionLoader.JoinCommand(typeof(CameraRollPhotoVM))
				};
			}
		}

		protected override IList<string> JoinDevice(FileVM fileVM, string relativeFilePath, string destinationFileName, bool shouldAvoidDeleted, Predicate<string> isSelected, int iterations)
		{
			// A direct cast, so a FileVM that is not an ImageVM throws InvalidCastException here.
			ImageVM imageVM = (ImageVM)fileVM;
			IList<string> list = new List<string>();

			char directorySeparatorChar = Path.DirectorySeparatorChar;
			string text = directorySeparatorChar + MemoryDesigner.PublishResource(73803);
			string text2 = ReferenceType.LoadActivity(destinationFileName, relativeFilePath, this.extractDirectory, this.extractSourceDirectory, DatabaseConverter.IncreaseFile(this.options, EmulatorTree.userDataHandle), DatabaseConverter.IncreaseFile(this.options, EmulatorTree.childOutput), shouldAvoidDeleted, isSelected);

			if (imageVM.Type != default(ImageType))
			{
				string text3 = imageVM.Type.ToString();
				// Only the part after the last separator of the resolved path survives. For
				// iterations 3 and a path ending in /IMG_1.jpg, the entry is the prefix, the type
				// name, 3, the resource text and IMG_1.jpg.
				text2 = text + directorySeparatorChar.ToString() + text3 + directorySeparatorChar.ToString() + iterations + MemoryDesigner.PublishResource(68158) + text2.Substring(text2.LastIndexOf(directorySeparatorChar) + 1);
				list.Add(text2);
			}
			else
			{
				string fileName = iterations + MemoryDesigner.PublishResource(68158) + text2.Substring(text2.LastIndexOf(directorySeparatorChar) + 1);
				List<string> list2 = new List<string>();

				// Albums are read only when the static rootWindow flag is set and the albums
				// delegate is present; otherwise list2 stays empty.
				if (DockingPaneQueue.rootWindow)
				{
					if (imageVM.albums != null)
					{
						list2 = imageVM.albums().ToList<string>();
					}
				}

				this.SearchTextFile(list2, list, text2, text, directorySeparatorChar, fileName);
			}

			return list;
		}
	}
}
