/*
 * Dialog that edits a batch number, batch date and front text, starting from the values passed in.
 * OK copies the controls back into the properties and closes with true; the other button closes
 * with false.
 */
using System;
using System.Windows;

namespace RalbeDex._0
{
    /// <summary>
    /// SelectProductionDataBatchNoFrm.xaml 的交互逻辑
    /// </summary>
    public partial class SelectProductionDataBatchNoFrm : Window
    {
        public string BatchNo { set; get; }
        public DateTime BatchDate { set; get; }
        public string ForntText { set; get; }
        public SelectProductionDataBatchNoFrm(string batchNo, DateTime batchDate)
        {
            InitializeComponent();

            BatchNo = batchNo;
            BatchDate = batchDate;

            xpDate.SelectedDate = BatchDate;
            tbNo.Text = BatchNo.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no date picked the cast throws, and the catch shows a message and keeps the
                // dialog open.
                BatchDate = (DateTime)xpDate.SelectedDate;
                BatchNo = tbNo.Text;
                ForntText = tbxFont.Text;
            }
            catch
            {
                MessageBox.Show("请在批号中输入数字");
                return;
            }
            DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
