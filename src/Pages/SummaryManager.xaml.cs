/*
 * Page that queries one client's shipped order detail over a date range and shows it grouped by
 * planned delivery date. It also lists every client's orders in that range grouped by client name,
 * and can export the client's grouped detail to an Excel file. The client comes from
 * SelectClientChanged or, at query time, falls back to MainWindow.S_ClientCompany. Export reads
 * the client name from the first row of the detail grid, so it only proceeds after a query has
 * filled that grid.
 */
using CommonLib;
using FastReport;
using RalbeDex._0.CommonLib;
using RalbeDex._0.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RalbeDex._0.Pages
{
    /// <summary>
    /// SummaryManager.xaml 的交互逻辑
    /// </summary>
    public partial class SummaryManager : Page, PageInterface
    {

        /// <summary>
        /// Currently selected client; null until SelectClientChanged runs or a query fills it from
        /// the main window.
        /// </summary>
        private S_ClientCompany _S_Client;


        public SummaryManager()
        {
            InitializeComponent();
            Loaded += SummaryManager_Loaded;

        }

        private void SummaryManager_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults the query range to one month back through the current moment.
            orderQueryDtStart.SelectedDate = DateTime.Now.AddMonths(-1);
            orderQueryDtEnd.SelectedDate = DateTime.Now;
        }



        public void SelectClientChanged(S_ClientCompany s_Client)
        {
            _S_Client = s_Client;
        }

        private void btnExportOrderDetail2Excel_Click(object sender, RoutedEventArgs e)
        {
            var data = (System.Data.DataView)icOrderDetail.ItemsSource;
            if (data == null || data.Count == 0)
            {
                MessageBox.Show("请选择导出的数据!");
                return;
            }
            Dal.T_Order_Detail tOrder_Detail = new Dal.T_Order_Detail();
            // Export re-queries grouped totals for the same range and client instead of reusing
            // the grid rows, which only supply the client name for the file.
            var dt = tOrder_Detail.GetOrderDetailGroupBy(orderQueryDtStart.SelectedDate.Value
                , orderQueryDtEnd.SelectedDate.Value, _S_Client.ID);
            ExprotOrderDetailToExcel exprotOrderDetailToExcel = new ExprotOrderDetailToExcel(dt, orderQueryDtStart.SelectedDate.Value, orderQueryDtEnd.SelectedDate.Value);
            // The name joins the client name from the first grid row with both dates as yyyyMMdd,
            // separated by a hyphen, before the summary suffix and .xls.
            string fileName = $"{data.Table.Rows[0]["Client_CName"]}{orderQueryDtStart.SelectedDate.Value.ToString("yyyyMMdd")}-{orderQueryDtEnd.SelectedDate.Value.ToString("yyyyMMdd")}出库汇总.xls";
            // The bare name is passed through GetSaveFileFullName, and its result is the target
            // handed to the exporter.
            fileName = fileName.GetSaveFileFullName();
            if (exprotOrderDetailToExcel.ExportToExcel(fileName))
            {
                MessageBox.Show("导出成功!");
            }
            else
            {
                MessageBox.Show("导出失败");
            }
        }

        private void btnOrderCollectQuery_Click(object sender, RoutedEventArgs e)
        {
            if (_S_Client == null)
            {
                _S_Client = MainWindow.S_ClientCompany;
            }
            if (_S_Client == null)
            {
                MessageBox.Show("请选择客户");
                return;
            }
            Dal.T_Order_Detail tOrder_Detail = new Dal.T_Order_Detail();
            var data = tOrder_Detail.GetClientOrderDetail(orderQueryDtStart.SelectedDate.Value, orderQueryDtEnd.SelectedDate.Value, _S_Client.ID);
            icOrderDetail.ItemsSource = data.DefaultView;
            var c = CollectionViewSource.GetDefaultView(icOrderDetail.ItemsSource) as CollectionView;
            // Each query binds a new DataView, whose default view may already carry grouping;
            // returning here when it does also skips refreshing the all-clients grid below.
            if (c.GroupDescriptions.Count() != 0) return;
            if (c.CanGroup == true)
            {
                // 按交货日期分组
                PropertyGroupDescription groupDescription = new PropertyGroupDescription("DeliverPlanDate");
                c.GroupDescriptions.Add(groupDescription);
            }

            // The all-clients list is filtered only by the date range, not by the selected client.
            icOrderCollect.ItemsSource = tOrder_Detail.GetAllClientOrder(orderQueryDtStart.SelectedDate.Value, orderQueryDtEnd.SelectedDate.Value).DefaultView;
            c = CollectionViewSource.GetDefaultView(icOrderCollect.ItemsSource) as CollectionView;
            if (c.GroupDescriptions.Count() != 0) return;
            if (c.CanGroup == true)
            {
                // 按客户分组
                PropertyGroupDescription groupDescription = new PropertyGroupDescription("Client_CName");
                c.GroupDescriptions.Add(groupDescription);
            }
        }
    }
}
