using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RalbeDex._0
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Signature of the per-page handler that receives the newly selected client.
        /// LvTabItems_SelectionChanged points SelectClientChangedHandle at the page being shown, so
        /// only that page is notified.
        /// </summary>
        public delegate void SelectClientChangedDele(RalbeDex._0.Model.S_ClientCompany s_Client);
        public SelectClientChangedDele SelectClientChangedHandle;
        private List<RalbeDex._0.Model.S_ClientCompany> listCompany;
        List<Page> pages = new List<Page>();
        Hashtable ht = new Hashtable();
        /// <summary>
        /// Static so other code can read the client last picked in the list. It stays null until a
        /// client is first selected.
        /// </summary>
        public static Model.S_ClientCompany S_ClientCompany;
        public MainWindow()
        {
            // The login dialog runs before the window is built. If it is cancelled or fails, the
            // application is asked to shut down and the window is left unbuilt.
            LogInWindow logInWindow = new LogInWindow();
            if (!logInWindow.ShowDialog().GetValueOrDefault())
            {
                App.Current.Shutdown();
                return;
            }

            InitializeComponent();
            
            // Anything that reads App.CurrentUser waits for Loaded, after the login dialog has
            // closed.
            this.Loaded += MainWindow_Loaded;

        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = App.CurrentUser.User_Name;
            // Tabs come from the permissions of the user's role. Clients load before SelectedIndex
            // is set to 0, because that selection opens the first page straight away.
            this.lvTabItems.ItemsSource = Dal.S_RolePermission.Query((int)(App.CurrentUser.User_RoleID));
            LoadClient();
            this.lvTabItems.SelectedIndex = 0;
           
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(Timer_Tick);
            dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
            // Only role 2 starts the one-second polling for unconfirmed orders.
            if (App.CurrentUser.User_RoleID == 2)
            {
                dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// Each tick queries unconfirmed orders again. If any exist, the shared confirm window is
        /// shown, getting the latest table only while it is not already open, so it confirms the
        /// orders it lists. A null or empty result leaves it untouched.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            Dal.T_Order dsal = new Dal.T_Order();
            var dt = dsal.GetNotConfirmOrder();
            if (dt!=null&&dt.Rows.Count>0)
            {
                if (!DeliverConfirmWindows._DeliverConfirmWindows.IsVisible)
                    DeliverConfirmWindows._DeliverConfirmWindows.dtOrder = dt;
                DeliverConfirmWindows._DeliverConfirmWindows.Show();
            }

        }
        
        /// <summary>
        /// 加载客户
        /// </summary>
        private void LoadClient()
        {
            Dal.S_ClientCompany sClientCompany = new Dal.S_ClientCompany();
            listCompany = sClientCompany.GetAll();
            lbCientCompayts.ItemsSource = listCompany;
        }

        private void lbClientSelectChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbCientCompayts.SelectedItem == null) return;
            S_ClientCompany = lbCientCompayts.SelectedItem as RalbeDex._0.Model.S_ClientCompany;
            SelectClientChangedHandle?.Invoke(S_ClientCompany);
        }
        /// <summary>
        /// 选项切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LvTabItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Model.S_RolePermission r = (Model.S_RolePermission)(sender as ListView).SelectedItem;
           
            // Pages are cached by FunctionName, so each page is created once and keeps its state
            // between tab switches.
            if (ht.ContainsKey(r.FunctionName))
            {
                Page v = ht[r.FunctionName] as Page;
                SelectClientChangedHandle = (v as PageInterface).SelectClientChanged;
                frame_Business.Content = v;
            }
            else
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.Load("RalbeDex.0");
                // FunctonUrl is a type name relative to RalbeDex._0. For example, "Pages.OrderManager"
                // creates RalbeDex._0.Pages.OrderManager. Every page must implement PageInterface.
                Page p = assembly.CreateInstance("RalbeDex._0." + r.FunctonUrl) as Page;
                SelectClientChangedHandle = (p as PageInterface).SelectClientChanged;
                frame_Business.Content = p;
                ht.Add(r.FunctionName, p);
            }
            // Sends the current selection to the page just shown. Nothing is sent while no client
            // is selected.
            lbClientSelectChanged(null,null);
        }
        /// <summary>
        /// Reloads all clients and drops any search filter, even if the search box still holds
        /// text.
        /// </summary>
        public void SetClient()
        {
            Dal.S_ClientCompany sClientCompany = new Dal.S_ClientCompany();
            listCompany = sClientCompany.GetAll();
            lbCientCompayts.ItemsSource = listCompany;
        }

        private void TbxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbxSearch.Text != string.Empty)
            {
                // Case-sensitive substring match on the cached list. The database is not queried
                // again.
                this.lbCientCompayts.ItemsSource = this.listCompany.Where(r => r.Client_CName.Contains(this.tbxSearch.Text));
            }
            else
            {
                this.lbCientCompayts.ItemsSource = this.listCompany;
            }
        }
    }
}
