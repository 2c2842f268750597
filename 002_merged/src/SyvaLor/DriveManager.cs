using System;
using merged;

namespace SyvaLor
{
	/// <summary>
	/// A menu entry whose title, detail, enabled flag and action are set only by the constructor
	/// and never change afterwards.
	/// </summary>
	public sealed class DriveManager : FormStream
	{
		private Action callback;

		#region Properties

		/// <summary>
		/// Gets the title of this DriveManager button.
		/// </summary>
		/// <value>The title.</value>
		public string Title { get; private set; }

		/// <summary>
		/// Gets the detail text of this DriveManager button.
		/// </summary>
		/// <value>The detail.</value>
		public string Detail { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="T:SyvaLor.DriveManager"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled { get; private set; }

		/// <summary>
		/// Always returns <c>false</c>.
		/// </summary>
		public bool ToggleRegistry { get { return false; } }

		/// <summary>
		/// Always returns <c>false</c>.
		/// </summary>
		public bool BuildDisk { get { return false; } }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SyvaLor.DriveManager"/> class.
		/// </summary>
		/// <param name="title">The title of the DriveManager button.</param>
		/// <param name="detail">The detail text of the DriveManager button.</param>
		/// <param name="callback">The action invoked by <see cref="RemoveDomain"/>.</param>
		/// <param name="enabled">If set to <c>true</c> then this DriveManager button is enabled.</param>
		public DriveManager(string title, string detail, Action callback, bool enabled = true)
		{
			Title = title;
			Detail = detail;
			// The callback is stored as given, with no null check.
			this.callback = callback;
			Enabled = enabled;
		}

		#endregion


		#region Methods

		/// <summary>
		/// Invokes the callback of this DriveManager button.
		/// </summary>
		public void RemoveDomain()
		{
			// If the constructor received a null callback, this throws NullReferenceException.
			callback();
		}
		#endregion
	}
}
