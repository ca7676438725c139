/*
 * Checks single rules directly: escaping and styling of words, paragraph rebuilding,
 * property-change events, logging of a failed server start, and storing of a registration.
 */
using System.Collections.Generic;
using System.IO;
using BelraFen;
using Xunit;

/// <summary>
/// The rules the served transcript rests on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void CleanStringEscapesAndStripsControlCharacters()
    {
        Assert.Equal("&lt;b&gt; &amp; &#126;...TM", DocumentWord.CleanString("<b>\u0001 &\u000b ~\u0085\u0099"));
    }

    [Fact]
    public void CssStyleGivesOnlyWhatDiffersFromTheWordBefore()
    {
        var before = new DocumentWord("a");
        Assert.Contains("font-weight: normal; ", before.cssStyle(null));
        Assert.Contains("font-size: 12pt; ", before.cssStyle(null));
        Assert.Contains("vertical-align: normal; ", before.cssStyle(null));
        // A word styled like the word before it gives an empty style, while null as the word
        // before gives the full style.
        Assert.Equal("", new DocumentWord("b").cssStyle(before));
    }

    [Fact]
    public void ParagraphIsBuiltEvenEmptyAndUnchangedTextChangesNothing()
    {
        var paragraph = new DocumentParagraph("");
        Assert.StartsWith("<p>&nbsp;</p>", paragraph.getHtmlText());
        paragraph.setupWithText("a & b");
        string html = paragraph.getHtmlText();
        Assert.StartsWith("<p>a &amp; b&nbsp;</p>", html);
        paragraph.setupWithText("a & b");
        Assert.Equal(html, paragraph.getHtmlText());
        // The hash equals string.GetHashCode of the text, which DocumentParser compares with each
        // line to skip unchanged paragraphs.
        Assert.Equal("a & b".GetHashCode(), paragraph.getPlainTextHash());
    }

    [Fact]
    public void MessageRaisesPropertyChangedForEachProperty()
    {
        var message = new Message();
        var changed = new List<string>();
        message.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
        message.author = "Ann";
        message.text = "Hello";
        // Assigning the same value still raises the event.
        message.dateTime = message.dateTime;
        Assert.Equal(new[] { "author", "text", "dateTime" }, changed);
    }

    [Fact]
    public void WebServerFailureIsLogged()
    {
        // The log is deleted first so that only this start's message can match; a WebServer with
        // no delegate fails to start.
        File.Delete(SimpleLogger.logFile);
        Assert.False(new WebServer().Start());
        Assert.Contains("NullReferenceException", File.ReadAllText(SimpleLogger.logFile));
    }

    [Fact]
    public void RegisterStoresAWrongKeyAndRefusesIt()
    {
        var settings = BelraFen.Properties.Settings.Default;
        // The stored settings are saved here and restored in finally, so the test leaves no name
        // or key behind.
        string regName = settings.RegName, productKey = settings.ProductKey;
        try
        {
            using (var dialog = new RegisterForm())
            {
                dialog.nameBox.Text = "Ann Smith";
                dialog.keyBox.Text = "ABCD-EFGH-JKLM-NPQR";
                Assert.Equal("The name and product key are not valid.", dialog.register());
            }
            Assert.Equal("Ann Smith", settings.RegName);
            Assert.Equal("ABCD-EFGH-JKLM-NPQR", settings.ProductKey);
            Assert.False(LicenceChecker.isLicenceValid());
        }
        finally
        {
            LicenceChecker.saveLicenceData(regName, productKey);
        }
    }
}
