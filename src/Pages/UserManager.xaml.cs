/*
 * Settings page where the signed-in user changes their password and picks the printers and the
 * file save folder. On load it fills each printer box with the installed printers and preselects
 * the values from PrinterConfig.Instance. Saving writes a new config to the JSON file beside the
 * executable and swaps it in as the shared instance, so later reads of PrinterConfig.Instance
 * return it. The password change goes through Dal.S_User for hashing and persistence and keeps
 * App.CurrentUser in step with what was saved. UpdateAppConfig rewrites one appSettings key in the
 * executable's config file.
 */
using Newtonsoft.Json;
using RalbeDex._0.Model;
using RalbeDex._0.ReportPirnt;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0.Pages
{
    /// <summary>
    /// UserManager.xaml 的交互逻辑
    /// </summary>
    public partial class UserManager : Page, PageInterface
    {
        public UserManager()
        {
            InitializeComponent();
            Loaded += UserManager_Loaded;
        }

        private void UserManager_Loaded(object sender, RoutedEventArgs e)
        {
            // Each call enumerates PrinterSettings.InstalledPrinters again, giving every box its
            // own list.
            cbxBarCodeSheep.ItemsSource = GetAllPrinter();
            cbxBarCodeHorse.ItemsSource = GetAllPrinter();
            cbxCOA.ItemsSource = GetAllPrinter();
            cbxCKD.ItemsSource = GetAllPrinter();

            // A configured name that is not an installed printer matches no item, so that box is
            // left without a selection.
            cbxBarCodeSheep.SelectedItem = PrinterConfig.Instance.SheepPrinterName;
            cbxBarCodeHorse.SelectedItem = PrinterConfig.Instance.HorsePrinterName;
            cbxCOA.SelectedItem = PrinterConfig.Instance.COAPrinterName;
            cbxFilePath.Text = PrinterConfig.Instance.FileSavePath;
            cbxCKD.SelectedItem = PrinterConfig.Instance.CKDPrinterName;
            try
            {
                 // CurrentDeployment throws when the app was not started as a ClickOnce
                 // deployment; the empty catch then leaves the version text as it was.
                 tbkVersion.Text = "版本:" + System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString(); 
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns printer names in the order the system reports them, or an empty list when none
        /// are installed.
        /// </summary>
        private List<string> GetAllPrinter()
        {
            List<string> allPrinter = new List<string>();
            foreach (String strPrinter in PrinterSettings.InstalledPrinters)
            {
                allPrinter.Add(strPrinter);
            }
            return allPrinter;
        }





        public void SelectClientChanged(S_ClientCompany s_Client)
        {
            
        }

        /// <summary>
        /// Checks the old password against the stored hash and saves the hash of the new one. The
        /// in-memory user keeps its old hash when saving fails. If the two new entries differ,
        /// nothing happens and no message is shown.
        /// </summary>
        private void btnModity_Clicked(object sender, RoutedEventArgs e)
        {
            if (Dal.S_User.CheckPwd(tbxold.Password, App.CurrentUser.User_pwd))
            {
                // An empty new password is rejected before the two entries are compared, so two
                // empty boxes show this prompt.
                if (string.IsNullOrEmpty(tbxnew1.Password))
                {
                    MessageBox.Show("请输入密码");
                    return;
                }
                if (tbxnew1.Password == tbxnew2.Password)
                {
                    string oldPwd = App.CurrentUser.User_pwd;
                    // ModifyPwd receives the whole user object, so the new hash must be set on it
                    // before the call.
                    App.CurrentUser.User_pwd = Dal.S_User.HashPwd(tbxnew1.Password);
                    if(Dal.S_User.ModifyPwd(App.CurrentUser))
                    {
                        MessageBox.Show("修改成功");
                    }
                    else
                    {
                        App.CurrentUser.User_pwd = oldPwd;
                        MessageBox.Show("修改失败");
                    }
                }
            }
            else
            {
                MessageBox.Show("原密码不正确");
            }
        }

        private void btnModityPrinter_Clicked(object sender, RoutedEventArgs e)
        {
            // This is the same path PrinterConfig.Instance reads on first use, so the saved file
            // is also picked up on the next start.
            string configFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PrinterConfig.ConfigName);
            // Text is used rather than SelectedItem, so whatever is shown or typed in each box,
            // even empty, is saved as is.
            PrinterConfig printerConfig = new PrinterConfig()
            {
                COAPrinterName = cbxCOA.Text,
                HorsePrinterName = cbxBarCodeHorse.Text,
                SheepPrinterName = cbxBarCodeSheep.Text,
                FileSavePath = cbxFilePath.Text,
                CKDPrinterName = cbxCKD.Text
            };
           // The file is written before Instance is swapped; if writing throws, the old instance
           // stays in use.
           File.WriteAllText(configFilePath, JsonConvert.SerializeObject(printerConfig));
            PrinterConfig.Instance = printerConfig;
            MessageBox.Show("修改成功!");

        }


        private static void UpdateAppConfig(string newKey, string newValue)
        {

            bool exist = false;
            foreach (string key in ConfigurationManager.AppSettings)
            {
                if (key == newKey)
                {
                    exist = true;
                }
            }
            // The edit goes to the file opened here; RefreshSection then makes the next
            // AppSettings read reload it instead of returning cached values.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (exist)
            {
                config.AppSettings.Settings.Remove(newKey);
            }
            config.AppSettings.Settings.Add(newKey, newValue);
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
