/*
 * Parses a CSV held in memory into localized texts. It checks that quoted fields keep their commas
 * and line breaks, that doubled quotes become single ones, and that the header row yields no
 * record.
 */
using System.IO;
using System.Linq;
using Xamarin.Forms.Renvetro;
using Xamarin.Forms.Renvetro.Utils;
using Xunit;

public class CsvReaderTests
{
    [Fact]
    public void QuotedFieldsKeepCommasQuotesAndLineBreaks()
    {
        var csv = "Key,Value\r\nPlain,text\r\nComma,\"a, b\"\r\nQuote,\"say \"\"hi\"\"\"\r\nLines,\"one\ntwo\"\r\nLast,end";

        var rows = new CsvReader<LocalizedText>(new StringReader(csv)).ReadAll().ToList();

        Assert.Equal(new[] { "Plain", "Comma", "Quote", "Lines", "Last" }, rows.Select(r => r.Key));
        Assert.Equal(new[] { "text", "a, b", "say \"hi\"", "one\ntwo", "end" }, rows.Select(r => r.Value));
    }
}
