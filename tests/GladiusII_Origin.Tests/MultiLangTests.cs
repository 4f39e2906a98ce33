/*
 * Reads the real table file beside the test program, so that file must exist there.
 */
using GladiusII_Origin;
using Xunit;

public class MultiLangTests
{
    [Fact]
    public void GivesTheLanguagesTextElseTheKey()
    {
        Assert.Equal("儲存", MultiLang.getInstance().getLanguageString("zh-TW", "SAVE"));
        // Passes only while fr-FR has no column in the table's first row.
        Assert.Equal("SAVE", MultiLang.getInstance().getLanguageString("fr-FR", "SAVE"));
        Assert.Equal("No such key", MultiLang.getInstance().getLanguageString("zh-TW", "No such key"));
    }
}
