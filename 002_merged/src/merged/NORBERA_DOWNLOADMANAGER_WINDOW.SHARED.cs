using System;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
	public static class ActivitySerializer
	{

		/// <summary>
		/// Maps each category name to a test on a file. The initializer adds entries one by one, so
		/// if two keys resolve to the same string, the type fails to initialize on first use.
		/// </summary>
		public static System.Collections.Generic.Dictionary<
		    string,
		    System.Predicate<norbera.presenter.DataViewModels.FileVM>>
		        urlInitialized = new System.Collections.Generic.Dictionary<
		            string,
		            System.Predicate<norbera.presenter.DataViewModels.FileVM>>()
		{
			{
				// && binds tighter than ||, so this reads (path fragment and ending) or the last
				// ending alone. A file with that last ending matches whatever its path holds.
				MemoryDesigner.PublishResource(42097),
				urlInitialized => urlInitialized.DeleteBitmap(MemoryDesigner.PublishResource(42358),MemoryDesigner.PublishResource(42383),MemoryDesigner.PublishResource(42406)) &&
				urlInitialized.AddDomain(MemoryDesigner.PublishResource(31241), MemoryDesigner.PublishResource(31435), MemoryDesigner.PublishResource(31350)) ||
				urlInitialized.AddDomain(MemoryDesigner.PublishResource(42439))
			},
			{
				MemoryDesigner.PublishResource(42110),
				urlInitialized => urlInitialized.DeleteBitmap(MemoryDesigner.PublishResource(42358),MemoryDesigner.PublishResource(42383),MemoryDesigner.PublishResource(42466)) &&
				urlInitialized.AddDomain(MemoryDesigner.PublishResource(31764), MemoryDesigner.PublishResource(31757)) ||
				urlInitialized.AddDomain(MemoryDesigner.PublishResource(42439))
			},
			{
				MemoryDesigner.PublishResource(42123),
				urlInitialized => urlInitialized.DeleteBitmap(MemoryDesigner.PublishResource(42358))
			},
			{
				MemoryDesigner.PublishResource(42140),
				urlInitialized => urlInitialized.DeleteBitmap(MemoryDesigner.PublishResource(42497))
			},
			{
				MemoryDesigner.PublishResource(42157),
				urlInitialized => urlInitialized.DeleteBitmap(MemoryDesigner.PublishResource(42538)) &&
				urlInitialized.AddDomain(MemoryDesigner.PublishResource(42575))
			},
			{
				MemoryDesigner.PublishResource(42176),
				urlInitialized => urlInitialized.AddDomain(MemoryDesigner.PublishResource(3949)) || urlInitialized.AddDomain(MemoryDesigner.PublishResource(42582))
			},
			{
				MemoryDesigner.PublishResource(42201),
				urlInitialized => urlInitialized.DeleteBitmap(MemoryDesigner.PublishResource(42625)) || urlInitialized.QuoteBookmark(MemoryDesigner.PublishResource(42654))
			},
			{
				MemoryDesigner.PublishResource(42212),
				urlInitialized => urlInitialized.DeleteBitmap(MemoryDesigner.PublishResource(42697))
			},
			{
				MemoryDesigner.PublishResource(30834),
				urlInitialized => urlInitialized.DeleteBitmap(MemoryDesigner.PublishResource(42732)) &&
				urlInitialized.AddDomain(MemoryDesigner.PublishResource(42767))
			},
			{
				MemoryDesigner.PublishResource(42229),
				urlInitialized => urlInitialized.QuoteBookmark(MemoryDesigner.PublishResource(27065))
			},
		};

		public static System.String userDataHandle = MemoryDesigner.PublishResource(42246);

		public static System.Collections.Generic.List<System.String>
		    childOutput = new System.Collections.Generic.List<System.String>()
		{
			MemoryDesigner.PublishResource(42277)
		};

		/// <summary>
		/// Case-insensitive substring test on the app domain. A null domain throws.
		/// </summary>
		private static bool QuoteBookmark(
		    this norbera.presenter.DataViewModels.FileVM urlInitialized,
		    System.String anObject)
		{
			return urlInitialized.domain.ToLower().Contains(anObject.ToLower());
		}

		/// <summary>
		/// True if the path contains any of the fragments, ignoring case. With no fragments given,
		/// the result is false.
		/// </summary>
		private static bool DeleteBitmap(
		    this norbera.presenter.DataViewModels.FileVM urlInitialized,
		    params System.String[] anObject)
		{
			return anObject.Any(memoryDesigner => {
				return urlInitialized.itemPath.ToLower().Contains(memoryDesigner.ToLower());
			});
		}

		/// <summary>
		/// Like the fragment test, but the path must end with one of the given strings.
		/// </summary>
		private static bool AddDomain(
		    this norbera.presenter.DataViewModels.FileVM urlInitialized,
		    params System.String[] anObject)
		{
			return anObject.Any(memoryDesigner => {
				return urlInitialized.itemPath.ToLower().EndsWith(memoryDesigner.ToLower());
			});
		}

	}
}
