/*
 * Checks that a parsed command line splits into the program name, file names and case-insensitive
 * slash options with their values.
 */
using Xunit;

namespace QueryBuilder.Tests
{
	public class CommandLineTests
	{
		[Fact]
		public void SwitchesAndFileNamesAreSeparated()
		{
			var parser = new CommandLineParser('/');
			parser.Parse("\"C:\\Program Files\\qb.exe\" /tmp/a.sql \"my b.sql\" /splash /time 5");
			Assert.Equal("C:\\Program Files\\qb.exe", parser.GetProgramName());
			// /tmp/a.sql starts with the switch sign yet must stay among the file names.
			Assert.Equal(new[] { "/tmp/a.sql", "my b.sql" }, parser.GetArguments()[0].values);
			Assert.True(parser.HasOption("SPLASH"));
			Assert.Null(parser.GetOptionValues("splash"));
			Assert.Equal(new[] { "5" }, parser.GetOptionValues("time"));
			Assert.False(parser.HasOption("reset"));
		}
	}
}
