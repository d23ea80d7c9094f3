/*
 * Lists after-sale orders for a date range in a grid and filters them by after-sale state.
 * LoadData runs a fresh query and replaces the DataView held in m_AterOrders. That new view
 * carries no RowFilter, so every reload is followed by a call to the state handler to apply the
 * chosen state again. Double-clicking a row opens a dialog for that order and reloads when it
 * closes.
 */
using RalbeDex._0.Model;
using System;
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalbeDex._0.Mall
{
    /// <summary>
    /// MallAfterSaleManager.xaml 的交互逻辑
    /// </summary>
    public partial class MallAfterSaleManager : Page, PageInterface
    {
        /// <summary>
        /// Holds the current grid source. Its RowFilter is where the state filter is kept.
        /// </summary>
        private DataView m_AterOrders;
        private Dal.M_AterOrder dal=new Dal.M_AterOrder();
        public MallAfterSaleManager()
        {
            InitializeComponent();
            this.Loaded += MallAfterSaleManager_Loaded;
        }

        private void MallAfterSaleManager_Loaded(object sender, RoutedEventArgs e)
        {
            // The first range covers the last seven days up to now.
            dtStart.SelectedDate = DateTime.Now.AddDays(-7);
            dtEnd.SelectedDate = DateTime.Now;
            LoadData();
        }

        private void LoadData()
        {
            m_AterOrders = dal.GetAfterOrderDataByDate(dtStart.SelectedDate.Value, dtEnd.SelectedDate.Value).DefaultView;
            cbxAfterState.ItemsSource = AfterOrderStateClass.AfterOrderState;
            dgAfterSaleOrder.ItemsSource = m_AterOrders;
        }

        public void SelectClientChanged(S_ClientCompany s_Client)
        {
         
        }

        private void dgAfterSaleOrder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataRowView drv = dgAfterSaleOrder.SelectedItem as DataRowView;
            if (drv == null)
            {
                return;
            }
            // The dialog receives the after-sale row's ID and its order ID, both taken as strings
            // from the selected row.
            FrmAfterOrderDeal aftOrderDealfrm = new FrmAfterOrderDeal(drv["ID"].ToString(),drv["OrderID"].ToString());
            aftOrderDealfrm.ShowDialog();
            // The list is reloaded after the dialog closes so changes made there appear, and the
            // chosen state filter is applied again to the new view.
            LoadData();
            cbxAfterState_SelectionChanged(null, null);
        }

        private void btnSearchOrder_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
            cbxAfterState_SelectionChanged(null, null);
        }

        private void cbxAfterState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbxAfterState.SelectedItem != null)
            {
                S_dictionary dic = cbxAfterState.SelectedItem as S_dictionary;
                // The entry with Fid 99 clears the filter and shows all rows. Any other entry
                // keeps only the rows whose OrderAfterSaleState equals its Fid, compared as quoted
                // text.
                if (dic.Fid == 99)
                {
                    m_AterOrders.RowFilter = "";
                }
                else
                {
                    m_AterOrders.RowFilter = string.Format("OrderAfterSaleState='{0}'", dic.Fid);
                }
            }
        }
    }


}
