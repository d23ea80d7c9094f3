/*
 * Lists shop orders by state and date range. It can also turn a selected shop order into an
 * internal order through AddOrderFrm. The add button, the modify button and double-clicking the
 * grid all run the same handler. That handler needs a selected row whose customer is already
 * linked to a company. A new T_Order is written, and the shop order is updated, only when the row
 * had no TOrder before the dialog.
 */
using RalbeDex._0.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalbeDex._0.Mall
{
    /// <summary>
    /// MallOrdersManager.xaml 的交互逻辑
    /// </summary>
    public partial class MallOrdersManager : Page, PageInterface
    {
        public MallOrdersManager()
        {
            InitializeComponent();
            this.Loaded += MallOrdersManager_Loaded;
        }

        private void MallOrdersManager_Loaded(object sender, RoutedEventArgs e)
        {
            // The first range runs from today to fifteen days ahead, with the state combo set to
            // index 4.
            dtStart.SelectedDate = DateTime.Now;
            dtEnd.SelectedDate = DateTime.Now.AddDays(15);
            cbxOrderState.SelectedIndex = 4;

            // The first load passes the state "5" directly. Later searches read the state from the
            // Tag of the selected ComboBoxItem.
            LoadOrder(dtStart.SelectedDate.Value, dtEnd.SelectedDate.Value, "5");
        }

        private void LoadOrder(DateTime start, DateTime end, string orderState)
        {
            Dal.M_Order dal = new Dal.M_Order();

            // The query uses the Date part of both pickers, which drops the time of day.
            dgOrder.ItemsSource = dal.GetMallOrders(orderState, this.dtStart.SelectedDate.Value.Date, this.dtEnd.SelectedDate.Value.Date).DefaultView;

        }

        private void BtnAddOrder_Click(object sender, RoutedEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
            {
                MessageBox.Show("请选中订单!");
                return;
            }
            DataRowView item = dgOrder.SelectedItem as DataRowView;
            // A shop order whose customer has no company cannot become an internal order, because
            // ClientCompanyID becomes the order's ClientID.
            if (string.IsNullOrEmpty(item["ClientCompanyID"].ToString()))
            {
                MessageBox.Show("请先给用户关联企业");
                return;
            }
            string oldTOrderID = "";
            if (!string.IsNullOrEmpty(item["TOrder"].ToString()))
            {
                oldTOrderID = item["TOrder"].ToString();
            }
            // The dialog title joins the company short name and the customer name with three
            // spaces between them.
            AddOrderFrm frm = new AddOrderFrm(item["Client_SName"]?.ToString() + "   " + item["ClientName"]?.ToString(),
                Convert.ToInt32(item["ClientCompanyID"]), true);
            // TOrderID is preset with any existing internal order ID. After the dialog closes it
            // is read back as the ID of the order to create.
            frm.TOrderID = oldTOrderID;
            frm.MOrderID = item["ID"].ToString();
            if (frm.ShowDialog().GetValueOrDefault())
            {
                // When the row already had a TOrder, nothing is inserted here and the grid is not
                // reloaded.
                if (string.IsNullOrEmpty(oldTOrderID))
                {
                    T_Order _order = new T_Order();
                    _order.ISDelete = "0";
                    _order.OperatorID = App.CurrentUser.ID;
                    _order.OrderType = 0;
                    _order.ClientID = Convert.ToInt32(item["ClientCompanyID"]);
                    _order.Remark = frm._Remark;
                    _order.DeliverPlanDate = frm._DeliveryDate;
                    _order.OrderID = frm.TOrderID;
                    _order.OpreatorDate = DateTime.Now;
                    _order.IsDeliverConfirm = "0";
                    _order.IsManagerConfirm = "1";
                    // MOrder records the shop order's ID, which links the internal order back to
                    // its source row.
                    _order.MOrder =Convert.ToInt32(item["ID"]);
                    Dal.T_Order orderdal = new Dal.T_Order();
                    orderdal.InsertOrder(_order);

                    Dal.M_Order mOrderDal = new Dal.M_Order();
                    // The shop order is then pointed at the new internal order ID and given the
                    // value 2, after which the grid is reloaded with the current state and dates.
                    mOrderDal.UpdateTOrder(item["ID"].ToString(), frm.TOrderID,2);
                    LoadOrder(dtStart.SelectedDate.Value, dtEnd.SelectedDate.Value, (cbxOrderState.SelectedItem as ComboBoxItem).Tag.ToString());
                }
            }
        }

        private void btnModifyOrder_Click(object sender, RoutedEventArgs e)
        {
            // Both modify paths pass null for sender and args, which the shared handler never
            // reads.
            BtnAddOrder_Click(null, null);
        }

        private void dgOrder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BtnAddOrder_Click(null, null);
        }

        private void btnSearchOrder_Click(object sender, RoutedEventArgs e)
        {
            LoadOrder(dtStart.SelectedDate.Value, dtEnd.SelectedDate.Value, (cbxOrderState.SelectedItem as ComboBoxItem).Tag.ToString());
        }

        public void SelectClientChanged(S_ClientCompany s_Client)
        {
        }
    }
}
