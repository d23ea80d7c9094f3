/*
 * A page for printing and dispatching orders. It lists orders in a date range, or unsent orders
 * when the check box is ticked, and GetRowDetails adds a text summary column to every fetched
 * table before it is bound. The delivery note, COA and label actions first run CheckOrderDetail,
 * which asks for a batch for each order line that has none and saves it; a cancelled prompt stops
 * the print. Delivery and double-click open dialogs for the selected order. After a delivery, the
 * list is fetched again by date range.
 */
using RalbeDex._0.Model;
using RalbeDex._0.ReportPirnt;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using RalbeDex._0.Dal;

namespace RalbeDex._0.Pages
{
    /// <summary>
    /// ReportPrintPage.xaml 的交互逻辑
    /// </summary>
    public partial class ReportPrintPage : Page, PageInterface
    {
        private Model.S_ClientCompany S_ClientCompany;
        public ReportPrintPage()
        {
            InitializeComponent();
            this.Loaded += ReportPrintPage_Loaded;
        }

        private void ReportPrintPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range starts now and ends a day later, and the search then runs at once.
            this.dtStart.SelectedDate = DateTime.Now;
            this.dtEnd.SelectedDate = DateTime.Now.AddDays(1);
            // Null arguments are fine here because the handler reads neither of them.
            this.btnSearchOrder_Click(null, null);
        }

        public void SelectClientChanged(Model.S_ClientCompany s_Client)
        {
            S_ClientCompany = s_Client;
        }

        private void btnSearchOrder_Click(object sender, RoutedEventArgs e)
        {
            Dal.T_Order torder = new Dal.T_Order();
            // Both pickers must hold a date, since .Value is read without a check.
            var source = torder.GetOrders(this.dtStart.SelectedDate.Value, this.dtEnd.SelectedDate.Value);
            GetRowDetails(source);
            this.dgOrder.ItemsSource = source.DefaultView;
            // Unticks the unsent filter so the box matches the date-range results now shown.
            this.cbxNoSendOrders.IsChecked = false;
        }

        private void BtnPrintCKD_Clicked(object sender, RoutedEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
            {
                MessageBox.Show("请选择订单");
                return;
            }
            else
            {
                DataRowView dr = (DataRowView)dgOrder.SelectedItem;

                // Lines without a batch are resolved first; if the user cancels, nothing is
                // printed.
                if (!CheckOrderDetail(dr["OrderID"].ToString()))
                {
                    return;
                }
                 
  
                    Dal.S_ClientCompanyConfig scc = new Dal.S_ClientCompanyConfig();

                // The client's configuration selects the template: CKDFastReportLib when
                // IsUseNewCKDTemplate is set, otherwise CKDPrintLib. Column lookups such as
                // ClientId and ClientID both work because DataTable column names match
                // case-insensitively when they are unique.
                ClientConfigViewModel config = scc.GetClientConfig(Convert.ToInt32(dr["ClientId"].ToString()));
                if (config.IsUseNewCKDTemplate)
                {
                    CKDFastReportLib l = new CKDFastReportLib(dr["OrderID"].ToString(), Convert.ToInt32(dr["ClientID"]));
                    l.PrintCKD();
                }
                else
                {
                    CKDPrintLib l = new CKDPrintLib(dr["OrderID"].ToString(), Convert.ToInt32(dr["ClientID"]));
                    l.PrintCKD();
                }
            }
        }

        private bool CheckOrderDetail(string orderId)
        {
            // Reads the grid's current row again for the client id and name, so this method may
            // only be called while an order is selected.
            DataRowView dr = (DataRowView)dgOrder.SelectedItem;

            Dal.T_Order_Detail t_orderDetail = new Dal.T_Order_Detail();
            DataTable table = t_orderDetail.GetDetali(orderId);

            foreach (DataRow item in table.Rows)
            {
                // A DBNull batch also turns into an empty string, so it counts as missing.
                if (string.IsNullOrEmpty(item["BatchNo"].ToString()))
                {
                    // The prompt names the line; e.g. "A", 2, "box", 5, "ml" gives "A - 2box-
                    // 5ml".
                    string tips = string.Format("{0} - {1}{2}- {3}{4}", item["production_CNAME"], item["Count"], item["PackUnit"], item["size"], item["Unit"]);
                    SelectProductionDataBatchNoFrm selectFrm = new SelectProductionDataBatchNoFrm("1", DateTime.Now);
                    selectFrm.tbkTips.Text = tips;
                    // Cancelling returns false and aborts the print, but lines already updated
                    // earlier in this loop stay saved.
                    if (selectFrm.ShowDialog().Value)
                    {

                        Model.T_Order_Detail torderdetail = new Model.T_Order_Detail();
                        // Only the ID is set on a new model; SetBloodDate fills in the batch, date
                        // and expiry fields from the dialog values, the client config and the
                        // product type, and the update then writes them.
                        torderdetail.ID = Convert.ToInt32(item["Id"]);
                        Dal.S_ClientCompanyConfig sclientconfig = new Dal.S_ClientCompanyConfig();

                        ClientConfigViewModel config = sclientconfig.GetClientConfig(Convert.ToInt32(dr["ClientId"].ToString()));
                        AddOrderFrm.SetBloodDate(config, dr["Client_CName"].ToString(), torderdetail, Convert.ToInt32(item["production_type"]), selectFrm.tbxFont.Text, selectFrm.BatchDate, selectFrm.BatchNo, Convert.ToInt32(item["Expiry_Days"]));
                        t_orderDetail.UpdateBatchNoDateExpiryDays(torderdetail);
                    }
                    else
                        return false;
                }
            }

            return true;

        }

        private void btnPrintCOA_Clicked(object sender, RoutedEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
            {
                MessageBox.Show("请选择订单");
                return;
            }
            else
            {
                DataRowView dr = (DataRowView)dgOrder.SelectedItem;

                if (!CheckOrderDetail(dr["OrderID"].ToString()))
                {
                    return;
                }

                COAPrintClass l = new COAPrintClass(dr["OrderID"].ToString(), Convert.ToInt32(dr["ClientID"]));
                l.PrintCOA();
            }
        }

        private void btnPrintLable_Clicked(object sender, RoutedEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
            {
                return;
            }
            else
            {
                LableNumFrm lable = new LableNumFrm();
                // The label count is asked for before the batch check; a cancelled or null dialog
                // result prints nothing.
                if (lable.ShowDialog().GetValueOrDefault())
                {
                    DataRowView dr = (DataRowView)dgOrder.SelectedItem;

                    if (!CheckOrderDetail(dr["OrderID"].ToString()))
                    {
                        return;
                    }

                    LablePrintLib l = new LablePrintLib(dr["OrderID"].ToString(), Convert.ToInt32(dr["ClientID"]));
                    // The label count and product type both come from the count dialog.
                    l.PrintLable(lable.LableNum, lable.productionType);
                }
            }
        }

        private void btnDeliver_Clicked(object sender, RoutedEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
            {
                return;
            }
            else
            {
                DataRowView drv = (DataRowView)dgOrder.SelectedItem;
                // The list is refetched whatever the dialog's result, which also unticks the
                // unsent filter.
                DeliverOrderFrm deliverFrm = new DeliverOrderFrm(drv["OrderID"].ToString(), drv["Morder"].ToString());
                deliverFrm.ShowDialog();

                //刷新数据
                btnSearchOrder_Click(null, null);
            }
        }

        private void dgOrder_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (dgOrder.SelectedItem == null) return;
            // The fields are read from the selected row before the order form opens; this handler
            // does not reload the grid after the form closes.
            string clientSName = (dgOrder.SelectedItem as DataRowView)["client_Sname"].ToString();
            int clientId = Convert.ToInt32((dgOrder.SelectedItem as DataRowView)["clientid"]);
            AddOrderFrm frm = new AddOrderFrm(clientSName, clientId, false);
            frm.TOrderID = (dgOrder.SelectedItem as DataRowView)["OrderID"].ToString();
            frm.MOrderID = (dgOrder.SelectedItem as DataRowView)["MOrder"].ToString();
            frm.ShowDialog();
        }

        private void BtnPrintCKDFastReport_Clicked(object sender, RoutedEventArgs e)
        {
            if (dgOrder.SelectedItem == null)
            {
                MessageBox.Show("请选择订单");
                return;
            }
            else
            {
                DataRowView dr = (DataRowView)dgOrder.SelectedItem;

                if (!CheckOrderDetail(dr["OrderID"].ToString()))
                {
                    return;
                }
                // Unlike BtnPrintCKD_Clicked, this always uses CKDFastReportLib and does not read
                // the client's configuration.
                CKDFastReportLib l = new CKDFastReportLib(dr["OrderID"].ToString(), Convert.ToInt32(dr["ClientID"]));
                l.PrintCKD();
            }
        }

        private void cbxNoSendOrders_Clicked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            // Ticked: lists unsent orders from a fixed start date. Unticked: runs the date-range
            // search again.
            if (checkBox != null&&checkBox.IsChecked.GetValueOrDefault())
            {
                DateTime startDate = new DateTime(2026, 8, 2);
                Dal.T_Order t_order = new Dal.T_Order();
                var source = t_order.GetNotSendOrders(startDate);
                GetRowDetails(source);
                this.dgOrder.ItemsSource = source.DefaultView;
            }
            else
            {
                btnSearchOrder_Click(null, null);
            }
        }

        /// <summary>
        /// Adds an OrderDetails column, so each table must be freshly fetched, because adding an
        /// existing column name throws. Every order costs one extra detail query.
        /// </summary>
        private void GetRowDetails(DataTable dt)
        {
            var columns = dt.Columns;
            DataColumn dataColumnDetails = new DataColumn();
            dataColumnDetails.DataType = typeof(string);
            dataColumnDetails.ColumnName = "OrderDetails";

            columns.Add(dataColumnDetails);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Dal.T_Order_Detail t_orderDetail = new Dal.T_Order_Detail();
                DataTable table = t_orderDetail.GetDetali(dt.Rows[i]["OrderID"].ToString());
                string s = "";
                for (int j = 0; j < table.Rows.Count; j++)
                {
                    // Each line is appended with a newline, and TrimEnd drops the last one; two
                    // lines give "A 5ml 2box" and "B 1L 3bag" on separate rows of one cell.
                    s += string.Format("{0} {1}{2} {3}{4}{5}", table.Rows[j]["production_CNAME"], table.Rows[j]["Size"], table.Rows[j]["Unit"], table.Rows[j]["Count"], table.Rows[j]["PackUnit"], Environment.NewLine);
                }

                dt.Rows[i]["OrderDetails"] = s.TrimEnd();
            }

        }
    }
}
