/*
 * Runs a dialog that builds or edits the detail lines of one client order. On load it reads the
 * client config and binds the client's product list. If the caller has set TOrderID, it loads that
 * order's lines, remark and delivery date, and if MOrderID is set it also shows that order's
 * address and items. Adding a line needs a delivery date; blood products get a batch number and
 * expiry from a batch dialog and SetBloodDate. A double-click stores a grid row in drModify, which
 * Modify and the batch update need, and every write reloads the grid and totals through
 * LoadDetails. OK confirms the totals and returns _Remark and _DeliveryDate to the caller.
 */
using RalbeDex._0.CommonLib;
using RalbeDex._0.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalbeDex._0
{
    /// <summary>
    /// AddOrderFrm.xaml 的交互逻辑
    /// </summary>
    public partial class AddOrderFrm : Window
    {
        /// <summary>
        /// Shown in the name box and passed to SetBloodDate, where substrings of the client name
        /// choose the batch number layout.
        /// </summary>
        private string _ClientName;
        //一键修改
        DataRow drModify = null;
        public string _Remark;
        public int _AllAmount;

        /// <summary>
        /// Filled from the stored order in LoadDetails and from the picker on OK, so after OK it
        /// holds the date the user confirmed.
        /// </summary>
        public DateTime _DeliveryDate;
        int _ClientID;
        /// <summary>
        /// Read at load, so it must be set before the window is shown. When empty, the first Add
        /// click after a date is picked assigns it.
        /// </summary>
        public string TOrderID;
        /// <summary>
        /// When set before load, the address and this order's items are listed for reference beside
        /// the editable lines.
        /// </summary>
        public string MOrderID;
        /// <summary>
        /// False disables every control in the window, so the order can be viewed but not changed.
        /// </summary>
        bool _CanEdit;
        public AddOrderFrm(string clientName, int clientID, bool canEdit = true)
        {
            InitializeComponent();
            _ClientName = clientName;
            _ClientID = clientID;
            _CanEdit = canEdit;
            Loaded += AddOrderFrm_Loaded;
            Closed += AddOrderFrm_Closed;
        }

        private void AddOrderFrm_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Set on load and read by SetBloodDate for LinkString, which joins the typed batch suffix
        /// to the dated part.
        /// </summary>
        ClientConfigViewModel _ClientConfigViewModel;
        private void AddOrderFrm_Loaded(object sender, RoutedEventArgs e)
        {
            _ClientConfigViewModel = new Dal.S_ClientCompanyConfig().GetClientConfig(_ClientID);

            // Starts with no date, so Add and OK refuse until the user picks one or LoadDetails
            // fills it from the stored order.
            DpDeliveryDate.SelectedDate = default(DateTime?);
            Dal.T_ClientProduction drpp = new Dal.T_ClientProduction();
            DataTable dt = drpp.GetClientProdutionOrder(_ClientID);
            cbxProduction.DisplayMemberPath = "Production_SName";
            cbxProduction.SelectedValuePath = "ID";
            cbxProduction.ItemsSource = dt.DefaultView;

            // Runs before the defaults below, so a stored order's remark and date are in place
            // once the window shows.
            LoadDetails();
            // Picks the first product. With an empty list nothing is selected and Add reports
            // missing details.
            cbxProduction.SelectedIndex = 0;
            cbxUnit.SelectedIndex = 0;
            cbxStanderUnit.SelectedIndex = 0;
            tbxClientName.Text = _ClientName;
            this.IsEnabled = _CanEdit;
            LoadMOrder();
        }

        void LoadMOrder()
        {
            if (!string.IsNullOrEmpty(MOrderID))
            {
                Dal.M_Order dmo = new Dal.M_Order();
                string addr = dmo.GetOrderAddr(MOrderID);
                tbxClientAddr.Text = addr;
                LoadMOrderDetail();
            }
        }

        void SetAmountTip()
        {
            // Type 0 is summed as the first total (labelled sheep) and type 1 as the second
            // (labelled horse). Other types are left out, e.g. Size 100 x Count 3 of type 0 gives
            // 300ml. Size may be a decimal, as the add check allows.
            decimal xmall = 0, ymall = 0;
            if (dgOrderDetail.ItemsSource == null) return;
            foreach (DataRowView drv in dgOrderDetail.ItemsSource)
            {
                DataRow dr = drv.Row;
                if (Convert.ToInt32(dr["Production_Type"]) == (int)ProductionType.SheepBlood)
                {
                    xmall += Convert.ToDecimal(dr["Size"]) * Convert.ToInt32(dr["Count"]);
                }
                else if (Convert.ToInt32(dr["Production_Type"]) == (int)ProductionType.HorseBlood)
                {
                    ymall += Convert.ToDecimal(dr["Size"]) * Convert.ToInt32(dr["Count"]);
                }
            }
            tbkAllAmountTip.Text = string.Format("羊血{0}ml,马血{1}ml", xmall, ymall);
        }

        /// <summary>
        /// 装载明细
        /// </summary>
        void LoadDetails()
        {
            // With no order id there is nothing to fetch, so the grid keeps its current source and
            // the totals are not recomputed.
            if (string.IsNullOrEmpty(TOrderID)) return;
            Dal.T_Order_Detail dod = new Dal.T_Order_Detail();
            DataTable dt = dod.GetDetali(TOrderID);
            dgOrderDetail.ItemsSource = dt.DefaultView;
            Dal.T_Order dor = new Dal.T_Order();
            DataTable dtOrder = dor.GetOrder(TOrderID);
            if (dtOrder.Rows.Count > 0)
            {
                // The chained assignments update the backing field and the control together, so OK
                // and the caller see the stored values until the user edits them.
                tbxRemark.Text = _Remark = dtOrder.Rows[0]["Remark"].ToString();
                DpDeliveryDate.SelectedDate = _DeliveryDate = Convert.ToDateTime(dtOrder.Rows[0]["DeliverPlanDate"].ToString());
            }
            SetAmountTip();
        }


        void LoadMOrderDetail()
        {
            Dal.M_Order d = new Dal.M_Order();
            DataTable dt = d.GetOrderDetail(MOrderID);
            foreach (DataRow dr in dt.Rows)
            {
                ListBoxItem lbi = new ListBoxItem();
                // Each entry reads as name, then spec and unit joined, then count and size type
                // joined, separated by double spaces.
                lbi.Content = string.Format("{0}  {1}{2}  {3}{4} ", dr["productionName"], dr["spec"], dr["unit"],
                    dr["count"], dr["sizetype"]);

                lbMOrderDetail.Items.Add(lbi);
            }
        }

        /// <summary>
        /// 添加明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            Dal.T_Order_Detail d = new Dal.T_Order_Detail();
            if (DpDeliveryDate.SelectedDate == null)
            {
                MessageBox.Show("请选择发货日期");
            }
            else
            {
                if (string.IsNullOrEmpty(TOrderID))
                {
                    // The id is taken from the current time before the line is validated, so a
                    // rejected add still leaves it set and later adds reuse it.
                    TOrderID = DateTime.Now.ToString("yyyMMddHHmmssff");
                }
                int size = 0;
                // A client with no products has no SelectedValue, which counts as missing details.
                if (!string.IsNullOrEmpty(cbxProduction.SelectedValue?.ToString()) && !string.IsNullOrEmpty(cbxUnit.Text) && !string.IsNullOrEmpty(tbxAmount.Text))
                {
                    try
                    {
                        // Count must parse as an integer and the spec as a decimal. Only the
                        // spec's text is stored in Size.
                        size = Convert.ToInt32(tbxAmount.Text);

                        decimal Stander = Convert.ToDecimal(tbxStander.Text);
                    }
                    catch
                    {
                        MessageBox.Show("请在数量和规格中填写纯数字！");
                        return;
                    }

                    T_Order_Detail model = new T_Order_Detail();
                    model.OrderID = TOrderID;
                    model.ProdcuitonID = Convert.ToInt32(cbxProduction.SelectedValue);
                    DataRowView item = cbxProduction.SelectedItem as DataRowView;
                    model.OperatorDate = DateTime.Now;
                    model.Size = tbxStander.Text;
                    // The choice shown as 空 is stored as an empty Unit instead of that text.
                    if (cbxStanderUnit.Text != "空")
                    {
                        model.Unit = cbxStanderUnit.Text;
                    }
                    else model.Unit = "";



                    // The selected product's Batch_EarlyDays sets how far before delivery the
                    // batch dialog starts.
                    int expiryDays = Convert.ToInt32(((DataRowView)cbxProduction.SelectedItem)["Batch_EarlyDays"]);
                    SelectProductionDataBatchNoFrm selectbatch = new SelectProductionDataBatchNoFrm("1", DateTime.Now);
                    if (Convert.ToInt32(item["Production_Type"]) == (int)ProductionType.HorseBlood || Convert.ToInt32(item["Production_Type"]) == (int)ProductionType.SheepBlood)
                    {

                        // The dialog's start date is the delivery date minus Batch_EarlyDays; for
                        // example, a delivery on the 20th with 7 days opens at the 13th. If the
                        // dialog is cancelled, the line is still inserted, only without a batch
                        // number or expiry.
                        selectbatch = new SelectProductionDataBatchNoFrm("1", DpDeliveryDate.SelectedDate.Value.AddDays(-expiryDays));
                        selectbatch.ShowDialog();
                        if (selectbatch.DialogResult.GetValueOrDefault())
                        {
                            SetBloodDate(_ClientConfigViewModel, _ClientName, model, Convert.ToInt32(item["Production_Type"]), selectbatch.ForntText, selectbatch.BatchDate, selectbatch.BatchNo, Convert.ToInt32(item["Expiry_Days"]));
                        }

                    }

                    model.PackUnit = cbxUnit.Text;
                    // Type III products ask for a batch number and expiry directly; cancelling
                    // that dialog abandons the add with nothing inserted.
                    if (Convert.ToInt32(item["Production_Type"]) == (int)ProductionType.ProductinType_III)
                    {
                        OtherProDetail other = new OtherProDetail();
                        if (other.ShowDialog().Value)
                        {
                            model.BatchNo = other.BatchNo;
                            model.ExpiryDate = other.dtValidDate;
                        }
                        else
                        {
                            return;
                        }
                    }
                    model.Count = size;
                    // A successful insert reloads the grid, which also refreshes the totals text.
                    if (!d.InsertOrderDetail(model))
                    {
                        MessageBox.Show("添加失败");
                    }
                    else
                        LoadDetails();
                }
                else
                {
                    MessageBox.Show("请填写订单详细信息");
                }
            }
        }

        /// <summary>
        /// Fills BatchNo, ExpiryDate and ProductionDate on the given model; the later name checks
        /// overwrite earlier results. Horse blood is H, then the front text, then yyyyMMdd, then
        /// LinkString and the suffix when a suffix is given. Sheep blood is the same without H. The
        /// first name check keeps only the H and the date, and the second restores the full layout
        /// without H for every type. For example, front text A, suffix 5 and a dash as LinkString
        /// give A, the date, then -5.
        /// </summary>
        public static void SetBloodDate(ClientConfigViewModel clientCOnfig, string clientName, T_Order_Detail model, int productionType, string forntText, DateTime batchDate, string batchno, int expirDays)
        {
            if (productionType == (int)ProductionType.HorseBlood)
            {
                model.BatchNo = "H" + forntText + batchDate.ToString("yyyyMMdd") + (string.IsNullOrEmpty(batchno) ? "" : clientCOnfig.LinkString + batchno);

            }
            else if (productionType == (int)ProductionType.SheepBlood)
            {
                model.BatchNo = forntText + batchDate.ToString("yyyyMMdd") + (string.IsNullOrEmpty(batchno) ? "" : clientCOnfig.LinkString + batchno);
            }
            if (clientName.Contains("瑞"))
            {
                if (productionType == (int)ProductionType.HorseBlood)
                {
                    model.BatchNo = "H" + batchDate.ToString("yyyyMMdd");

                }
                else if (productionType == (int)ProductionType.SheepBlood)
                {
                    model.BatchNo = batchDate.ToString("yyyyMMdd");
                }
            }
            if (clientName.Contains("安图"))
            {
                model.BatchNo = forntText + batchDate.ToString("yyyyMMdd") + (string.IsNullOrEmpty(batchno) ? "" : clientCOnfig.LinkString + batchno);
            }

            // Expiry is the batch date plus the product's expiry days; for example, 30 days moves
            // the first of a month to the last day of that month if it has 31 days.
            model.ExpiryDate = batchDate.AddDays(expirDays);

            // For type III the prompt overrides the batch and expiry; cancelling returns before
            // ProductionDate is set.
            if (productionType == (int)ProductionType.ProductinType_III)
            {
                OtherProDetail other = new OtherProDetail();
                if (other.ShowDialog().Value)
                {
                    model.BatchNo = other.BatchNo;
                    model.ExpiryDate = other.dtValidDate;
                }
                else
                {
                    return;
                }
            }

            model.ProductionDate = batchDate;
        }

        private int GetBatchNo()
        {
            return 1;
        }

        /// <summary>
        /// 删除明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Clears the pending double-click edit, so Modify cannot target a deleted row.
            drModify = null;
            if (MessageBox.Show("确认删除?", "警告", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                // Checked after the confirm dialog, so with no row selected the user still gets
                // asked first and then nothing happens.
                if (dgOrderDetail.SelectedItem == null) return;
                string id = (dgOrderDetail.SelectedItem as DataRowView)["id"].ToString();
                Dal.T_Order_Detail d = new Dal.T_Order_Detail();
                d.Delete(id);
                LoadDetails();
            }
        }

        /// <summary>
        /// 保存明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The remark is captured even when the date check below fails.
            _Remark = tbxRemark.Text;
            if (string.IsNullOrEmpty(DpDeliveryDate.Text))
            {
                MessageBox.Show("请选择发货日期");
            }
            else
            {
                // Shows the blood totals for confirmation; cancelling leaves the window open with
                // nothing returned.
                if (MessageBox.Show(tbkAllAmountTip.Text, "确认", MessageBoxButton.OKCancel, MessageBoxImage.Information) != MessageBoxResult.OK) { return; }

                // Parsed from the picker's display text rather than SelectedDate.
                _DeliveryDate = Convert.ToDateTime(DpDeliveryDate.Text);

                // Setting DialogResult closes the dialog and lets the caller read _Remark and
                // _DeliveryDate.
                DialogResult = true;
            }
        }

        /// <summary>
        /// 取消订单明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// 修改明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_clicked(object sender, RoutedEventArgs e)
        {
            if (drModify == null)
            {
                MessageBox.Show("请双击修改的产品！");
                return;
            }
            Dal.T_Order_Detail d = new Dal.T_Order_Detail();

            // Writes the current editor values over the row picked by double-click, passing the
            // text fields unparsed.
            d.Update(drModify["id"].ToString(), tbxStander.Text, tbxAmount.Text, cbxUnit.Text, cbxProduction.SelectedValue, cbxStanderUnit.Text);
            // Cleared so each later modify needs a fresh double-click on an up-to-date row.
            drModify = null;
            LoadDetails();
        }

        /// <summary>
        /// 双击修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DgOrderDetail_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgOrderDetail.SelectedItem == null) return;
            // Copies the row into the editors. Add would now insert a new line with these values,
            // while Modify and the batch update change the stored row.
            drModify = (dgOrderDetail.SelectedItem as DataRowView).Row;
            cbxProduction.SelectedValue = drModify["ProdcuitonID"].ToString();
            tbxStander.Text = drModify["Size"].ToString();
            tbxAmount.Text = drModify["Count"].ToString();
            cbxStanderUnit.Text = drModify["Unit"].ToString();
            cbxUnit.Text = drModify["PackUnit"].ToString();
        }

        private void btnUpdateRemark_Click(object sender, RoutedEventArgs e)
        {
            // Only an order that already has an id can have its remark saved here.
            if (string.IsNullOrEmpty(TOrderID)) return;
            Dal.T_Order d = new Dal.T_Order();
            if (d.UpdateRemark(TOrderID, tbxRemark.Text))
            {
                MessageBox.Show("修改成功");
            }
        }

        private void btnUpdateBatch_Click(object sender, RoutedEventArgs e)
        {
            if (drModify == null)
            {
                MessageBox.Show("请双击修改的产品！");
                return;
            }
            Dal.T_Order_Detail d = new Dal.T_Order_Detail();

            var model = new T_Order_Detail();
            // The model carries only the id and the batch fields that SetBloodDate fills, and that
            // is what gets written back.
            model.ID = Convert.ToInt32(drModify["Id"]);
            SelectProductionDataBatchNoFrm selectbatch = new SelectProductionDataBatchNoFrm("1", DateTime.Now);
            // Only blood products are handled; for other types nothing happens and drModify stays
            // set.
            if (Convert.ToInt32(drModify["Production_Type"]) == (int)ProductionType.HorseBlood || Convert.ToInt32(drModify["Production_Type"]) == (int)ProductionType.SheepBlood)
            {
               // Unlike Add, the batch dialog here starts from the current time, not the delivery
               // date.
               selectbatch = new SelectProductionDataBatchNoFrm("1", DateTime.Now);
                selectbatch.ShowDialog();
                if (selectbatch.DialogResult.GetValueOrDefault())
                {
                    SetBloodDate(_ClientConfigViewModel, _ClientName, model, Convert.ToInt32(drModify["Production_Type"]), selectbatch.ForntText, selectbatch.BatchDate, selectbatch.BatchNo, Convert.ToInt32(drModify["Expiry_Days"]));

                    d.UpdateBatchNoDateExpiryDays(model);
                    drModify = null;
                    LoadDetails();
                }
            }
        }
    }
}
