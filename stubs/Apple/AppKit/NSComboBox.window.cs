// Stand-in for AppKit.NSComboBox: Select (selectItemWithObjectValue:).
using Foundation;

namespace AppKit
{
	public partial class NSComboBox
	{
		public virtual void Select (NSObject aObject) => SelectItem (aObject);
	}
}
