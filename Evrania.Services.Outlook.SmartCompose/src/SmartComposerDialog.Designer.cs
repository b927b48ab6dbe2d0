namespace Evrania.Services.Outlook.SmartCompose
{
    partial class SmartComposerDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartComposerDialog));
            this.table_layout_panel = new System.Windows.Forms.TableLayoutPanel();
            this.picturebox_progress_animation = new System.Windows.Forms.PictureBox();
            this.ui_context_menu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ui_context_menu_insert_item = new System.Windows.Forms.ToolStripMenuItem();
            this.ui_context_menu_save_item = new System.Windows.Forms.ToolStripMenuItem();
            this.ui_context_menu_open_item = new System.Windows.Forms.ToolStripMenuItem();
            this.ui_context_menu_populate_recipient_fields = new System.Windows.Forms.ToolStripMenuItem();
            this.ui_context_menu_populate_body_field = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.picturebox_progress_animation)).BeginInit();
            this.ui_context_menu.SuspendLayout();
            this.SuspendLayout();
            // 
            // table_layout_panel
            // 
            this.table_layout_panel.AutoScroll = true;
            this.table_layout_panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.table_layout_panel.ColumnCount = 1;
            this.table_layout_panel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.table_layout_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.table_layout_panel.Location = new System.Drawing.Point(0, 0);
            this.table_layout_panel.Margin = new System.Windows.Forms.Padding(0);
            this.table_layout_panel.Name = "table_layout_panel";
            this.table_layout_panel.RowCount = 1;
            this.table_layout_panel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.table_layout_panel.Size = new System.Drawing.Size(304, 611);
            this.table_layout_panel.TabIndex = 0;
            // 
            // picturebox_progress_animation
            // 
            this.picturebox_progress_animation.BackColor = System.Drawing.Color.Transparent;
            this.picturebox_progress_animation.Enabled = false;
            this.picturebox_progress_animation.Image = ((System.Drawing.Image)(resources.GetObject("picturebox_progress_animation.Image")));
            this.picturebox_progress_animation.Location = new System.Drawing.Point(118, 230);
            this.picturebox_progress_animation.Name = "picturebox_progress_animation";
            this.picturebox_progress_animation.Size = new System.Drawing.Size(65, 60);
            this.picturebox_progress_animation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picturebox_progress_animation.TabIndex = 4;
            this.picturebox_progress_animation.TabStop = false;
            this.picturebox_progress_animation.Visible = false;
            // 
            // ui_context_menu
            // 
            this.ui_context_menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ui_context_menu_insert_item,
            this.ui_context_menu_save_item,
            this.ui_context_menu_open_item,
            this.ui_context_menu_populate_recipient_fields,
            this.ui_context_menu_populate_body_field});
            this.ui_context_menu.Name = "ui_context_menu_strip_documentListView";
            this.ui_context_menu.Size = new System.Drawing.Size(207, 114);
            this.ui_context_menu.Opening += new System.ComponentModel.CancelEventHandler(this.UiContextMenuOpening);
            // 
            // ui_context_menu_insert_item
            // 
            this.ui_context_menu_insert_item.Image = ((System.Drawing.Image)(resources.GetObject("ui_context_menu_insert_item.Image")));
            this.ui_context_menu_insert_item.Name = "ui_context_menu_insert_item";
            this.ui_context_menu_insert_item.Size = new System.Drawing.Size(206, 22);
            this.ui_context_menu_insert_item.Text = "Attach";
            this.ui_context_menu_insert_item.Click += new System.EventHandler(this.UiContextMenuInsertItemClick);
            // 
            // ui_context_menu_save_item
            // 
            this.ui_context_menu_save_item.Image = ((System.Drawing.Image)(resources.GetObject("ui_context_menu_save_item.Image")));
            this.ui_context_menu_save_item.Name = "ui_context_menu_save_item";
            this.ui_context_menu_save_item.Size = new System.Drawing.Size(206, 22);
            this.ui_context_menu_save_item.Text = "Save";
            this.ui_context_menu_save_item.Click += new System.EventHandler(this.UiContextMenuSaveItemClick);
            // 
            // ui_context_menu_open_item
            // 
            this.ui_context_menu_open_item.Image = ((System.Drawing.Image)(resources.GetObject("ui_context_menu_open_item.Image")));
            this.ui_context_menu_open_item.Name = "ui_context_menu_open_item";
            this.ui_context_menu_open_item.Size = new System.Drawing.Size(206, 22);
            this.ui_context_menu_open_item.Text = "Open";
            this.ui_context_menu_open_item.Click += new System.EventHandler(this.UiContextMenuOpenItemClick);
            // 
            // ui_context_menu_populate_recipient_fields
            // 
            this.ui_context_menu_populate_recipient_fields.Image = ((System.Drawing.Image)(resources.GetObject("ui_context_menu_populate_recipient_fields.Image")));
            this.ui_context_menu_populate_recipient_fields.Name = "ui_context_menu_populate_recipient_fields";
            this.ui_context_menu_populate_recipient_fields.Size = new System.Drawing.Size(206, 22);
            this.ui_context_menu_populate_recipient_fields.Text = "Populate Recipient Fields";
            this.ui_context_menu_populate_recipient_fields.Click += new System.EventHandler(this.UiContextMenuPopulateRecipientFieldsClick);
            // 
            // ui_context_menu_populate_body_field
            // 
            this.ui_context_menu_populate_body_field.Image = ((System.Drawing.Image)(resources.GetObject("ui_context_menu_populate_body_field.Image")));
            this.ui_context_menu_populate_body_field.Name = "ui_context_menu_populate_body_field";
            this.ui_context_menu_populate_body_field.Size = new System.Drawing.Size(206, 22);
            this.ui_context_menu_populate_body_field.Text = "Populate Body Field";
            this.ui_context_menu_populate_body_field.Click += new System.EventHandler(this.UiContextMenuPopulateBodyFieldsClick);
            // 
            // SmartComposerDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(304, 611);
            this.Controls.Add(this.picturebox_progress_animation);
            this.Controls.Add(this.table_layout_panel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SmartComposerDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Evrania Smart Compose";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SmartComposerDialog_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SmartComposerDialog_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.picturebox_progress_animation)).EndInit();
            this.ui_context_menu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel table_layout_panel;
        private System.Windows.Forms.PictureBox picturebox_progress_animation;
        private System.Windows.Forms.ContextMenuStrip ui_context_menu;
        private System.Windows.Forms.ToolStripMenuItem ui_context_menu_insert_item;
        private System.Windows.Forms.ToolStripMenuItem ui_context_menu_save_item;
        private System.Windows.Forms.ToolStripMenuItem ui_context_menu_open_item;
        private System.Windows.Forms.ToolStripMenuItem ui_context_menu_populate_recipient_fields;
        private System.Windows.Forms.ToolStripMenuItem ui_context_menu_populate_body_field;
    }
}
