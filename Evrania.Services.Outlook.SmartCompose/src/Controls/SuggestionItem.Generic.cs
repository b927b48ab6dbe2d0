/*
 * Builds one row of the suggestion list by laying out the shared designer controls in one of four
 * shapes. A mail message gets an optionally numbered subject and a keyword-highlighted preview. A
 * non-image attachment gets a link with its size. A dictionary of images gets a strip of clickable
 * thumbnails, and a string gets a plain header. Each shape hides the controls it does not use.
 * Clicks on the subject, attachment link or a thumbnail are forwarded through SuggestionItemClick;
 * thumbnails pass themselves as sender, the others pass this row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Evrania.Logging;
using Evrania.Services.Outlook.SmartCompose.Extensions;
using Evrania.Services.Outlook.SmartCompose.Settings;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Outlook.SmartCompose.Downloaders;

namespace Evrania.Services.Outlook.SmartCompose.Controls
{
    public class SuggestionItem<T> : SuggestionItem where T : class
    {
        private readonly string _subjectKeywords;
        private readonly List<BodyKeyword> _bodyKeywords;

        public event MouseEventHandler SuggestionItemClick;

        /// <summary>
        /// Set by the item constructor. In a thumbnail row it stays null until the mouse hovers
        /// over or enters an image, then holds that image's value, so it names the image about to
        /// be clicked.
        /// </summary>
        public T Item { get; private set; }

        /// <summary>
        /// Rows built by the thumbnail or header constructors never set this, so it reads Header,
        /// the enum's zero value.
        /// </summary>
        public SuggestionItemType SuggestionItemType { get; private set; }

        public string SubjectKeywords
        {
            get { return _subjectKeywords; }
        }

        public List<BodyKeyword> BodyKeywords
        {
            get { return _bodyKeywords; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// With itemNumber 0 the subject shows as is; with 3 it shows "3. " before it. An item that
        /// is neither a mail message nor an attachment gets no layout changes.
        /// </summary>
        public SuggestionItem(T item, string subjectKeywords = null, List<BodyKeyword> bodyKeywords = null, Int32 itemNumber = 0)
        {
            this.Item = item;
            _subjectKeywords = subjectKeywords;
            _bodyKeywords = bodyKeywords;

            if (item is MailMessage)
            {
                this.SuggestionItemType = SuggestionItemType.Email;
                var mailMessage = item as MailMessage;
                lbl_subject.HighlightWords = subjectKeywords;
                lbl_subject.Text = itemNumber == 0 ? mailMessage.Subject : itemNumber.ToString() + ". " + mailMessage.Subject;
                ui_rich_textbo_body_preview.Text = mailMessage.BodyPreview;
                // Every keyword value is highlighted in the preview; keyword types are not checked
                // here.
                if (bodyKeywords != null && bodyKeywords.Any())
                    foreach (var keyword in bodyKeywords)
                    {
                        ui_rich_textbo_body_preview.HighlightText(keyword.Value, SmartComposeSettings.HighlightColor);
                    }
                // Both widths leave 20 pixels of the row's width at construction; the designer's
                // left-and-right anchors then stretch them with the row.
                lbl_subject.Width = this.Width - 20;
                ui_rich_textbo_body_preview.Width = this.Width - 20;
                lbl_subject.MouseClick += SubjectClick;
                lbl_subject.Location = new System.Drawing.Point(5, 5);
                ui_rich_textbo_body_preview.Location = new System.Drawing.Point(10, 21);
            }

            if (item is MailAttachment)
            {
                this.SuggestionItemType = SuggestionItemType.Attachment;
                var mailAttachment = item as MailAttachment;
                var fileName = mailAttachment.Name;

                // An attachment without a name keeps the designer layout, with the email labels
                // still visible.
                if (fileName == null)
                    return;

                DisableEmailLabels();

                var fileExtension = fileName.GetFileExtension();

                // Image attachments hide every label, which leaves the row empty.
                if (SmartComposeSettings.ImageFileExtensions.Contains(fileExtension))
                {
                    DisableEmailAttachment();
                    lbl_header.Visible = false;
                    return;
                }

                lbl_attachment.Location = new System.Drawing.Point(8, 5);
                this.Height = 20;

                lbl_attachment.HighlightWords = subjectKeywords;
                lbl_attachment.Text = String.Format("{0} ({1} KB)", fileName, mailAttachment.Size / 1024);
                lbl_attachment.MouseClick += AttachmentClick;
            }
        }

        /// <summary>
        /// Each dictionary key is the image location loaded into a 40-by-40 thumbnail, and its
        /// value goes into Tag for the hover handler to copy into Item. Thumbnails run left to
        /// right from x 8, 45 pixels apart: 8, 53, 98.
        /// </summary>
        public SuggestionItem(Dictionary<string, T> imageAttachments, List<BodyKeyword> bodyKeywords = null)
        {
            // A null dictionary leaves the designer layout untouched.
            if (imageAttachments == null)
                return;

            DisableEmailLabels();
            DisableEmailAttachment();
            lbl_header.Visible = false;

            _bodyKeywords = bodyKeywords;
            this.Height = 45;

            // Any failure while building thumbnails is swallowed, and the thumbnails already added
            // stay in place.
            try
            {
                var marginLeft = 8;
                var padding = 5;

                foreach (var imageAttachment in imageAttachments)
                {
                    var pictureBox = new HighlightPictureBox
                    {
                        SizeMode = PictureBoxSizeMode.StretchImage,
                        Size = new System.Drawing.Size(40, 40),
                        Location = new System.Drawing.Point(marginLeft, 2),
                        ImageLocation = imageAttachment.Key,
                        Tag = imageAttachment.Value,
                        Enabled = true,
                        Visible = true,
                        Cursor = Cursors.Hand
                    };

                    pictureBox.MouseClick += PictureBoxMouseClick;
                    pictureBox.MouseHover += PictureBoxMouseHover;
                    pictureBox.MouseEnter += PictureBoxMouseHover;

                    this.Controls.Add(pictureBox);

                    marginLeft += pictureBox.Width + padding;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A blank headerText keeps the designer's placeholder caption.
        /// </summary>
        public SuggestionItem(string headerText)
        {
            DisableEmailLabels();
            lbl_header.Visible = true;

            if (!string.IsNullOrWhiteSpace(headerText))
                lbl_header.Text = headerText;

            this.Height = 31;
            lbl_header.Location = new System.Drawing.Point(5, 10);
        }

        private void DisableEmailLabels()
        {
            ui_rich_textbo_body_preview.Visible = false;
            ui_rich_textbo_body_preview.Enabled = false;
            lbl_subject.Visible = false;
            lbl_subject.Enabled = false;
        }

        private void DisableEmailAttachment()
        {
            lbl_attachment.Visible = false;
            lbl_attachment.Enabled = false;
        }

        private void SubjectClick(object sender, MouseEventArgs e)
        {
            if (SuggestionItemClick == null)
                return;

            SuggestionItemClick(this, e);
        }

        private void AttachmentClick(object sender, MouseEventArgs e)
        {
            if (SuggestionItemClick == null)
                return;

            SuggestionItemClick(this, e);
        }

        /// <summary>
        /// Unlike the other click handlers, this passes the clicked picture box as sender, not the
        /// row.
        /// </summary>
        private void PictureBoxMouseClick(object sender, MouseEventArgs e)
        {
            if (SuggestionItemClick == null)
                return;

            SuggestionItemClick(sender, e);
        }

        private void PictureBoxMouseHover(object sender, EventArgs e)
        {
            var control = sender as PictureBox;

            if (control == null)
                return;

            // The cast uses the Tag set at construction, which holds the dictionary value of type
            // T.
            this.Item = (T)control.Tag;
        }
    }
}
