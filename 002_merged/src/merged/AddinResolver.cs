/*
 * Event arguments that carry one WindowContext, set once in the constructor.
 */
using System;

namespace merged
{
	public sealed class AddinResolver : EventArgs
	{
		public AddinResolver(WindowContext voiceMail)
		{
			VoiceMail = voiceMail;
		}

		public WindowContext VoiceMail { get; private set; }
	}
}
