using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace MSW_Customization_Tool
{
    /// <summary>
    /// File > Generate Auto-Update Entry: shows what was read from the installer, takes the
    /// download and release-notes URLs and writes the update entry to a file the user picks.
    /// </summary>
    public class AutoUpdateEntryDetails : Form
    {
        private readonly AutoUpdateEntry _entry;
        private readonly MessageBoxFactory _msgBox;

        private RadTextBox ui_entry_details_value;
        private RadLabel ui_entry_download_url_label;
        private RadTextBox ui_entry_download_url_value;
        private RadLabel ui_entry_notes_url_label;
        private RadTextBox ui_entry_notes_url_value;
        private RadButton ui_entry_save_button;
        private RadButton ui_entry_close_button;
        private SaveFileDialog ui_dialog_save_entry;
        private ErrorProvider ui_error_provider;

        public AutoUpdateEntryDetails(AutoUpdateEntry entry)
        {
            if (entry == null) throw new ArgumentNullException("entry");

            _entry = entry;
            InitializeComponent();
            _msgBox = new MessageBoxFactory(this, MainForm.MessageBoxCaption);

            ui_entry_details_value.Text = string.Join(Environment.NewLine, new[]
            {
                "Installer: " + entry.FileName,
                "Version: " + entry.Version,
                "Product code: " + entry.ProductCode,
                "Platform: " + (entry.Is64Bit ? "64-bit" : "32-bit"),
                "Language: " + entry.Language,
                "Size: " + entry.FileSize.ToString(CultureInfo.InvariantCulture) + " bytes",
                "MD5: " + entry.FileMd5,
                "Date: " + entry.FileDate.ToString(CultureInfo.CurrentCulture)
            });
            ui_entry_download_url_value.Text = entry.DownloadUrl;
            ui_entry_notes_url_value.Text = entry.ReleaseNotesUrl;
            ui_dialog_save_entry.FileName = Path.ChangeExtension(entry.FileName, "xml");
            ui_dialog_save_entry.InitialDirectory = Path.GetDirectoryName(entry.MsiPath);
        }

        /// <summary>
        /// The download URL is required, the release-notes URL may stay empty.
        /// </summary>
        private void ui_entry_save_button_Click(object sender, EventArgs e)
        {
            if (!ValidationController.ValidateURLInput(ui_entry_download_url_value, ui_error_provider)
                | !ValidationController.ValidateURLInput(ui_entry_notes_url_value, ui_error_provider, true))
            {
                return;
            }
            if (ui_dialog_save_entry.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            _entry.DownloadUrl = ui_entry_download_url_value.Text;
            _entry.ReleaseNotesUrl = ui_entry_notes_url_value.Text;
            try
            {
                _entry.WriteTo(ui_dialog_save_entry.FileName);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                _msgBox.ShowError("Failed to write the auto-update entry", ex);
            }
        }

        private void InitializeComponent()
        {
            this.ui_error_provider = new ErrorProvider { ContainerControl = this };
            this.ui_dialog_save_entry = new SaveFileDialog
            {
                Title = "Save Auto-Update Entry",
                Filter = "Update entries (*.xml)|*.xml|All files (*.*)|*.*",
                DefaultExt = "xml"
            };
            this.ui_entry_details_value = new RadTextBox
            {
                Name = "ui_entry_details_value",
                Multiline = true,
                ReadOnly = true,
                TabStop = false,
                Location = new Point(12, 12),
                Size = new Size(456, 130)
            };
            this.ui_entry_download_url_label = new RadLabel
            {
                Name = "ui_entry_download_url_label",
                Text = "Download URL:",
                Location = new Point(12, 157)
            };
            this.ui_entry_download_url_value = new RadTextBox
            {
                Name = "ui_entry_download_url_value",
                Location = new Point(130, 155),
                Size = new Size(320, 22)
            };
            this.ui_entry_notes_url_label = new RadLabel
            {
                Name = "ui_entry_notes_url_label",
                Text = "Release notes URL:",
                Location = new Point(12, 187)
            };
            this.ui_entry_notes_url_value = new RadTextBox
            {
                Name = "ui_entry_notes_url_value",
                Location = new Point(130, 185),
                Size = new Size(320, 22)
            };
            this.ui_entry_save_button = new RadButton
            {
                Name = "ui_entry_save_button",
                Text = "&Save...",
                Location = new Point(258, 222),
                Size = new Size(100, 26)
            };
            this.ui_entry_close_button = new RadButton
            {
                Name = "ui_entry_close_button",
                Text = "&Close",
                DialogResult = DialogResult.Cancel,
                Location = new Point(368, 222),
                Size = new Size(100, 26)
            };
            this.ui_entry_save_button.Click += this.ui_entry_save_button_Click;

            this.AcceptButton = this.ui_entry_save_button;
            this.CancelButton = this.ui_entry_close_button;
            this.ClientSize = new Size(480, 260);
            this.Controls.Add(this.ui_entry_details_value);
            this.Controls.Add(this.ui_entry_download_url_label);
            this.Controls.Add(this.ui_entry_download_url_value);
            this.Controls.Add(this.ui_entry_notes_url_label);
            this.Controls.Add(this.ui_entry_notes_url_value);
            this.Controls.Add(this.ui_entry_save_button);
            this.Controls.Add(this.ui_entry_close_button);
            this.Font = new Font("Arial", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = Evrania.Installer.ConfigTool.Properties.Resources.app_icon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoUpdateEntryDetails";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Auto-Update Entry";
        }
    }
}
