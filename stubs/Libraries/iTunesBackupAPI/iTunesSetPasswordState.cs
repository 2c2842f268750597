// Stand-in for the program maker's backup library: the result of setting a backup's password.
namespace iTunesBackupAPI
{
	public enum iTunesSetPasswordState
	{
		NoError = 0,
		Success = NoError,
		IncorrectPassword,
		iOS40NotSupported,
	}
}
