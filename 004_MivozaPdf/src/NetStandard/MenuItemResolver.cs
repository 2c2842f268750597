/*
 * Wraps an arbitrary object as a COS object whose saved form is the PDF keyword null.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class MenuItemResolver : PdfCosObject
	{
		private object _value;

		internal MenuItemResolver()
		{ }

		internal MenuItemResolver(object handler)
		{
			_value = handler;
		}

		internal object BatchBuildWindow
		{
			get { return _value; }
			set { _value = value; }
		}

		public virtual string RemoveAspect() => "null";

		/// <summary>
		/// The carried value is not written; output is the literal null, matching RemoveAspect.
		/// </summary>
		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			saveContext.SelectReference.CheckActivator("null");
		}
	}
}
