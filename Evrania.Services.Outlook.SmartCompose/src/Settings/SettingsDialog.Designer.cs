using System;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.SmartCompose.Settings {
    public partial class SettingsDialog {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(Evrania.Services.Outlook.SmartCompose.Settings.SettingsDialog));
            this.ui_minimum_search_token_length = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ui_maximum_email_hints = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.ui_maximum_attachment_hints = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.ui_maximum_search_attempts = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.ui_maximum_image_hints = new System.Windows.Forms.NumericUpDown();
            this.ui_search_sensitivity = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.ui_search_fields = new System.Windows.Forms.ComboBox();
            this.ui_search_query_period = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.ui_conditional_search_interval = new System.Windows.Forms.NumericUpDown();
            this.ui_check_box_excluded_embedded_images = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ui_minimum_search_token_length)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_maximum_email_hints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_maximum_attachment_hints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_maximum_search_attempts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_maximum_image_hints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_conditional_search_interval)).BeginInit();
            this.SuspendLayout();
            // 
            // ui_minimum_search_token_length
            // 
            this.ui_minimum_search_token_length.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ui_minimum_search_token_length.Location = new System.Drawing.Point(194, 141);
            this.ui_minimum_search_token_length.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.ui_minimum_search_token_length.Name = "ui_minimum_search_token_length";
            this.ui_minimum_search_token_length.Size = new System.Drawing.Size(67, 22);
            this.ui_minimum_search_token_length.TabIndex = 4;
            this.ui_minimum_search_token_length.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 143);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(164, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Minimum Search Token Length";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(72, 189);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(116, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Maximum Email Hints";
            // 
            // ui_maximum_email_hints
            // 
            this.ui_maximum_email_hints.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ui_maximum_email_hints.Location = new System.Drawing.Point(194, 187);
            this.ui_maximum_email_hints.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ui_maximum_email_hints.Name = "ui_maximum_email_hints";
            this.ui_maximum_email_hints.Size = new System.Drawing.Size(67, 22);
            this.ui_maximum_email_hints.TabIndex = 5;
            this.ui_maximum_email_hints.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(40, 234);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(148, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Maximum Attachment Hints";
            // 
            // ui_maximum_attachment_hints
            // 
            this.ui_maximum_attachment_hints.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ui_maximum_attachment_hints.Location = new System.Drawing.Point(194, 232);
            this.ui_maximum_attachment_hints.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ui_maximum_attachment_hints.Name = "ui_maximum_attachment_hints";
            this.ui_maximum_attachment_hints.Size = new System.Drawing.Size(67, 22);
            this.ui_maximum_attachment_hints.TabIndex = 6;
            this.ui_maximum_attachment_hints.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(46, 320);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(142, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Maximum Search Attempts";
            // 
            // ui_maximum_search_attempts
            // 
            this.ui_maximum_search_attempts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ui_maximum_search_attempts.Location = new System.Drawing.Point(194, 318);
            this.ui_maximum_search_attempts.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ui_maximum_search_attempts.Name = "ui_maximum_search_attempts";
            this.ui_maximum_search_attempts.Size = new System.Drawing.Size(67, 22);
            this.ui_maximum_search_attempts.TabIndex = 8;
            this.ui_maximum_search_attempts.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(17, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(123, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Search Sensitivity Level";
            // 
            // ui_maximum_image_hints
            // 
            this.ui_maximum_image_hints.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ui_maximum_image_hints.Location = new System.Drawing.Point(194, 275);
            this.ui_maximum_image_hints.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.ui_maximum_image_hints.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ui_maximum_image_hints.Name = "ui_maximum_image_hints";
            this.ui_maximum_image_hints.Size = new System.Drawing.Size(67, 22);
            this.ui_maximum_image_hints.TabIndex = 7;
            this.ui_maximum_image_hints.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // ui_search_sensitivity
            // 
            this.ui_search_sensitivity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ui_search_sensitivity.FormattingEnabled = true;
            this.ui_search_sensitivity.Items.AddRange(new object[] {
            "Low",
            "Medium",
            "High"});
            this.ui_search_sensitivity.Location = new System.Drawing.Point(145, 21);
            this.ui_search_sensitivity.Name = "ui_search_sensitivity";
            this.ui_search_sensitivity.Size = new System.Drawing.Size(116, 21);
            this.ui_search_sensitivity.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(68, 277);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(120, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "Maximum Image Hints";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(36, 64);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(104, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "Email Search Fields";
            // 
            // ui_search_fields
            // 
            this.ui_search_fields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ui_search_fields.FormattingEnabled = true;
            this.ui_search_fields.Items.AddRange(new object[] {
            "Subject",
            "Body",
            "Subject and Body"});
            this.ui_search_fields.Location = new System.Drawing.Point(145, 61);
            this.ui_search_fields.Name = "ui_search_fields";
            this.ui_search_fields.Size = new System.Drawing.Size(116, 21);
            this.ui_search_fields.TabIndex = 2;
            // 
            // ui_search_query_period
            // 
            this.ui_search_query_period.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ui_search_query_period.FormattingEnabled = true;
            this.ui_search_query_period.Items.AddRange(new object[] {
            "Today",
            "Yesterday",
            "LastWeek",
            "LastMonth",
            "LastYear",
            "Last5Years",
            "AllTime"});
            this.ui_search_query_period.Location = new System.Drawing.Point(146, 100);
            this.ui_search_query_period.Name = "ui_search_query_period";
            this.ui_search_query_period.Size = new System.Drawing.Size(115, 21);
            this.ui_search_query_period.TabIndex = 3;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(30, 103);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(110, 13);
            this.label8.TabIndex = 15;
            this.label8.Text = "Search Query Period";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(16, 363);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(172, 13);
            this.label9.TabIndex = 17;
            this.label9.Text = "Conditional Search Interval (Sec)";
            // 
            // ui_conditional_search_interval
            // 
            this.ui_conditional_search_interval.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ui_conditional_search_interval.Location = new System.Drawing.Point(194, 361);
            this.ui_conditional_search_interval.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.ui_conditional_search_interval.Name = "ui_conditional_search_interval";
            this.ui_conditional_search_interval.Size = new System.Drawing.Size(67, 22);
            this.ui_conditional_search_interval.TabIndex = 9;
            this.ui_conditional_search_interval.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // ui_check_box_excluded_embedded_images
            // 
            this.ui_check_box_excluded_embedded_images.AutoSize = true;
            this.ui_check_box_excluded_embedded_images.Location = new System.Drawing.Point(194, 400);
            this.ui_check_box_excluded_embedded_images.Name = "ui_check_box_excluded_embedded_images";
            this.ui_check_box_excluded_embedded_images.Size = new System.Drawing.Size(15, 14);
            this.ui_check_box_excluded_embedded_images.TabIndex = 18;
            this.ui_check_box_excluded_embedded_images.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(45, 400);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(143, 13);
            this.label10.TabIndex = 19;
            this.label10.Text = "Exclude Embedded Images";
            // 
            // SettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(291, 431);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.ui_check_box_excluded_embedded_images);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.ui_conditional_search_interval);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.ui_search_query_period);
            this.Controls.Add(this.ui_search_fields);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.ui_search_sensitivity);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.ui_maximum_image_hints);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ui_maximum_search_attempts);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ui_maximum_attachment_hints);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ui_maximum_email_hints);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ui_minimum_search_token_length);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Smart Compose Settings";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SettingsDialog_FormClosed);
            this.Load += new System.EventHandler(this.SettingsDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ui_minimum_search_token_length)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_maximum_email_hints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_maximum_attachment_hints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_maximum_search_attempts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_maximum_image_hints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_conditional_search_interval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private NumericUpDown ui_minimum_search_token_length;
        private Label label1;
        private Label label2;
        private NumericUpDown ui_maximum_email_hints;
        private Label label3;
        private NumericUpDown ui_maximum_attachment_hints;
        private Label label4;
        private NumericUpDown ui_maximum_search_attempts;
        private Label label5;
        private NumericUpDown ui_maximum_image_hints;
        private ComboBox ui_search_sensitivity;
        private Label label6;
        private Label label7;
        private ComboBox ui_search_fields;
        private ComboBox ui_search_query_period;
        private Label label8;
        private Label label9;
        private NumericUpDown ui_conditional_search_interval;
        private CheckBox ui_check_box_excluded_embedded_images;
        private Label label10;
    }
}
