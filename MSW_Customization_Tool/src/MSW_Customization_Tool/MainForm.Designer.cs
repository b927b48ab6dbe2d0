using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace MSW_Customization_Tool
{
    partial class MainForm
    {
        /// <summary>
        /// Creates the menu, the six pages and their controls, and hooks each handler of MainForm
        /// to its control. Controls that only work on a loaded installer start disabled; loading an
        /// installer enables them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.SuspendLayout();

            #region Dialogs and error provider
            this.ui_dialog_open_msi = new OpenFileDialog
            {
                Title = "Open Installer",
                Filter = "Installer packages (*.msi)|*.msi|All files (*.*)|*.*",
                DefaultExt = "msi"
            };
            this.ui_dialog_save_msi = new SaveFileDialog
            {
                Title = "Save Customized Installer As",
                Filter = "Installer packages (*.msi)|*.msi|All files (*.*)|*.*",
                DefaultExt = "msi"
            };
            this.ui_dialog_open_mcx = new OpenFileDialog
            {
                Title = "Open Change File",
                Filter = "Change files (*.mcx)|*.mcx|All files (*.*)|*.*",
                DefaultExt = "mcx"
            };
            this.ui_error_provider = new ErrorProvider(this.components) { ContainerControl = this };
            #endregion

            #region Menu
            this.ui_menu_bar = new RadMenu { Name = "ui_menu_bar", Dock = DockStyle.Top };
            this.ui_menu_file = MenuItem("ui_menu_file", "&File");
            this.ui_menu_file_open = MenuItem("ui_menu_file_open", "&Open Installer...");
            this.ui_menu_file_save = MenuItem("ui_menu_file_save", "&Save", false);
            this.ui_menu_file_saveas = MenuItem("ui_menu_file_saveas", "Save &As...", false);
            this.ui_menu_file_apply = MenuItem("ui_menu_file_apply", "&Apply Change File...", false);
            this.ui_menu_file_view = MenuItem("ui_menu_file_view", "&View Change File...");
            this.ui_menu_file_generate = MenuItem("ui_menu_file_generate", "&Generate Auto-Update Entry...");
            this.ui_menu_file_seperator_01 = new RadMenuSeparatorItem { Name = "ui_menu_file_seperator_01" };
            this.ui_menu_file_exit = MenuItem("ui_menu_file_exit", "E&xit");
            this.ui_menu_help = MenuItem("ui_menu_help", "&Help");
            this.ui_menu_help_online = MenuItem("ui_menu_help_online", "&Online Help");
            this.ui_menu_help_about = MenuItem("ui_menu_help_about", "&About");
            this.ui_menu_file.Items.AddRange(new ToolStripItem[] {
                this.ui_menu_file_open, this.ui_menu_file_save, this.ui_menu_file_saveas, this.ui_menu_file_apply,
                this.ui_menu_file_view, this.ui_menu_file_generate, this.ui_menu_file_seperator_01, this.ui_menu_file_exit });
            this.ui_menu_help.Items.AddRange(new ToolStripItem[] { this.ui_menu_help_online, this.ui_menu_help_about });
            this.ui_menu_bar.Items.AddRange(new ToolStripItem[] { this.ui_menu_file, this.ui_menu_help });
            #endregion

            #region Pages
            this.ui_page = new RadPageView { Name = "ui_page", Dock = DockStyle.Fill };
            this.ui_install_page = Page("ui_install_page", "Install");
            this.ui_comms_page = Page("ui_comms_page", "Communications");
            this.ui_settings_page = Page("ui_settings_page", "Service");
            this.ui_capabilities_page = Page("ui_capabilities_page", "Capabilities");
            this.ui_advanced_page = Page("ui_advanced_page", "Advanced");
            this.ui_citrix_page = Page("ui_citrix_page", "Citrix");
            #endregion

            #region Page : Install
            this.ui_install_options_group = Group(this.ui_install_page, "ui_install_options_group", "Installation Options", 10, 135);
            this.ui_install_options_path_label = Place(this.ui_install_options_group, new RadLabel(), "ui_install_options_path_label", "Install path:", 15, 27, 170);
            this.ui_install_options_path_override = Override(this.ui_install_options_group, "ui_install_options_path_override", 25);
            this.ui_install_options_path_value = Value(this.ui_install_options_group, "ui_install_options_path_value", 25, 320);
            this.ui_install_options_path_note = Place(this.ui_install_options_group, new RadLabel { AutoSize = false }, "ui_install_options_path_note",
                "Start the path with [ProgramFilesFolder], an environment variable such as %ProgramFiles%, or a drive such as D:", 270, 50, 330, 32);
            this.ui_install_options_sign_adxloader_enabled = Place(this.ui_install_options_group, new RadCheckBox { Checked = true }, "ui_install_options_sign_adxloader_enabled",
                "The add-in loader of this installer is signed", 15, 95, 400);

            this.ui_install_update_group = Group(this.ui_install_page, "ui_install_update_group", "Automatic Updates", 155, 90);
            this.ui_install_update_enabled_override = Override(this.ui_install_update_group, "ui_install_update_enabled_override", 25);
            this.ui_install_update_enabled = Place(this.ui_install_update_group, new RadCheckBox { Enabled = false }, "ui_install_update_enabled", "Enable automatic updates", 270, 25, 300);
            this.ui_install_update_url_label = Place(this.ui_install_update_group, new RadLabel(), "ui_install_update_url_label", "Update URL:", 15, 55, 170);
            this.ui_install_update_url_override = Override(this.ui_install_update_group, "ui_install_update_url_override", 53);
            this.ui_install_update_url_value = Value(this.ui_install_update_group, "ui_install_update_url_value", 53, 320);
            #endregion

            #region Page : Communications
            this.ui_comms_proxy_group = Group(this.ui_comms_page, "ui_comms_proxy_group", "Proxy", 10, 250);
            this.ui_comms_proxy_type_override = Override(this.ui_comms_proxy_group, "ui_comms_proxy_type_override", 25);
            this.ui_comms_proxy_type_none = Place(this.ui_comms_proxy_group, new RadRadioButton { Enabled = false }, "ui_comms_proxy_type_none", "No proxy", 270, 25, 250);
            this.ui_comms_proxy_type_default = Place(this.ui_comms_proxy_group, new RadRadioButton { Enabled = false }, "ui_comms_proxy_type_default", "System default proxy", 270, 47, 250);
            this.ui_comms_proxy_type_custom = Place(this.ui_comms_proxy_group, new RadRadioButton { Enabled = false }, "ui_comms_proxy_type_custom", "Custom proxy", 270, 69, 250);
            this.ui_comms_proxy_url_label = Place(this.ui_comms_proxy_group, new RadLabel(), "ui_comms_proxy_url_label", "Proxy host and port:", 15, 102, 170);
            this.ui_comms_proxy_url_host_value = Value(this.ui_comms_proxy_group, "ui_comms_proxy_url_host_value", 100, 220);
            this.ui_comms_proxy_url_port_value = Place(this.ui_comms_proxy_group, new RadTextBox { Enabled = false }, "ui_comms_proxy_url_port_value", "", 495, 100, 60);
            this.ui_comms_proxy_auth_enabled_override = Override(this.ui_comms_proxy_group, "ui_comms_proxy_auth_enabled_override", 130);
            this.ui_comms_proxy_auth_enabled = Place(this.ui_comms_proxy_group, new RadCheckBox { Enabled = false }, "ui_comms_proxy_auth_enabled", "The proxy requires authentication", 270, 130, 300);
            this.ui_comms_proxy_auth_user_label = Place(this.ui_comms_proxy_group, new RadLabel(), "ui_comms_proxy_auth_user_label", "Proxy user name:", 15, 160, 170);
            this.ui_comms_proxy_auth_user_value = Value(this.ui_comms_proxy_group, "ui_comms_proxy_auth_user_value", 158, 220);
            this.ui_comms_proxy_auth_pass_label = Place(this.ui_comms_proxy_group, new RadLabel(), "ui_comms_proxy_auth_pass_label", "Proxy password:", 15, 188, 170);
            this.ui_comms_proxy_auth_pass_value = Value(this.ui_comms_proxy_group, "ui_comms_proxy_auth_pass_value", 186, 220);
            this.ui_comms_proxy_auth_pass_value.UseSystemPasswordChar = true;
            this.ui_comms_proxy_test_button = Place(this.ui_comms_proxy_group, new RadButton { Enabled = false }, "ui_comms_proxy_test_button", "&Test Proxy", 270, 215, 120, 26);
            // The older proxy on/off box, which the proxy type buttons replaced; kept hidden.
            this.ui_comms_proxy_enabled = Place(this.ui_comms_proxy_group, new RadCheckBox { Visible = false }, "ui_comms_proxy_enabled", "Use a proxy", 15, 215, 150);

            this.ui_comms_discovery_group = Group(this.ui_comms_page, "ui_comms_discovery_group", "Service Location", 270, 60);
            this.ui_comms_discovery_location_label = Place(this.ui_comms_discovery_group, new RadLabel { Enabled = false }, "ui_comms_discovery_location_label", "Service location:", 15, 27, 170);
            this.ui_comms_discovery_location_override = Override(this.ui_comms_discovery_group, "ui_comms_discovery_location_override", 25);
            this.ui_comms_discovery_location_value = Place(this.ui_comms_discovery_group, new RadDropDownList { Enabled = false }, "ui_comms_discovery_location_value", "", 270, 25, 150);
            #endregion

            #region Page : Service
            this.ui_service_account_group = Group(this.ui_settings_page, "ui_service_account_group", "Service Account", 10, 140);
            this.ui_service_account_type_override = Override(this.ui_service_account_group, "ui_service_account_type_override", 25);
            this.ui_service_account_type_network_service = Place(this.ui_service_account_group, new RadRadioButton { Enabled = false }, "ui_service_account_type_network_service", "Network Service", 270, 25, 250);
            this.ui_service_account_type_custom = Place(this.ui_service_account_group, new RadRadioButton { Enabled = false }, "ui_service_account_type_custom", "Custom account", 270, 47, 250);
            this.ui_service_account_user_label = Place(this.ui_service_account_group, new RadLabel(), "ui_service_account_user_label", "User name:", 15, 80, 170);
            this.ui_service_account_user_value = Value(this.ui_service_account_group, "ui_service_account_user_value", 78, 220);
            this.ui_service_account_pass_label = Place(this.ui_service_account_group, new RadLabel(), "ui_service_account_pass_label", "Password:", 15, 108, 170);
            this.ui_service_account_pass_value = Value(this.ui_service_account_group, "ui_service_account_pass_value", 106, 220);
            this.ui_service_account_pass_value.UseSystemPasswordChar = true;

            this.ui_service_files_group = Group(this.ui_settings_page, "ui_service_files_group", "Files and Logging", 160, 175);
            this.ui_service_files_cache_size_label = Place(this.ui_service_files_group, new RadLabel(), "ui_service_files_cache_size_label", "Data cache size:", 15, 27, 170);
            this.ui_service_files_cache_size_override = Override(this.ui_service_files_group, "ui_service_files_cache_size_override", 25);
            this.ui_service_files_cache_size_value = Value(this.ui_service_files_group, "ui_service_files_cache_size_value", 25, 80);
            this.ui_service_files_cache_size_unit = Place(this.ui_service_files_group, new RadLabel(), "ui_service_files_cache_size_unit", "MB", 355, 27, 60);
            this.ui_service_files_log_path_label = Place(this.ui_service_files_group, new RadLabel(), "ui_service_files_log_path_label", "Log folder:", 15, 55, 170);
            this.ui_service_files_log_path_override = Override(this.ui_service_files_group, "ui_service_files_log_path_override", 53);
            this.ui_service_files_log_path_value = Value(this.ui_service_files_group, "ui_service_files_log_path_value", 53, 320);
            this.ui_service_files_max_log_size_label = Place(this.ui_service_files_group, new RadLabel(), "ui_service_files_max_log_size_label", "Maximum log file size:", 15, 83, 170);
            this.ui_service_files_max_log_size_override = Override(this.ui_service_files_group, "ui_service_files_max_log_size_override", 81);
            this.ui_service_files_max_log_size_value = Value(this.ui_service_files_group, "ui_service_files_max_log_size_value", 81, 80);
            this.ui_service_files_max_log_size_unit = Place(this.ui_service_files_group, new RadLabel(), "ui_service_files_max_log_size_unit", "MB", 355, 83, 60);
            this.ui_service_files_max_log_rolls_label = Place(this.ui_service_files_group, new RadLabel(), "ui_service_files_max_log_rolls_label", "Log files kept:", 15, 111, 170);
            this.ui_service_files_max_log_rolls_override = Override(this.ui_service_files_group, "ui_service_files_max_log_rolls_override", 109);
            this.ui_service_files_max_log_rolls_value = Value(this.ui_service_files_group, "ui_service_files_max_log_rolls_value", 109, 80);
            this.ui_service_files_log_level_label = Place(this.ui_service_files_group, new RadLabel(), "ui_service_files_log_level_label", "Log level:", 15, 139, 170);
            this.ui_service_files_log_level_override = Override(this.ui_service_files_group, "ui_service_files_log_level_override", 137);
            this.ui_service_files_log_level_value = Place(this.ui_service_files_group, new RadDropDownList { Enabled = false }, "ui_service_files_log_level_value", "", 270, 137, 120);
            #endregion

            #region Page : Capabilities
            this.ui_capabilities_group = Group(this.ui_capabilities_page, "ui_capabilities_group", "Outlook Capabilities", 10, 420);
            this.ui_capabilities_label = Place(this.ui_capabilities_group, new RadLabel(), "ui_capabilities_label", "Capabilities (left) to disable in this installer (right):", 15, 22, 590);
            this.ui_capabilities_inventory_tree = Place(this.ui_capabilities_group, new RadTreeView { Enabled = false, HideSelection = false }, "ui_capabilities_inventory_tree", "", 15, 45, 265, 360);
            this.ui_capabilities_add_button = Place(this.ui_capabilities_group, new RadButton { Enabled = false }, "ui_capabilities_add_button", ">", 287, 150, 46, 26);
            this.ui_capabilities_remove_button = Place(this.ui_capabilities_group, new RadButton { Enabled = false }, "ui_capabilities_remove_button", "<", 287, 185, 46, 26);
            this.ui_capabilities_remove_all_button = Place(this.ui_capabilities_group, new RadButton { Enabled = false }, "ui_capabilities_remove_all_button", "<<", 287, 220, 46, 26);
            this.ui_capabilities_disabled_list = Place(this.ui_capabilities_group, new RadListControl { Enabled = false, SelectionMode = SelectionMode.MultiExtended }, "ui_capabilities_disabled_list", "", 340, 45, 265, 360);
            #endregion

            #region Page : Advanced
            this.ui_advanced_continuity_group = Group(this.ui_advanced_page, "ui_advanced_continuity_group", "Continuity", 10, 200);
            this.ui_advanced_continuity_pre_dupe_duration_label = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_pre_dupe_duration_label", "Pre-duplication duration:", 15, 27, 170);
            this.ui_advanced_continuity_pre_dupe_duration_override = Override(this.ui_advanced_continuity_group, "ui_advanced_continuity_pre_dupe_duration_override", 25);
            this.ui_advanced_continuity_pre_dupe_duration_value = Value(this.ui_advanced_continuity_group, "ui_advanced_continuity_pre_dupe_duration_value", 25, 80);
            this.ui_advanced_continuity_pre_dupe_duration_unit = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_pre_dupe_duration_unit", "minutes", 355, 27, 80);
            this.ui_advanced_continuity_post_dupe_duration_label = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_post_dupe_duration_label", "Post-duplication duration:", 15, 55, 170);
            this.ui_advanced_continuity_post_dupe_duration_override = Override(this.ui_advanced_continuity_group, "ui_advanced_continuity_post_dupe_duration_override", 53);
            this.ui_advanced_continuity_post_dupe_duration_value = Value(this.ui_advanced_continuity_group, "ui_advanced_continuity_post_dupe_duration_value", 53, 80);
            this.ui_advanced_continuity_post_dupe_duration_unit = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_post_dupe_duration_unit", "minutes", 355, 55, 80);
            this.ui_advanced_continuity_hard_frequency_label = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_hard_frequency_label", "Hard continuity frequency:", 15, 83, 170);
            this.ui_advanced_continuity_hard_frequency_override = Override(this.ui_advanced_continuity_group, "ui_advanced_continuity_hard_frequency_override", 81);
            this.ui_advanced_continuity_hard_frequency_value = Value(this.ui_advanced_continuity_group, "ui_advanced_continuity_hard_frequency_value", 81, 80);
            this.ui_advanced_continuity_hard_frequency_unit = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_hard_frequency_unit", "minutes", 355, 83, 80);
            this.ui_advanced_continuity_soft_duration_label = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_soft_duration_label", "Soft continuity duration:", 15, 111, 170);
            this.ui_advanced_continuity_soft_duration_override = Override(this.ui_advanced_continuity_group, "ui_advanced_continuity_soft_duration_override", 109);
            this.ui_advanced_continuity_soft_duration_value = Value(this.ui_advanced_continuity_group, "ui_advanced_continuity_soft_duration_value", 109, 80);
            this.ui_advanced_continuity_soft_duration_unit = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_soft_duration_unit", "minutes", 355, 111, 80);
            this.ui_advanced_continuity_end_exchange_online_label = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_end_exchange_online_label", "End when Exchange is online:", 15, 139, 170);
            this.ui_advanced_continuity_end_exchange_online_override = Override(this.ui_advanced_continuity_group, "ui_advanced_continuity_end_exchange_online_override", 137);
            this.ui_advanced_continuity_end_exchange_online_value = Value(this.ui_advanced_continuity_group, "ui_advanced_continuity_end_exchange_online_value", 137, 80);
            this.ui_advanced_continuity_end_exchange_online_unit = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_end_exchange_online_unit", "minutes", 355, 139, 80);
            this.ui_advanced_continuity_end_evrania_offline_label = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_end_evrania_offline_label", "End when Evrania is offline:", 15, 167, 170);
            this.ui_advanced_continuity_end_evrania_offline_override = Override(this.ui_advanced_continuity_group, "ui_advanced_continuity_end_evrania_offline_override", 165);
            this.ui_advanced_continuity_end_evrania_offline_value = Value(this.ui_advanced_continuity_group, "ui_advanced_continuity_end_evrania_offline_value", 165, 80);
            this.ui_advanced_continuity_end_evrania_offline_unit = Place(this.ui_advanced_continuity_group, new RadLabel(), "ui_advanced_continuity_end_evrania_offline_unit", "minutes", 355, 167, 80);

            this.ui_advanced_config_group = Group(this.ui_advanced_page, "ui_advanced_config_group", "Configuration", 220, 85);
            this.ui_advanced_config_ignore_local_settings = Place(this.ui_advanced_config_group, new RadCheckBox { Enabled = false }, "ui_advanced_config_ignore_local_settings", "Ignore local settings", 270, 25, 300);
            this.ui_advanced_config_status_panel_override = Override(this.ui_advanced_config_group, "ui_advanced_config_status_panel_override", 50);
            this.ui_advanced_config_status_panel_enabled = Place(this.ui_advanced_config_group, new RadCheckBox { Enabled = false }, "ui_advanced_config_status_panel_enabled", "Show the add-in status panel", 270, 50, 300);
            #endregion

            #region Page : Citrix
            this.ui_citrix_settings_group = Group(this.ui_citrix_page, "ui_citrix_settings_group", "SQL Server Data Caching", 10, 420);
            this.ui_change_sql_settings_override = Override(this.ui_citrix_settings_group, "ui_change_sql_settings_override", 25);
            this.ui_change_sql_settings_enabled = Place(this.ui_citrix_settings_group, new RadCheckBox { Enabled = false }, "ui_change_sql_settings_enabled", "Cache data in a SQL server", 270, 25, 300);
            this.radLabel1 = Place(this.ui_citrix_settings_group, new RadLabel(), "radLabel1", "Server type:", 15, 57, 170);
            this.ui_database_server_type_value = Place(this.ui_citrix_settings_group, new RadDropDownList { Enabled = false }, "ui_database_server_type_value", "", 270, 55, 200);
            this.ui_database_server_type_value.Items.Add(new RadListDataItem("Microsoft SQL Server") { Tag = "mssql" });
            this.ui_database_server_type_value.Items.Add(new RadListDataItem("MySQL") { Tag = "mysql" });
            this.ui_sql_data_source_label = Place(this.ui_citrix_settings_group, new RadLabel(), "ui_sql_data_source_label", "Server:", 15, 85, 170);
            this.ui_sql_data_source_value = Value(this.ui_citrix_settings_group, "ui_sql_data_source_value", 83, 220);
            this.ui_sql_initial_catalog_label = Place(this.ui_citrix_settings_group, new RadLabel(), "ui_sql_initial_catalog_label", "Database:", 15, 113, 170);
            this.ui_sql_initial_catalog_value = Value(this.ui_citrix_settings_group, "ui_sql_initial_catalog_value", 111, 220);
            this.ui_sql_user_id_label = Place(this.ui_citrix_settings_group, new RadLabel(), "ui_sql_user_id_label", "User ID:", 15, 141, 170);
            this.ui_sql_user_id_value = Value(this.ui_citrix_settings_group, "ui_sql_user_id_value", 139, 220);
            this.ui_sql_password_label = Place(this.ui_citrix_settings_group, new RadLabel(), "ui_sql_password_label", "Password:", 15, 169, 170);
            this.ui_sql_password_value = Value(this.ui_citrix_settings_group, "ui_sql_password_value", 167, 220);
            this.ui_sql_password_value.UseSystemPasswordChar = true;
            this.ui_sql_pool_size_label = Place(this.ui_citrix_settings_group, new RadLabel(), "ui_sql_pool_size_label", "Maximum pool size:", 15, 197, 170);
            this.ui_sql_pool_size_value = Value(this.ui_citrix_settings_group, "ui_sql_pool_size_value", 195, 80);
            this.ui_sql_pool_size_value.Text = "100";
            this.ui_sql_test_button = Place(this.ui_citrix_settings_group, new RadButton { Enabled = false }, "ui_sql_test_button", "Test &Connection", 270, 225, 130, 26);
            this.ui_sql_db_admin_details_label = Place(this.ui_citrix_settings_group, new RadLabel(), "ui_sql_db_admin_details_label", "Database administrator (used only to create the database):", 15, 265, 590);
            this.ui_sql_admin_user_id_label = Place(this.ui_citrix_settings_group, new RadLabel(), "ui_sql_admin_user_id_label", "Administrator user ID:", 15, 292, 170);
            this.ui_sql_admin_user_id_value = Value(this.ui_citrix_settings_group, "ui_sql_admin_user_id_value", 290, 220);
            this.ui_sql_admin_password_label = Place(this.ui_citrix_settings_group, new RadLabel(), "ui_sql_admin_password_label", "Administrator password:", 15, 320, 170);
            this.ui_sql_admin_password_value = Value(this.ui_citrix_settings_group, "ui_sql_admin_password_value", 318, 220);
            this.ui_sql_admin_password_value.UseSystemPasswordChar = true;
            this.ui_sql_admin_create_db_button = Place(this.ui_citrix_settings_group, new RadButton { Enabled = false }, "ui_sql_admin_create_db_button", "Create &Database", 270, 348, 130, 26);
            this.ui_sql_settings_suspended_mount_override = Place(this.ui_citrix_settings_group, new RadCheckBox(), "ui_sql_settings_suspended_mount_override", "Override", 190, 385, 75);
            this.ui_sql_settings_suspended_mount_enabled = Place(this.ui_citrix_settings_group, new RadCheckBox { Enabled = false }, "ui_sql_settings_suspended_mount_enabled", "Suspended mount", 270, 385, 300);
            #endregion

            #region Events
            this.ui_menu_file_open.Click += this.ui_menu_file_open_Click;
            this.ui_menu_file_save.Click += this.fileSaveMenuItem_Click;
            this.ui_menu_file_saveas.Click += this.ui_menu_file_saveas_Click;
            this.ui_menu_file_apply.Click += this.ui_menu_file_apply_Click;
            this.ui_menu_file_view.Click += this.ui_menu_file_view_Click;
            this.ui_menu_file_generate.Click += this.ui_menu_file_generate_Click;
            this.ui_menu_file_exit.Click += this.ui_menu_file_exit_Click;
            this.ui_menu_help_online.Click += this.ui_menu_help_online_Click;
            this.ui_menu_help_about.Click += this.ui_menu_help_about_Click;

            this.ui_install_options_path_override.ToggleStateChanged += this.ui_install_options_path_override_ToggleStateChanged;
            this.ui_install_options_path_value.Validating += this.ui_install_options_path_value_Validating;
            this.ui_install_update_enabled_override.ToggleStateChanged += this.ui_install_update_enabled_override_ToggleStateChanged;
            this.ui_install_update_enabled.ToggleStateChanged += this.ui_install_update_enabled_ToggleStateChanged;
            this.ui_install_update_url_override.ToggleStateChanged += this.ui_install_update_url_override_ToggleStateChanged;
            this.ui_install_update_url_value.Validating += this.ui_install_update_url_value_Validating;

            // The proxy handlers keep the names of the older on/off box: "enabled_override" is the
            // type override, "enabled" a change of the proxy type buttons.
            this.ui_comms_proxy_type_override.ToggleStateChanged += this.ui_comms_proxy_enabled_override_ToggleStateChanged;
            this.ui_comms_proxy_type_none.ToggleStateChanged += this.ui_comms_proxy_enabled_ToggleStateChanged;
            this.ui_comms_proxy_type_default.ToggleStateChanged += this.ui_comms_proxy_enabled_ToggleStateChanged;
            this.ui_comms_proxy_type_custom.ToggleStateChanged += this.ui_comms_proxy_enabled_ToggleStateChanged;
            this.ui_comms_proxy_url_host_value.Validating += this.ui_comms_proxy_url_host_value_Validating;
            this.ui_comms_proxy_url_port_value.Validating += this.ui_comms_proxy_url_port_value_Validating;
            this.ui_comms_proxy_auth_enabled_override.ToggleStateChanged += this.ui_comms_proxy_auth_enabled_override_ToggleStateChanged;
            this.ui_comms_proxy_auth_enabled.ToggleStateChanged += this.ui_comms_proxy_auth_enabled_ToggleStateChanged;
            this.ui_comms_proxy_test_button.Click += this.ui_comms_proxy_test_button_Click;
            this.ui_comms_discovery_location_override.ToggleStateChanged += this.ui_comms_discovery_grid_override_ToggleStateChanged;

            this.ui_service_account_type_override.ToggleStateChanged += this.ui_service_account_type_override_ToggleStateChanged;
            this.ui_service_account_type_custom.ToggleStateChanged += this.ui_service_account_type_custom_ToggleStateChanged;
            this.ui_service_account_user_value.Validating += this.ui_service_account_user_value_Validating;
            this.ui_service_account_pass_value.Validating += this.ui_service_account_pass_value_Validating;
            this.ui_service_files_cache_size_override.ToggleStateChanged += this.ui_service_files_cache_size_override_ToggleStateChanged;
            this.ui_service_files_cache_size_value.Validating += this.ui_service_files_cache_size_value_Validating;
            this.ui_service_files_log_path_override.ToggleStateChanged += this.ui_service_files_log_path_override_ToggleStateChanged;
            this.ui_service_files_max_log_size_override.ToggleStateChanged += this.ui_service_files_max_log_size_override_ToggleStateChanged;
            this.ui_service_files_max_log_size_value.Validating += this.ui_service_files_max_log_size_value_Validating;
            this.ui_service_files_max_log_rolls_override.ToggleStateChanged += this.ui_service_files_max_log_rolls_override_ToggleStateChanged;
            this.ui_service_files_max_log_rolls_value.Validating += this.ui_service_files_max_log_rolls_value_Validating;
            this.ui_service_files_log_level_override.ToggleStateChanged += this.ui_service_files_log_level_override_ToggleStateChanged;

            this.ui_capabilities_add_button.Click += this.ui_capabilities_add_button_Click;
            this.ui_capabilities_remove_button.Click += this.ui_capabilities_remove_button_Click;
            this.ui_capabilities_remove_all_button.Click += this.ui_capabilities_remove_all_button_Click;
            this.ui_capabilities_inventory_tree.NodeMouseDoubleClick += this.ui_capabilities_inventory_tree_NodeMouseDoubleClick;
            this.ui_capabilities_disabled_list.DoubleClick += this.ui_capabilities_disabled_list_DoubleClick;
            this.ui_capabilities_disabled_list.KeyDown += this.ui_capabilities_disabled_list_KeyDown;

            this.ui_advanced_continuity_pre_dupe_duration_override.ToggleStateChanged += this.ui_advanced_continuity_pre_dupe_duration_override_ToggleStateChanged;
            this.ui_advanced_continuity_pre_dupe_duration_value.Validating += this.ui_advanced_continuity_pre_dupe_duration_value_Validating;
            this.ui_advanced_continuity_post_dupe_duration_override.ToggleStateChanged += this.ui_advanced_continuity_post_dupe_duration_override_ToggleStateChanged;
            this.ui_advanced_continuity_post_dupe_duration_value.Validating += this.ui_advanced_continuity_post_dupe_duration_value_Validating;
            this.ui_advanced_continuity_hard_frequency_override.ToggleStateChanged += this.ui_advanced_continuity_hard_frequency_override_ToggleStateChanged;
            this.ui_advanced_continuity_hard_frequency_value.Validating += this.ui_advanced_continuity_hard_frequency_value_Validating;
            this.ui_advanced_continuity_soft_duration_override.ToggleStateChanged += this.ui_advanced_continuity_soft_duration_override_ToggleStateChanged;
            this.ui_advanced_continuity_soft_duration_value.Validating += this.ui_advanced_continuity_soft_duration_value_Validating;
            this.ui_advanced_continuity_end_exchange_online_override.ToggleStateChanged += this.ui_advanced_continuity_end_exchange_online_override_ToggleStateChanged;
            this.ui_advanced_continuity_end_exchange_online_value.Validating += this.ui_advanced_continuity_end_exchange_online_value_Validating;
            this.ui_advanced_continuity_end_evrania_offline_override.ToggleStateChanged += this.ui_advanced_continuity_end_evrania_offline_override_ToggleStateChanged;
            this.ui_advanced_continuity_end_evrania_offline_value.Validating += this.ui_advanced_continuity_end_evrania_offline_value_Validating;
            this.ui_advanced_config_status_panel_override.ToggleStateChanged += this.ui_advanced_config_status_panel_override_ToggleStateChanged;

            this.ui_change_sql_settings_override.ToggleStateChanged += this.ui_use_sql_server_override_ToggleStateChanged;
            this.ui_change_sql_settings_enabled.ToggleStateChanged += this.ui_use_sql_server_enabled_ToggleStateChanged;
            this.ui_sql_settings_suspended_mount_override.ToggleStateChanged += this.ui_sql_settings_suspended_mount_override_ToggleStateChanged;
            this.ui_sql_test_button.Click += this.ui_sql_test_button_Click;
            this.ui_sql_admin_create_db_button.Click += this.ui_sql_admin_create_db_button_Click;
            this.ui_citrix_settings_group.KeyUp += this.ui_citrix_settings_group_KeyUp;

            this.Load += this.MainForm_Load;
            this.KeyDown += this.MainForm_KeyDown;
            this.FormClosing += this.MainForm_FormClosing;
            #endregion

            #region MainForm
            this.ui_page.Pages.Add(this.ui_install_page);
            this.ui_page.Pages.Add(this.ui_comms_page);
            this.ui_page.Pages.Add(this.ui_settings_page);
            this.ui_page.Pages.Add(this.ui_capabilities_page);
            this.ui_page.Pages.Add(this.ui_advanced_page);
            this.ui_page.Pages.Add(this.ui_citrix_page);
            this.ClientSize = new Size(660, 500);
            // Added after the page view, so the menu docks on top and the pages fill the rest.
            this.Controls.Add(this.ui_page);
            this.Controls.Add(this.ui_menu_bar);
            this.MainMenuStrip = this.ui_menu_bar;
            this.KeyPreview = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "MainForm";
            this.Text = "Evrania for Outlook - Installer Customization Tool";
            this.ResumeLayout(false);
            this.PerformLayout();
            #endregion
        }

        private static RadMenuItem MenuItem(string name, string text, bool enabled = true)
        {
            return new RadMenuItem { Name = name, Text = text, Enabled = enabled };
        }

        private static RadPageViewPage Page(string name, string text)
        {
            return new RadPageViewPage { Name = name, Text = text, BackColor = Color.WhiteSmoke };
        }

        /// <summary>
        /// A group across the page at the given height.
        /// </summary>
        private static RadGroupBox Group(Control page, string name, string text, int y, int height)
        {
            return Place(page, new RadGroupBox(), name, text, 10, y, 620, height);
        }

        /// <summary>
        /// The override box of a settings row; it is enabled when an installer is loaded.
        /// </summary>
        private static RadCheckBox Override(Control group, string name, int y)
        {
            return Place(group, new RadCheckBox { Enabled = false }, name, "Override", 190, y, 75);
        }

        /// <summary>
        /// The value box of a settings row; its override box enables it.
        /// </summary>
        private static RadTextBox Value(Control group, string name, int y, int width)
        {
            return Place(group, new RadTextBox { Enabled = false }, name, "", 270, y, width);
        }

        private static T Place<T>(Control parent, T control, string name, string text, int x, int y, int width, int height = 22) where T : Control
        {
            control.Name = name;
            control.Text = text;
            control.Location = new Point(x, y);
            control.Size = new Size(width, height);
            control.TabIndex = parent.Controls.Count;
            parent.Controls.Add(control);
            return control;
        }
    }
}
