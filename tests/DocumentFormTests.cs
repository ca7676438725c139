/*
 * Drives a real, shown DocumentForm. xUnit builds a fresh instance for each test, so each test
 * gets its own form, and Dispose closes it. Requests go to the loopback address at the port the
 * form holds. waitFor pumps the message loop because the parser and status timers deliver their
 * ticks through the form's thread, which here is the test thread.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using BelraFen;
using Xunit;

/// <summary>
/// The transcript through the main window, as the program joins it: a client reads it over HTTP.
/// </summary>
public class DocumentFormTests : IDisposable
{
    private readonly DocumentForm form = new DocumentForm();
    private readonly WebClient client = new WebClient();

    public DocumentFormTests()
    {
        form.Show();
    }

    public void Dispose()
    {
        form.Close();
    }

    private string get()
    {
        // The one-argument webServerIPEndpoint ignores its argument, so null is passed.
        return client.DownloadString("http://127.0.0.1:" + form.webServerIPEndpoint(null).Port + "/any/path");
    }

    private static void waitFor(Func<bool> condition)
    {
        // Polls every 50 ms for up to 5 seconds. The final assert checks the condition once more,
        // so a timeout fails the test.
        DateTime until = DateTime.Now.AddSeconds(5);
        while (!condition() && DateTime.Now < until)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        Assert.True(condition());
    }

    [Fact]
    public void StartServesAndClosingStops()
    {
        get();
        form.Close();
        // OnFormClosed stops the web server, so this request must now fail.
        Assert.Throws<WebException>(() => get());
    }

    [Fact]
    public void TypedParagraphsAreServedWithNoticeAndFollowEdits()
    {
        form.transcriptBox.Text = "one\ntwo ~";
        waitFor(() => get().StartsWith("<p>one&nbsp;</p>"));
        // Three pieces means the notice word appears twice for the two paragraphs. The second
        // piece is cut at its <p> to skip the text that follows the word.
        string[] paragraphs = get().Split(new[] { "unregistered" }, StringSplitOptions.None);
        Assert.Equal(3, paragraphs.Length);
        Assert.StartsWith("<p>two &#126;&nbsp;</p>", paragraphs[1].Substring(paragraphs[1].IndexOf("<p>")));
        Assert.Equal("no-cache", client.ResponseHeaders["Pragma"]);
        Assert.Equal("no-cache, must-revalidate", client.ResponseHeaders["Cache-Control"]);
        Assert.NotNull(client.ResponseHeaders["Expires"]);

        form.transcriptBox.Text = "one!\ntwo ~\nthree";
        waitFor(() => get().Contains("<p>three&nbsp;</p>"));
        Assert.StartsWith("<p>one!&nbsp;</p>", get());

        form.transcriptBox.Text = "one!";
        waitFor(() => !get().Contains("two"));
    }

    [Fact]
    public void PlainTextOnlyDropsTheMarkup()
    {
        form.transcriptBox.Text = "a <b> & c\nd";
        form.plainTextBox.Checked = true;
        waitFor(() => get().StartsWith("a <b> & c"));
        string[] lines = get().Split('\n');
        Assert.Equal(3, lines.Length);
        // HtmlDecode turns the trailing &nbsp; into U+00A0, and the escaped < and & back into the
        // typed characters.
        Assert.StartsWith("a <b> & c\u00a0", lines[0]);
        Assert.Contains("unregistered", lines[1]);
    }

    [Fact]
    public void WindowShowsAddressAndClientsReading()
    {
        get();
        waitFor(() => form.statusLabel.Text.Contains(":" + form.webServerIPEndpoint(null).Port + "/ - 1 reading"));
    }

    [Fact]
    public void NewNameIsAnnouncedAgainAndShownInTitle()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            form.nameBox.Text = "Hall B";
            waitFor(() => output.ToString().Contains("registered Hall B (_belrafen._tcp) on port " + form.webServerIPEndpoint(null).Port));
            Assert.Contains("Hall B", form.Text);
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
