/*
 * A window for handling one after-sale request on a mall order. The constructor stores two ids,
 * and the Loaded handler then fills, in order, the order lines, the request images with the result
 * options, and the stored request details. afterOrderID selects the request that is shown and
 * saved, while morderid selects the order lines and the images. The user picks a result and edits
 * the note before saving, or saves every listed image into a chosen folder through the static
 * downloadImage.
 */
using Newtonsoft.Json;
using RalbeDex._0.Dal;
using RalbeDex._0.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0.Mall
{
    /// <summary>
    /// FrmAfterOrderDeal.xaml 的交互逻辑
    /// </summary>
    public partial class FrmAfterOrderDeal : Window
    {
        /// <summary>
        /// Key of the after-sale record: it is read by LoadAfterDetail and passed to
        /// SetAfterOrderState on save.
        /// </summary>
        private string afterOrderID;
        /// <summary>
        /// Key of the mall order, used for both the detail lines and the image list.
        /// </summary>
        private string morderid;
        private Dal.M_AterOrder dal = new Dal.M_AterOrder();

        public FrmAfterOrderDeal(string afterOrderid, string orderid)
        {
            InitializeComponent();
            afterOrderID = afterOrderid;
            morderid = orderid;
            // The constructor only stores the ids; nothing is queried until the window has loaded.
            this.Loaded += FrmAfterOrderDeal_Loaded;
        }

        private void FrmAfterOrderDeal_Loaded(object sender, RoutedEventArgs e)
        {
            LoadOrderDetail();
            // Also fills the result options, so it runs before LoadAfterDetail selects the stored
            // state.
            LoadImages();
            LoadAfterDetail();

        }

        private void LoadImages()
        {
            List<M_AfterOrderImages> images = dal.GetAfterOrderImage(morderid);
            lbImages.ItemsSource = images;
            // Result choices come from the OrderAfterSaleState dictionary type, with the entry
            // whose Fid is 1 left out.
            cbxResult.ItemsSource = from r in Dal.S_dictionary.GetType("OrderAfterSaleState") where r.Fid != 1 select r;
        }

        private void LoadAfterDetail()
        {
            // Only the first row is used; when no row comes back, the fields keep their defaults
            // and no result is selected.
            DataTable dt = dal.GetAfterOrlderById(afterOrderID);
            if (dt != null && dt.Rows.Count > 0)
            {
                tbkTitle.Text = dt.Rows[0]["Client_SName"].ToString() + "  售后";
                tbkClientName.Text = dt.Rows[0]["ClientName"].ToString();
                tbkIssueNote.Text = dt.Rows[0]["IssueNote"].ToString();
                tbkReportDate.Text = dt.Rows[0]["ReportDate"].ToString();
                tbxResolutionNote.Text = dt.Rows[0]["ResolutionNote"].ToString();
                tbkResoluDate.Text = dt.Rows[0]["ResolutionDate"].ToString();
                // If the stored state matches none of the options, nothing is selected, and saving
                // asks for a choice first.
                cbxResult.SelectedValue = dt.Rows[0]["OrderAfterSaleState"].ToString();
            }
        }

        private void LoadOrderDetail()
        {
            Dal.M_Order morderDal = new Dal.M_Order();

            // Each row is shown as plain text, e.g. name "A", spec "5", unit "ml", count 2,
            // sizetype "box" gives "A  5ml  2box ".
            DataTable dtdetail = morderDal.GetOrderDetail(morderid);
            foreach (DataRow item in dtdetail.Rows)
            {
                ListBoxItem newlbitem = new ListBoxItem();
                newlbitem.Content = string.Format("{0}  {1}{2}  {3}{4} ", item["productionName"], item["spec"], item["unit"], item["count"], item["sizetype"]);
                lbMOrderDetail.Items.Add(newlbitem);
            }
        }

        private void btnSave_clicked(object sender, RoutedEventArgs e)
        {
            // A result must be picked; the resolution note may be left empty.
            if (cbxResult.SelectedItem == null)
            {
                MessageBox.Show("请选择处理意见");
                return;
            }
            string resnote = tbxResolutionNote.Text;
            // If an item is selected but its value is null, an empty string is saved as the
            // result.
            string resresult = cbxResult.SelectedValue?.ToString() ?? "";
            if (dal.SetAfterOrderState(afterOrderID, resnote, resresult))
            {
                MessageBox.Show("保存成功");
            }
            else
                MessageBox.Show("保存失败");
        }

        private void btn_DownPis(object sender, RoutedEventArgs e)
        {
            string filepath = "";
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "选择文件所在文件夹目录";
            // Cancelling the folder dialog leaves without downloading anything.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                filepath = dialog.SelectedPath;
            }
            else
            {
                return;
            }

            bool allDown = true;
            foreach (var lbItem in lbImages.Items)
            {
                // downloadImage runs before the && so every image is attempted even after one
                // fails; with the operands swapped, the first failure would skip the rest.
                allDown = downloadImage((lbItem as M_AfterOrderImages).ImagePath, filepath) && allDown;
            }
            // Success is shown only when every image was saved.
            MessageBox.Show(allDown ? "下载成功" : "部分图片下载失败");
        }

        /// <summary>
        /// Fetches one image through the WebApiUrl app setting and saves it as a .jpg in filePath.
        /// Imgurl is appended to the query string as it stands, without URL encoding. Returns
        /// false when the image could not be saved.
        /// </summary>
        public static bool downloadImage(string Imgurl, string filePath)
        {
            try
            {

                // ServicePointManager settings are process-wide, so this also affects any later
                // requests in the application.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                string url = ConfigurationManager.AppSettings["WebApiUrl"] + "/Images/Get?id=" + Imgurl;
                WebRequest wReq = WebRequest.Create(url);
                using WebResponse wResp = wReq.GetResponse();
                using Stream stream = wResp.GetResponseStream();
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                using FileStream open_write = new FileStream(Path.Combine(filePath, Guid.NewGuid().ToString() + ".jpg"), FileMode.OpenOrCreate, FileAccess.Write);
                byte[] bt = new byte[512];
                int size = 0;
                // Copies in 512-byte chunks until Read returns 0; a 1300-byte image is read as
                // 512, 512 and 276 bytes.
                while ((size = stream.Read(bt, 0, bt.Length)) > 0)
                {
                    // 写入到本地文件的字节流中;   
                    open_write.Write(bt, 0, size);
                }
                // The using declarations close the file and the response when the method returns.
                return true;
            }
            catch (Exception error)
            {
                // The error goes to the console; the caller reports the failed download.
                Console.WriteLine("***************保存图片报错了,错误{0}****************", error.Message);
                return false;
            }
        }

    }
}
