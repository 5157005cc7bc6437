/*
 * Checks that CsvParser2.Parse accepts both CRLF and LF row ends, keeps commas, doubled quotes and
 * a line feed inside quoted fields, and returns an empty last field.
 */
using Xunit;

public class CsvParser2Tests
{
    [Fact]
    public void QuotedFieldsKeepCommasQuotesAndLineBreaks()
    {
        string[][] rows = CsvParser2.Parse("titolo,testo\r\n\"Il lupo, e l'agnello\",\"Disse: \"\"Via!\"\"\nE andò.\"\nfine,\n");
        Assert.Equal(3, rows.Length);
        Assert.Equal(new[] { "titolo", "testo" }, rows[0]);
        Assert.Equal(new[] { "Il lupo, e l'agnello", "Disse: \"Via!\"\nE andò." }, rows[1]);
        Assert.Equal(new[] { "fine", "" }, rows[2]);
    }
}
