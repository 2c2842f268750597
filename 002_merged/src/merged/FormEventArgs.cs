/*
 * Category entry whose empty title is replaced by a resource string and flagged IsDefault; IsAll
 * marks the entry meaning every item.
 */
namespace merged
{
	public sealed class FormEventArgs : IconType
	{
		private bool _isDefault;
		private bool _isAll;

		public FormEventArgs(int id, string title, bool isAll = false)
			: base(id, title)
		{
			if (string.IsNullOrEmpty(title)) {
				Title = MemoryDesigner.PublishResource(66278);
				IsDefault = true;
			}
			IsAll = isAll;
		}

		public bool IsDefault {
			get { return _isDefault; }
			private set { _isDefault = value; }
		}

		public bool IsAll {
			get { return _isAll; }
			set { _isAll = value; }
		}
	}
}
