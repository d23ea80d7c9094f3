/*
 * Lists orders between two dates in a grid and opens AddOrderFrm to create, edit or view them. The
 * selected client arrives through SelectClientChanged, and adding an order falls back to
 * MainWindow's static selection. A new order is built here from the dialog's fields and inserted
 * through Dal.T_Order. Modify and double-click pass the chosen row's client and order IDs to the
 * dialog instead. Each insert, delete and search reloads the grid using the current date range.
 */
using RalbeDex._0.Model;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalbeDex._0.Pages
{
    /// <summary>
    /// OrderManager.xaml 的交互逻辑
    /// </summary>
    public partial class OrderManager : Page, PageInterface
    {
        S_ClientCompany S_ClientCompany;
        public OrderManager()
        {
            InitializeComponent();
            Loaded += OrderManager_Loaded;
        }

        private void OrderManager_Loaded(object sender, RoutedEventArgs e)
        {
            dtStart.SelectedDate = DateTime.Now;
            dtEnd.SelectedDate = DateTime.Now;
            // Both pickers start at the current moment, and the grid is loaded once with that
            // range.
            LoadOrder(dtStart.SelectedDate.Value, dtEnd.SelectedDate.Value);

            //权限控制
            if (LogInWindow.UserRoleid != 1)
            {

                // Only users whose role ID is 1 keep the delete button. For everyone else it is
                // hidden, though Hidden still reserves its layout space.
                btnDelete.Visibility = Visibility.Hidden;
            }
        }

        public void SelectClientChanged(S_ClientCompany s_Client)
        {
            S_ClientCompany = s_Client;
        }

        void LoadOrder(DateTime dtS, DateTime dtE)
        {
            Dal.T_Order t_Order = new Dal.T_Order();
            dgOrder.ItemsSource = t_Order.GetOrders(dtS, dtE).DefaultView;
        }

        private void BtnAddOrder_Click(object sender, RoutedEventArgs e)
        {
            // If no client has been passed in, the main window's selection is used instead. The
            // value is kept in the field for later adds.
            if (S_ClientCompany == null)
            {
                S_ClientCompany = MainWindow.S_ClientCompany;
            }
            if (S_ClientCompany == null)
            {
                MessageBox.Show("请选择客户");
                return;
            }

            AddOrderFrm orderfrm = new AddOrderFrm(S_ClientCompany.Client_SName, S_ClientCompany.ID, true);

            // ShowDialog returns a nullable bool, and only true leads to saving the order.
            if (orderfrm.ShowDialog().Value)
            {

                T_Order t_Order = new T_Order();
                t_Order.ISDelete = "0";
                t_Order.OperatorID = App.CurrentUser.ID;
                t_Order.OrderType = 0;
                t_Order.ClientID = S_ClientCompany.ID;
                t_Order.Remark = orderfrm._Remark;
                t_Order.DeliverPlanDate = orderfrm._DeliveryDate;
                t_Order.OrderID = orderfrm.TOrderID;
                t_Order.OpreatorDate = DateTime.Now;
                t_Order.IsDeliverConfirm = "0";
                // New orders start with delivery unconfirmed ("0") and manager confirmation
                // already set ("1").
                t_Order.IsManagerConfirm = "1";
                Dal.T_Order order = new Dal.T_Order();
                order.InsertOrder(t_Order);
                LoadOrder(dtStart.SelectedDate.Value, dtEnd.SelectedDate.Value);
            }
        }

        private void btnModifyOrder_Click(object sender, RoutedEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
                return;
            string SName = (dgOrder.SelectedItem as DataRowView)["client_Sname"].ToString();
            int ClientId = Convert.ToInt32((dgOrder.SelectedItem as DataRowView)["clientid"]);
            var orderfrm = new AddOrderFrm(SName, ClientId, true);
            orderfrm.TOrderID = (dgOrder.SelectedItem as DataRowView)["OrderID"].ToString();
            // No reload follows the dialog, so changes made in it appear in the grid only after
            // the next search.
            orderfrm.ShowDialog();
        }

        private void btnDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
                return;
            string TOrderID = (dgOrder.SelectedItem as DataRowView)["Orderid"].ToString();
            // The grid is reloaded only when Yes is chosen. The order is deleted by the row's
            // order ID column.
            if (MessageBox.Show("是否确认删除当前选中订单？", "警告", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                Dal.T_Order t_Order = new Dal.T_Order();
                t_Order.DeleteOrder(TOrderID);
                LoadOrder(dtStart.SelectedDate.Value, dtEnd.SelectedDate.Value);
            }
        }

        private void dgOrder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
                return;
            string SName = (dgOrder.SelectedItem as DataRowView)["client_Sname"].ToString();
            int ClientId = Convert.ToInt32((dgOrder.SelectedItem as DataRowView)["clientid"]);
            var orderfrm = new AddOrderFrm(SName, ClientId, true);
            orderfrm.TOrderID = (dgOrder.SelectedItem as DataRowView)["OrderID"].ToString();
            // Unlike the modify button, a double-click also passes the row's MOrder value to the
            // dialog.
            orderfrm.MOrderID = (dgOrder.SelectedItem as DataRowView)["MOrder"].ToString();
            orderfrm.ShowDialog();
        }

        private void btnSearchOrder_Click(object sender, RoutedEventArgs e)
        {
            LoadOrder(dtStart.SelectedDate.Value, dtEnd.SelectedDate.Value);
        }
    }
}
