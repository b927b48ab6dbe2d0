/*
 * Designer half of SuggestionItem. It creates the subject, header and attachment labels and the
 * read-only single-line preview box with its Copy Text context menu. It also disposes the
 * component container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Evrania.Logging;
using Evrania.Services.Outlook.SmartCompose.Extensions;
using Evrania.Services.Outlook.SmartCompose.Settings;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Outlook.SmartCompose.Downloaders;

namespace Evrania.Services.Outlook.SmartCompose.Controls
{
    public partial class SuggestionItem
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuggestionItem));
            this.ui_rich_textbo_body_preview = new System.Windows.Forms.RichTextBox();
            this.lbl_attachment = new Evrania.Services.Outlook.SmartCompose.Controls.HighlightLabel();
            this.lbl_header = new Evrania.Services.Outlook.SmartCompose.Controls.HighlightLabel();
            this.lbl_subject = new Evrania.Services.Outlook.SmartCompose.Controls.HighlightLabel();
            this.ui_context_menu_rich_textbox = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ui_context_menu_copy_text = new System.Windows.Forms.ToolStripMenuItem();
            this.ui_context_menu_rich_textbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ui_rich_textbo_body_preview
            // 
            this.ui_rich_textbo_body_preview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ui_rich_textbo_body_preview.BackColor = System.Drawing.Color.White;
            this.ui_rich_textbo_body_preview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ui_rich_textbo_body_preview.ContextMenuStrip = this.ui_context_menu_rich_textbox;
            this.ui_rich_textbo_body_preview.DetectUrls = false;
            this.ui_rich_textbo_body_preview.Location = new System.Drawing.Point(6, 21);
            this.ui_rich_textbo_body_preview.Margin = new System.Windows.Forms.Padding(0);
            this.ui_rich_textbo_body_preview.Multiline = false;
            this.ui_rich_textbo_body_preview.Name = "ui_rich_textbo_body_preview";
            this.ui_rich_textbo_body_preview.ReadOnly = true;
            this.ui_rich_textbo_body_preview.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.ui_rich_textbo_body_preview.Size = new System.Drawing.Size(252, 18);
            this.ui_rich_textbo_body_preview.TabIndex = 4;
            this.ui_rich_textbo_body_preview.Text = "";
            this.ui_rich_textbo_body_preview.WordWrap = false;
            // 
            // lbl_attachment
            // 
            this.lbl_attachment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_attachment.AutoEllipsis = true;
            this.lbl_attachment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_attachment.Font = new System.Drawing.Font("Segoe UI", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_attachment.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lbl_attachment.HighlightWords = null;
            this.lbl_attachment.Location = new System.Drawing.Point(3, 76);
            this.lbl_attachment.Name = "lbl_attachment";
            this.lbl_attachment.Size = new System.Drawing.Size(233, 18);
            this.lbl_attachment.TabIndex = 3;
            this.lbl_attachment.Text = "Attachment Item";
            // 
            // lbl_header
            // 
            this.lbl_header.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_header.AutoEllipsis = true;
            this.lbl_header.Cursor = System.Windows.Forms.Cursors.Default;
            this.lbl_header.Font = new System.Drawing.Font("Segoe UI Semibold", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_header.ForeColor = System.Drawing.Color.DimGray;
            this.lbl_header.HighlightWords = null;
            this.lbl_header.Location = new System.Drawing.Point(3, 58);
            this.lbl_header.Name = "lbl_header";
            this.lbl_header.Size = new System.Drawing.Size(233, 18);
            this.lbl_header.TabIndex = 2;
            this.lbl_header.Text = "Suggestion Item Header";
            // 
            // lbl_subject
            // 
            this.lbl_subject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_subject.AutoEllipsis = true;
            this.lbl_subject.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_subject.HighlightWords = null;
            this.lbl_subject.Location = new System.Drawing.Point(3, 5);
            this.lbl_subject.Name = "lbl_subject";
            this.lbl_subject.Size = new System.Drawing.Size(255, 18);
            this.lbl_subject.TabIndex = 0;
            this.lbl_subject.Text = "Related Email Subject";
            // 
            // ui_context_menu_rich_textbox
            // 
            this.ui_context_menu_rich_textbox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ui_context_menu_copy_text});
            this.ui_context_menu_rich_textbox.Name = "ui_context_menu_rich_textbox";
            this.ui_context_menu_rich_textbox.Size = new System.Drawing.Size(153, 48);
            // 
            // ui_context_menu_copy_text
            // 
            this.ui_context_menu_copy_text.Image = ((System.Drawing.Image)(resources.GetObject("ui_context_menu_copy_text.Image")));
            this.ui_context_menu_copy_text.Name = "ui_context_menu_copy_text";
            this.ui_context_menu_copy_text.Size = new System.Drawing.Size(152, 22);
            this.ui_context_menu_copy_text.Text = "Copy Text";
            this.ui_context_menu_copy_text.Click += new System.EventHandler(this.ui_context_menu_copy_text_Click);
            // 
            // SuggestionItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.Controls.Add(this.ui_rich_textbo_body_preview);
            this.Controls.Add(this.lbl_attachment);
            this.Controls.Add(this.lbl_header);
            this.Controls.Add(this.lbl_subject);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SuggestionItem";
            this.Size = new System.Drawing.Size(280, 40);
            this.ui_context_menu_rich_textbox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
