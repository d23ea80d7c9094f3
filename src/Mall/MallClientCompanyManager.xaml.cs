/*
 * Shows every customer and links a selected customer to a company. The company arrives through
 * SelectClientChanged and is stored until the link button is used. The full customer list is kept
 * in _ClientInfos, and a checkbox switches the grid between that list and only the customers with
 * no company.
 */
using RalbeDex._0.Model;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace RalbeDex._0.Mall
{
    /// <summary>
    /// MallClientCompanyManager.xaml 的交互逻辑
    /// </summary>
    public partial class MallClientCompanyManager : Page,PageInterface
    {
        /// <summary>
        /// Holds the full result of the last load. The unlinked view is built from this field and
        /// never queried anew.
        /// </summary>
        private List<C_ClientInfo> _ClientInfos;
        private S_ClientCompany _sClient;
        public MallClientCompanyManager()
        {
            InitializeComponent();
            this.Loaded += MallClientCompanyManager_Loaded;
        }

        private void MallClientCompanyManager_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            Dal.C_ClientInfo dal = new Dal.C_ClientInfo();
            _ClientInfos = dal.GetAll();
            dgClient.ItemsSource = _ClientInfos;
        }

        public void SelectClientChanged(S_ClientCompany s_Client)
        {
            // Keeps the company passed in. Linking is refused while this is null.
            _sClient = s_Client;
        }

        #region 事件处理
        private void dgOrder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void btn_ContainClicked(object sender, RoutedEventArgs e)
        {
            if (_sClient == null)
            {
                MessageBox.Show("请选中公司");
                return;
            }
            if (dgClient.SelectedItem == null)
            {
                MessageBox.Show("请选中客户");
                return;
            }
           
           Dal.C_ClientInfo dal = new Dal.C_ClientInfo();
            // After linking, the whole list is reloaded so the customer's new company ID shows, and
            // the unlinked-only filter is applied again.
            dal.SetClientCompany((dgClient.SelectedItem as C_ClientInfo).OPID, _sClient.ID.ToString());
            LoadData();
            cbxCheckChanged(cbxUnlinked, null);
        }

        private void cbxCheckChanged(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked.Value)
            {
                // A customer counts as unlinked when CompanyID is null or empty. Where is lazy, so
                // the grid enumerates this filter over the current list.
                this.dgClient.ItemsSource = _ClientInfos.Where(r => r.CompanyID == "" || r.CompanyID == null);
            }
            else
            {
                this.dgClient.ItemsSource = _ClientInfos;
            }
        }
        #endregion
    }
}
