namespace Reincubate.Presenter.Presenter.Views.Collections
{
	/// <summary>
	/// Which sidebar button an AddinCollection stands for when it carries no DVMTagAttribute: the
	/// enable entry and the two search buttons that share one command.
	/// </summary>
	public enum DeviceSite
	{
		fontAvailable,
		uriList,
		versionInstance
	}
}
