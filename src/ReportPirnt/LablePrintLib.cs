/*
 * Prints blood product labels for one order through FastReport templates. The constructor loads
 * the order, its detail rows, the client and the client's label config. PrintLable then runs
 * PrintNewLable once for horse blood and once for sheep blood, each pass starting with a fresh
 * report and a counter reset to 1. For each unit counted in the detail rows, a label number and a
 * barcode are produced, IsPirnt decides whether that label prints, and LablePrint appends its
 * prepared pages to the shared report. The report is sent to the printer whenever the running
 * count is a multiple of 50, and the remainder is sent when the pass ends.
 */
using CommonLib;
using Microsoft.Office.Interop.Word;
using RalbeDex._0.CommonLib;
using RalbeDex._0.Model;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;

namespace RalbeDex._0.ReportPirnt
{
    public class LablePrintLib
    {

        /// <summary>
        /// Detail rows of the order; each PrintNewLable pass overwrites the RowFilter on its
        /// DefaultView.
        /// </summary>
        DataTable _OrderDetails;
        T_Order _TOrder;
        S_ClientCompany _S_Client;
        ClientConfigViewModel S_ClientCompanyConfig;
        ProductionType _ProductionType;
        /// <summary>
        /// Running unit count within a pass, starting at 1; it drives the flush every 50 labels.
        /// </summary>
        int count = 1;

        /// <summary>
        /// Printer names are read when this object is created, so later config changes do not reach
        /// an existing instance.
        /// </summary>
        string printerNameSheep = PrinterConfig.Instance.SheepPrinterName;
        string printerNameHorse = PrinterConfig.Instance.HorsePrinterName;

        /// <summary>
        /// Report being filled; PrintLable replaces it before each pass and LablePrint replaces it
        /// after each flush.
        /// </summary>
        FastReportHelpLib rpt = new FastReportHelpLib();

        public LablePrintLib(string orderID, int clientid)
        {
            _OrderDetails = new Dal.T_Order_Detail().GetDetali(orderID);
            _S_Client = new Dal.S_ClientCompany().GetClient(clientid);
            _TOrder = new Dal.T_Order().GetOrderModel(orderID);

            S_ClientCompanyConfig = new Dal.S_ClientCompanyConfig().GetClientConfig(clientid);
        }

        public bool PrintLable(string lableNum, ProductionType productionType)
        {
            // Full-width commas are converted so lists typed with either comma split the same way
            // in IsPirnt.
            lableNum = lableNum.Replace("，", ",");
            // The requested type only filters in IsPirnt; both passes still run and walk their
            // rows.
            _ProductionType = productionType;
            var oldPrintedData = Dal.T_ClientProductInfo.GetOrderModel(_TOrder.ID);

            count = 1;
            rpt = new FastReportHelpLib();
            // 打印新的
            PrintNewLable(lableNum, ProductionType.HorseBlood);

            count = 1;
            rpt = new FastReportHelpLib();
            PrintNewLable(lableNum, ProductionType.SheepBlood);

            MessageBox.Show("打印成功！");
            return true;

        }

        private void PrintNewLable(string lableNum, ProductionType productionType)
        {
            // The filter compares production_type with the enum's integer value; ToTable(true,
            // ...) then yields the distinct product and batch pairs among the matching rows.
            _OrderDetails.DefaultView.RowFilter = string.Format("production_type='{0}'", (int)productionType);
            var productionIDs = _OrderDetails.DefaultView.ToTable(true, "prodcuitonID", "BatchNo");

            for (int i = 0; i < productionIDs.Rows.Count; i++)
            {
                // Label numbers restart at 1 for each product and batch pair and run across all of
                // its rows, e.g. two rows with Count 3 and 2 give numbers 1 through 5.
                int num = 1;
                // Select searches the whole table, not the filtered view.
                DataRow[] details = _OrderDetails.Select(string.Format("prodcuitonID='{0}' and batchNo='{1}'", productionIDs.Rows[i]["prodcuitonID"], productionIDs.Rows[i]["batchNo"]));
                foreach (DataRow item in details)
                {
                    for (int k = 0; k < Convert.ToInt32(item["Count"]); k++)
                    {
                        // Batch text is the batch number, a slash and the label number, e.g. batch
                        // B1 with label 3 gives B1/3; for one matched client name the bare batch
                        // number is used instead.
                        string batchNo = item["BatchNO"]?.ToString() + "/" + num.ToString();
                        if (_S_Client.Client_CName.Contains("安图"))
                        {
                            batchNo = item["BatchNO"].ToString();
                        }
                        string companyName = S_ClientCompanyConfig.DeliverCompanyName;
                        string standerd = item["Size"].ToString() + item["Unit"]?.ToString();
                        string cname = item["production_Cname"].ToString();
                        string partNO = item["ProductinCode"].ToString();
                        string vaildDate = item["Productiondate"].ToString();
                        string NO = num.ToString();
                        string BatchDate = Convert.ToDateTime(item["Productiondate"]).ToString("yyyyMMdd");
                        string BatchDateOut = Convert.ToDateTime(item["ExpiryDate"]).ToString("yyyy/MM/dd");
                        // A barcode is fetched for every unit, whether or not its label prints.
                        string barcode = Dal.T_Barcode.Getbarcode();

                        // Shelf life in whole days between the production and expiry dates.
                        int ValidDays = (Convert.ToDateTime(item["ExpiryDate"]) - Convert.ToDateTime(item["Productiondate"])).Days;
                        string ClientName = _S_Client.Client_CName;
                        if (IsPirnt(num, lableNum, item["production_type"].ToString()))
                        {
                            LablePrint(batchNo, companyName, standerd, cname, partNO, BatchDateOut, NO, BatchDate,
                                            barcode, item["production_type"].ToString(), ValidDays, ClientName, Convert.ToDateTime(item["Productiondate"]));
                        }

                        T_ClientProductInfo tClientProductInfo = new T_ClientProductInfo()
                        {
                            Barcode = barcode,
                            BatchNo = batchNo,
                            Num = num,
                            OrderID = _TOrder.ID,
                            ProductionName = cname,
                            companyName = companyName,
                            Date = BatchDate,
                            ProductionID = Convert.ToInt32(productionIDs.Rows[i][0]),
                            Spec = standerd,
                            vaildDate = BatchDateOut,
                            ProductionType = item["production_type"].ToString(),
                            ProductionCode = partNO
                        };
                        num++;
                        count++;

                    }
                }
            }
            // Sends the pages left after the last 50-label flush to the printer for this pass's
            // type.
            if (productionType == ProductionType.HorseBlood)
            {
                rpt.PrintPrepare(printerNameHorse);
            }
            else
            {
                rpt.PrintPrepare(printerNameSheep);
            }
        }

        /// <summary>
        /// Fills the template parameters for one label and appends its prepared pages to rpt.
        /// </summary>
        private void LablePrint(string strbatch, string companyName, string standerd, string cname, string partNO,
            string vaildDate, string NO, string BatchDate, string barcode, string productintype, int validDays, string clientName, DateTime productionDate)
        {
            string fileName = "";
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            // BatchNO depends on the client name: one client gets every H removed, another gets
            // the text cut at its last slash, e.g. B1/3 becomes B1; the rest get the text
            // unchanged.
            if (_S_Client.Client_CName.Contains("安图"))
            {
                ht.Add("BatchNO", strbatch.Replace("H", ""));
            }
            else if (_S_Client.Client_CName.Contains("群青"))
            {
                var trimIndex = strbatch.LastIndexOf("/");
                ht.Add("BatchNO", strbatch.Substring(0, trimIndex));
            }
            else
            {
                ht.Add("BatchNO", strbatch);
            }


            ht.Add("CompanyName", companyName);
            ht.Add("Standerd", standerd);
            ht.Add("CName", cname);
            ht.Add("PartNO", partNO);
            ht.Add("VaildDate", vaildDate);
            ht.Add("NUM", NO);
            ht.Add("BatchDate", BatchDate);
            ht.Add("BatchDateDate", productionDate.ToString("yyyy/MM/dd"));
            // The batch text up to the first slash, i.e. the batch number without the label
            // number.
            ht.Add("BatchDateYGSW", strbatch.Split('/')[0]);
            ht.Add("Barcode", barcode);
            ht.Add("ValidDays", validDays);
            ht.Add("ClientName", clientName);


            // Type code "1" picks the config's horse template, and any other code picks the sheep
            // template.
            if (productintype == "1")
            {
                fileName = Environment.CurrentDirectory + "\\LableTemplate\\" + S_ClientCompanyConfig.HorseLableTemp;
                if (_S_Client.Client_CName.Contains("阳光"))
                {
                    ht.Add("Transcode", "BM003脱纤维马血");
                }
            }
            else
            {
                fileName = Environment.CurrentDirectory + "\\LableTemplate\\" + S_ClientCompanyConfig.SheepLableTemp;
                if (_S_Client.Client_CName.Contains("阳光"))
                {
                    ht.Add("Transcode", "BM002脱纤维羊血");
                }
            }
            rpt.ProReport(ht, fileName);
            rpt.Prepare();

            // For one matched client, a second template is prepared from the same parameters,
            // giving two pages per label.
            if (_S_Client.Client_CName.Contains("阳光"))
            {
                rpt.ProReport(ht, Environment.CurrentDirectory + "\\LableTemplate\\阳关生物新.frx");
                rpt.Prepare();
            }
            // count also includes units whose labels were skipped, so a flush only happens when a
            // printed label falls on a multiple of 50.
            if (count % 50 == 0)
            {
                if (productintype == "1")
                {
                    rpt.PrintPrepare(printerNameHorse);
                }
                else
                {
                    rpt.PrintPrepare(printerNameSheep);
                }
                rpt = new FastReportHelpLib();
            }
        }

        /// <summary>
        /// Decides whether label number batchNo, on a row of the given type, should print.
        /// </summary>
        private bool IsPirnt(int batchNo, string lableNum, string productionType)
        {
            // Rows of another type are skipped unless all types were requested.
            if (((int)_ProductionType).ToString() != productionType && _ProductionType != ProductionType.all) return false;
            // 这里去判断 有没有指定的标签
            if (string.IsNullOrEmpty(lableNum)) return true;
            // lableNum is either a comma list such as "1,3,5" or one range such as "2-4", which
            // matches 2, 3 and 4. In "1,2-4", 1 matches through the list, but 3 does not, because
            // the range part "1,2" is not a number and the catch returns false.
            var arr = lableNum.Split(',');
            if (arr.Contains(batchNo.ToString())) return true;

            var arr2 = lableNum.Split('-');
            if (arr2.Count() >= 2)
            {
                try
                {
                    int FirstNum = Convert.ToInt32(arr2[0]);
                    int endNum = Convert.ToInt32(arr2[1]);
                    if (batchNo >= FirstNum && batchNo <= endNum)
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

    }
}
