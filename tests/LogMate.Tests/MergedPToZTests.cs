using System.Data;
using merged;
using Microsoft.Data.Sqlite;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 002_merged's classes from P to Z, as the program uses them.
	/// </summary>
	public class MergedPToZTests
	{
		/// <summary>
		/// A database opens only through the factory that start-up sets: before it is set the open
		/// fails with the program's own error, after it the connection comes back open.
		/// </summary>
		[Fact]
		public void DatabaseOpensThroughTheFactoryOnceItIsSet ()
		{
			PageSerializer.DisposeOutline (null, null);
			Assert.Throws<ReferenceCollection> (() => PageSerializer.UpdateMethod ("sms.db"));

			string asked = null;
			PageSerializer.DisposeOutline (text => {
				asked = text;
				return new SqliteConnection ("Data Source=:memory:");
			}, message => { });
			using (IDbConnection connection = PageSerializer.UpdateMethod ("sms.db")) {
				Assert.Equal (ConnectionState.Open, connection.State);
				Assert.Contains ("sms.db", asked);
			}
		}
	}
}
