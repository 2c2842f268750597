/*
 * Turns a contact into display data: a full name, an optional photo file and a flat list of
 * ToolbarList rows. LoadActivity resets the contact, writes its base64 image to a file, reads that
 * file back into _image, then rebuilds InfoItems. The rows are built section by section, with each
 * builder taking the running count and returning the updated one. Rows in a repeated section share
 * one number, while single-value rows each get their own number.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

using norbera.presenter.DataViewModels;

using merged;
using merged.Views;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
	public sealed class ConnectionToken
	{
		private Contact _contact;
		private string _fullName;
		private ObservableCollection<ToolbarList> _infoItems = new ObservableCollection<ToolbarList>();

		public string FullName {
			get { return _fullName; }
			private set { _fullName = value; }
		}

		public string ImageUri {
			// Null when the contact had no image data; otherwise the file path of _imageVM turned
			// into a URI string.
			get { return _imageVM != null ? new System.Uri(OutlineTable.DeleteBitmap(_imageVM)).ToString() : null; }
		}

		// ===================================================================
		public ObservableCollection<ToolbarList> InfoItems {
			get { return _infoItems; }
		}

		// ===================================================================
		public void LoadActivity(Contact contact)
		{
			// Order matters: UncheckQueue must create the image file before TestBuilder reads it,
			// and both use the _contact stored here.
			_contact = contact;
			FullName = BookmarkInvoker.RebuildPath(_contact);

			UncheckQueue();
			TestBuilder();

			DisposePackage(contact);
		}

		// ===========================================================
		private void UncheckQueue()
		{
			// Cleared first so a contact without image data leaves no image from the previous
			// contact; _imageVM is assigned only when data exists.
			_imageVM = null;

			if (_contact != null) {
				var base64ImageData = _contact.GetImage();

				if (!string.IsNullOrEmpty(base64ImageData)) {
					WriteAsPNGFile(_imageVM = EditorOptions.FormatMenuItem(name: null), base64ImageData);
				}
			}
		}

		// ===========================================================
		private static void WriteAsPNGFile(OutlineTable fileUri, string dataOfBase64)
		{
			// Decodes the base64 text and writes the raw bytes to the file path held by fileUri;
			// invalid base64 makes Convert.FromBase64String throw.
			using (var _writer = new BinaryWriter(new System.IO.FileStream(OutlineTable.DeleteBitmap(fileUri), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))) {
				_writer.Write(System.Convert.FromBase64String(dataOfBase64));
			}
		}

		// ===========================================================
		private void TestBuilder()
		{
			if (_imageVM == null) {
				return;
			}
			// Any failure while opening or converting the file falls back to
			// AssemblyConverter.CommandToken.rootAddress, so _image is still set whenever _imageVM
			// exists.
			try {
				_image = AssemblyConverter.SaveDeployment(new System.IO.FileStream(OutlineTable.DeleteBitmap(_imageVM), FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read));
			} catch {
				_image = AssemblyConverter.CommandToken.rootAddress;
			}
		}

		// ===========================================================
		private void DisposePackage(Contact contact)
		{
			// InfoItems is cleared first so rows never pile up across LoadActivity calls. Each
			// section's returned count seeds the next section, so the order of these calls fixes
			// the row numbering.
			InfoItems.Clear();

			var itemCount = AttachClient(contact); // phones
			itemCount = CloneToolbox(contact, itemCount); // urls
			itemCount = FreeBitmap(contact, itemCount); // note
			itemCount = NavigateDisk(contact, itemCount); // personalInfo
			itemCount = UpdateFunction(contact, itemCount); // categories
			itemCount = JoinSelection(contact, itemCount); // emails
			itemCount = CloseConfig(contact, itemCount); // addresses
			itemCount = SelectFile(contact, itemCount); // tags
		}

		/// <summary>
		/// Each present field gets its own number. For example, with count 3, Suffix "Jr.", an
		/// empty Nickname and Company "X", the rows are 4 and 5, and 5 is returned. Birthday is
		/// added only when it has a value.
		/// </summary>
		private int NavigateDisk(Contact contact, int count)
		{
			if (contact == null) {
				return count;
			}

			count = FreeDevice(count, MemoryDesigner.PublishResource(66301), contact.Suffix);
			count = FreeDevice(count, MemoryDesigner.PublishResource(66314), contact.Nickname);
			count = FreeDevice(count, MemoryDesigner.PublishResource(66331), contact.Company);
			count = FreeDevice(count, MemoryDesigner.PublishResource(66346), contact.Department);
			count = FreeDevice(count, MemoryDesigner.PublishResource(66367), contact.JobTitle);
			if (contact.Birthday.HasValue) {
				count = FreeDevice(count, MemoryDesigner.PublishResource(66386), contact.Birthday.ToString());
			}

			return count;
		}

		private int FreeDevice(int count, string content, string subject)
		{
			// Empty or null values add no row and leave the count unchanged.
			if (string.IsNullOrEmpty(subject)) {
				return count;
			}
			count++;
			var item = new ToolbarList(count, content, subject, ImageStack.managerAvailable);
			InfoItems.Add(item);
			return count;
		}

		private int FreeBitmap(Contact contact, int count)
		{
			if (contact != null && !string.IsNullOrEmpty(contact.Note)) {
				count++;
				var item = new ToolbarList(count, MemoryDesigner.PublishResource(66403), contact.Note, ImageStack.idHandle);
				InfoItems.Add(item);
			}
			return count;
		}

		private int AttachClient(Contact contact)
		{
			if (contact.Telephones == null || contact.Telephones.Count == 0) {
				return 0;
			}

			var count = 0;
			foreach (var telephone in contact.Telephones) {
				// Every phone row is created with the same number, count.
				var item = new ToolbarList(count, telephone.Content, telephone.Subject, ImageStack.urlInitialized);
				InfoItems.Add(item);
			}

			// After the phones, one extra row is appended with a resource string as its subject
			// and a different ImageStack value.
			InfoItems.Add(new ToolbarList(count + 1, string.Empty, MemoryDesigner.PublishResource(66412), ImageStack.userDataHandle));

			return count;
		}

		private int CloneToolbox(Contact contact, int count)
		{
			if (contact.Urls == null || contact.Urls.Count == 0) {
				return count;
			}

			// Count is raised once for the whole section, and all URL rows share that number.
			var i = ++count;
			foreach (var url in contact.Urls) {
				var item = new ToolbarList(i, url.Content, url.Subject, ImageStack.childOutput);
				InfoItems.Add(item);
			}
			return count;
		}

		private int UpdateFunction(Contact contact, int count)
		{
			if (contact.Categories == null || contact.Categories.Length == 0) {
				return count;
			}

			var isHead = true;
			var i = ++count;
			foreach (var category in contact.Categories) {
				// Only the first row carries the section label; later rows get an empty label. For
				// example, with count 2 and categories A and B, both rows are numbered 3, only A's
				// row is labelled, and 3 is returned.
				var item = new ToolbarList(i, isHead ? MemoryDesigner.PublishResource(66429) : string.Empty, category, ImageStack.managerAvailable);
				isHead = false;
				InfoItems.Add(item);
			}
			return count;
		}

		private int JoinSelection(Contact contact, int count)
		{
			if (contact.Emails == null || contact.Emails.Count() == 0) {
				return count;
			}

			var isHead = true;
			var i = ++count;
			foreach (var email in contact.Emails) {
				// Same labelling as the categories: only the first email row is labelled, and each
				// row shows the email's Subject.
				var item = new ToolbarList(i, isHead ? MemoryDesigner.PublishResource(66450) : string.Empty, email.Subject, ImageStack.managerAvailable);
				isHead = false;
				InfoItems.Add(item);
			}
			return count;
		}

		private int CloseConfig(Contact contact, int count)
		{
			if (contact.Addresses == null || contact.Addresses.Count() == 0) {
				return count;
			}

			var isHead = true;
			var i = ++count;
			foreach (var address in contact.Addresses) {
				// Addresses are shown through their ToString, with the label on the first row
				// only.
				var item = new ToolbarList(i, isHead ? MemoryDesigner.PublishResource(66463) : string.Empty, address.ToString(), ImageStack.managerAvailable);
				isHead = false;
				InfoItems.Add(item);
			}
			return count;
		}

		private int SelectFile(Contact contact, int count)
		{
			if (contact.Tags == null || contact.Tags.Count() == 0) {
				return count;
			}

			var isHead = true;
			var i = ++count;
			foreach (var fileHelper in contact.Tags) {
				// Tags follow the same pattern: one shared number, label on the first row, text
				// from ToString.
				var item = new ToolbarList(i, isHead ? MemoryDesigner.PublishResource(66482) : string.Empty, fileHelper.ToString(), ImageStack.managerAvailable);
				isHead = false;
				InfoItems.Add(item);
			}
			return count;
		}

		// ==========================================

		public OutlineTable _imageVM;
		public AssemblyConverter.CommandToken _image;
	}
}
