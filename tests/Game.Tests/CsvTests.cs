/*
 * Checks that the CSV helper stops rows at a comment line and keeps commas inside quoted fields.
 */
using UnityEngine;
using Xunit;

public class CsvTests
{
	[Fact]
	public void RowsStopAtCommentAndQuotedFieldsKeepTheirCommas()
	{
		string[] rows = CSVHelper.SplitCsvToRows(new TextAsset("a,b\n1,\"x,y\",2\n#COMMENT#\nignored"));
		Assert.Equal(new[] { "a,b", "1,\"x,y\",2", "" }, rows);
		Assert.Equal(new[] { "1", "x,y", "2" }, CSVHelper.SplitCsvLine(rows[1]));
	}

	[Fact]
	public void AQuotedLastFieldLosesItsQuotes()
	{
		// The space before the quoted last field is removed along with the quotes.
		Assert.Equal(new[] { "1", "x,y", "z" }, CSVHelper.SplitCsvLine("1,\"x,y\", \"z\""));
	}
}
