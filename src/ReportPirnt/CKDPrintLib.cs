/*
 * Builds a delivery-note Word document for one order and saves it under the configured save
 * folder. The constructor loads the order's detail rows, the client, the order header and the
 * client config, and picks the template from that config. PrintCKD fills the header bookmarks,
 * then walks the detail rows grouped by product and batch. It writes table rows either through the
 * comma-separated ContentColumns mapping (with OtherSituation filling computed cells) or through
 * the fixed SetCyviNor layout. OtherSituation adds each AllMoney value to amountAllMoney, which
 * the constructor alone zeroes, so use one instance for each print. The running total is written
 * to the AmountAllMoney bookmark before the spare rows are trimmed and the file is saved.
 */
using CommonLib;
using RalbeDex._0.Dal;
using RalbeDex._0.Model;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows;
namespace RalbeDex._0.ReportPirnt
{
    public class CKDPrintLib
    {
        /// <summary>
        /// Created inside PrintCKD and shared with SetCyviNor and OtherSituation, which write into
        /// its first table; the finally block of PrintCKD closes it.
        /// </summary>
        WordHelper wdHelp;
        DataTable _OrderDetails;
        Model.T_Order _TOrder;
        Model.S_ClientCompany _S_Client;
        ClientConfigViewModel S_ClientCompanyConfig;
        string wordTemplate;
        /// <summary>
        /// Passed by ref to the Word interop calls to fill their optional arguments.
        /// </summary>
        object missing = Missing.Value;
        /// <summary>
        /// Running sum of every AllMoney cell written by OtherSituation; SetCyviNor rows do not add
        /// to it.
        /// </summary>
        decimal amountAllMoney = 0;

        /// <summary>
        /// Every lookup runs here, so the instance holds one snapshot of the order and the client
        /// config for the print that follows.
        /// </summary>
        public CKDPrintLib(string orderID, int clientid)
        {
            amountAllMoney = 0;
            _OrderDetails = new Dal.T_Order_Detail().GetDetali(orderID, clientid);
            _S_Client = new Dal.S_ClientCompany().GetClient(clientid);
            _TOrder = new Dal.T_Order().GetOrderModel(orderID);
            S_ClientCompanyConfig = new Dal.S_ClientCompanyConfig().GetClientConfig(clientid);
            // The template path is relative to the process working directory, not the executable's
            // folder, so a different start directory looks for the template elsewhere.
            wordTemplate = Environment.CurrentDirectory + "\\出库单Template\\" + S_ClientCompanyConfig.CKDTemp;
        }
        public void PrintCKD()
        {
            // Each entry maps by position to table column i+1, so "Production_CName,BatchNo,Count"
            // fills cells 1 to 3. This line sits outside the try, so a null ContentColumns throws
            // straight to the caller.
            string[] columns = S_ClientCompanyConfig.ContentColumns.Split(',');
            // Stays empty until the save path is built; the finally block shows the success
            // message only when it is non-empty.
            string path = "";
            try
            {
                int seqNo = 1;
                wdHelp = new WordHelper();
                wdHelp.CreateOneDocument(wordTemplate, missing, missing, missing);
                #region FillIdentify
                try
                {
                    wdHelp.GoToBookMark("DeliveryName");
                    // The consignee text is a fixed literal rather than a value from the order;
                    // the date below uses "/" as a custom-format separator, which follows the
                    // current culture.
                    wdHelp.InsertText("王明"); //收货人                    
                    wdHelp.GoToBookMark("DeliveryDate");
                    // DeliveryName and DeliveryDate are written without checking the bookmark
                    // result, unlike the optional bookmarks below.
                    wdHelp.InsertText(Convert.ToDateTime(_TOrder.DeliverPlanDate).ToString("yyyy/MM/dd"));

                    bool hasCompanyName = wdHelp.GoToBookMark("CompanyName");
                    if (hasCompanyName)
                    {
                        wdHelp.InsertText(S_ClientCompanyConfig.DeliverCompanyName);
                    }
                    // A failure on this second company bookmark is swallowed, so header filling
                    // goes on to SubHeading.
                    try
                    {
                        bool hasCompanyName1 = wdHelp.GoToBookMark("CompanyName1");
                        if (hasCompanyName1)
                        {
                            wdHelp.InsertText(S_ClientCompanyConfig.DeliverCompanyName);
                        }
                    }
                    catch
                    {

                    }
                    bool hasSubHeading = wdHelp.GoToBookMark("SubHeading");
                    if (hasSubHeading)
                    {
                        wdHelp.InsertText(S_ClientCompanyConfig.CKDSubTitle);
                    }
                }
                catch (Exception)
                {
                    // 表头填写出错就不再往下做，由外层报错，不保存缺表头的出库单
                    throw;
                }
                #endregion
                // Appending first makes cRow the template's last existing row; with 2 template
                // rows the table grows to 3 and writing starts at row 2. Every written row then
                // appends one more, so two empty rows always trail the data.
                wdHelp.WordDocument.Tables[1].Rows.Add(ref missing);
                int cRow = wdHelp.WordDocument.Tables[1].Rows.Count - 1;
                //开始写入datatable
                DataTable dt = _OrderDetails.DefaultView.ToTable(true, new string[] { "prodcuitonID", "BatchNo" });
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    int CurrentCount = 1;
                    // Single quotes are doubled so that an ID or batch containing an apostrophe
                    // does not break the filter expression.
                    System.Data.DataRow[] batchRows = _OrderDetails.Select(string.Format("prodcuitonID='{0}' and batchNo='{1}'"
                        , dt.Rows[j]["prodcuitonID"].ToString().Replace("'", "''"), dt.Rows[j]["batchNo"].ToString().Replace("'", "''")));
                    foreach (DataRow item in batchRows)
                    {
                        // Other-goods rows (type "2") are skipped here and written after this
                        // loop. Sizes below 110, or any size for the client matched here, give one
                        // table row per detail row; otherwise the branch below writes one row per
                        // unit.
                        if (item["production_type"].ToString() != "2" && (Convert.ToInt32(item["sizeNum"]) < 110 || _S_Client.Client_CName.Contains("蓝海")))
                        {
                            int Count = Convert.ToInt32(item["Count"]);
                            // Clients whose name contains 恒 use a fixed eleven-column layout from
                            // SetCyviNor and ignore the configured ContentColumns.
                            if (_S_Client.Client_CName.Contains("恒"))
                            {
                                SetCyviNor(item, cRow, true);
                                cRow++;
                            }
                            else
                            {
                                // The generic copy fills a cell first; the special column names
                                // below then overwrite that same cell in the same pass.
                                for (int i = 0; i < columns.Length; i++)
                                {
                                    if (item.Table.Columns.Contains(columns[i]))
                                    {
                                        wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = item[columns[i]].ToString();
                                    }
                                    if (columns[i].ToLower() == "batchno")
                                    {
                                        // For this client match the batch cell keeps the bare
                                        // batch number with no unit range.
                                        if (_S_Client.Client_CName.Contains("蓝海")) 
                                        {
                                            wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = item[columns[i]].ToString();
                                        }
                                        else if (Count == 1)
                                        {
                                            // Unit range within the group, for example rows with
                                            // Count 3 then 2 in batch B give "B/1-3" and then
                                            // "B/4-5".
                                            wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = item[columns[i]].ToString() + "/" + CurrentCount.ToString();
                                        }
                                        else
                                        {
                                            wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = item[columns[i]].ToString() + "/" + CurrentCount.ToString() + "-" + (CurrentCount + Count - 1);

                                        }
                                    }
                                    else if (columns[i].ToLower() == "productiondatestr")
                                    {
                                        // Uses the batch text before the first '/'; a batch
                                        // without '/' is used whole, and "ABC/3" gives "ABC".
                                        wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = item["batchno"].ToString().Split('/')[0];
                                    }

                                    // Passing Count makes AllMoney cover every unit on this row;
                                    // productionno receives the row's first unit number.
                                    OtherSituation(i, columns, cRow, item, Count, false, CurrentCount);

                                    // Written last, so the count cell shows the parsed integer
                                    // even when another rule touched it.
                                    if (columns[i].ToLower() == "count")
                                    {
                                        wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = $"{Count}";
                                    }
                                }

                                cRow++;
                                seqNo++;
                                // Advances numbering by this row's units so the next detail row of
                                // the same batch continues the range.
                                CurrentCount = CurrentCount + Convert.ToInt32(item["Count"].ToString());
                                // Keeps a spare empty row ahead of cRow for the next write.
                                wdHelp.WordDocument.Tables[1].Rows.Add(ref missing);
                            }
                        }
                        else if (item["production_type"].ToString() != "2" && !(Convert.ToInt32(item["sizeNum"]) < 110))
                        {
                            if (_S_Client.Client_CName.Contains("恒"))
                            {
                                SetCyviNor(item, cRow, true);
                                cRow++;
                            }
                            else
                            {
                                // One table row per unit: Count 3 with CurrentCount 1 gives three
                                // rows labelled "/1", "/2" and "/3", each with count "1"; a Count
                                // of 0 writes nothing.
                                int Count = Convert.ToInt32(item["Count"]);
                                for (int r = 0; r < Count; r++)
                                {
                                    for (int k = 0; k < columns.Length; k++)
                                    {
                                        if (item.Table.Columns.Contains(columns[k]))
                                        {
                                            wdHelp.WordDocument.Tables[1].Cell(cRow, k + 1).Range.Text = item[columns[k]].ToString();
                                        }
                                        // For this client match the size cell gets a "/袋" suffix
                                        // after the generic copy.
                                        if (_S_Client.Client_CName.Contains("康达"))
                                        {
                                            if (columns[k].ToLower() == "size")
                                            {
                                                wdHelp.WordDocument.Tables[1].Cell(cRow, k + 1).Range.Text = item[columns[k]].ToString() + "/袋";
                                            }
                                        }
                                        if (columns[k].ToLower() == "batchno")
                                        {
                                            // For this client match batch and unit number are
                                            // joined with "-", and for all other clients with "/".
                                            if (_S_Client.Client_CName.Contains("康达"))
                                            {
                                                if (item["Production_CNAME"].ToString() == "血D")
                                                {
                                                    wdHelp.WordDocument.Tables[1].Cell(cRow, k + 1).Range.Text = item[columns[k]].ToString() + "-" + CurrentCount.ToString();
                                                }
                                                else
                                                {
                                                    wdHelp.WordDocument.Tables[1].Cell(cRow, k + 1).Range.Text = item[columns[k]].ToString() + "-" + CurrentCount.ToString();

                                                }
                                            }
                                            else
                                            {
                                                wdHelp.WordDocument.Tables[1].Cell(cRow, k + 1).Range.Text = item[columns[k]].ToString() + "/" + CurrentCount.ToString();
                                            }

                                        }

                                        if (columns[k].ToLower() == "count")
                                        {
                                            wdHelp.WordDocument.Tables[1].Cell(cRow, k + 1).Range.Text = "1";
                                        }
                                        else if (columns[k].ToLower() == "productiondatestr")
                                        {
                                            wdHelp.WordDocument.Tables[1].Cell(cRow, k + 1).Range.Text = item["batchno"].ToString().Split('/')[0];
                                        }

                                        // Count 1 makes each unit row carry one unit's AllMoney,
                                        // so the summed total equals that of a single multi-unit
                                        // row.
                                        OtherSituation(k, columns, cRow, item, 1, false, CurrentCount);


                                    }
                                    cRow++;
                                    seqNo++;
                                    CurrentCount++;
                                    wdHelp.WordDocument.Tables[1].Rows.Add(ref missing);
                                }
                            }
                        }
                    }

                    // Other-goods rows of the same group come after its goods rows. batchRows is
                    // not empty here because each pair in dt was taken from _OrderDetails.
                    var otherRows = batchRows.CopyToDataTable().Select("production_type='2'");
                    foreach (var itemother in otherRows)
                    {
                        int Count = Convert.ToInt32(itemother["Count"]);
                        for (int k = 0; k < columns.Length; k++)
                        {
                            if (itemother.Table.Columns.Contains(columns[k]))
                            {
                                wdHelp.WordDocument.Tables[1].Cell(cRow, k + 1).Range.Text = itemother[columns[k]].ToString();
                            }


                            // isother selects plain unit-price pricing with no size factor;
                            // CurrentCount is not advanced for these rows.
                            OtherSituation(k, columns, cRow, itemother, Count, true, CurrentCount);

                        }
                        cRow++;
                        seqNo++;
                        wdHelp.WordDocument.Tables[1].Rows.Add(ref missing);
                    }
                }
                // The total is written only when the template has the bookmark, formatted with up
                // to two decimals, so 12.50 prints as "12.5" and 12.00 as "12".
                if (wdHelp.GoToBookMark("AmountAllMoney"))
                {
                    wdHelp.InsertText(amountAllMoney.ToString("0.##"));
                }

                // Removes the two trailing spare rows. With no data rows written, the second
                // delete removes the template's own last row.
                wdHelp.WordDocument.Tables[1].Rows.Last.Delete();
                wdHelp.WordDocument.Tables[1].Rows.Last.Delete();
                // Folder per client and per delivery month, created on demand.
                path = Path.Combine(PrinterConfig.Instance.FileSavePath, "出库单", _S_Client.Client_CName, System.Convert.ToDateTime(this._TOrder.DeliverPlanDate).ToString("yyyy-MM"));
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // The file name is client, delivery date and order ID, so each order of the same
                // client and day keeps its own delivery note.
                path = Path.Combine(path, _S_Client.Client_CName + this._TOrder.DeliverPlanDate.Value.ToString("yyyy-MM-dd") + "_" + this._TOrder.OrderID + ".doc");
                wdHelp.SaveAs(path);
            }
            catch (Exception ex)
            {
                // 出错时没有保存，不再报保存成功
                path = "";
                // Shows the full exception text; nothing is saved and nothing is rethrown to the
                // caller.
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // Close runs in its own try, so a null wdHelp (failure before it was created) or a
                // close error ends in a message rather than an exception.
                try
                {
                    wdHelp.Close();
                    // The success message appears only after the document closed without error.
                    if (path != "") MessageBox.Show("保存成功,文件名：" + path);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Fixed eleven-column row. TryParse leaves a value at 0 on bad input, so price cells show
        /// "0" instead of throwing.
        /// </summary>
        private void SetCyviNor(DataRow item, int cRow, bool v)
        {
            decimal unitPrice = 0;
            decimal.TryParse(item["UnitPrice"].ToString(), out unitPrice);
            decimal sizeNum = 0;
            decimal.TryParse(item["SizeNum"].ToString(), out sizeNum);
            int count = 0;
            int.TryParse(item["Count"].ToString(), out count);
           
            wdHelp.WordDocument.Tables[1].Cell(cRow, 1).Range.Text = item["ExpiryDate"].ToString();
            wdHelp.WordDocument.Tables[1].Cell(cRow, 2).Range.Text = item["Production_CName"].ToString();
            wdHelp.WordDocument.Tables[1].Cell(cRow, 3).Range.Text = item["BatchNo"].ToString();
            wdHelp.WordDocument.Tables[1].Cell(cRow, 4).Range.Text = item["Size"].ToString();
            wdHelp.WordDocument.Tables[1].Cell(cRow, 5).Range.Text = item["PackUnit"].ToString();
            wdHelp.WordDocument.Tables[1].Cell(cRow, 6).Range.Text = item["Count"].ToString();
            // Per-piece price is unit price times size, and the total multiplies by count: 2.5, 10
            // and 3 give "25" and "75".
            wdHelp.WordDocument.Tables[1].Cell(cRow, 7).Range.Text = (unitPrice * sizeNum).ToString("0.##");
            wdHelp.WordDocument.Tables[1].Cell(cRow, 8).Range.Text = (unitPrice * sizeNum * count).ToString("0.##");
            // Every "H" is removed from the batch number, not only a leading one.
            wdHelp.WordDocument.Tables[1].Cell(cRow, 9).Range.Text = item["BatchNo"].ToString().Replace("H","");
            wdHelp.WordDocument.Tables[1].Cell(cRow, 10).Range.Text = "-";
            wdHelp.WordDocument.Tables[1].Cell(cRow, 11).Range.Text = "-";

            // Appends the spare row itself, so callers only advance cRow.
            wdHelp.WordDocument.Tables[1].Rows.Add(ref missing);
        }

        /// <summary>
        /// 其他情况输入
        /// </summary>
        /// <param name="i"></param>
        /// <param name="columns"></param>
        /// <param name="cRow"></param>
        /// <param name="item"></param>
        /// <param name="count"></param>
        /// <param name="isother"></param>
        private void OtherSituation(int i, string[] columns, int cRow, System.Data.DataRow item, int count, bool isother, int productionNo)
        {
            // DBNull and empty prices skip both price rules, so those cells keep whatever the
            // generic copy wrote.
            if (!string.IsNullOrEmpty(item["UnitPrice"].ToString()))
            {
                // Goods rows price by size: unitprice 0.8 with SizeNum 100 and count 2 shows "80"
                // and "160" and adds 160 to the total. The cells use double, the running total
                // uses decimal.
                if (!isother)
                {
                    if (columns[i].ToLower() == "unitprice")
                    {
                        wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = (Convert.ToDouble(item["unitprice"].ToString()) * Convert.ToDouble(item["SizeNum"])).ToString("0.##");
                    }
                    if (columns[i].ToLower() == "allmoney")
                    {
                        wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = (Convert.ToDouble(item["unitprice"].ToString()) * Convert.ToDouble(item["SizeNum"]) * count).ToString("0.##");
                        amountAllMoney += Convert.ToDecimal(item["unitprice"].ToString()) * Convert.ToDecimal(item["SizeNum"]) * count;
                    }
                }
                else
                {
                    // Other-goods rows show the raw unit price, and AllMoney is unit price times
                    // count.
                    if (columns[i].ToLower() == "unitprice")
                    {
                        wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = Convert.ToDouble(item["unitprice"].ToString()).ToString("0.##");
                    }
                    if (columns[i].ToLower() == "allmoney")
                    {
                        wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = (Convert.ToDouble(item["unitprice"].ToString()) * count).ToString("0.##");
                        amountAllMoney += Convert.ToDecimal(item["unitprice"].ToString()) * count;
                    }
                }
            }
            // Matched exactly, without lowering case, and written as a literal dash.
            if (columns[i] == "-")
            {
                wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = "-";

            }
            // Shows the unit number the caller passed in.
            if (columns[i].ToLower() == "productionno")
            {
                wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = productionNo.ToString();

            }
            // A column named 未灭活 prints its own name as a fixed text.
            if (columns[i].ToLower() == "未灭活")
            {
                wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = "未灭活";

            }
            if (columns[i].ToLower() == "batchdate")
            {
                // A DBNull ProductionDate throws here, which ends PrintCKD through its outer
                // catch.
                wdHelp.WordDocument.Tables[1].Cell(cRow, i + 1).Range.Text = Convert.ToDateTime(item["ProductionDate"]).ToString("yyyyMMdd");

            }
        }
    }
}
