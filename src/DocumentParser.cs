using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Timers;
using System.Web;

namespace BelraFen
{
    /// <summary>
    /// Reads the delegate's form about twice a second and keeps one DocumentParagraph a line of its
    /// text. Tells the delegate when the transcript or the document's name has changed.
    /// </summary>
    public class DocumentParser
    {
        public IDocumentParserDelegate askFor;

        public string documentName { get; private set; }

        public string transcript { get; private set; }

        private List<DocumentParagraph> paragraphs = new List<DocumentParagraph>();
        private Timer timer = null;

        public bool Start()
        {
            // Does nothing without a delegate. Calling it while running just returns true.
            if ((timer == null) && (askFor != null))
            {
                timer = new Timer(500);
                // The form's controls are read on the form's own thread.
                timer.SynchronizingObject = askFor.documentToParse(this);
                timer.Elapsed += OnTimer;
                timer.Start();
            }
            return (timer != null);
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        private void OnTimer(object sender, ElapsedEventArgs e)
        {
            if (timer == null)
            { return; }
            DocumentForm form = askFor.documentToParse(this);
            string[] lines = form.transcriptBox.Text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // An edited paragraph is merged, so the markup it had is kept.
                if (i >= paragraphs.Count)
                { paragraphs.Add(new DocumentParagraph(lines[i])); }
                else if (paragraphs[i].getPlainTextHash() != lines[i].GetHashCode())
                { paragraphs[i].setupWithText(lines[i]); }
            }
            paragraphs.RemoveRange(lines.Length, paragraphs.Count - lines.Length);

            bool plaintextOnly = askFor.plaintextOnly(this);
            string newTranscript = "";
            foreach (DocumentParagraph paragraph in paragraphs)
            {
                if (plaintextOnly)
                { newTranscript += HttpUtility.HtmlDecode(Regex.Replace(paragraph.getHtmlText(), "<[^>]*>", "")) + "\n"; }
                else
                { newTranscript += paragraph.getHtmlText(); }
            }
            if (newTranscript != transcript)
            {
                transcript = newTranscript;
                askFor.OnDocumentContentChangedEvent(this);
            }
            if (form.nameBox.Text != documentName)
            {
                documentName = form.nameBox.Text;
                askFor.OnDocumentNameChangedEvent(this);
            }
        }
    }
}
