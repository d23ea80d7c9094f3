/*
 * Produces certificates of analysis for one order from FastReport templates, saving each one as a
 * .doc and sending it to the configured printer. PrintCOA reprints the stored certificates when
 * the order already has some. Otherwise it creates new ones, either one per unit (IsPrintAllCOA
 * "1") or one per product name. Each new certificate gets a fresh COA number and standard values
 * chosen by client and product type. It is printed through PrintModel and only then stored. When a
 * new run fails, every stored certificate of the order is deleted and the exception is rethrown.
 */
using CommonLib;
using RalbeDex._0.CommonLib;
using RalbeDex._0.Dal;
using RalbeDex._0.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
namespace RalbeDex._0.ReportPirnt
{
    public class COAPrintClass
    {
        DataTable _OrderDetails;
        Model.T_Order _TOrder;
        Model.S_ClientCompany _S_Client;
        ClientConfigViewModel S_ClientCompanyConfig;
        /// <summary>
        /// Read once at construction, so a printer change made later is not picked up by this
        /// instance.
        /// </summary>
        string printName;
        public COAPrintClass(string orderID, int clientid)
        {
            // Details are loaded by order ID alone, without the client filter.
            _OrderDetails = new Dal.T_Order_Detail().GetDetali(orderID);
            _S_Client = new Dal.S_ClientCompany().GetClient(clientid);
            _TOrder = new Dal.T_Order().GetOrderModel(orderID);
            S_ClientCompanyConfig = new Dal.S_ClientCompanyConfig().GetClientConfig(clientid);
            printName = PrinterConfig.Instance.COAPrinterName;
        }
        /// <summary>
        /// 打印COA
        /// </summary>
        public void PrintCOA()
        {
            // Stored certificates are reprinted from their saved values, with no new numbers or
            // records.
            List<Model.S_COAConfig> s_COAConfigs = new Dal.S_COAConfig().GetCOAByOrderID(_TOrder.OrderID);
            if (s_COAConfigs != null && s_COAConfigs.Count > 0)
            {
                PrintExist(s_COAConfigs);
            }
            else
            {
                try
                {
                    PirntNew();
                }
                catch
                {
                    // 中途打印失败时删掉本次已存的证书，重打时整单重新出证，编号也重新取
                    new Dal.S_COAConfig().DeleteCOAByOrderID(_TOrder.OrderID);
                    // Rethrown after the cleanup so the caller still sees the failure.
                    throw;
                }
            }

        }

        private void PirntNew()
        {

            //每支管子单独打印
            if (this.S_ClientCompanyConfig.IsPrintAllCOA == "1")
            {
                PrintEveryOne();
            }
            else
            {
                // One certificate per distinct product name across all sizes and batches of the
                // order.
                DataTable _ClientDT = _OrderDetails.DefaultView.ToTable(true, new string[] { "production_CNAME" });//每客户打印所有产品   
                int i = 1;
                // The expression column converts Size to a number so that sorting is numeric; string
                // sorting would put "100" before "20". Size may be a decimal such as "0.5".
                _OrderDetails.Columns.Add("SizeLength", typeof(decimal), "Size");
                foreach (DataRow item in _ClientDT.Rows)
                {
                    // The sort and copy repeat on each pass; the copy keeps the expression column,
                    // and rows arrive smallest size first, so drs[0] is the smallest-size row.
                    _OrderDetails.DefaultView.Sort = "SizeLength ASC";
                    _OrderDetails = _OrderDetails.DefaultView.ToTable();
                    // Other-goods rows are excluded, so a name with only such rows yields an empty
                    // array and Pirntdrs returns at once.
                    DataRow[] drs = _OrderDetails.Select(string.Format("production_CNAME='{0}' and production_type<>'2'", item[0]?.ToString().Replace("'", "''")));
                    Pirntdrs(drs, i);
                    i++;
                }
            }
        }

        private void PrintEveryOne()
        {
            int i = 1;
            // Groups by type and batch; numbering restarts for each group, so rows with Count 2
            // and 1 in one batch give "/1", "/2" and "/3".
            DataTable _ClientDT = _OrderDetails.DefaultView.ToTable(true, new string[] { "production_type", "BatchNo" });//每客户打印所有产品   
            for (int j = 0; j < _ClientDT.Rows.Count; j++)
            {
                DataRow[] drs = _OrderDetails.Select(string.Format("production_type='{0}' and batchNo='{1}'", _ClientDT.Rows[j]["production_type"].ToString().Replace("'", "''"), _ClientDT.Rows[j]["batchNo"].ToString().Replace("'", "''")));
                i = 1;
                foreach (DataRow item in drs)
                {
                    // One certificate per unit; a Count of 0 prints nothing for that row.
                    for (int k = Convert.ToInt32(item["count"]), l = 0; l < k; l++)
                    {
                        PrintEvertDataRowItem(item, i);
                        i++;
                    }

                }
            }
        }

        private void PrintEvertDataRowItem(DataRow item, int num)
        {

            // The raw column value is turned into the enum, so it must hold an integral type.
            var _type = (ProductionType)Enum.ToObject(typeof(ProductionType), item["production_type"]);
            // The other-goods type (ProductinType_III, 2) gets no certificate, and no COA number is requested for it.
            if (_type != ProductionType.ProductinType_III)
            {
                Model.S_COAConfig coaClass = new Model.S_COAConfig();
                // Amount holds one unit's size and unit, for example "5" and "ml" give "5ml".
                coaClass.Amount = Convert.ToDecimal(item["SIze"]).ToString() + item["Unit"].ToString();
                coaClass.ClientName = this._S_Client.Client_CName;
                coaClass.BatchNO = item["BatchNO"].ToString() + "/" + num.ToString();
                // Each certificate requests its own number before printing.
                coaClass.COANO = new Dal.S_COAConfig().GetCOANO(_S_Client.ID, _type);


                coaClass.ProductionNanme = item["production_CNAME"].ToString();
                coaClass.COATitle = this.S_ClientCompanyConfig.DeliverCompanyName;
                coaClass.ExpireDate = Convert.ToDateTime(item["ExpiryDate"]);
                coaClass.OrderID = this._TOrder.OrderID;
                coaClass.ProductionDate = Convert.ToDateTime(item["ProductionDate"]);
                coaClass.ClientID = this._TOrder.ClientID;
                coaClass.ProductionType = Convert.ToInt32(item["Production_Type"]);
                // The report date is always two days after the production date.
                coaClass.ReportDate = coaClass.ProductionDate.Value.AddDays(2);
                coaClass.SIze = item["Size"].ToString() + item["Unit"].ToString();
                GetCOAStanderValue(coaClass, _type);
                PrintModel(coaClass);
                Dal.S_COAConfig s_COA = new Dal.S_COAConfig();
                // Stored only after PrintModel returned, so a print failure leaves no record for
                // this certificate.
                s_COA.InserCOA(coaClass);
            }
        }

        private void Pirntdrs(DataRow[] drs, int i)
        {
            // An empty group produces no certificate and no number.
            if (drs.Length == 0) return;

            // The whole group takes the type of its first row; when that row is other goods,
            // nothing is printed or stored.
            var _type = (ProductionType)Enum.ToObject(typeof(ProductionType), drs[0]["production_type"]);
            Model.S_COAConfig coaClass = new Model.S_COAConfig();
            coaClass.SIze = "";
            decimal count = 0;
            List<string> contains = new List<string>();
            if (_type != ProductionType.ProductinType_III)
            {
                foreach (DataRow item in drs)
                {
                    // Lists distinct size and unit pairs in order joined by "/": 50ml, 100ml and
                    // 50ml give "50ml/100ml" after the trim.
                    if (!contains.Contains(item["Size"].ToString() + item["Unit"].ToString()))
                    {
                        coaClass.SIze = coaClass.SIze + item["Size"]?.ToString() + item["Unit"].ToString() + "/";
                    }
                    contains.Add(item["Size"]?.ToString() + item["Unit"].ToString());
                    // Total volume is Count times Size summed: 2×50 plus 1×100 gives "200" with
                    // the first row's unit.
                    count = count + Convert.ToInt32(item["Count"]) * Convert.ToDecimal(item["SIze"]);
                }
                coaClass.SIze = coaClass.SIze.TrimEnd('/');
                coaClass.Amount = count.ToString() + drs[0]["Unit"].ToString();
                coaClass.ClientName = this._S_Client.Client_CName;
                // Batch, dates and name come from the smallest-size row, although other rows of
                // the same name may carry other batches.
                coaClass.BatchNO = drs[0]["BatchNO"].ToString();
                coaClass.COANO = new Dal.S_COAConfig().GetCOANO(_S_Client.ID, _type);
                coaClass.ProductionNanme = drs[0]["production_CNAME"].ToString();
                coaClass.COATitle = this.S_ClientCompanyConfig.DeliverCompanyName;
                coaClass.ExpireDate = System.Convert.ToDateTime(drs[0]["ExpiryDate"]);
                coaClass.OrderID = this._TOrder.OrderID;
                coaClass.ProductionDate = Convert.ToDateTime(drs[0]["ProductionDate"]);
                coaClass.ClientID = this._TOrder.ClientID;
                coaClass.ProductionType = Convert.ToInt32(drs[0]["Production_Type"]);
                coaClass.ReportDate = coaClass.ProductionDate.Value.AddDays(2);
                GetCOAStanderValue(coaClass, _type);
                PrintModel(coaClass);
                Dal.S_COAConfig s_COA = new Dal.S_COAConfig();
                // The record is stored only after printing. A print failure removes the records
                // stored for the order, so a rerun prints every certificate again.
                s_COA.InserCOA(coaClass);
            }
        }

        /// <summary>
        /// 根据公司名产品类型输入不同标准
        /// </summary>
        /// <param name="coaClass"></param>
        /// <param name="type"></param>
        private void GetCOAStanderValue(Model.S_COAConfig coaClass, ProductionType type)
        {
            // One client-name match selects the QS codes and every other client the QMS codes;
            // types other than sheep and horse blood get none of these fields.
            if (_S_Client.Client_CName.Contains("博远"))
            {
                if (coaClass.ProductionType == (int)ProductionType.SheepBlood)
                {
                    coaClass.RedCellCJLStanded = "3.0-10.0";
                    coaClass.RedCellStanderd = "35-50%";
                    coaClass.TestResult = string.Format("本批产品符合QS701056:{0}质量标准规定,为合格产品。", coaClass.ProductionNanme);
                    coaClass.TestStanderd = "QS701056";
                    coaClass.PHStanderd = "7.1-8.0";
                }
                else if (coaClass.ProductionType == (int)ProductionType.HorseBlood)
                {
                    coaClass.RedCellCJLStanded = "3.0-10.0";
                    coaClass.RedCellStanderd = "32-48%";
                    coaClass.TestResult = string.Format("本批产品符合QS701057:{0}质量标准规定,为合格产品。", coaClass.ProductionNanme);
                    coaClass.TestStanderd = "QS701057";
                    coaClass.PHStanderd = "7.1-8.0";
                }
            }
            else 
            {
                if (coaClass.ProductionType == (int)ProductionType.SheepBlood)
                {
                    coaClass.RedCellCJLStanded = "3.0-10.0";
                    coaClass.RedCellStanderd = "35-50%";
                    coaClass.TestResult = string.Format("本批产品符合QMS-F025:{0}质量标准规定,为合格产品。", coaClass.ProductionNanme);
                    coaClass.TestStanderd = "QMS-F025";
                    coaClass.PHStanderd = "7.1-8.0";
                }
                else if (coaClass.ProductionType == (int)ProductionType.HorseBlood)
                {
                    coaClass.RedCellCJLStanded = "3.0-10.0";
                    coaClass.RedCellStanderd = "32-48%";
                    coaClass.TestResult = string.Format("本批产品符合QMS-F026:{0}质量标准规定,为合格产品。", coaClass.ProductionNanme);
                    coaClass.TestStanderd = "QMS-F026";
                    coaClass.PHStanderd = "7.1-8.0";
                }
            }
            // The description depends on the product name; the 抗凝 branch and the default write the
            // same text.
            if (coaClass.ProductionNanme.Contains("脱纤维"))
            {
                coaClass.ProdcutionDes = "鲜红/无凝块/无纤维/无杂质/分层后无溶血";
            }
            else if (coaClass.ProductionNanme.Contains("抗凝"))
            {
                coaClass.ProdcutionDes = "鲜红/无凝块/无杂质/分层后无溶血";
            }
            else
            {
                coaClass.ProdcutionDes = "鲜红/无凝块/无杂质/分层后无溶血";
            }
        }

        private void PrintExist(List<Model.S_COAConfig> s_COAConfigs)
        {

            // Each reprint goes through PrintModel, so it also writes a fresh .doc under the
            // current month.
            foreach (Model.S_COAConfig s_COAConfig in s_COAConfigs)
            {
                PrintModel(s_COAConfig);

            }
        }


        private void PrintModel(Model.S_COAConfig s_COAConfig)
        {
            Hashtable map = new Hashtable();
            var strTempldatePath = "";
            // Any type other than SheepBlood uses the horse template; ProductionType must be set
            // or .Value throws.
            if (s_COAConfig.ProductionType.Value == (int)ProductionType.SheepBlood)
            {
                strTempldatePath = Environment.CurrentDirectory + "\\COATemplate\\" + S_ClientCompanyConfig.COASheepTemp;
            }
            else
            {
                strTempldatePath = Environment.CurrentDirectory + "\\COATemplate\\" + S_ClientCompanyConfig.COAHorseTemp;
            }

            FastReportHelpLib fastReportHelpLib = new FastReportHelpLib();
            // Every public property goes into the map under its own name, so the template fields
            // must use the same names.
            foreach (PropertyInfo prop in s_COAConfig.GetType().GetProperties())
            {
                var value = prop.GetValue(s_COAConfig, null);
                // A value whose text holds two or more colons is taken as a date-time and
                // shortened to yyyy-MM-dd. Any such value must parse as a date, or
                // Convert.ToDateTime throws.
                if (value != null && value.ToString().Length - value.ToString().Replace(":", "").Length >= 2)
                {
                    value = Convert.ToDateTime(value).ToString("yyyy-MM-dd");
                }
                map.Add(prop.Name, value);

            }
            fastReportHelpLib.ProReport(map, strTempldatePath);
            // The folder uses the client's short name and the current month, not the production
            // date.
            string savePath = System.IO.Path.Combine(PrinterConfig.Instance.FileSavePath, "COA", _S_Client.Client_SName, DateTime.Now.ToString("yyyyMM"));
            if (!Directory.Exists(savePath)) Directory.CreateDirectory(savePath);
            // The file is named by today's date and the COA number, so each certificate keeps its
            // own file.
            fastReportHelpLib.ReportToFile(Path.Combine(savePath, DateTime.Now.ToString("yyyyMMdd") + "_" + s_COAConfig.COANO + ".doc"), "WORD");

            //直接打印
            fastReportHelpLib.PreviewOrPrint(true,printName);
        }

    }
}
