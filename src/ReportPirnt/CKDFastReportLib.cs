/*
 * Builds the delivery note (出库单) for one order of one client, saves it as a Word file and can also
 * print it. The constructor loads the order, its detail rows, the client and the client's
 * configuration. PrintCKD turns each detail row into one or more CKDModel lines through MergerAll
 * or NotMerge, and both of these add to the running order total. The lines are converted by
 * ListToDataTable and registered in the report as data source "ds", next to header values and the
 * total. The file goes under a folder for each client and month, and errors are shown in a message
 * box instead of being thrown.
 */
using CommonLib;
using RalbeDex._0.Model;
using RalbeDex._0.CommonLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace RalbeDex._0.ReportPirnt
{
    /// <summary>
    /// CKD
    /// </summary>
    public class CKDFastReportLib
    {
        /// <summary>
        /// Holds the current report across ProReport, RegisterData, ReportToFile and PreviewOrPrint
        /// in PrintCKD.
        /// </summary>
        FastReportHelpLib fastReport = new FastReportHelpLib();
        DataTable _OrderDetails;
        T_Order _TOrder;
        S_ClientCompany _S_Client;
        /// <summary>
        /// Per-client settings that pick the report template, subtitle, merge mode, the link string
        /// used in printed batch numbers and whether to print after saving.
        /// </summary>
        ClientConfigViewModel S_ClientCompanyConfig;
        /// <summary>
        /// 订单金额
        /// </summary>
        decimal amountAllMoney = 0;
        private string wordTemplate;
        public CKDFastReportLib(string orderID, int clientid)
        {
            // The total is summed by MergerAll and NotMerge while PrintCKD runs, and is then
            // passed to the report as AmountAllMoney.
            amountAllMoney = 0;
            _OrderDetails = new Dal.T_Order_Detail().GetDetali(orderID, clientid);
            _S_Client = new Dal.S_ClientCompany().GetClient(clientid);

            _TOrder = new Dal.T_Order().GetOrderModel(orderID);
            S_ClientCompanyConfig = new Dal.S_ClientCompanyConfig().GetClientConfig(clientid);
            wordTemplate = Environment.CurrentDirectory + "\\出库单Template\\" + S_ClientCompanyConfig.CKDTemp;
        }

        public void PrintCKD()
        {
            var cols = S_ClientCompanyConfig.ContentColumns.Split(',');
            string fileName = "";
            System.Collections.Hashtable reportData = new System.Collections.Hashtable();
            List<CKDModel> listCKD = new List<CKDModel>();

            try
            {
                reportData.Add("DeliveryName",  "陈小明"); 
                reportData.Add("DeliveryDate", Convert.ToDateTime(_TOrder.DeliverPlanDate).ToString("yyyy/MM/dd"));
                reportData.Add("CompanyName",  S_ClientCompanyConfig.DeliverCompanyName); 
                reportData.Add("CompanyName1", S_ClientCompanyConfig.DeliverCompanyName);

                reportData.Add("SubHeading", S_ClientCompanyConfig.CKDSubTitle);    //subHeading 副标题
                // Distinct (product, batch) pairs in order of first appearance. The Select below
                // then gathers every detail row of each pair, so lines for the same product and
                // batch come out next to each other.
                DataTable dataTable = _OrderDetails.DefaultView.ToTable(true, "prodcuitonID", "batchNo");

                for (int k = 0; k < dataTable.Rows.Count; k++)
                {
                    DataRow[] drs = _OrderDetails.Select(string.Format("prodcuitonID='{0}' and batchNo='{1}'", dataTable.Rows[k]["prodcuitonID"], dataTable.Rows[k]["batchNo"]));
                    foreach (DataRow dr in drs)
                    {
                        // Type III rows are always merged. For other rows, OnlyMergeBottle merges
                        // only when PackUnit is "瓶", MergeAll merges all, and any other value gives
                        // one line per unit.
                        if (dr["production_type"].ToString() == ((int)ProductionType.ProductinType_III).ToString())
                        {
                            MergerAll(listCKD, dr);
                        }
                        else //药品类
                        {
                            if (S_ClientCompanyConfig.MergeTypes == (int)CKDMergeTypes.OnlyMergeBottle)
                            {
                                if (dr["PackUnit"].ToString() == "瓶")
                                {
                                    MergerAll(listCKD, dr);
                                }
                                else
                                {
                                    NotMerge(listCKD, dr);
                                }
                            }
                            else if (S_ClientCompanyConfig.MergeTypes == (int)CKDMergeTypes.MergeAll)
                            {
                                MergerAll(listCKD, dr);
                            }
                            else
                            {
                                NotMerge(listCKD, dr);
                            }
                        }
                    }
                }

                // The folder is FileSavePath\出库单\<client name>\<plan month as yyyy-MM>. For
                // example, a plan date in March of some year goes into a folder ending in "-03".
                string savePath = System.IO.Path.Combine(PrinterConfig.Instance.FileSavePath,
                    "出库单",
                    _S_Client.Client_CName,
                   Convert.ToDateTime(_TOrder.DeliverPlanDate).ToString("yyyy-MM"));

                // CreateDirectory also creates any missing parent folders, so the first note for a
                // new client or month needs no setup.
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }

                reportData.Add("AmountAllMoney", amountAllMoney);
                fastReport.ProReport(reportData, Path.Combine("CKDNewTemplate", S_ClientCompanyConfig.CKDNewTemp));
                // The table from ListToDataTable is registered as "ds", the data source name used
                // for the detail lines.
                fastReport.m_CurRpt.RegisterData(ListToDataTable(listCKD), "ds");
                // File name is the client name followed directly by the plan date as yyyy-MM-dd,
                // then "_" and the order ID, plus ".doc".
                fileName = System.IO.Path.Combine(savePath, _S_Client.Client_CName + this._TOrder.DeliverPlanDate.Value.ToString("yyyy-MM-dd") + "_" + this._TOrder.OrderID + ".doc");

                // The Word file is written before any printing, so a printer failure after this
                // point still leaves the file saved.
                fastReport.ReportToFile(fileName, "WORD");
                if (S_ClientCompanyConfig.IsPrintDefault)   //是否单据打印
                {
                    fastReport.PreviewOrPrint(true, PrinterConfig.Instance.CKDPrinterName);
                }
            }
            catch (Exception ex)
            {
                // 出错时不算保存，不再报保存成功
                fileName = "";
                System.Windows.MessageBox.Show(ex.ToString());
            }
            finally
            {
                // The success message is in finally so it appears only when fileName survived: it
                // stays empty if the failure came before it was set and is cleared by the catch
                // otherwise.
                try
                {
                    if (fileName != "") System.Windows.MessageBox.Show("保存成功,文件名：" + fileName);
                }
                catch (Exception ex1)
                {
                    System.Windows.MessageBox.Show(ex1.ToString());
                }
            }
        }

        /// <summary>
        /// 全部并单
        /// </summary>
        /// <returns></returns>
        private void MergerAll(List<CKDModel> list, DataRow dr)
        {
            // A merged line stands for the whole row: Count keeps the row's quantity and BatchNum
            // is -1, since it is not one numbered unit.
            CKDModel cKDModelTmp = new CKDModel();
            cKDModelTmp.ProductinCode = dr["ProductinCode"].ToString();
            cKDModelTmp.Production_Cname = dr["Production_Cname"].ToString();
            cKDModelTmp.BatchNo = dr["BatchNo"].ToString();
            cKDModelTmp.BatchNum = -1;
            cKDModelTmp.Size = dr["size"].ToString();
            cKDModelTmp.SizeNum = Convert.ToDouble(dr["sizeNum"].ToString());
            cKDModelTmp.PackUnit = dr["PackUnit"].ToString();
            cKDModelTmp.Count = Convert.ToInt32(dr["Count"].ToString());

            if (dr["UnitPrice"] != null)
            {
                if (dr["Production_Type"].ToString() == ((int)ProductionType.ProductinType_III).ToString())//医血器械
                {
                    decimal deUnitPrice = 0;
                    // A value that fails to parse, such as the empty text of a missing price,
                    // leaves the price at 0, so the line adds nothing to the total.
                    decimal.TryParse(dr["UnitPrice"].ToString(), out deUnitPrice);
                    cKDModelTmp.UnitPrice = deUnitPrice;
                    cKDModelTmp.AllMoney = deUnitPrice * cKDModelTmp.Count;
                }
                else//药品
                {
                    decimal deUnitPrice = 0;
                    decimal.TryParse(dr["UnitPrice"].ToString(), out deUnitPrice);
                    // For drugs the stored price is per size unit and is scaled by SizeNum. For
                    // example, 2.5 with SizeNum 10 gives a unit price of 25, and with Count 4 the
                    // line amount is 100.
                    cKDModelTmp.UnitPrice = deUnitPrice * (decimal)cKDModelTmp.SizeNum;
                    cKDModelTmp.AllMoney = cKDModelTmp.UnitPrice * cKDModelTmp.Count;
                }
                amountAllMoney += cKDModelTmp.AllMoney;
            }

            cKDModelTmp.ExpiryDate = dr["expiryDate"].ToString();

            if (dr["ProductionDate"] != null && !string.IsNullOrEmpty(dr["ProductionDate"].ToString()))
            {
                // Shelf life in whole days between production and expiry. A production date 730
                // days before expiry gives 730. It is only set when a production date is present.
                cKDModelTmp.ExpirtDays = (Convert.ToDateTime(dr["expiryDate"].ToString()) - Convert.ToDateTime(dr["ProductionDate"].ToString())).Days;
                cKDModelTmp.ProductionDate = dr["ProductionDate"]?.ToString();
            }

            if (dr["production_type"].ToString() == ((int)ProductionType.ProductinType_III).ToString())  //医血器械
            {
                cKDModelTmp.BatchNoOrder = cKDModelTmp.BatchNo;
            }
            else
            {
                // For example, batch "B01", LinkString "-" and Count 4 give "B01-1-4", meaning
                // units 1 to 4 of that batch.
                cKDModelTmp.BatchNoOrder = cKDModelTmp.BatchNo + S_ClientCompanyConfig.LinkString + "1-" + cKDModelTmp.Count.ToString();
            }
            list.Add(cKDModelTmp);
        }

        /// <summary>
        /// 按照每瓶或每条
        /// </summary>
        /// <param name="list"></param>
        /// <param name="dr"></param>
        private void NotMerge(List<CKDModel> list, DataRow dr)
        {
            // One line is written per unit, so a Count of 3 gives three lines, and a Count of 0
            // gives none.
            var DrCount = Convert.ToInt32(dr["Count"].ToString());
            for (int i = 0; i < DrCount; i++)
            {
                CKDModel cKDModelTmp = new CKDModel();
                cKDModelTmp.ProductinCode = dr["ProductinCode"].ToString();
                cKDModelTmp.Production_Cname = dr["Production_Cname"].ToString();
                cKDModelTmp.BatchNo = dr["BatchNo"].ToString();
                // BatchNum is 1-based, so it numbers the units of the row as 1, 2, 3.
                cKDModelTmp.BatchNum = i + 1;
                cKDModelTmp.Size = dr["size"].ToString();
                cKDModelTmp.SizeNum = Convert.ToDouble(dr["sizeNum"].ToString());
                cKDModelTmp.PackUnit = dr["PackUnit"].ToString();
                cKDModelTmp.Count = 1;

                // 客户没有该产品的单价时取到的是 DBNull，这一行不计单价和金额
                if (!string.IsNullOrEmpty(dr["UnitPrice"].ToString()))
                {
                    if (dr["Production_Type"].ToString() == ((int)ProductionType.ProductinType_III).ToString())//医血器械
                    {
                        // Each line is one unit, so a Type III line's amount equals its unit
                        // price.
                        cKDModelTmp.UnitPrice = Convert.ToDecimal(dr["UnitPrice"].ToString());
                        cKDModelTmp.AllMoney = Convert.ToDecimal(dr["UnitPrice"].ToString());
                    }
                    else//药品
                    {
                        // The drug price is scaled by SizeNum, just as in MergerAll, and because
                        // Count is 1 the amount equals that scaled price.
                        cKDModelTmp.UnitPrice = Convert.ToDecimal(dr["UnitPrice"].ToString()) * (decimal)cKDModelTmp.SizeNum;
                        cKDModelTmp.AllMoney = cKDModelTmp.UnitPrice;
                    }
                    amountAllMoney += cKDModelTmp.AllMoney;
                }

                cKDModelTmp.ExpiryDate = dr["expiryDate"].ToString();

                if (dr["ProductionDate"] != null && !string.IsNullOrEmpty(dr["ProductionDate"].ToString()))
                {
                    cKDModelTmp.ExpirtDays = (Convert.ToDateTime(dr["expiryDate"].ToString()) - Convert.ToDateTime(dr["ProductionDate"].ToString())).Days;
                    cKDModelTmp.ProductionDate = dr["ProductionDate"]?.ToString();
                }

                if (dr["production_type"].ToString() == ((int)ProductionType.ProductinType_III).ToString())  //医血器械
                {
                    cKDModelTmp.BatchNoOrder = cKDModelTmp.BatchNo;
                }
                else
                {
                    // For example, batch "B01" with LinkString "-" gives "B01-1", "B01-2" and
                    // "B01-3" for a row of three units. Type III lines keep the bare batch number.
                    cKDModelTmp.BatchNoOrder = cKDModelTmp.BatchNo + S_ClientCompanyConfig.LinkString + cKDModelTmp.BatchNum.ToString();
                }
                list.Add(cKDModelTmp);
            }
        }

        /// <summary>
        /// Builds a table named "ds" with one column for each public instance property of T. A
        /// nullable property type is replaced by its underlying type, and null values are stored as
        /// DBNull. It returns null when the list is null or empty.
        /// </summary>
        public DataTable ListToDataTable<T>(List<T> items)
        {
            if (items == null || items.Any() == false)
                return null;

            var tb = new DataTable("ds");
            var properties = typeof(T).GetProperties(System.Reflection.BindingFlags.Instance
                                    | System.Reflection.BindingFlags.Public);

            foreach (var prop in properties)
            {
                tb.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }

            foreach (T t in items)
            {
                var row = tb.NewRow();
                foreach (var prop in properties)
                    row[prop.Name] = prop.GetValue(t) ?? DBNull.Value;
                tb.Rows.Add(row);
            }

            return tb;
        }
    }

    /// <summary>
    /// One printed line of the delivery note. MergerAll and NotMerge fill it, and ListToDataTable
    /// turns each property into a report column.
    /// </summary>
    public class CKDModel
    {
        public string ProductinCode { set; get; }
        public string Production_Cname { set; get; }
        /// <summary>
        /// 批号
        /// </summary>
        public string BatchNo { set; get; }
        /// <summary>
        /// 出库单打印批号
        /// </summary>
        public string BatchNoOrder { get; set; }
        /// <summary>
        /// Set to -1 on merged lines. On per-unit lines it is the unit's 1-based position within
        /// its detail row.
        /// </summary>
        public int BatchNum { set; get; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Size { set; get; }
        /// <summary>
        /// 单规格数量
        /// </summary>
        public double SizeNum { set; get; }
        /// <summary>
        /// 包装单位
        /// </summary>
        public string PackUnit { set; get; }
        /// <summary>
        /// 数量
        /// </summary>
        public int Count { set; get; }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal UnitPrice { set; get; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal AllMoney { set; get; }
        /// <summary>
        /// 效期
        /// </summary>
        public string ExpiryDate { set; get; }
        /// <summary>
        /// 有效期天数
        /// </summary>
        public int ExpirtDays { set; get; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProductionDate { set; get; }
    }
}
