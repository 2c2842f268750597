using System;

namespace merged
{
	//
	// Represents a device-context pair for a specific backup operation
	//
	public sealed class ActivatorStack {
		
		public readonly USB.BackupFailure variableHandle;
		
		public readonly String dyg;

		private String detail;

		public ActivatorStack(USB.BackupFailure failure, String message = null, String details = null) {
			variableHandle = failure;

			dyg = message;
			FormatMenuItem = details;
		}

		/// <summary>
		/// Returns the detail text when there is one, and otherwise the short message.
		/// </summary>
		public String FormatMenuItem { get { return detail != null ? detail : dyg; } private set { detail = value;} }

		public USB.BackupFailure urlInitialized { get { return variableHandle; } }

		public String userDataHandle { get { return FormatMenuItem; } }
	}
}
