/*
 * Defines three static DomainResolver instances that each gather ImageVM results for the tags they
 * can present. TreeNodeCollection.PublishResource keeps the CanPresent tags that also appear in
 * request.ReduceEmulator(), calls request.BatchBuildStream for each one and flattens the results
 * through the subclass's JoinCommand. FunctionSite casts the models directly. ResourceInvoker
 * turns each PhotoLibraryItemVM into its image, a fake-marked ImageVM built from its video, or
 * both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;
using norbera.presenter;
using System.Threading;

namespace merged
{
	public sealed class PaneResolver
	{
		public PaneResolver ()
		{
		}

		public static DomainResolver urlInitialized = new FunctionSite (ActionLoader.JoinCommand (typeof(ImageVM)), ActionLoader.JoinCommand (typeof(CameraRollPhotoVM)));

		public static DomainResolver userDataHandle = new FunctionSite (ActionLoader.JoinCommand (typeof(PhotoStreamItemVM)));

		public static DomainResolver childOutput = new ResourceInvoker ();

		private abstract class TreeNodeCollection : DomainResolver
		{
			public abstract DVMTagAttribute [] CanPresent { get; set; }

			protected abstract IEnumerable<ImageVM> JoinCommand ( IEnumerable<DataViewModel> models );

			public IEnumerable<ImageVM> PublishResource ( CommandType request, CancellationToken token )
			{
				// The output follows the order of CanPresent, not the order of the request's tags.
				HashSet<DVMTagAttribute> tags = new HashSet<DVMTagAttribute> (request.ReduceEmulator ());
				// The query is lazy, so BatchBuildStream runs only when the result is enumerated,
				// not when PublishResource returns.
				return (from tag in CanPresent
					   where tags.Contains (tag)
					   select request.BatchBuildStream (tag, token)).SelectMany (JoinCommand);
			}
		}

		private sealed class FunctionSite : TreeNodeCollection
		{
			private DVMTagAttribute [] urlInitialized;

			public FunctionSite ( params DVMTagAttribute [] tags )
			{
				CanPresent = tags;
			}

			public override DVMTagAttribute [] CanPresent {
				get {
					return urlInitialized;
				}
				set {
					urlInitialized = value;
				}
			}

			protected override IEnumerable<ImageVM> JoinCommand ( IEnumerable<DataViewModel> models )
			{
				// Cast throws InvalidCastException during enumeration if a model is not an
				// ImageVM.
				return models.Cast<ImageVM> ();
			}
		}

		private sealed class ResourceInvoker : TreeNodeCollection
		{
			private DVMTagAttribute [] urlInitialized;

			public ResourceInvoker ()
			{
				CanPresent = new DVMTagAttribute [] { ActionLoader.JoinCommand (typeof(PhotoLibraryItemVM)) };
			}

			public override DVMTagAttribute [] CanPresent {
				get {
					return urlInitialized;
				}
				set {
					urlInitialized = value;
				}
			}

			protected override IEnumerable<ImageVM> JoinCommand ( IEnumerable<DataViewModel> models )
			{
				// Other model types are skipped. An item with both image and video yields two
				// entries with the image first, and an item with neither yields nothing.
				foreach (DataViewModel model in models) {
					PhotoLibraryItemVM item = model as PhotoLibraryItemVM;
					if (item == null) {
						continue;
					}
					if (item.image != null) {
						yield return item.image;
					}
					if (item.video != null) {
						yield return new ImageVM (item.video.native) {
							fake = true
						};
					}
				}
			}
		}
	}
}
