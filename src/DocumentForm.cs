/*
 * Builds the main window and serves as the shared delegate of the parser, web server and
 * announcer. OnLoad starts all three and a one-second status timer, and OnFormClosed stops them.
 * The parser reads the transcript and name boxes, then reports back through the change events. The
 * form keeps the latest transcript in a field and returns that same text for every web request.
 * The endPoint field is set only by the two-argument webServerIPEndpoint, and both the status tick
 * and the announced port read its Port.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace BelraFen
{
    /// <summary>
    /// The main window: the transcript, the document's name and the plain text choice. It is the
    /// delegate of the parser, the web server and the announcer, and shows where clients read.
    /// </summary>
    public class DocumentForm : Form, IDocumentParserDelegate, IWebServerDelegate, IBonjourAnnouncerDelegate
    {
        /// <summary>
        /// These are internal because DocumentParser reads transcriptBox and nameBox directly.
        /// nameBox starts as the machine name, which differs from the parser's unset name, so the
        /// first parse raises a name change.
        /// </summary>
        internal RichTextBox transcriptBox = new RichTextBox { Dock = DockStyle.Fill };
        internal TextBox nameBox = new TextBox { Text = Environment.MachineName, Width = 200 };
        internal CheckBox plainTextBox = new CheckBox { Text = "Plain text only", AutoSize = true };
        internal Label statusLabel = new Label { Dock = DockStyle.Bottom };

        private DocumentParser parser = new DocumentParser();
        private WebServer webServer = new WebServer();
        private BonjourAnnouncer announcer = new BonjourAnnouncer();
        /// <summary>
        /// This is a Windows Forms timer, so its tick runs on the form's thread and can set the
        /// label directly.
        /// </summary>
        private Timer statusTimer = new Timer { Interval = 1000 };
        private IPEndPoint endPoint;
        private string transcript = "";

        public DocumentForm()
        {
            Text = "BelraFen";
            Width = 640;
            Height = 480;
            var topPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            var registerButton = new Button { Text = "Register…", AutoSize = true };
            registerButton.Click += delegate
            {
                using (var dialog = new RegisterForm())
                { dialog.ShowDialog(this); }
            };
            topPanel.Controls.AddRange(new Control[] { new Label { Text = "Name:", AutoSize = true }, nameBox, plainTextBox, registerButton });
            Controls.AddRange(new Control[] { transcriptBox, topPanel, statusLabel });

            // DocumentParser.Start does nothing without askFor, so the delegates are set here,
            // before OnLoad starts them.
            parser.askFor = this;
            webServer.askFor = this;
            announcer.askFor = this;
            statusTimer.Tick += delegate
            {
                statusLabel.Text = string.Format("Clients open http://{0}:{1}/ - {2} reading", Environment.MachineName, endPoint.Port, webServer.NumberOfClients());
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            parser.Start();
            webServer.Start();
            announcer.Start();
            statusTimer.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The status timer stops first, because its tick queries the web server.
            statusTimer.Stop();
            parser.Stop();
            webServer.Stop();
            announcer.Stop();
            base.OnFormClosed(e);
        }

        public DocumentForm documentToParse(DocumentParser parser)
        {
            return this;
        }

        public void OnDocumentNameChangedEvent(DocumentParser parser)
        {
            // For example, the name Hall B gives the title "BelraFen - Hall B".
            Text = "BelraFen - " + parser.documentName;
            // Announced again, under the new name.
            announcer.Stop();
            announcer.Start();
        }

        public void OnDocumentContentChangedEvent(DocumentParser parser)
        {
            transcript = parser.transcript;
        }

        public bool plaintextOnly(DocumentParser parser)
        {
            return plainTextBox.Checked;
        }

        public IPEndPoint webServerIPEndpoint(WebServer webServer)
        {
            return endPoint;
        }

        public IPEndPoint webServerIPEndpoint(WebServer webServer, IPEndPoint newIPEndPoint)
        {
            endPoint = newIPEndPoint;
            return endPoint;
        }

        public string webServerResponse(WebServer webServer, string request)
        {
            // Every request gets the same text whatever its path; before the first parse that text
            // is the empty string.
            return transcript;
        }

        public string bonjourServiceName(BonjourAnnouncer announcer)
        {
            return nameBox.Text;
        }

        public string bonjourServiceType(BonjourAnnouncer announcer)
        {
            return "_belrafen._tcp";
        }

        public UInt16 bonjourServicePort(BonjourAnnouncer announcer)
        {
            return (UInt16)endPoint.Port;
        }
    }
}
