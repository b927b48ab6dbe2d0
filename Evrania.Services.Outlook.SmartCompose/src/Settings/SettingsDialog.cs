/*
 * Shows the Smart Compose settings in a fixed dialog and writes them back when it closes. On Load,
 * SmartComposeSettings.Load is called and the stored values are copied into the numeric boxes, the
 * check box and the three drop-downs. On FormClosed, SaveSettings copies the controls back, calls
 * Save and then Load again. The drop-downs map to settings by item position, so the item order in
 * the designer must match the index numbers in both directions. The dialog keeps no settings of
 * its own; all reads and writes go through the static SmartComposeSettings members.
 */
using System;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.SmartCompose.Settings
{
    public partial class SettingsDialog : Form
    {
        public SettingsDialog()
        {
            // Builds the controls and wires SettingsDialog_Load and SettingsDialog_FormClosed, so
            // the controls are filled only once the form loads.
            InitializeComponent();
        }

        private void SettingsDialog_Load(object sender, EventArgs e)
        {
            InitializeSettings();
        }

        private void InitializeSettings()
        {
            // Refreshes the static settings before they are copied into the controls.
            SmartComposeSettings.Load();

            // Assigning a Value outside a control's designer range throws, so stored values must
            // fit it: token length at least 3, interval at least 2, the hint and attempt counts at
            // least 1, image hints at most 7, and the rest at most the default 100. A stored
            // image-hint count of 8, for example, fails on this path.
            ui_minimum_search_token_length.Value = SmartComposeSettings.MinimumTokenLength;
            ui_maximum_email_hints.Value = SmartComposeSettings.MaximumEmailHints;
            ui_maximum_attachment_hints.Value = SmartComposeSettings.MaximumAttachmentHints;
            ui_maximum_image_hints.Value = SmartComposeSettings.MaximumImagesHints;
            ui_maximum_search_attempts.Value = SmartComposeSettings.MaximumSearchAttempts;
            ui_conditional_search_interval.Value = SmartComposeSettings.SearchInterval;

            ui_check_box_excluded_embedded_images.Checked = SmartComposeSettings.IgnoreEmbeddedImagesFromSearchResults;

            // Subject and body together map to index 2 and subject alone to 0; any other pair,
            // including both false, shows Body at index 1.
            if (SmartComposeSettings.IncludeSubject && SmartComposeSettings.IncludeBody)
                ui_search_fields.SelectedIndex = 2;
            else if (SmartComposeSettings.IncludeSubject)
                ui_search_fields.SelectedIndex = 0;
            else
                ui_search_fields.SelectedIndex = 1;

            // A level with no matching case leaves the drop-down unselected at index -1, which
            // SaveSettings then treats as no change.
            switch (SmartComposeSettings.KeywordSearchSensitivityLevel)
            {
                case SearchSensitivityLevel.Low:
                    ui_search_sensitivity.SelectedIndex = 0;
                    break;

                case SearchSensitivityLevel.Medium:
                    ui_search_sensitivity.SelectedIndex = 1;
                    break;

                case SearchSensitivityLevel.High:
                    ui_search_sensitivity.SelectedIndex = 2;
                    break;
            }


            // Indexes follow the designer item order, Today through AllTime as 0 to 6.
            switch (SmartComposeSettings.SearchQueryPeriod)
            {
                case SmartComposeSearchQueryPeriod.Today:
                    ui_search_query_period.SelectedIndex = 0;
                    break;
                case SmartComposeSearchQueryPeriod.Yesterday:
                    ui_search_query_period.SelectedIndex = 1;
                    break;
                case SmartComposeSearchQueryPeriod.LastWeek:
                    ui_search_query_period.SelectedIndex = 2;
                    break;
                case SmartComposeSearchQueryPeriod.LastMonth:
                    ui_search_query_period.SelectedIndex = 3;
                    break;
                case SmartComposeSearchQueryPeriod.LastYear:
                    ui_search_query_period.SelectedIndex = 4;
                    break;
                case SmartComposeSearchQueryPeriod.Last5Years:
                    ui_search_query_period.SelectedIndex = 5;
                    break;
                case SmartComposeSearchQueryPeriod.AllTime:
                    ui_search_query_period.SelectedIndex = 6;
                    break;
            }
        }

        private void SaveSettings()
        {
            // No decimal places are set on these controls, so their values are whole numbers and
            // ToInt32 loses nothing.
            SmartComposeSettings.MinimumTokenLength = decimal.ToInt32(ui_minimum_search_token_length.Value);
            SmartComposeSettings.MaximumEmailHints = decimal.ToInt32(ui_maximum_email_hints.Value);
            SmartComposeSettings.MaximumAttachmentHints = decimal.ToInt32(ui_maximum_attachment_hints.Value);
            SmartComposeSettings.MaximumImagesHints = decimal.ToInt32(ui_maximum_image_hints.Value);
            SmartComposeSettings.MaximumSearchAttempts = decimal.ToInt32(ui_maximum_search_attempts.Value);
            SmartComposeSettings.SearchInterval = decimal.ToInt32(ui_conditional_search_interval.Value);

            SmartComposeSettings.IgnoreEmbeddedImagesFromSearchResults =
                ui_check_box_excluded_embedded_images.Checked;

            // Mirrors the mapping in InitializeSettings, so Body at index 1 stores body only, and
            // so does no selection at index -1.
            if (ui_search_fields.SelectedIndex == 2)
            {
                SmartComposeSettings.IncludeSubject = true;
                SmartComposeSettings.IncludeBody = true;
            }
            else if (ui_search_fields.SelectedIndex == 0)
            {
                SmartComposeSettings.IncludeSubject = true;
                SmartComposeSettings.IncludeBody = false;
            }
            else
            {
                SmartComposeSettings.IncludeSubject = false;
                SmartComposeSettings.IncludeBody = true;
            }

            //0 = Low, 1 = Medium, 2 = High

            var sensitivityLevel = ui_search_sensitivity.SelectedIndex;

            // Index -1 (nothing selected) matches no case, so the current level is kept.
            switch (sensitivityLevel)
            {
                case 0:
                    SmartComposeSettings.KeywordSearchSensitivityLevel = SearchSensitivityLevel.Low;
                    break;
                case 1:
                    SmartComposeSettings.KeywordSearchSensitivityLevel = SearchSensitivityLevel.Medium;
                    break;
                case 2:
                    SmartComposeSettings.KeywordSearchSensitivityLevel = SearchSensitivityLevel.High;
                    break;
            }


            // Same positional mapping as InitializeSettings; index -1 keeps the stored period.
            switch (ui_search_query_period.SelectedIndex)
            {
                case 0:
                {
                    SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.Today;
                    break;
                }
                case 1:
                {
                    SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.Yesterday;
                    break;
                }
                case 2:
                {
                    SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.LastWeek;
                    break;
                }
                case 3:
                {
                    SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.LastMonth;
                    break;
                }
                case 4:
                {
                    SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.LastYear;
                    break;
                }
                case 5:
                {
                    SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.Last5Years;
                    break;
                }
                case 6:
                {
                    SmartComposeSettings.SearchQueryPeriod = SmartComposeSearchQueryPeriod.AllTime;
                    break;
                }
            }

            // Persists the values just assigned, then loads the settings again.
            SmartComposeSettings.Save();
            SmartComposeSettings.Load();
        }

        private void SettingsDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, whatever the close reason, so the dialog has no path that
            // discards edits.
            SaveSettings();
        }
    }
}
