/*
 * Shows a fixed-size modal dialog. OK calls register, which stores the typed name and key through
 * LicenceChecker and reports whether they pass, then closes the dialog. Cancel closes it through
 * its DialogResult and stores nothing.
 */
using System.Windows.Forms;

namespace BelraFen
{
    /// <summary>
    /// Asks for the registration name and product key. OK stores them as typed and tells whether
    /// they are valid; Cancel stores nothing.
    /// </summary>
    public class RegisterForm : Form
    {
        internal TextBox nameBox = new TextBox { Width = 250 };
        internal TextBox keyBox = new TextBox { Width = 250 };

        public RegisterForm()
        {
            Text = "Register";
            ClientSize = new System.Drawing.Size(270, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            var okButton = new Button { Text = "OK" };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            okButton.Click += delegate
            {
                MessageBox.Show(this, register(), Text);
                // Setting DialogResult on a modal form closes it, once the message box has been
                // dismissed.
                DialogResult = DialogResult.OK;
            };
            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            layout.Controls.AddRange(new Control[] { new Label { Text = "Name:" }, nameBox, new Label { Text = "Product key:" }, keyBox, okButton, cancelButton });
            Controls.Add(layout);
            // Enter presses OK and Esc presses Cancel.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        internal string register()
        {
            // Saving comes before the check, so even a refused key stays stored.
            LicenceChecker.saveLicenceData(nameBox.Text, keyBox.Text);
            return LicenceChecker.isLicenceValid() ? "Thank you for registering." : "The name and product key are not valid.";
        }
    }
}
