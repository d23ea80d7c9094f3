/*
 * Asks for a batch number and an expiry date. On OK the dialog stores them in the public fields
 * BatchNo and dtValidDate and closes with DialogResult true; Cancel closes it with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0
{
    /// <summary>
    /// OtherProDetail.xaml 的交互逻辑
    /// </summary>
    public partial class OtherProDetail : Window
    {
        /// <summary>
        /// 效期
        /// </summary>
        public DateTime dtValidDate;
        /// <summary>
        /// 批号
        /// </summary>
        public string BatchNo;
        public OtherProDetail()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 保存批号和效期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Clicked(object sender, RoutedEventArgs e)
        {
            // With no date chosen, the click does nothing and the dialog stays open, so
            // dtValidDate is only set together with a true result.
            if (dpValidDate.SelectedDate == null) return;
            BatchNo=tbxBatchNo.Text;
            dtValidDate= dpValidDate.SelectedDate.Value;
            this.DialogResult = true;
        }
        private void btnCancleClicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
