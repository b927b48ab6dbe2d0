using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evrania.Services.Windows.Core.Tests;
using Telerik.WinControls.UI;
using Xunit;

namespace MSW_Customization_Tool.Tests
{
    public class SqlServerTests
    {
        [Fact]
        public void TestConnectionOpensTheMySqlStoreMsodbinitCreatedOnMariaDb()
        {
            using (var db = new MariaDb())
            using (var form = new MainForm())
            {
                var msodbinit = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "msodbinit.exe");
                Assert.Equal(0, AppDomain.CurrentDomain.ExecuteAssembly(msodbinit, new[] { "-dmysql", "-h" + db.Socket, "-cmsw", "-umsw", "-pMsw-Pass1", "-aroot", "-w" }));

                // The Citrix page: Override, Cache data in a SQL server, MySQL, the server (the form has no port field:
                // MySql.Data's address syntax carries the test server's port) and the store's user.
                form.Show();
                T Find<T>(string name) => (T)(object)form.Controls.Find(name, true).Single();
                Find<RadPageView>("ui_page").SelectedPage = Find<RadPageViewPage>("ui_citrix_page");
                Find<RadCheckBox>("ui_change_sql_settings_override").Checked = true;
                Find<RadCheckBox>("ui_change_sql_settings_enabled").Checked = true;
                var serverType = Find<RadDropDownList>("ui_database_server_type_value");
                serverType.SelectedItem = serverType.Items.Single(i => (string)i.Tag == "mysql");
                Find<RadTextBox>("ui_sql_data_source_value").Text = $"(address=127.0.0.1:{db.Port})";
                Find<RadTextBox>("ui_sql_initial_catalog_value").Text = "msw";
                Find<RadTextBox>("ui_sql_user_id_value").Text = "msw";
                Find<RadTextBox>("ui_sql_password_value").Text = "Msw-Pass1";

                // The message box the button shows is read and closed from a timer of its modal loop.
                string caption = null;
                var timer = new Timer { Interval = 100 };
                timer.Tick += delegate
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                    if (box != null)
                    {
                        timer.Stop();
                        caption = box.Text;
                        box.Close();
                    }
                };
                timer.Start();
                Find<RadButton>("ui_sql_test_button").PerformClick();
                Assert.Equal(MainForm.MessageBoxCaption, caption);
            }
        }
    }
}
