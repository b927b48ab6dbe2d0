using Evrania.Installer.ConfigTool.resources.strings;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Common;
using Evrania.Services.Outlook;
using Evrania.Services.Outlook.Forms.Dialogs.Base;
using Evrania.Installer.ConfigTool.Source;
using Evrania.Logging;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.UI;

using Task = System.Threading.Tasks.Task;


namespace MSW_Customization_Tool
{
    public partial class MainForm : BaseStandardDialog
    {
        /// <summary>
        /// Caption handed to the message box factory, so every dialog raised through _msgBox
        /// carries the same title.
        /// </summary>
        internal const string MessageBoxCaption = "Evrania for Outlook";

        // track whether user has change policies 
        private bool defaultsModified;

        /// <summary>
        /// Destination chosen in the last Save As that got past every prompt.
        /// ui_menu_file_generate_Click offers it first when picking a package. It starts empty, so
        /// that method then falls back to _lastOpenMsiPath.
        /// </summary>
        private string _currentMsiFilePath = "";
        /// <summary>
        /// Full path of the package whose settings are in _settings. It is set only after OpenMsi
        /// accepts a package. It is used as the source file for WriteTransform and to refuse saving
        /// over that same file.
        /// </summary>
        private string _lastOpenMsiPath;
        /// <summary>
        /// Set by the connection string builders when the database panel values cannot be turned
        /// into a connection string. save_CitrixPanel resets it first, and SaveAs stops before
        /// writing anything when it is true.
        /// </summary>
        private bool _connectionStringFailed;

        /// <summary>
        /// Maps each discovery location name shown in the drop-down to its service address. The key
        /// is both what the drop-down displays and what GetFormattedSettingValueForGridUrl looks
        /// up, so the two must stay in step.
        /// </summary>
        private Dictionary<string, Uri> _serviceAddresses = new Dictionary<string, Uri>();

        // active MSI settings
        private Settings _settings;

        // validation status
        private List<Control> _controlsFailedValidation;

        // This map helps identify and link the actual TreeNode object when the user selects from
        // the list of disabled capabilities.
        private Dictionary<string, RadTreeNode> _capabilityNodeMap;
        private readonly MessageBoxFactory _msgBox;

        private OpenFileDialog ui_dialog_open_msi;
        private SaveFileDialog ui_dialog_save_msi;
        private RadMenuItem ui_menu_file;
        private RadMenuItem ui_menu_help;
        private RadMenuItem ui_menu_file_open;
        private RadMenuItem ui_menu_file_save;
        private RadMenuItem ui_menu_file_saveas;
        private RadMenuSeparatorItem ui_menu_file_seperator_01;
        private RadMenuItem ui_menu_file_exit;
        private RadMenu ui_menu_bar;
        private RadPageView ui_page;
        private RadPageViewPage ui_install_page;
        private RadPageViewPage ui_comms_page;
        private RadPageViewPage ui_settings_page;
        private RadGroupBox ui_install_options_group;
        private RadLabel ui_install_options_path_note;
        private RadLabel ui_install_options_path_label;
        private RadCheckBox ui_install_options_path_override;
        private RadTextBox ui_install_options_path_value;
        private RadGroupBox ui_install_update_group;
        private RadLabel ui_install_update_url_label;
        private RadCheckBox ui_install_update_url_override;
        private RadTextBox ui_install_update_url_value;
        private RadCheckBox ui_install_update_enabled_override;
        private RadCheckBox ui_install_update_enabled;
        private RadGroupBox ui_comms_proxy_group;
        private RadTextBox ui_comms_proxy_auth_pass_value;
        private RadTextBox ui_comms_proxy_auth_user_value;
        private RadTextBox ui_comms_proxy_url_port_value;
        private RadTextBox ui_comms_proxy_url_host_value;
        private RadLabel ui_comms_proxy_auth_pass_label;
        private RadLabel ui_comms_proxy_auth_user_label;
        private RadLabel ui_comms_proxy_url_label;
        private RadCheckBox ui_comms_proxy_enabled;
        private RadGroupBox ui_service_account_group;
        private RadTextBox ui_service_account_pass_value;
        private RadTextBox ui_service_account_user_value;
        private RadLabel ui_service_account_pass_label;
        private RadLabel ui_service_account_user_label;
        private RadLabel ui_service_files_max_log_size_unit;
        private RadLabel ui_service_files_cache_size_unit;
        private RadTextBox ui_service_files_max_log_size_value;
        private RadTextBox ui_service_files_log_path_value;
        private RadTextBox ui_service_files_cache_size_value;
        private RadCheckBox ui_service_files_max_log_size_override;
        private RadCheckBox ui_service_files_log_path_override;
        private RadCheckBox ui_service_files_cache_size_override;
        private RadLabel ui_service_files_max_log_size_label;
        private RadLabel ui_service_files_log_path_label;
        private RadLabel ui_service_files_cache_size_label;
        private RadPageViewPage ui_capabilities_page;
        private RadButton ui_capabilities_remove_all_button;
        private RadButton ui_capabilities_remove_button;
        private RadButton ui_capabilities_add_button;
        private RadListControl ui_capabilities_disabled_list;
        private RadTreeView ui_capabilities_inventory_tree;
        private RadMenuItem ui_menu_file_apply;
        private RadMenuItem ui_menu_file_view;
        private RadPageViewPage ui_advanced_page;
        private RadPageViewPage ui_citrix_page;
        private RadCheckBox ui_advanced_config_ignore_local_settings;
        private RadLabel ui_advanced_continuity_end_evrania_offline_label;
        private RadLabel ui_advanced_continuity_end_exchange_online_label;
        private RadLabel ui_advanced_continuity_soft_duration_label;
        private RadLabel ui_advanced_continuity_hard_frequency_label;
        private RadLabel ui_advanced_continuity_post_dupe_duration_label;
        private RadLabel ui_advanced_continuity_pre_dupe_duration_label;
        private RadTextBox ui_advanced_continuity_end_evrania_offline_value;
        private RadTextBox ui_advanced_continuity_end_exchange_online_value;
        private RadTextBox ui_advanced_continuity_soft_duration_value;
        private RadTextBox ui_advanced_continuity_hard_frequency_value;
        private RadTextBox ui_advanced_continuity_post_dupe_duration_value;
        private RadTextBox ui_advanced_continuity_pre_dupe_duration_value;
        private RadCheckBox ui_advanced_continuity_end_evrania_offline_override;
        private RadCheckBox ui_advanced_continuity_end_exchange_online_override;
        private RadCheckBox ui_advanced_continuity_soft_duration_override;
        private RadCheckBox ui_advanced_continuity_hard_frequency_override;
        private RadCheckBox ui_advanced_continuity_post_dupe_duration_override;
        private RadCheckBox ui_advanced_continuity_pre_dupe_duration_override;
        private RadLabel ui_advanced_continuity_end_evrania_offline_unit;
        private RadLabel ui_advanced_continuity_end_exchange_online_unit;
        private RadLabel ui_advanced_continuity_soft_duration_unit;
        private RadLabel ui_advanced_continuity_hard_frequency_unit;
        private RadLabel ui_advanced_continuity_post_dupe_duration_unit;
        private RadLabel ui_advanced_continuity_pre_dupe_duration_unit;
        private OpenFileDialog ui_dialog_open_mcx;
        private ErrorProvider ui_error_provider;
        private IContainer components;
        private RadMenuItem ui_menu_help_about;
        private RadMenuItem ui_menu_help_online;
        private RadGroupBox ui_service_files_group;
        private RadGroupBox ui_advanced_continuity_group;
        private RadGroupBox ui_advanced_config_group;
        private RadButton ui_comms_proxy_test_button;
        private RadGroupBox ui_capabilities_group;
        private RadCheckBox ui_comms_proxy_auth_enabled;
        private RadCheckBox ui_comms_proxy_type_override;
        private RadCheckBox ui_comms_proxy_auth_enabled_override;
        private RadRadioButton ui_service_account_type_network_service;
        private RadRadioButton ui_service_account_type_custom;
        private RadCheckBox ui_service_account_type_override;
        private RadLabel ui_capabilities_label;
        private RadLabel ui_service_files_max_log_rolls_label;
        private RadTextBox ui_service_files_max_log_rolls_value;
        private RadCheckBox ui_service_files_max_log_rolls_override;
        private RadDropDownList ui_service_files_log_level_value;
        private RadCheckBox ui_service_files_log_level_override;
        private RadLabel ui_service_files_log_level_label;
        private RadRadioButton ui_comms_proxy_type_custom;
        private RadRadioButton ui_comms_proxy_type_default;
        private RadRadioButton ui_comms_proxy_type_none;
        private RadMenuItem ui_menu_file_generate;
        private RadGroupBox ui_citrix_settings_group;
        private RadCheckBox ui_change_sql_settings_override;
        private RadCheckBox ui_change_sql_settings_enabled;
        private RadLabel ui_sql_data_source_label;
        private RadTextBox ui_sql_data_source_value;
        private RadCheckBox ui_advanced_config_status_panel_enabled;
        private RadCheckBox ui_advanced_config_status_panel_override;
        private RadLabel ui_sql_password_label;
        private RadTextBox ui_sql_password_value;
        private RadLabel ui_sql_user_id_label;
        private RadTextBox ui_sql_user_id_value;
        private RadLabel ui_sql_initial_catalog_label;
        private RadTextBox ui_sql_initial_catalog_value;
        private RadButton ui_sql_test_button;
        private RadLabel ui_sql_pool_size_label;
        private RadTextBox ui_sql_pool_size_value;
        private RadButton ui_sql_admin_create_db_button;
        private RadLabel ui_sql_db_admin_details_label;
        private RadLabel ui_sql_admin_password_label;
        private RadTextBox ui_sql_admin_password_value;
        private RadLabel ui_sql_admin_user_id_label;
        private RadTextBox ui_sql_admin_user_id_value;
        private RadCheckBox ui_sql_settings_suspended_mount_override;
        private RadCheckBox ui_sql_settings_suspended_mount_enabled;
        private RadCheckBox ui_install_options_sign_adxloader_enabled;
        private RadDropDownList ui_database_server_type_value;
        private RadLabel radLabel1;
        private RadGroupBox ui_comms_discovery_group;
        private RadLabel ui_comms_discovery_location_label;
        private RadCheckBox ui_comms_discovery_location_override;
        private RadDropDownList ui_comms_discovery_location_value;


        /// <summary>
        /// InitializeComponent must run first because it creates every ui_ control the following
        /// lines touch. The drop-downs are filled here, so LoadEnumSetting and load_GridUrlSettings
        /// find their items when a package loads later.
        /// </summary>
        public MainForm()
        {

            InitializeComponent();
            this.Icon = Evrania.Installer.ConfigTool.Properties.Resources.app_icon;
            _msgBox = new MessageBoxFactory(this, MessageBoxCaption);

            PopulateLogLevelCombo(ui_service_files_log_level_value); 
            PopulateGridLocationCombo();
        }

        /// <summary>
        /// Registers the six discovery locations and lists their names in the drop-down.
        /// Dictionary.Add throws on a repeated key, so running this twice on the same form would
        /// fail.
        /// </summary>
        private void PopulateGridLocationCombo()
        {
            _serviceAddresses.Add("UK", new Uri("https://mso4-uk.service.example"));
            _serviceAddresses.Add("US", new Uri("https://mso4-us.service.example"));
            _serviceAddresses.Add("ZA", new Uri("https://mso4-za.service.example"));
            _serviceAddresses.Add("AU", new Uri("https://mso4-au.service.example"));
            _serviceAddresses.Add("Offshore", new Uri("https://mso4.offshore-service.example"));
            _serviceAddresses.Add("IM", new Uri("https://mso4-im.service.example"));

            this.ui_comms_discovery_location_value.Items.AddRange(_serviceAddresses.Keys);

        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // Adds one extended window style bit on top of whatever the base dialog asks for;
                // the OR keeps the existing bits intact.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        #region Methods : UI
        /// <summary>
        /// Each item shows a name and carries the matching LogLevel as its value. LoadEnumSetting
        /// and SaveEnumSetting work through that value, while GenericOverride_ToggleStateChanged
        /// picks an item back by its text.
        /// </summary>
        private void PopulateLogLevelCombo(RadDropDownList combo)
        {
            combo.Items.Add(new RadListDataItem("None", Evrania.Logging.LogLevel.NONE));
            combo.Items.Add(new RadListDataItem("Error", Evrania.Logging.LogLevel.ERROR));
            combo.Items.Add(new RadListDataItem("Info", Evrania.Logging.LogLevel.INFO));
            combo.Items.Add(new RadListDataItem("Debug", Evrania.Logging.LogLevel.DEBUG));
        }


        /// <summary>
        /// Adds one item per enum member, with the member name as the text and the boxed member as
        /// the value. For example, an enum with members A and B yields items "A" and "B" whose
        /// values are those members.
        /// </summary>
        private void PopulateSettingsCombo(RadDropDownList combo, Type enumType)
        {
            // add combo item for each enum value
            combo.Items.AddRange(Enum.GetValues(enumType).Cast<object>().Select(value => new RadListDataItem(value.ToString(), value)));
        }
        #endregion

        #region Methods : MSI

        /// <summary>
        /// Stores the path only once the package has passed its checks and its settings are read,
        /// so later saves use the source of the loaded settings. Loading runs off the UI thread.
        /// The panels are filled in the completion callback, which Execute is expected to run back
        /// on the UI thread.
        /// </summary>
        private void OpenMsi(string msiFilePath)
        {
            this.ActivateBusyIndicator(MSWInstallerResources.Loading_T);

            Execute(new Task(() =>
            {
                // The using block disposes the reader even when one of the checks below throws.
                using (var msiDao = new MsiDao(msiFilePath))
                {
                    // The package must carry the "EvraniaInstaller" property. A missing value
                    // means it is not a product installer at all. "Custom" marks output of this
                    // tool, which must not be customised a second time.
                    var installerPackageType = msiDao.ReadString("EvraniaInstaller");
                    if (installerPackageType == null)
                    {
                        throw new Exception("Please select a valid Evrania for Outlook installer.");
                    }
                    if (installerPackageType.Equals("Custom"))
                    {
                        throw new Exception("This is a customized MSO installer. Please load the Evrania installer and apply change file.");
                    }
                    // Settings are replaced only after both checks pass. A rejected package still
                    // leaves the previous _settings and _lastOpenMsiPath in place.
                    _settings = new Settings();
                    msiDao.ReadSettings(_settings);
                    _lastOpenMsiPath = msiFilePath;
                }
            }), task =>
            {
                try
                {
                    // The busy indicator is cleared first, so it is gone on both the success path
                    // and the error path.
                    if (IsBusy)
                    {
                        DeactivateBusyIndicator();
                    }
                    // Task.Exception is an AggregateException. Rethrowing its first inner
                    // exception lets the catch below report the error raised inside the task
                    // rather than the wrapper.
                    if (task.Exception != null) throw (task.Exception.InnerException ?? task.Exception);

                    // Each panel fills from the same _settings. load_CapsPanel depends on the tree
                    // and map that InitializeCapabilityTree built when the form loaded.
                    load_InstallPanel(_settings);
                    load_CommsPanel(_settings);
                    load_ServicePanel(_settings);
                    load_CapsPanel(_settings);
                    load_AdvancedPanel(_settings);

                    load_CitrixPanel(_settings);

                    // The proxy test, capability controls and the Save As and Apply menu items are
                    // switched on here, once a package has loaded, because the paths behind them
                    // read _settings.
                    this.ui_comms_proxy_test_button.Enabled = true;
                    this.ui_capabilities_inventory_tree.Enabled = true;
                    this.ui_capabilities_disabled_list.Enabled = true;
                    this.ui_capabilities_add_button.Enabled = true;
                    this.ui_capabilities_remove_button.Enabled = true;
                    this.ui_capabilities_remove_all_button.Enabled = true;

                    this.ui_menu_file_saveas.Enabled = true;
                    this.ui_menu_file_apply.Enabled = true;
                }
                catch (Exception ex)
                {
                    // This catch also covers failures in the load_ methods, such as a connection
                    // string the builder rejects. Those are reported under the same failed-to-open
                    // message.
                    _msgBox.ShowError(MSWInstallerResources.FailedToOpenInstaller, ex);
                }
            });
        }

        private void fileSaveMenuItem_Click(object sender, EventArgs e)
        {

        }

        #endregion

        #region Methods : Validation
        /// <summary>
        /// Runs the Validating handler of every enabled control. Values behind an unchecked
        /// override sit in disabled controls, so they are skipped. Each handler reports through
        /// ProcessValidationResult into the new list. If anything failed, the page holding the
        /// first failure is brought forward and false is returned. The finally block nulls the list
        /// on every path, so validation triggered later by focus changes is not collected.
        /// </summary>
        private bool ValidateBeforeSave()
        {
            // clear existing results
            _controlsFailedValidation = new List<Control>();
            try
            {
                // enforce all validation events
                this.ValidateChildren(ValidationConstraints.Enabled);

                // check if anything failed
                if (_controlsFailedValidation.Count == 0)
                {
                    return true;
                }

                // find page that contains first failed control
                var page = FindParentPage(_controlsFailedValidation[0]);
                // Only the first failed control decides which page is shown. Failures on other
                // pages still keep their error icons but are not navigated to.
                if (page != null)
                {
                    ui_page.SelectedPage = page;
                }

                // show error
                _msgBox.ShowError("Your configuration contains some invalid values");
                return false;
            }
            finally
            {
                _controlsFailedValidation = null;
            }
        }

        #endregion

        #region Methods : Save Transform / MCX
        /// <summary>
        /// Writes the customised package and then the change file on a background task, working
        /// from a snapshot of _settings. The package is written first. The change file is then
        /// dry-run in test mode and only written for real when it has changes; otherwise an
        /// existing file at that path is deleted. If anything fails after the package was written,
        /// the completion callback removes the incomplete output package.
        /// </summary>
        private void WriteTransform(string sourceMsiFile, string targetMsiFile, string mcxFilePath)
        {
            this.ActivateBusyIndicator("Saving ...");

            // The clone keeps the background writers apart from any edits the user makes in the
            // form while the task runs.
            var settings = _settings.Clone();

            #region INSTALLER_SIGNING
            // Read here on the UI thread, because the background task must not touch controls.
            var isAdxloaderSigned = ui_install_options_sign_adxloader_enabled.Checked;
            #endregion

            // Shared by both lambdas. The task sets it after both package writes return, and the
            // callback reads it to decide whether a partial output package exists.
            bool msiSaved = false;

            Execute(new Task(() =>
            {
                using (var msiWriter = new MsiSettingsWriter(sourceMsiFile, targetMsiFile))
                {
                    msiWriter.WriteSettings(settings);

                    #region INSTALLER_SIGNING
                    msiWriter.WriteAdxloaderNotSignedSetting(!isAdxloaderSigned);
                    #endregion

                    // write change file
                    msiSaved = true;
                }

                // create blank settings file
                using (var writer = new SettingsWriter(mcxFilePath) { TestMode = true })
                {
                    // test changes
                    writer.WriteSettings(settings);
                    // The second WriteSettings call repeats the same write with TestMode off, so
                    // what lands on disk matches what the dry run measured.
                    if (writer.HasChanges)
                    {
                        // write changes
                        writer.TestMode = false;
                        writer.WriteSettings(settings);
                    }
                    else if (File.Exists(mcxFilePath))
                    {
                        // no changes so clean up
                        File.Delete(mcxFilePath);
                    }
                }
            }), task =>
            {
                if (this.IsBusy)
                {
                    this.DeactivateBusyIndicator();
                }
                if (task.Exception != null)
                {
                    // show error
                    _msgBox.ShowError("Failed to save changes", task.Exception);
                    // If the failure struck before the package writes finished, msiSaved is still
                    // false and nothing is deleted here.
                    if (msiSaved)
                    {
                        // cannot remove settings file entry because msiexec does not support edit actions (see MSI help for details)
                        // so delete incomplete output file
                        try
                        {
                            File.Delete(targetMsiFile);
                        }
                        catch (Exception ex)
                        {
                            _msgBox.ShowError("Unable to delete incomplete output file", ex);
                        }
                    }
                }
            });
        }
        #endregion

        #region Methods : Misc
        /// <summary>
        /// Enables Save when any of the seven listed checkboxes is checked and disables it
        /// otherwise. defaultsModified is set in both cases.
        /// </summary>
        private void defaultsChanged()
        {
            if (ui_install_options_path_override.Checked
                || ui_install_update_enabled_override.Checked
                || ui_install_update_url_override.Checked
                || ui_comms_proxy_enabled.Checked
                || ui_service_files_cache_size_override.Checked
                || ui_service_files_log_path_override.Checked
                || ui_service_files_max_log_size_override.Checked)
            {
                ui_menu_file_save.Enabled = true;
            }
            else
            {
                ui_menu_file_save.Enabled = false;
            }

            defaultsModified = true;
        }

        /// <summary>
        /// Walks up the parent chain from the control and returns the first RadPageViewPage it
        /// meets. The loop stops at a control with no parent without testing it. Null means the
        /// control sits on no page.
        /// </summary>
        private RadPageViewPage FindParentPage(Control childControl)
        {
            for (var control = childControl; control.Parent != null; control = control.Parent)
            {
                var page = control as RadPageViewPage;
                if (page != null)
                {
                    return page;

                }
            }

            return null;
        }

        /// <summary>
        /// Every Validating handler ends here. A failure is recorded only while ValidateBeforeSave
        /// has a list in place; outside a save, the handler's error icon is the only effect.
        /// </summary>
        private void ProcessValidationResult(object sender, bool result)
        {
            if (!result && _controlsFailedValidation != null)
            {
                _controlsFailedValidation.Add((Control)sender);
            }
        }

        #endregion

        #region Methods : Generic Setting Load/Save
        /// <summary>
        /// Shared handler for a value control guarded by an override checkbox. Checking the box
        /// unlocks the control. Unchecking it locks the control, clears its error icon and puts
        /// back the setting's base display value. A drop-down gets the item matching that text; any
        /// other control gets the text directly. The screen then shows what the package uses
        /// without an override.
        /// </summary>
        private void GenericOverride_ToggleStateChanged(ISetting setting, Control valueControl, RadToggleButton overrideControl)
        {
            if (overrideControl.IsChecked)
            {
                valueControl.Enabled = true;
            }
            else
            {
                valueControl.Enabled = false;
                // scare the validation errors
                ui_error_provider.SetError(valueControl, null);
                var dropDownList = valueControl as RadDropDownList;
                if (dropDownList != null)
                {
                    dropDownList.SelectedItem = dropDownList.FindItemExact(setting.BaseDisplayValue, false);
                }
                else
                {
                    valueControl.Text = setting.BaseDisplayValue;
                }
            }
        }

        /// <summary>
        /// Sets whether the override box can be used, and checks it when any of the given settings
        /// already carries an override. For example, when proxy type and proxy URL share one box,
        /// an override on the URL alone still checks it. A null control does nothing, and a null
        /// settings array leaves the box unchecked.
        /// </summary>
        private static void LoadOverride(RadToggleButton overrideControl, bool overrideEnabled, params ISetting[] settings)
        {
            if (overrideControl != null)
            {
                overrideControl.Enabled = overrideEnabled;
                overrideControl.IsChecked = settings != null && settings.Any(t => t.HasOverride);
            }
        }

        /// <summary>
        /// Radio-button form: checks the button only when the setting's value equals the value that
        /// button stands for. Calling it once per button leaves the matching one checked.
        /// </summary>
        private static void LoadEnumSetting<T>(Setting<T> setting, RadToggleButton valueControl, T value)
        {
            valueControl.IsChecked = EqualityComparer<T>.Default.Equals(setting.Value, value);
        }

        /// <summary>
        /// Loads the override box first when one is given. Then it selects the first item whose
        /// value equals the setting's value; with no match, the selection becomes null.
        /// </summary>
        private static void LoadEnumSetting<T>(Setting<T> setting, RadDropDownList valueControl, RadToggleButton overrideControl = null, bool overrideEnabled = true)
        {
            if (overrideControl != null)
            {
                LoadOverride(overrideControl, overrideEnabled, setting);
            }
            valueControl.SelectedItem = valueControl.Items.FirstOrDefault(item => setting.Value.Equals(item.Value));

        }

        /// <summary>
        /// Loads the override box first when one is given, then copies the setting's value onto the
        /// toggle.
        /// </summary>
        private static void LoadBoolSetting(Setting<bool> setting, RadToggleButton valueControl, RadToggleButton overrideControl = null, bool overrideEnabled = true)
        {
            if (overrideControl != null)
            {
                LoadOverride(overrideControl, overrideEnabled, setting);
            }
            valueControl.IsChecked = setting.Value;
        }

        /// <summary>
        /// Counterpart of SaveSecureSetting: the stored display value is unprotected before it
        /// reaches the control, so the box holds plain text.
        /// </summary>
        private static void LoadSecureSetting(ISetting setting, Control valueControl, RadToggleButton overrideControl = null, bool overrideEnabled = true)
        {
            if (overrideControl != null)
            {
                LoadOverride(overrideControl, overrideEnabled, setting);
            }
            valueControl.Text = DataProtection.Unprotect(setting.DisplayValue);
        }

        private static void LoadTextSetting(ISetting setting, Control valueControl, RadToggleButton overrideControl = null, bool overrideEnabled = true)
        {
            if (overrideControl != null)
            {
                LoadOverride(overrideControl, overrideEnabled, setting);
            }
            valueControl.Text = setting.DisplayValue;
        }

        /// <summary>
        /// Writes the toggle state as the override when there is no override box or the box is
        /// checked. Otherwise it stores null, which removes any override. Example: an unchecked
        /// override with the value box ticked still saves null.
        /// </summary>
        private static void SaveBoolSetting(ISetting setting, RadToggleButton valueControl, RadToggleButton overrideControl = null)
        {
            setting.OverrideValue = overrideControl == null || overrideControl.IsChecked ? valueControl.IsChecked : (bool?)null;
        }

        /// <summary>
        /// Protects the text before storing it, which LoadSecureSetting reverses. An unchecked
        /// override still yields null through SaveTextSetting.
        /// </summary>
        private static void SaveSecureSetting(ISetting setting, Control valueControl, RadToggleButton overrideControl = null)
        {
            SaveTextSetting(setting, DataProtection.Protect(valueControl.Text), overrideControl);
        }

        private static void SaveTextSetting(ISetting setting, Control valueControl, RadToggleButton overrideControl = null)
        {
            SaveTextSetting(setting, valueControl.Text, overrideControl);
        }

        /// <summary>
        /// The override text becomes the value, or null when an override box exists and is
        /// unchecked. Empty text is stored as an empty string, not as null.
        /// </summary>
        private static void SaveTextSetting(ISetting setting, string value, RadToggleButton overrideControl = null)
        {
            setting.OverrideText = overrideControl == null || overrideControl.IsChecked ? value : null;
        }

        /// <summary>
        /// Stores a value only when the override applies and a value is present. A missing value
        /// clears the override even with the box checked.
        /// </summary>
        private static void SaveEnumSetting<T>(Setting<T> setting, T? value, RadToggleButton overrideControl = null) where T : struct
        {
            setting.OverrideValue = (overrideControl == null || overrideControl.IsChecked) && value.HasValue ? value.Value : (T?)null;
        }

        /// <summary>
        /// Same rule for a drop-down: the selected item's value is stored, and no selection clears
        /// the override.
        /// </summary>
        private static void SaveEnumSetting<T>(Setting<T> setting, RadDropDownList valueControl, RadToggleButton overrideControl = null)
        {
            setting.OverrideValue = (overrideControl == null || overrideControl.IsChecked) && valueControl.SelectedItem != null ? valueControl.SelectedItem.Value : null;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// GetFullPath makes the path absolute, so the case-insensitive comparison in SaveAs can
        /// match it against the save dialog's full path.
        /// </summary>
        private void ui_menu_file_open_Click(object sender, EventArgs e)
        {
            if (ui_dialog_open_msi.ShowDialog() == DialogResult.OK)
            {
                OpenMsi(Path.GetFullPath(ui_dialog_open_msi.FileName));
            }
        }

        /// <summary>
        /// This handler does not use the change file path that SaveAs returns.
        /// </summary>
        private void ui_menu_file_saveas_Click(object sender, EventArgs e)
        {
            string mcxFilePath = String.Empty;
            SaveAs(sender, e, out mcxFilePath);
        }

        /// <summary>
        /// Validation runs before the save dialog opens. Every panel is then copied into _settings.
        /// Only if the connection strings were built does it go on to work out the change file
        /// path, dry-run that file, confirm any overwrite and start WriteTransform from the loaded
        /// package to the chosen path. The out value stays empty on every early return. The panels
        /// are written into _settings before the overwrite prompts, so cancelling a prompt still
        /// keeps those edits in _settings.
        /// </summary>
        private void SaveAs(object sender, EventArgs e, out string mcxFilePath)
        {
            mcxFilePath = String.Empty;
            if (!ValidateBeforeSave())
            {
                return;
            }
            if (ui_dialog_save_msi.ShowDialog() == DialogResult.OK)
            {
                // update settings
                save_InstallPanel(_settings);
                save_CommsPanel(_settings);
                save_ServicePanel(_settings);
                save_CapsPanel(_settings);
                save_AdvancedPanel(_settings);

                save_CitrixPanel(_settings);
                // Set by save_CitrixPanel when, for example, the pool size box holds "abc" and the
                // number parse throws. That error has already been shown, so this returns quietly.
                if (_connectionStringFailed)
                {
                    return;
                }

                // get fully qualified msi path
                var msiFilePath = Path.GetFullPath(ui_dialog_save_msi.FileName);

                // get mcx name from msi
                mcxFilePath = Path.ChangeExtension(msiFilePath, ui_dialog_open_mcx.DefaultExt);

                // test to see what will happen when the user saves
                bool mcxHasChanges;
                // The change file takes the package path with the open dialog's default extension.
                // The dry run only measures whether the change file would hold anything, and that
                // decides the wording of the prompt further down.
                using (var mcxWriter = new SettingsWriter(mcxFilePath) { TestMode = true })
                {
                    mcxWriter.WriteSettings(_settings);
                    mcxHasChanges = mcxWriter.HasChanges;
                }

                // prompt for destination
                if (File.Exists(msiFilePath))
                {
                    // Writing over the loaded package is refused outright, compared without regard
                    // to case, because WriteTransform reads that file while writing the target.
                    if (string.Equals(_lastOpenMsiPath, msiFilePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _msgBox.ShowError(MSWInstallerResources.CannotOverwriteSourceFile);
                        return;
                    }
                    if (_msgBox.ShowOverwritePrompt(msiFilePath) != DialogResult.Yes)
                    {
                        return;
                    }
                }
                // When there are no changes, the existing change file would be deleted rather than
                // replaced. In that case the warning names both paths instead of showing the plain
                // overwrite prompt.
                if (File.Exists(mcxFilePath))
                {
                    // show the right overwrite prompt
                    var overwriteResult = mcxHasChanges ? _msgBox.ShowOverwritePrompt(mcxFilePath) :
                        _msgBox.ShowMessageBox(string.Format(MSWInstallerResources.SavingTheFileWillResultInTheExistingFileBeingDeletedAreYouSureYouWantToProceed, msiFilePath, Environment.NewLine, mcxFilePath), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (overwriteResult != DialogResult.Yes)
                    {
                        return;
                    }
                }

                #region INSTALLER_SIGNING
                // Temporary Fix
                _currentMsiFilePath = msiFilePath;
                #endregion

                // write transform
                WriteTransform(_lastOpenMsiPath, msiFilePath, mcxFilePath);
            }
        }

        /// <summary>
        /// Checks for the file up to five times, one second apart, and on the first hit copies it
        /// to settings.mcx in the current directory. Example: a file that appears after 2.5 seconds
        /// is found on the fourth check. It returns false after the fifth miss. File.Copy throws if
        /// settings.mcx already exists.
        /// </summary>
        private bool CopySettingsFile(string mcxFilePath)
        {
            int count = 0;
            while (count++ < 5)
            {
                if (File.Exists(mcxFilePath))
                {
                    File.Copy(mcxFilePath, "settings.mcx");
                    return true;
                }
                Thread.Sleep(1000);
            }
            return false;
        }

        /// <summary>
        /// Refreshes every panel from _settings after a change file has altered it, in the same
        /// order OpenMsi uses.
        /// </summary>
        private void ReloadSettings()
        {
            load_InstallPanel(_settings);
            load_CommsPanel(_settings);
            load_ServicePanel(_settings);
            load_CapsPanel(_settings);
            load_AdvancedPanel(_settings);

            load_CitrixPanel(_settings);
        }
        /// <summary>
        /// Parses the change file on a background task through StartRead. On completion it applies
        /// the changes to _settings and refreshes the panels. A failure while reading or while
        /// applying ends in the same message.
        /// </summary>
        private void ui_menu_file_apply_Click(object sender, EventArgs e)
        {
            if (ui_dialog_open_mcx.ShowDialog() == DialogResult.OK)
            {
                ActivateBusyIndicator(MSWInstallerResources.Loading_T);
                var reader = new SettingsReader(ui_dialog_open_mcx.FileName);
                Execute(new Task(reader.StartRead), task =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            DeactivateBusyIndicator();
                        }
                        if (task.Exception != null) throw (task.Exception.InnerException ?? task.Exception);

                        reader.ApplyChanges(_settings);
                        ReloadSettings();
                    }
                    catch (Exception ex)
                    {
                        _msgBox.ShowError(MSWInstallerResources.FailedToLoadFile, ex);
                    }
                });
            }
        }

        /// <summary>
        /// This view should let users view the changes they had previously made in a File > Open > Menu item. This should show the changes and allow them to apply those changes to the settings objects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ui_menu_file_view_Click(object sender, EventArgs e)
        {
            // The second argument tells the viewer whether a package is loaded. Changes are
            // applied and the panels refreshed only when the dialog returns OK.
            if (ui_dialog_open_mcx.ShowDialog() == DialogResult.OK)
            {
                var view = new ViewChangeFile(ui_dialog_open_mcx.FileName, _settings != null);
                if (view.ShowDialog() == DialogResult.OK)
                {
                    view.ApplyChanges(_settings);
                    ReloadSettings();
                }
            }
        }

        /// <summary>
        /// Preselects a package in the open dialog: first the last Save As target, then the loaded
        /// package, then whatever the dialog last held. The chosen file is read into an auto-update
        /// entry and shown in a details dialog. Any failure there is reported as a failed open.
        /// </summary>
        private void ui_menu_file_generate_Click(object sender, EventArgs e)
        {
            // get the msi that the user wants to generate an auto update xml for
            var sourceMsiFile = _currentMsiFilePath;
            if (String.IsNullOrEmpty(sourceMsiFile))
            {
                sourceMsiFile = _lastOpenMsiPath;
            }
            if (String.IsNullOrEmpty(sourceMsiFile))
            {
                sourceMsiFile = ui_dialog_open_msi.FileName;
            }
            if (!String.IsNullOrEmpty(sourceMsiFile))
            {
                ui_dialog_open_msi.InitialDirectory = Path.GetDirectoryName(sourceMsiFile);
                ui_dialog_open_msi.FileName = Path.GetFileName(sourceMsiFile);
            }

            if (ui_dialog_open_msi.ShowDialog() == DialogResult.OK)
            {
                // get fully qualified msi path
                var msiFilePath = Path.GetFullPath(ui_dialog_open_msi.FileName);
                try
                {
                    AutoUpdateEntry msictAutoUpdateEntry = new AutoUpdateEntry(msiFilePath);
                    AutoUpdateEntryDetails autoUpdateEntryDetails = new AutoUpdateEntryDetails(msictAutoUpdateEntry);
                    autoUpdateEntryDetails.ShowDialog();
                }
                catch (Exception ex)
                {
                    _msgBox.ShowError(MSWInstallerResources.FailedToOpenInstaller, ex);
                }
            }
        }

        private void ui_menu_file_exit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// The help page opens through the shell with Process.Start. If that fails, the address is
        /// shown in the message so it can be opened by hand.
        /// </summary>
        private void ui_menu_help_online_Click(object sender, EventArgs e)
        {
            var online_doc_url = "http://www.vendor.example/knowledgebase/KB.htm#KBID10593.htm";
            try
            {
                Process.Start(online_doc_url);
            }
            catch
            {
                _msgBox.ShowMessageBox(MSWInstallerResources.FailedToOpenURL, online_doc_url, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        private void ui_menu_help_about_Click(object sender, EventArgs e)
        {
            var dialog = new AboutDialog();
            dialog.ShowDialog();
        }

        /// <summary>
        /// The advanced and capabilities pages are taken out of view on load and only come back
        /// through the key combination in MainForm_KeyDown. The capability tree is built here,
        /// before any package loads, because load_CapsPanel looks names up in _capabilityNodeMap.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            CenterToScreen();
            ui_page.SelectedPage = ui_install_page;
            ui_page.Pages.Remove(ui_advanced_page);
            ui_page.Pages.Remove(ui_capabilities_page);
            InitializeCapabilityTree();
        }

        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Shift+Up without Alt brings back the hidden pages. The Parent checks stop a
            // page from being added a second time when the keys are pressed again.
            if (e.KeyCode == Keys.Up && e.Shift && e.Control && !e.Alt)
            {
                if (ui_capabilities_page.Parent == null)
                {
                    ui_page.Pages.Add(ui_capabilities_page);
                }
                if (ui_advanced_page.Parent == null)
                {
                    ui_page.Pages.Add(ui_advanced_page);
                }
                e.Handled = true;
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused without asking while a background task runs; otherwise the user
            // must answer Yes. The Exit menu item goes through Application.Exit, which raises this
            // event as well.
            e.Cancel = IsBusy || _msgBox.ShowMessageBox(MSWInstallerResources.AreYouSureYouWantToExitTheConfigurationTool, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes;
        }

        #endregion

        #region Panel : Installation Options
        /// <summary>
        /// The update URL override can be used only while auto update is on, the same rule
        /// ui_install_update_enabled_ToggleStateChanged applies later.
        /// </summary>
        private void load_InstallPanel(Settings settings)
        {
            LoadTextSetting(settings.InstallDir, this.ui_install_options_path_value, ui_install_options_path_override);
            LoadBoolSetting(settings.AutoUpdateEnabled, this.ui_install_update_enabled, ui_install_update_enabled_override);
            LoadTextSetting(settings.AutoUpdateUrl, ui_install_update_url_value, this.ui_install_update_url_override, settings.AutoUpdateEnabled.Value);
        }

        private void save_InstallPanel(Settings settings)
        {
            SaveTextSetting(settings.InstallDir, this.ui_install_options_path_value, ui_install_options_path_override);
            SaveBoolSetting(settings.AutoUpdateEnabled, this.ui_install_update_enabled, ui_install_update_enabled_override);
            SaveTextSetting(settings.AutoUpdateUrl, this.ui_install_update_url_value, ui_install_update_url_override);
        }

        /// <summary>
        /// Puts the auto-update checkbox back to the package's base value. If that leaves updates
        /// off, the URL also goes back to its base value.
        /// </summary>
        private void ResetAutoUpdateControls()
        {
            ui_install_update_enabled.Checked = _settings.AutoUpdateEnabled.BaseValue;
            if (!ui_install_update_enabled.Checked)
            {
                ResetAutoUpdateUrlControl();
            }
        }

        private void ResetAutoUpdateUrlControl()
        {
            ui_install_update_url_value.Text = _settings.AutoUpdateUrl.BaseValue;
        }

        /// <summary>
        /// Unchecks the URL override and blanks the URL box, used when updates are turned off.
        /// </summary>
        private void ClearAutoUpdateUrlControl()
        {
            ui_install_update_url_override.Checked = false;
            ui_install_update_url_value.Text = null;
        }

        private void ui_install_options_path_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.InstallDir, ui_install_options_path_value, ui_install_options_path_override);
        }

        /// <summary>
        /// Unchecking the override locks the auto-update checkbox and returns it to the base value.
        /// </summary>
        private void ui_install_update_enabled_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (ui_install_update_enabled_override.Checked)
            {
                ui_install_update_enabled.Enabled = true;
            }
            else
            {
                ui_install_update_enabled.Enabled = false;
                ResetAutoUpdateControls();
            }
        }

        /// <summary>
        /// Turning updates on unlocks the URL override and shows the base URL. Turning them off
        /// locks the override, unchecks it and blanks the URL.
        /// </summary>
        private void ui_install_update_enabled_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (ui_install_update_enabled.Checked)
            {
                ui_install_update_url_override.Enabled = true;
                ResetAutoUpdateUrlControl();
            }
            else
            {
                ui_install_update_url_override.Enabled = false;
                ClearAutoUpdateUrlControl();
            }
        }

        /// <summary>
        /// Same pattern as GenericOverride_ToggleStateChanged, restoring the base URL when the
        /// override is dropped.
        /// </summary>
        private void ui_install_update_url_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (ui_install_update_url_override.Checked)
            {
                ui_install_update_url_value.Enabled = true;
            }
            else
            {
                ui_install_update_url_value.Enabled = false;
                // scare the validation errors
                ui_error_provider.SetError(ui_install_update_url_value, null);
                ResetAutoUpdateUrlControl();
            }
        }

        /// <summary>
        /// Validating handlers like this one only feed ValidateBeforeSave's list. The error
        /// provider is handed to ValidationController along with the box.
        /// </summary>
        private void ui_install_options_path_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidatePathInput((RadTextBox)sender, ui_error_provider));
        }

        private void ui_install_update_url_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidateURLInput((RadTextBox)sender, ui_error_provider));
        }

        #endregion

        #region Panel : Communications
        /// <summary>
        /// One override box governs proxy type and URL together, and a second governs user and
        /// password. The second box can be used only while the custom proxy type is chosen. The
        /// ProxyUrl setter splits the stored URL into the host and port boxes.
        /// </summary>
        private void load_CommsPanel(Settings settings)
        {
            // enable radio buttons to act as override
            LoadOverride(ui_comms_proxy_type_override, true, settings.WebProxyType, settings.WebProxyUrl);
            LoadEnumSetting(settings.WebProxyType, ui_comms_proxy_type_none, ProxyType.None);
            LoadEnumSetting(settings.WebProxyType, ui_comms_proxy_type_default, ProxyType.Default);
            LoadEnumSetting(settings.WebProxyType, ui_comms_proxy_type_custom, ProxyType.Custom);
            ProxyUrl = settings.WebProxyUrl.Value;

            LoadOverride(ui_comms_proxy_auth_enabled_override, this.ui_comms_proxy_type_custom.IsChecked, settings.WebProxyUser, settings.WebProxyPass);
            LoadTextSetting(settings.WebProxyUser, ui_comms_proxy_auth_user_value, null, true);
            LoadSecureSetting(settings.WebProxyPass, ui_comms_proxy_auth_pass_value, null, true);
            // Authentication shows as on when either stored credential is non-empty.
            ui_comms_proxy_auth_enabled.Checked = !string.IsNullOrEmpty(settings.WebProxyUser.Value) || !string.IsNullOrEmpty(settings.WebProxyPass.Value);

            // The discovery location lives on this panel too and is loaded last.
            load_GridUrlSettings(settings);
        }


        /// <summary>
        /// The proxy type, URL and credentials all follow the override rule: null when their box is
        /// unchecked. The password is protected before it is stored.
        /// </summary>
        private void save_CommsPanel(Settings settings)
        {
            object value = null;
            if (ui_comms_proxy_type_override.Checked)
            {
                if (this.ui_comms_proxy_type_none.IsChecked) value = ProxyType.None;
                if (this.ui_comms_proxy_type_default.IsChecked) value = ProxyType.Default;
                if (this.ui_comms_proxy_type_custom.IsChecked) value = ProxyType.Custom;
            }
            settings.WebProxyType.OverrideValue = value;
            SaveEnumSetting(settings.WebProxyType, ProxyType, ui_comms_proxy_type_override);
            SaveTextSetting(settings.WebProxyUrl, ProxyUrl, ui_comms_proxy_type_override);

            SaveTextSetting(settings.WebProxyUser, this.ui_comms_proxy_auth_user_value, ui_comms_proxy_auth_enabled_override);
            SaveSecureSetting(settings.WebProxyPass, ui_comms_proxy_auth_pass_value, ui_comms_proxy_auth_enabled_override);

            save_GridUrlSettings(settings);
        }

        /// <summary>
        /// The stored discovery value is formatted text, so the location name is pulled out of it
        /// and the drop-down item with exactly that text is selected. An empty or unparsable value
        /// leaves nothing selected.
        /// </summary>
        private void load_GridUrlSettings(Settings settings)
        {
            
            // enable checkbox to act as override
            LoadOverride(this.ui_comms_discovery_location_override, true, settings.UseGridOverride);
            var formattedGridUrl = settings.GridOverrideUrl.DisplayValue;
            var location = GetGridLocationFromFormattedSettingValue(formattedGridUrl);
            this.ui_comms_discovery_location_value.SelectedItem = this.ui_comms_discovery_location_value.Items.FirstOrDefault(i => i.Text == location);
        }

        /// <summary>
        /// The formatted text is saved under the override checkbox. The flag uses the checkbox
        /// itself as its value control with no override box, so it is always written: true when the
        /// override is checked, false otherwise.
        /// </summary>
        private void save_GridUrlSettings(Settings settings)
        {
            SaveTextSetting(settings.GridOverrideUrl, GetFormattedSettingValueForGridUrl(), this.ui_comms_discovery_location_override);
            SaveBoolSetting(settings.UseGridOverride, ui_comms_discovery_location_override);
        }

        /// <summary>
        /// Takes the location name from text of the form name, '|', address, ';'. The trailing
        /// semicolon is trimmed, the text is split on '|', and the first part is returned. Fewer
        /// than two parts gives an empty string, so a bare name with no '|' matches no item.
        /// </summary>
        private string GetGridLocationFromFormattedSettingValue(string settingValue)
        {
            if (!String.IsNullOrEmpty(settingValue))
            {
                settingValue = settingValue.TrimEnd(';');
                var formattedUrls = settingValue.Split('|');
                if (formattedUrls != null && formattedUrls.Length > 1)
                {

                    return formattedUrls[0];
                }
            }
            return string.Empty;            
        }

        /// <summary>
        /// Builds the text that GetGridLocationFromFormattedSettingValue reads back: the name, '|',
        /// the absolute URI, then ';'. Uri.AbsoluteUri adds a trailing slash to a bare host, so the
        /// UK entry becomes "UK|" plus its address plus "/;". With nothing selected the result is
        /// an empty string.
        /// </summary>
        private string GetFormattedSettingValueForGridUrl()
        {
            string returnValue = string.Empty;
            if (this.ui_comms_discovery_location_value.SelectedItem != null)
            {
                var key = this.ui_comms_discovery_location_value.SelectedItem.Text;
                var value = _serviceAddresses[key];
                if (value != null)
                {
                    returnValue = key + "|" + value.AbsoluteUri + ";";
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Blanks the host, the port and all proxy credentials.
        /// </summary>
        private void ClearProxyControls()
        {
            ui_comms_proxy_url_host_value.Text = null;
            ui_comms_proxy_url_port_value.Text = null;
            ClearProxyAuthControls();
        }

        private void ClearProxyAuthControls()
        {
            ui_comms_proxy_auth_enabled_override.Checked = false;
            ui_comms_proxy_auth_enabled.Checked = false;
            ui_comms_proxy_auth_user_value.Text = null;
            ui_comms_proxy_auth_pass_value.Text = null;
        }

        /// <summary>
        /// Returns the radio buttons and the proxy address to the package's base values.
        /// Credentials are reset as well unless the base type is custom.
        /// </summary>
        private void ResetProxyControls()
        {
            ui_comms_proxy_type_none.IsChecked = _settings.WebProxyType.BaseValue == ProxyType.None;
            ui_comms_proxy_type_default.IsChecked = _settings.WebProxyType.BaseValue == ProxyType.Default;
            ui_comms_proxy_type_custom.IsChecked = _settings.WebProxyType.BaseValue == ProxyType.Custom;

            ProxyUrl = _settings.WebProxyUrl.BaseValue;

            if (!this.ui_comms_proxy_type_custom.IsChecked)
            {
                ResetProxyAuthControls();
            }
        }

        /// <summary>
        /// Restores the base user and password, and ticks authentication when either one is
        /// non-empty.
        /// </summary>
        private void ResetProxyAuthControls()
        {
            ui_comms_proxy_auth_user_value.Text = _settings.WebProxyUser.BaseValue;
            ui_comms_proxy_auth_pass_value.Text = _settings.WebProxyPass.BaseValue;
            ui_comms_proxy_auth_enabled.Checked = !string.IsNullOrEmpty(_settings.WebProxyUser.BaseValue) || !string.IsNullOrEmpty(_settings.WebProxyPass.BaseValue);
        }

        /// <summary>
        /// Host and port are editable only when the custom button is both enabled and checked. The
        /// authentication override follows the checked state alone. Locked boxes lose their error
        /// icons so old errors do not linger.
        /// </summary>
        private void UpdateProxyControlState()
        {
            bool proxyEnabled = ui_comms_proxy_type_custom.Enabled && ui_comms_proxy_type_custom.IsChecked;
            ui_comms_proxy_url_host_value.Enabled = proxyEnabled;
            ui_comms_proxy_url_port_value.Enabled = proxyEnabled;
            ui_comms_proxy_auth_enabled_override.Enabled = ui_comms_proxy_type_custom.IsChecked;
            if (!proxyEnabled)
            {
                ui_error_provider.SetError(ui_comms_proxy_url_host_value, null);
                ui_error_provider.SetError(ui_comms_proxy_url_port_value, null);
            }
        }

        /// <summary>
        /// Credentials are editable only while the authentication checkbox is enabled and checked.
        /// Whenever it is unchecked, the boxes are also emptied.
        /// </summary>
        private void UpdateProxyAuthControlState()
        {
            bool proxyAuthEnabled = ui_comms_proxy_auth_enabled.Enabled && ui_comms_proxy_auth_enabled.Checked;
            ui_comms_proxy_auth_user_value.Enabled = proxyAuthEnabled;
            ui_comms_proxy_auth_pass_value.Enabled = proxyAuthEnabled;

            if (!proxyAuthEnabled)
            {
                ui_error_provider.SetError(ui_comms_proxy_auth_user_value, null);
                ui_error_provider.SetError(ui_comms_proxy_auth_pass_value, null);
            }

            // clear credentials
            if (!ui_comms_proxy_auth_enabled.Checked)
            {
                ui_comms_proxy_auth_user_value.Text = null;
                ui_comms_proxy_auth_pass_value.Text = null;
            }
        }

        /// <summary>
        /// Dropping the type override locks all three buttons and returns them to base values
        /// before the address boxes are re-evaluated.
        /// </summary>
        private void ui_comms_proxy_enabled_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (ui_comms_proxy_type_override.Checked)
            {
                ui_comms_proxy_type_none.Enabled = true;
                ui_comms_proxy_type_default.Enabled = true;
                ui_comms_proxy_type_custom.Enabled = true;
            }
            else
            {
                ui_comms_proxy_type_none.Enabled = false;
                ui_comms_proxy_type_default.Enabled = false;
                ui_comms_proxy_type_custom.Enabled = false;

                ResetProxyControls();
            }
            UpdateProxyControlState();
        }

        /// <summary>
        /// Choosing custom shows the base credentials. Any other type wipes the address and the
        /// credentials.
        /// </summary>
        private void ui_comms_proxy_enabled_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (ui_comms_proxy_type_custom.IsChecked)
            {
                ResetProxyAuthControls();
            }
            else
            {
                ClearProxyControls();
            }

            UpdateProxyControlState();
        }

        /// <summary>
        /// Dropping the authentication override locks the checkbox and restores the base
        /// credentials before the boxes are re-evaluated.
        /// </summary>
        private void ui_comms_proxy_auth_enabled_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (ui_comms_proxy_auth_enabled_override.Checked)
            {
                ui_comms_proxy_auth_enabled.Enabled = true;
            }
            else
            {
                ui_comms_proxy_auth_enabled.Enabled = false;
                ResetProxyAuthControls();
            }

            UpdateProxyAuthControlState();
        }

        private void ui_comms_proxy_auth_enabled_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            UpdateProxyAuthControlState();
        }

        private void ui_comms_proxy_test_button_Click(object sender, EventArgs e)
        {
            TestProxyComms();
        }

        private void ui_comms_proxy_url_host_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidateHostNameInput((RadTextBox)sender, ui_error_provider));
        }

        private void ui_comms_proxy_url_port_value_Validating(object sender, CancelEventArgs e)
        {
            // The port must be a number from 1 to 65535.
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, 1, 65535, ui_error_provider, true));
        }

        /// <summary>
        /// Reads the chosen type from the buttons: none first, then custom, otherwise default. With
        /// no button checked, the result is Default.
        /// </summary>
        public ProxyType ProxyType
        {
            get
            {
                if (ui_comms_proxy_type_none.IsChecked)
                {
                    return ProxyType.None;
                }
                if (ui_comms_proxy_type_custom.IsChecked)
                {
                    return ProxyType.Custom;
                }
                return ProxyType.Default;
            }
        }

        /// <summary>
        /// The getter joins host and port with ':' when a port is present, and the setter splits on
        /// the last ':'. Example: "host1:8080" sets host "host1" and port "8080", and reads back
        /// the same. A value with no ':', or whose only ':' is its first character, goes whole into
        /// the host box.
        /// </summary>
        public string ProxyUrl
        {
            get
            {
                var proxyUrl = ui_comms_proxy_url_host_value.Text;
                if (ui_comms_proxy_url_port_value.Text.Length > 0)
                {
                    proxyUrl = proxyUrl + ":" + ui_comms_proxy_url_port_value.Text;
                }
                return proxyUrl;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    ui_comms_proxy_url_host_value.Text = string.Empty;
                    ui_comms_proxy_url_port_value.Text = string.Empty;
                    return;
                }
                var portSeparator = value.LastIndexOf(':');
                if (portSeparator > 0)
                {
                    ui_comms_proxy_url_host_value.Text = value.Substring(0, portSeparator);
                    ui_comms_proxy_url_port_value.Text = value.Substring(portSeparator + 1);
                    return;
                }
                ui_comms_proxy_url_host_value.Text = value;
                ui_comms_proxy_url_port_value.Text = string.Empty;
            }
        }

        /// <summary>
        /// The values are read on the UI thread before the task starts, because the background task
        /// must not touch controls. The check receives a callback reading
        /// IsBackgroundTaskCancelled, so a cancelled test ends in OperationCanceledException and
        /// closes without a message.
        /// </summary>
        private void TestProxyComms()
        {
            var proxyType = ProxyType;
            var proxyUrl = ProxyUrl;
            var proxyUser = ui_comms_proxy_auth_user_value.Text;
            var proxyPass = ui_comms_proxy_auth_pass_value.Text;

            ActivateBusyIndicator(MSWInstallerResources.TestingProxy_T, true);

            bool isValid = false;
            Execute(new Task(() =>
            {
                isValid = ValidationController.IsValidProxy(proxyType, proxyUrl, proxyUser, proxyPass, () => IsBackgroundTaskCancelled);
            }), task =>
            {
                if (IsBusy)
                {
                    DeactivateBusyIndicator();
                }
                if (task.Exception != null)
                {
                    if (task.Exception.InnerException is OperationCanceledException)
                    {
                        return;
                    }
                    _msgBox.ShowError(MSWInstallerResources.TheProxyConnectionDoesNotWorkCorrectly, task.Exception);
                    return;
                }
                // A check that completes but returns false gets the same failure text as one that
                // throws, only without exception details.
                if (isValid)
                {
                    _msgBox.ShowMessageBox(MSWInstallerResources.TheProxyConnectionWorksCorrectly, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                _msgBox.ShowError(MSWInstallerResources.TheProxyConnectionDoesNotWorkCorrectly);
            });
        }
        #endregion

        #region Panel : Service
        /// <summary>
        /// One override box covers account type, user name and password; the user and password
        /// boxes have no box of their own. Each file and logging setting uses its own override box.
        /// </summary>
        private void load_ServicePanel(Settings settings)
        {
            LoadOverride(ui_service_account_type_override, true, settings.ServiceAccountType, settings.ServiceUserName, settings.ServicePassword);
            LoadEnumSetting(settings.ServiceAccountType, ui_service_account_type_network_service, AccountType.Network_Service);
            LoadEnumSetting(settings.ServiceAccountType, ui_service_account_type_custom, AccountType.Custom);
            LoadTextSetting(settings.ServiceUserName, ui_service_account_user_value, null, true);
            LoadSecureSetting(settings.ServicePassword, ui_service_account_pass_value, null, true);

            LoadTextSetting(settings.DataCacheSize, ui_service_files_cache_size_value, this.ui_service_files_cache_size_override);
            LoadTextSetting(settings.LogPath, ui_service_files_log_path_value, this.ui_service_files_log_path_override);
            LoadTextSetting(settings.MaxLogSize, ui_service_files_max_log_size_value, ui_service_files_max_log_size_override);
            LoadTextSetting(settings.MaxLogRolls, ui_service_files_max_log_rolls_value, ui_service_files_max_log_rolls_override);
            LoadEnumSetting(settings.LoggingLevel, ui_service_files_log_level_value, ui_service_files_log_level_override);
        }

        /// <summary>
        /// The account type override stays null unless the override is checked and a radio button
        /// is chosen. User and password are saved under that same box, with the password protected.
        /// </summary>
        private void save_ServicePanel(Settings settings)
        {
            object value = null;
            if (ui_service_account_type_override.Checked)
            {
                if (this.ui_service_account_type_network_service.IsChecked)
                {
                    value = Evrania.Services.Windows.Interfaces.Data.AccountType.Network_Service;
                }
                if (this.ui_service_account_type_custom.IsChecked)
                {
                    value = Evrania.Services.Windows.Interfaces.Data.AccountType.Custom;
                }
            }
            settings.ServiceAccountType.OverrideValue = value;

            SaveTextSetting(settings.ServiceUserName, this.ui_service_account_user_value, ui_service_account_type_override);
            SaveSecureSetting(settings.ServicePassword, ui_service_account_pass_value, ui_service_account_type_override);

            SaveTextSetting(settings.DataCacheSize, this.ui_service_files_cache_size_value, ui_service_files_cache_size_override);
            SaveTextSetting(settings.LogPath, this.ui_service_files_log_path_value, ui_service_files_log_path_override);
            SaveTextSetting(settings.MaxLogSize, this.ui_service_files_max_log_size_value, ui_service_files_max_log_size_override);
            SaveTextSetting(settings.MaxLogRolls, this.ui_service_files_max_log_rolls_value, ui_service_files_max_log_rolls_override);
            SaveEnumSetting(settings.LoggingLevel, ui_service_files_log_level_value, ui_service_files_log_level_override);

        }

        /// <summary>
        /// Restores the base account type and credentials, used when the account override is
        /// dropped.
        /// </summary>
        private void ResetServiceAccountControls()
        {
            ui_service_account_type_network_service.IsChecked = _settings.ServiceAccountType.BaseValue == AccountType.Network_Service;
            ui_service_account_type_custom.IsChecked = _settings.ServiceAccountType.BaseValue == AccountType.Custom;
            ui_service_account_user_value.Text = _settings.ServiceUserName.BaseValue;
            ui_service_account_pass_value.Text = _settings.ServicePassword.BaseValue;
        }

        /// <summary>
        /// A state of true locks the radio buttons. The user and password boxes then follow through
        /// UpdateServiceAccountControlState.
        /// </summary>
        private void LockServiceAccountControls(bool state)
        {
            ui_service_account_type_network_service.Enabled = !state;
            ui_service_account_type_custom.Enabled = !state;
            UpdateServiceAccountControlState();
        }

        /// <summary>
        /// User and password are editable only for an enabled and checked custom account. Locked
        /// boxes lose their error icons.
        /// </summary>
        private void UpdateServiceAccountControlState()
        {
            bool accountCustom = ui_service_account_type_custom.Enabled && ui_service_account_type_custom.IsChecked;
            ui_service_account_user_value.Enabled = accountCustom;
            ui_service_account_pass_value.Enabled = accountCustom;

            if (!accountCustom)
            {
                ui_error_provider.SetError(ui_service_account_user_value, null);
                ui_error_provider.SetError(ui_service_account_pass_value, null);
            }
        }

        private void ui_service_account_type_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (ui_service_account_type_override.Checked)
            {
                LockServiceAccountControls(false);
            }
            else
            {
                LockServiceAccountControls(true);
                ResetServiceAccountControls();
            }
        }

        /// <summary>
        /// Leaving the custom account type empties the user and password boxes.
        /// </summary>
        private void ui_service_account_type_custom_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            UpdateServiceAccountControlState();

            if (!ui_service_account_type_custom.IsChecked)
            {
                ui_service_account_user_value.Text = null;
                ui_service_account_pass_value.Text = null;
            }
        }

        private void ui_service_files_cache_size_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.DataCacheSize, ui_service_files_cache_size_value, ui_service_files_cache_size_override);
        }

        private void ui_service_files_log_path_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.LogPath, ui_service_files_log_path_value, ui_service_files_log_path_override);
        }

        private void ui_service_files_max_log_size_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.MaxLogSize, ui_service_files_max_log_size_value, ui_service_files_max_log_size_override);
        }

        private void ui_service_files_max_log_rolls_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.MaxLogRolls, ui_service_files_max_log_rolls_value, ui_service_files_max_log_rolls_override);
        }

        private void ui_service_files_log_level_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.LoggingLevel, ui_service_files_log_level_value, ui_service_files_log_level_override);
        }

        /// <summary>
        /// The trimmed length must be 1 to 104, and apart from the first backslash no character
        /// from the set may appear. Example: "CORP\svc" becomes "CORPsvc" for the character check
        /// and passes, while "a\b\c" keeps its second backslash and fails. The length test uses the
        /// trimmed text; the character test uses the text as typed.
        /// </summary>
        private void ui_service_account_user_value_Validating(object sender, CancelEventArgs e)
        {
            // http://msdn.microsoft.com/en-us/library/windows/desktop/aa375202%28v=vs.85%29.aspx
            // Username can be up to 512 characters long, but we must take into account that the username can be a UPN or a DOWN level name so reduced to 512 characters /2 = 256
            // The DOWN level logon name can have a maximum of 15 characters for the name component
            const string InvalidCharacters = "\"/\\[]:;|=,+*?<>";
            var strTemp = "";
            var isValid = true;
            // A down-level name (DOMAIN\name) keeps the one backslash that separates its parts.
            var separator = ui_service_account_user_value.Text.IndexOf('\\');
            var nameParts = separator < 0 ? ui_service_account_user_value.Text : ui_service_account_user_value.Text.Remove(separator, 1);
            if (ui_service_account_user_value.Text.Trim().Length <= 0 || ui_service_account_user_value.Text.Trim().Length > 104)
            {
                isValid = false;
                strTemp = MSWInstallerResources.ServiceUsernameMustBeBetween1To104Characters;
            }
            else if (nameParts.IndexOfAny(InvalidCharacters.ToCharArray()) != -1)
            {
                isValid = false;
                strTemp = MSWInstallerResources.ServiceUsernameContainsInvalidCharacters;
            }

            if (!isValid)
            {
                ui_error_provider.SetError((Control)sender, strTemp);
            }
            else
            {
                ui_error_provider.SetError((Control)sender, null);
            }
            ProcessValidationResult(sender, isValid);
        }


        /// <summary>
        /// The trimmed length must be 1 to 104. This handler sets or clears the error icon itself
        /// rather than leaving it to ValidationController.
        /// </summary>
        private void ui_service_account_pass_value_Validating(object sender, CancelEventArgs e)
        {
            // http://msdn.microsoft.com/en-us/library/windows/desktop/aa375202%28v=vs.85%29.aspx
            // By default, no caps on length are enforced
            var strTemp = "";
            var isValid = true;
            if (ui_service_account_pass_value.Text.Trim().Length <= 0 || ui_service_account_pass_value.Text.Trim().Length > 104)
            {
                isValid = false;
                strTemp = MSWInstallerResources.ServicePasswordMustBeBetween1To104Characters;
            }
            if (!isValid)
            {
                ui_error_provider.SetError((Control)sender, strTemp);
            }
            else
            {
                ui_error_provider.SetError((Control)sender, null);
            }
            ProcessValidationResult(sender, isValid);
        }

        private void ui_service_files_cache_size_value_Validating(object sender, CancelEventArgs e)
        {
            // The cache size must be a number from 1 to 1024.
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, 1, 1024, ui_error_provider, false));
        }

        private void ui_service_files_max_log_size_value_Validating(object sender, CancelEventArgs e)
        {
            // The bounds come from the MaxLogSize setting object rather than constants in the
            // form; the next handler does the same for MaxLogRolls.
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, _settings.MaxLogSize.MinValue, _settings.MaxLogSize.MaxValue, ui_error_provider, false));
        }

        private void ui_service_files_max_log_rolls_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, _settings.MaxLogRolls.MinValue, _settings.MaxLogRolls.MaxValue, ui_error_provider, false));
        }
        #endregion

        #region Panel: Capabilities

        /// <summary>
        /// Rebuilds the list from the stored names, with each item pointing at its tree node. Names
        /// are matched without regard to case. A name with no node in the tree is dropped, so it is
        /// not written back on the next save.
        /// </summary>
        void load_CapsPanel(Settings settings)
        {
            ui_capabilities_disabled_list.Items.Clear();

            RadTreeNode capNode;
            foreach (string cap in settings.DisabledCaps)
            {
                if (_capabilityNodeMap.TryGetValue(cap, out capNode))
                {
                    ui_capabilities_disabled_list.Items.Add(new RadListDataItem(capNode.Text, capNode));
                }
            }
        }

        /// <summary>
        /// Stores each item's text, which is the full dotted name the node was created with, so
        /// load_CapsPanel can find the node again.
        /// </summary>
        void save_CapsPanel(Settings settings)
        {
            settings.DisabledCaps.Clear();
            foreach (var item in this.ui_capabilities_disabled_list.Items)
            {
                settings.DisabledCaps.Add(item.Text);
            }
        }

        /// <summary>
        /// Adds every selected tree node not already in the list, matched by exact text. Every
        /// added or already listed item ends up selected, the first becoming the current item, and
        /// the tree selection is then cleared. A parent node can be added as well as a leaf.
        /// </summary>
        private void ui_capabilities_add_button_Click(object sender, EventArgs e)
        {
            if (ui_capabilities_inventory_tree.SelectedNodes.Count == 0)
            {
                return;
            }

            ui_capabilities_disabled_list.SelectedItem = null;

            foreach (RadTreeNode node in ui_capabilities_inventory_tree.SelectedNodes)
            {
                var itemList = ui_capabilities_disabled_list.FindItemExact(node.Text, true);

                // Ignore this item if it is already in the disabled capability list
                if (itemList == null)
                {
                    itemList = new RadListDataItem(node.Text, node);
                    ui_capabilities_disabled_list.Items.Add(itemList);
                }

                if (ui_capabilities_disabled_list.SelectedItem == null)
                {
                    ui_capabilities_disabled_list.SelectedItem = itemList;
                }
                itemList.Selected = true;
            }

            ui_capabilities_inventory_tree.ClearSelection();
            ui_capabilities_inventory_tree.SelectedNode = null;
        }

        /// <summary>
        /// The selection is copied first because removing items changes SelectedItems while the
        /// loop runs. Each removed capability's node is selected in the tree and its ancestors
        /// expanded, so the user sees where it went back.
        /// </summary>
        private void ui_capabilities_remove_button_Click(object sender, EventArgs e)
        {
            if (ui_capabilities_disabled_list.SelectedItems.Count == 0)
            {
                return;
            }

            ui_capabilities_inventory_tree.ClearSelection();
            ui_capabilities_inventory_tree.SelectedNode = null;

            int begIndex = ui_capabilities_disabled_list.Items.Count;
            var selectedItems = new List<RadListDataItem>(ui_capabilities_disabled_list.SelectedItems);
            foreach (var capabilityItem in selectedItems)
            {
                int index = ui_capabilities_disabled_list.Items.IndexOf(capabilityItem);
                // begIndex ends as the smallest index among the removed items, each read before
                // its removal. Example: with [a,b,c,d] and b and d selected, b sits at 1, so after
                // removal [a,c] index 1 selects c. Removing every item gives -1, which leaves
                // nothing selected.
                if (index < begIndex) 
                {
                    begIndex = index;
                }

                var capNode = (RadTreeNode)capabilityItem.Value;
                ui_capabilities_disabled_list.Items.Remove(capabilityItem);
                SelectTreeNodeAndExpandAncestors(capNode);
            }

            // Move selection to where the item got removed...
            ui_capabilities_disabled_list.SelectedIndex = Math.Min(begIndex, ui_capabilities_disabled_list.Items.Count - 1);
            ui_capabilities_inventory_tree.Focus();
        }

        /// <summary>
        /// Every listed node is selected in the tree before the list is emptied. The cast expects
        /// each item's value to be a tree node, which the add and load paths provide.
        /// </summary>
        private void ui_capabilities_remove_all_button_Click(object sender, EventArgs e)
        {
            if (ui_capabilities_disabled_list.Items.Count == 0)
            {
                return;
            }

            ui_capabilities_inventory_tree.ClearSelection();
            ui_capabilities_inventory_tree.SelectedNode = null;

            foreach (var capabilityItem in ui_capabilities_disabled_list.Items)
            {
                var capNode = (RadTreeNode)capabilityItem.Value;
                SelectTreeNodeAndExpandAncestors(capNode);
            }

            ui_capabilities_inventory_tree.Focus();
            ui_capabilities_disabled_list.Items.Clear();
        }

        /// <summary>
        /// Selects the "Add" button if the double-clicked item is not [sub]parent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ui_capabilities_inventory_tree_NodeMouseDoubleClick(object sender, RadTreeViewEventArgs e)
        {
            if (e.Node.Nodes.Count == 0)
            {
                ui_capabilities_add_button.PerformClick();
            }
        }

        /// <summary>
        /// Seects the "Remove" button when double-click on the list of disabled capabilities
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ui_capabilities_disabled_list_DoubleClick(object sender, EventArgs e)
        {
            ui_capabilities_remove_button.PerformClick();
        }

        private void ui_capabilities_disabled_list_KeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare Delete removes items; with any modifier held, the key passes on.
            if (e.KeyCode == Keys.Delete && e.Modifiers == Keys.None)
            {
                ui_capabilities_remove_button.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns the node for a dotted name, creating it and any missing ancestors first.
        /// Example: "A.B.C" looks up "A.B", which in turn creates "A" at the root; "A.B" is nested
        /// under "A" and "A.B.C" under "A.B". Each node's text is the full name, not the last
        /// segment. The map ignores case, so a repeated name returns the existing node. A name
        /// starting with '.' has lastDot 0 and goes at the root.
        /// </summary>
        private RadTreeNode CreateCapabilityTreeNode(string cap)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(cap));

            RadTreeNode capNode;
            if (_capabilityNodeMap.TryGetValue(cap, out capNode))
            {
                return capNode;
            }

            RadTreeNode parent = null;
            var lastDot = cap.LastIndexOf('.');
            if (lastDot > 0)
            {
                var parentCap = cap.Substring(0, lastDot);
                if (!_capabilityNodeMap.TryGetValue(parentCap, out parent))
                {
                    parent = CreateCapabilityTreeNode(parentCap);
                    System.Diagnostics.Debug.Assert(parent != null);
                }
            }

            capNode = new RadTreeNode(cap);
            if (parent != null)
            {
                parent.Nodes.Add(capNode);
            }
            else
            {
                ui_capabilities_inventory_tree.Nodes.Add(capNode);
            }
            _capabilityNodeMap.Add(cap, capNode);

            return capNode;
        }

        /// <summary>
        /// Clears the tree and rebuilds the case-insensitive map from the available capabilities.
        /// It must run before any load_CapsPanel call.
        /// </summary>
        private void InitializeCapabilityTree()
        {
            ui_capabilities_inventory_tree.Nodes.Clear();
            _capabilityNodeMap = new Dictionary<string, RadTreeNode>(StringComparer.OrdinalIgnoreCase);
            foreach (var cap in Settings.GetAvailableCaps())
            {
                CreateCapabilityTreeNode(cap);
            }
        }

        /// <summary>
        /// Selects the node and expands every collapsed ancestor, so the node becomes visible.
        /// </summary>
        private static void SelectTreeNodeAndExpandAncestors(RadTreeNode node)
        {
            node.Selected = true;
            for (var nodeParent = node.Parent; nodeParent != null; nodeParent = nodeParent.Parent)
            {
                if (!nodeParent.Expanded)
                {
                    nodeParent.Expand();
                }
            }
        }

        #endregion 

        #region Panel : Advanced
        /// <summary>
        /// Ignore-local-settings has no override box, so it is always loaded and saved as a plain
        /// flag. The status panel display has its own override box.
        /// </summary>
        void load_AdvancedPanel(Settings settings)
        {
            LoadTextSetting(settings.PreDupeDuration, ui_advanced_continuity_pre_dupe_duration_value, ui_advanced_continuity_pre_dupe_duration_override);
            LoadTextSetting(settings.PostDupeDuration, ui_advanced_continuity_post_dupe_duration_value, ui_advanced_continuity_post_dupe_duration_override);
            LoadTextSetting(settings.HardFrequency, ui_advanced_continuity_hard_frequency_value, ui_advanced_continuity_hard_frequency_override);
            LoadTextSetting(settings.SoftDuration, ui_advanced_continuity_soft_duration_value, ui_advanced_continuity_soft_duration_override);
            LoadTextSetting(settings.EndContinuityExchange, ui_advanced_continuity_end_exchange_online_value, ui_advanced_continuity_end_exchange_online_override);
            LoadTextSetting(settings.EndContinuityEvrania, ui_advanced_continuity_end_evrania_offline_value, ui_advanced_continuity_end_evrania_offline_override);

            LoadBoolSetting(settings.LocalIgnore, ui_advanced_config_ignore_local_settings);

            LoadBoolSetting(settings.AddInStatusPanelDisplay, ui_advanced_config_status_panel_enabled, ui_advanced_config_status_panel_override);
            ui_advanced_config_ignore_local_settings.Enabled = true;
        }

        void save_AdvancedPanel(Settings settings)
        {
            SaveTextSetting(settings.PreDupeDuration, ui_advanced_continuity_pre_dupe_duration_value, ui_advanced_continuity_pre_dupe_duration_override);
            SaveTextSetting(settings.PostDupeDuration, ui_advanced_continuity_post_dupe_duration_value, ui_advanced_continuity_post_dupe_duration_override);
            SaveTextSetting(settings.HardFrequency, ui_advanced_continuity_hard_frequency_value, ui_advanced_continuity_hard_frequency_override);
            SaveTextSetting(settings.SoftDuration, ui_advanced_continuity_soft_duration_value, ui_advanced_continuity_soft_duration_override);
            SaveTextSetting(settings.EndContinuityExchange, ui_advanced_continuity_end_exchange_online_value, ui_advanced_continuity_end_exchange_online_override);
            SaveTextSetting(settings.EndContinuityEvrania, ui_advanced_continuity_end_evrania_offline_value, ui_advanced_continuity_end_evrania_offline_override);

            SaveBoolSetting(settings.AddInStatusPanelDisplay, ui_advanced_config_status_panel_enabled, ui_advanced_config_status_panel_override);
            SaveBoolSetting(settings.LocalIgnore, ui_advanced_config_ignore_local_settings);

        }

        private void ui_advanced_continuity_pre_dupe_duration_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.PreDupeDuration, ui_advanced_continuity_pre_dupe_duration_value, ui_advanced_continuity_pre_dupe_duration_override);
        }

        private void ui_advanced_continuity_post_dupe_duration_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.PostDupeDuration, ui_advanced_continuity_post_dupe_duration_value, ui_advanced_continuity_post_dupe_duration_override);
        }

        private void ui_advanced_continuity_hard_frequency_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.HardFrequency, ui_advanced_continuity_hard_frequency_value, ui_advanced_continuity_hard_frequency_override);
        }

        private void ui_advanced_continuity_soft_duration_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.SoftDuration, ui_advanced_continuity_soft_duration_value, ui_advanced_continuity_soft_duration_override);
        }

        private void ui_advanced_continuity_end_exchange_online_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.EndContinuityExchange, ui_advanced_continuity_end_exchange_online_value, ui_advanced_continuity_end_exchange_online_override);
        }

        private void ui_advanced_continuity_end_evrania_offline_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            GenericOverride_ToggleStateChanged(_settings.EndContinuityEvrania, ui_advanced_continuity_end_evrania_offline_value, ui_advanced_continuity_end_evrania_offline_override);
        }

        private void ui_advanced_continuity_pre_dupe_duration_value_Validating(object sender, CancelEventArgs e)
        {
            // The bounds are converted with Setting.ToMinutes, so this box and the five continuity
            // boxes below are checked in minutes.
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, Setting.ToMinutes(_settings.PreDupeDuration.MinValue), Setting.ToMinutes(_settings.PreDupeDuration.MaxValue), ui_error_provider, false));
        }

        private void ui_advanced_continuity_post_dupe_duration_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, Setting.ToMinutes(_settings.PostDupeDuration.MinValue), Setting.ToMinutes(_settings.PostDupeDuration.MaxValue), ui_error_provider, false));
        }

        private void ui_advanced_continuity_hard_frequency_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, Setting.ToMinutes(_settings.HardFrequency.MinValue), Setting.ToMinutes(_settings.HardFrequency.MaxValue), ui_error_provider, false));
        }

        private void ui_advanced_continuity_soft_duration_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, Setting.ToMinutes(_settings.SoftDuration.MinValue), Setting.ToMinutes(_settings.SoftDuration.MaxValue), ui_error_provider, false));
        }

        private void ui_advanced_continuity_end_exchange_online_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, Setting.ToMinutes(_settings.EndContinuityExchange.MinValue), Setting.ToMinutes(_settings.EndContinuityExchange.MaxValue), ui_error_provider, false));
        }

        private void ui_advanced_continuity_end_evrania_offline_value_Validating(object sender, CancelEventArgs e)
        {
            ProcessValidationResult(sender, ValidationController.ValidateNumericInput((RadTextBox)sender, Setting.ToMinutes(_settings.EndContinuityEvrania.MinValue), Setting.ToMinutes(_settings.EndContinuityEvrania.MaxValue), ui_error_provider, false));
        }
        #endregion

        #region Panel : Citrix
        /// <summary>
        /// The provider group chooses the server type. It also chooses which of the two connection
        /// strings fills the shared server, database, user and password boxes. Any other provider
        /// group leaves those boxes as they were.
        /// </summary>
        private void load_CitrixPanel(Settings settings)
        {
            LoadBoolSetting(settings.EnableSql, ui_change_sql_settings_enabled, ui_change_sql_settings_override);

            var providerGroup = settings.InjectionPersistenceProviderGroup.DisplayValue.ToLowerInvariant();
            load_SqlProviderGroup(providerGroup);
            if (providerGroup == "mssql")
            {
                load_MssqlConnectionString(settings.InjectionMssqlConnectionString.DisplayValue);
            }
            else if (providerGroup == "mysql")
            {
                load_MysqlConnectionString(settings.InjectionMysqlConnectionString.DisplayValue);
            }
        }

        /// <summary>
        /// Clears the failure flag and saves the enable flag. Only when SQL is then enabled does it
        /// store the provider group directly as override text and build the matching connection
        /// string with protected credentials. That connection string is saved under the same
        /// override box as the enable flag.
        /// </summary>
        void save_CitrixPanel(Settings settings)
        {
            _connectionStringFailed = false;
            SaveBoolSetting(settings.EnableSql, ui_change_sql_settings_enabled, ui_change_sql_settings_override);

            if (settings.EnableSql.Value)
            {
                var providerGroup = save_SqlProviderGroup();
                settings.InjectionPersistenceProviderGroup.OverrideText = providerGroup;
                if (providerGroup == "mssql")
                {
                    SaveTextSetting(settings.InjectionMssqlConnectionString, this.save_MssqlConnectionString(true), ui_change_sql_settings_override);
                }
                else if (providerGroup == "mysql")
                {
                    SaveTextSetting(settings.InjectionMysqlConnectionString, this.save_MysqlConnectionString(true), ui_change_sql_settings_override);
                }
            }
        }

        /// <summary>
        /// All SQL entry fields, the test button and the admin fields follow the enable checkbox
        /// together.
        /// </summary>
        private void ui_use_sql_server_enabled_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            var sqlServerEnabled = this.ui_change_sql_settings_enabled.Checked;

            this.ui_database_server_type_value.Enabled = sqlServerEnabled;
            this.ui_sql_data_source_value.Enabled = sqlServerEnabled;
            this.ui_sql_initial_catalog_value.Enabled = sqlServerEnabled;
            this.ui_sql_user_id_value.Enabled = sqlServerEnabled;
            this.ui_sql_password_value.Enabled = sqlServerEnabled;
            this.ui_sql_test_button.Enabled = sqlServerEnabled;
            this.ui_sql_pool_size_value.Enabled = sqlServerEnabled;

            this.ui_sql_admin_user_id_value.Enabled = sqlServerEnabled;
            this.ui_sql_admin_password_value.Enabled = sqlServerEnabled;
            this.ui_sql_admin_create_db_button.Enabled = sqlServerEnabled;
        }

        private void ui_use_sql_server_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            this.ui_change_sql_settings_enabled.Enabled = this.ui_change_sql_settings_override.Checked;
        }

        private void ui_sql_settings_suspended_mount_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            this.ui_sql_settings_suspended_mount_enabled.Enabled = this.ui_sql_settings_suspended_mount_override.Checked;
        }

        /// <summary>
        /// Selects the drop-down item whose Tag equals the provider group, ignoring case. No match
        /// leaves the current selection in place.
        /// </summary>
        private void load_SqlProviderGroup(string providerGroup)
        {
            if (!String.IsNullOrEmpty(providerGroup))
            {
                // convert to lowercase for comparison
                providerGroup = providerGroup.ToLowerInvariant();

                // select the datasource based on the tag value , remember , tag == ServerType
                RadListDataItem dataItem = this.ui_database_server_type_value.Items.FirstOrDefault(di => String.Compare((string)di.Tag, providerGroup, true, System.Globalization.CultureInfo.InvariantCulture) == 0);
                if (dataItem != null)
                {
                    dataItem.Selected = true;
                }
            }
        }

        /// <summary>
        /// Returns the selected item's Tag, which holds the provider group, or an empty string when
        /// nothing is selected.
        /// </summary>
        private string save_SqlProviderGroup()
        {
            if (this.ui_database_server_type_value.SelectedItem == null)
            {
                return String.Empty;
            }
            return (string)this.ui_database_server_type_value.SelectedItem.Tag;
        }

        /// <summary>
        /// Fills the boxes from a MySQL connection string, unprotecting the user and password that
        /// were protected when saved. Empty input changes nothing.
        /// </summary>
        private void load_MysqlConnectionString(string connectionString)
        {
            if (!String.IsNullOrEmpty(connectionString))
            {
                MySqlConnectionStringBuilder mySqlBuilder = new MySqlConnectionStringBuilder(connectionString);
                this.ui_sql_data_source_value.Text = mySqlBuilder.Server;
                this.ui_sql_initial_catalog_value.Text = mySqlBuilder.Database;
                this.ui_sql_user_id_value.Text = DataProtection.Unprotect(mySqlBuilder.UserID);
                this.ui_sql_password_value.Text = DataProtection.Unprotect(mySqlBuilder.Password);
            }
        }

        /// <summary>
        /// With protect true, as during a save, the user and password are stored protected inside
        /// the string; the tests pass false to get usable credentials. A pool size that is not a
        /// valid unsigned number throws. That sets _connectionStringFailed, shows the error and
        /// returns an empty string. ConnectionTimeout is in seconds.
        /// </summary>
        private string save_MysqlConnectionString(bool protect = false)
        {
            try
            {
                var mySqlBuilder = new MySqlConnectionStringBuilder
                {
                    Server = this.ui_sql_data_source_value.Text,
                    Database = this.ui_sql_initial_catalog_value.Text,
                    UserID = protect ? DataProtection.Protect(this.ui_sql_user_id_value.Text) : this.ui_sql_user_id_value.Text,
                    Password = protect ? DataProtection.Protect(this.ui_sql_password_value.Text) : this.ui_sql_password_value.Text,
                    PersistSecurityInfo = true,
                    Pooling = true,
                    MaximumPoolSize = UInt32.Parse(this.ui_sql_pool_size_value.Text),
                    ConnectionTimeout = 30
                };
                return mySqlBuilder.ConnectionString;
            }
            catch (Exception ex)
            {
                _connectionStringFailed = true;
                _msgBox.ShowError(MSWInstallerResources.FailedToSaveConnectionString, ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// SQL Server counterpart of load_MysqlConnectionString, reading the data source and
        /// initial catalog.
        /// </summary>
        private void load_MssqlConnectionString(string connectionString)
        {
            if (!String.IsNullOrEmpty(connectionString))
            {
                SqlConnectionStringBuilder sqlBuilder = new SqlConnectionStringBuilder(connectionString);
                this.ui_sql_data_source_value.Text = sqlBuilder.DataSource;
                this.ui_sql_initial_catalog_value.Text = sqlBuilder.InitialCatalog;
                this.ui_sql_user_id_value.Text = DataProtection.Unprotect(sqlBuilder.UserID);
                this.ui_sql_password_value.Text = DataProtection.Unprotect(sqlBuilder.Password);
            }
        }

        /// <summary>
        /// SQL Server counterpart of save_MysqlConnectionString. The pool size is parsed as Int32,
        /// and multiple active result sets are switched on.
        /// </summary>
        private string save_MssqlConnectionString(bool protect = false)
        {
            try
            {
                var sqlBuilder = new SqlConnectionStringBuilder
                {
                    DataSource = this.ui_sql_data_source_value.Text,
                    InitialCatalog = this.ui_sql_initial_catalog_value.Text,
                    UserID = protect ? DataProtection.Protect(this.ui_sql_user_id_value.Text) : this.ui_sql_user_id_value.Text,
                    Password = protect ? DataProtection.Protect(this.ui_sql_password_value.Text) : this.ui_sql_password_value.Text,
                    PersistSecurityInfo = true,
                    Pooling = true,
                    MaxPoolSize = Int32.Parse(this.ui_sql_pool_size_value.Text),
                    ConnectTimeout = 30,
                    MultipleActiveResultSets = true

                };
                return sqlBuilder.ConnectionString;
            }
            catch (Exception ex)
            {
                _connectionStringFailed = true;
                _msgBox.ShowError(MSWInstallerResources.FailedToSaveConnectionString, ex);
                return String.Empty;
            }
        }

        //This method escape any xml special characters into their xml entities for within the string      
        internal static string EscapeSqlPassword(string password)
        {
            // Replaces each of the five XML special characters with its entity. Example: a<b"c
            // becomes a&lt;b&quot;c. Null or empty input returns an empty string.
            if (String.IsNullOrEmpty(password))
            {
                return String.Empty;
            }

            var xmlEntities = new Dictionary<string, string> {
                { "&", "&amp;" },
                { "<", "&lt;" },
                { ">", "&gt;" },
                { "\"", "&quot;" },
                { "'", "&apos;" }
            };

            return xmlEntities.Aggregate(password, (current, c) => current.Replace(c.Key, c.Value));
        }

        private void ui_advanced_config_status_panel_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            this.ui_advanced_config_status_panel_enabled.Enabled = this.ui_advanced_config_status_panel_override.Checked;
        }

        private void ui_sql_test_button_Click(object sender, EventArgs e)
        {
            TestSQLConnection();
        }

        /// <summary>
        /// The provider group is compared in lower case. An empty or unknown provider does nothing.
        /// </summary>
        private void TestSQLConnection()
        {
            string providerGroup = save_SqlProviderGroup().ToLowerInvariant();

            if (providerGroup == "mssql")
            {
                TestMssqlConnection();
            }
            else if (providerGroup == "mysql")
            {
                TestMysqlConnection();
            }
        }

        /// <summary>
        /// Builds the string with plain credentials, then opens and closes a connection on the UI
        /// thread. The window waits until the connection succeeds or the 30-second timeout passes.
        /// </summary>
        private void TestMssqlConnection()
        {
            try
            {
                string connectionString = save_MssqlConnectionString();
                using (SqlConnection sqlConnection = new SqlConnection(connectionString))
                {
                    sqlConnection.Open();
                    sqlConnection.Close();
                }
                _msgBox.ShowMessageBox(MSWInstallerResources.ConnectedToSQLServerSuccessfully, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                _msgBox.ShowError(MSWInstallerResources.ConnectionToSQLServerFailed, ex);
            }
        }

        /// <summary>
        /// MySQL counterpart of TestMssqlConnection.
        /// </summary>
        private void TestMysqlConnection()
        {
            try
            {
                string connectionString = save_MysqlConnectionString();
                using (MySqlConnection mysqlConnection = new MySqlConnection(connectionString))
                {
                    mysqlConnection.Open();
                    mysqlConnection.Close();
                }
                _msgBox.ShowMessageBox(MSWInstallerResources.ConnectedToMySqlSuccessfully, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                _msgBox.ShowError(MSWInstallerResources.ConnectionToMySqlFailed, ex);
            }
        }

        /// <summary>
        /// Ctrl+V reads text from the clipboard and parses it as a SQL Server connection string
        /// into the boxes. A string the builder rejects shows the not-well-formed message.
        /// </summary>
        private void ui_citrix_settings_group_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.V && e.Control)
                {
                    string connectionString = Clipboard.GetText(TextDataFormat.Text);
                    load_MssqlConnectionString(connectionString);
                }
            }
            catch (Exception)
            {
                _msgBox.ShowError(MSWInstallerResources.TheConnectionStringIsNotWellFormed);
            }
        }

        /// <summary>
        /// Quotes one argument for the Windows command-line parsing rules. Text without spaces,
        /// tabs or quotes passes unchanged; anything else, including empty text, is wrapped in
        /// quotes. Backslashes before a quote are doubled and the quote is escaped. Example: say
        /// "hi" becomes "say \"hi\"", and -hdb 01\ becomes "-hdb 01\\".
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            if (!string.IsNullOrEmpty(argument) && argument.IndexOfAny(new[] { ' ', '\t', '"' }) == -1)
            {
                return argument;
            }

            var quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (var ch in argument ?? string.Empty)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (ch == '"')
                {
                    quoted.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    quoted.Append('\\', backslashes);
                }
                quoted.Append(ch);
                backslashes = 0;
            }
            // Backslashes left at the end are doubled, because the closing quote follows them and
            // would otherwise be escaped.
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        /// <summary>
        /// Round-trips the form values through the builder with plain credentials and emits flags:
        /// -d provider, -h server, -c database, -u and -p for the application login, -a and -w for
        /// the admin login. Each flag is joined to its value and quoted as one argument. Passwords
        /// pass through EscapeSqlPassword first.
        /// </summary>
        private string GetDbInitCommandLineForMssql()
        {
            string connectionString = save_MssqlConnectionString();

            SqlConnectionStringBuilder sqlBuilder = new SqlConnectionStringBuilder(connectionString);

            StringBuilder sqlCommandLine = new StringBuilder();

            sqlCommandLine.Append("-d" + "mssql");
            sqlCommandLine.Append(" ");
            sqlCommandLine.Append(QuoteArgument("-h" + sqlBuilder.DataSource));
            sqlCommandLine.Append(" ");
            sqlCommandLine.Append(QuoteArgument("-c" + sqlBuilder.InitialCatalog));
            sqlCommandLine.Append(" ");
            sqlCommandLine.Append(QuoteArgument("-u" + sqlBuilder.UserID));
            sqlCommandLine.Append(" ");
            sqlCommandLine.Append(QuoteArgument("-p" + StringUtils.EscapeSqlPassword(sqlBuilder.Password)));
            sqlCommandLine.Append(" ");
            sqlCommandLine.Append(QuoteArgument("-a" + this.ui_sql_admin_user_id_value.Text));
            sqlCommandLine.Append(" ");
            sqlCommandLine.Append(QuoteArgument("-w" + StringUtils.EscapeSqlPassword(this.ui_sql_admin_password_value.Text)));

            return sqlCommandLine.ToString();
        }

        /// <summary>
        /// MySQL counterpart of GetDbInitCommandLineForMssql, using the builder's Server and
        /// Database.
        /// </summary>
        private string GetDbInitCommandLineForMysql()
        {
            string connectionString = save_MysqlConnectionString();

            MySqlConnectionStringBuilder mySqlBuilder = new MySqlConnectionStringBuilder(connectionString);

            StringBuilder mysqlCommandLine = new StringBuilder();

            mysqlCommandLine.Append("-d" + "mysql");
            mysqlCommandLine.Append(" ");
            mysqlCommandLine.Append(QuoteArgument("-h" + mySqlBuilder.Server));
            mysqlCommandLine.Append(" ");
            mysqlCommandLine.Append(QuoteArgument("-c" + mySqlBuilder.Database));
            mysqlCommandLine.Append(" ");
            mysqlCommandLine.Append(QuoteArgument("-u" + mySqlBuilder.UserID));
            mysqlCommandLine.Append(" ");
            mysqlCommandLine.Append(QuoteArgument("-p" + StringUtils.EscapeSqlPassword(mySqlBuilder.Password)));
            mysqlCommandLine.Append(" ");
            mysqlCommandLine.Append(QuoteArgument("-a" + this.ui_sql_admin_user_id_value.Text));
            mysqlCommandLine.Append(" ");
            mysqlCommandLine.Append(QuoteArgument("-w" + StringUtils.EscapeSqlPassword(this.ui_sql_admin_password_value.Text)));

            return mysqlCommandLine.ToString();
        }

        /// <summary>
        /// Compares the selected Tag exactly, with case. Anything else gives an empty command line,
        /// which the create button treats as no provider chosen.
        /// </summary>
        private string GetDbInitCommandLine()
        {
            string providerGroup = this.save_SqlProviderGroup();

            if (providerGroup == "mssql")
            {
                return GetDbInitCommandLineForMssql();
            }
            else if (providerGroup == "mysql")
            {
                return GetDbInitCommandLineForMysql();
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs msodbinit.exe with the built arguments and waits for it to exit. Exit code -1 shows
        /// the tool's error output, 0 reports a new database and 1 an update; any other code shows
        /// nothing. An empty command line or a failure to start the tool ends in the formatted
        /// error message.
        /// </summary>
        private void ui_sql_admin_create_db_button_Click(object sender, EventArgs e)
        {
            try
            {
                string dbInitCmdLine = GetDbInitCommandLine();
                if (string.IsNullOrEmpty(dbInitCmdLine))
                {
                    throw new ArgumentException("Select database provider.");
                }

                var startInfo = new ProcessStartInfo("msodbinit.exe", GetDbInitCommandLine())
                {
                    UseShellExecute = false,
                    RedirectStandardError = true
                };

                var process = new System.Diagnostics.Process();
                process.StartInfo = startInfo;
                process.Start();
                process.WaitForExit();

                switch (process.ExitCode)
                {
                    case -1:
                        TextReader errorReader = process.StandardError;
                        MessageBox.Show(errorReader.ReadToEnd());
                        break;
                    case 0:
                        MessageBox.Show(MSWInstallerResources.DatabaseCreationWasSuccessful);
                        break;
                    case 1:
                        MessageBox.Show(MSWInstallerResources.DatabaseWasSuccessfullyUpdated);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(MSWInstallerResources.ThereHasBeenAnErrorWhileCreatingTheDatabase0ErrorDetails1, Environment.NewLine, ex.Message));
            }
        }

        #endregion

        /// <summary>
        /// The discovery label and drop-down follow the override checkbox.
        /// </summary>
        private void ui_comms_discovery_grid_override_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            var grid_overrides_enabled = this.ui_comms_discovery_location_override.Checked;
            ui_comms_discovery_location_label.Enabled = grid_overrides_enabled;
            ui_comms_discovery_location_value.Enabled = grid_overrides_enabled;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
