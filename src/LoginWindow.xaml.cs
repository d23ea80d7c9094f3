/*
 * Runs the login dialog. On load it fills the account box with every user, showing the name and
 * using the account as the value. Login looks the user up by account and password; on a match it
 * stores the role id and the user in static fields and closes with true, otherwise it keeps the
 * window open.
 */
using RalbeDex._0.Model;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0
{
    /// <summary>
    /// LogInWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LogInWindow : Window
    {
        public static int UserRoleid;
        public LogInWindow()
        {
            InitializeComponent();
            Loaded += LogInWindow_Loaded;
        }

        private void LogInWindow_Loaded(object sender, RoutedEventArgs e)
        {
            tbxUserId.ItemsSource = Dal.S_User.GetAllUser();
            tbxUserId.DisplayMemberPath = "User_Name";
            tbxUserId.SelectedValuePath = "User_Account";
            // Preselects the first user, so the account box has a value before login is pressed.
            if (tbxUserId.ItemsSource != null)
            {
                tbxUserId.SelectedIndex = 0;
            }
        }

        private void btnLogin_Clicked(object sender, RoutedEventArgs e)
        {
            S_User m = new S_User();
            m.User_pwd = tbxUserpwd.Password;
            m.User_Account = tbxUserId.SelectedValue.ToString();
            // A null result means no user matched both the account and the password.
            S_User model = Dal.S_User.Query(m);
            if (model != null)
            {
                // Kept in static fields, so other code can read the role and user without this
                // window instance.
                UserRoleid = model.User_RoleID.Value;
                RalbeDex._0.App.CurrentUser = model;
                DialogResult = true;
            }
            else
            {
                MessageBox.Show("请确认账号密码是否正确");
            }
        }
        private void btnClose_Clicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
