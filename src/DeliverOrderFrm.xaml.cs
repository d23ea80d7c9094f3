/*
 * Dialog that records shipment of one order, identified by the two ids passed in. On load the
 * courier combo box lists the dictionary entries of type DeliveryCompany. Shipping passes courier
 * text, tracking number, weight and remark to the data layer and closes with true only when that
 * call succeeds. A confirmed cancel calls the cancel-delivery method and closes with false.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0
{
    public partial class DeliverOrderFrm : Window
    {
        string _orderid = "";
        string _morderid = "";
        public DeliverOrderFrm(string orderid, string morderid)
        {
            InitializeComponent();
            Loaded += DeliverOrderFrm_Loaded;
            _orderid = orderid;
            _morderid = morderid;
        }
        private void DeliverOrderFrm_Loaded(object sender, RoutedEventArgs e)
        {
            List<Model.S_dictionary> deliverlist = Dal.S_dictionary.GetType("DeliveryCompany");
            cbxDeliverCompany.ItemsSource = deliverlist;
        }
        private void btnDeliverClicked(object sender, RoutedEventArgs e)
        {
            //发货
            //1.发货公司
            string deliver = cbxDeliverCompany.Text;
            //2.快递单号
            string deliverOrderNO = tbxDeliverOrderNO.Text;
            //3.重量
            double d = 0;
            // Empty or unparsable weight leaves d at 0, so "abc" is sent as "0" instead of being
            // rejected.
            double.TryParse(tbxWeight.Text, out d);
            Dal.T_Order order = new Dal.T_Order();
            if (order.DeliverOrder(_orderid, _morderid, deliver, deliverOrderNO, d.ToString(), tbxRemark.Text))
            {
                DialogResult = true;
            }
            else
            {
                MessageBox.Show("发货失败");
            }
        }

        private void btnCancleClicked(object sender, RoutedEventArgs e)
        {
            // Choosing Cancel in the prompt leaves the dialog open and calls nothing.
            if (MessageBox.Show(this, "是否取消发货", "警告", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                //确认则禁用发货状态
                Dal.T_Order order = new Dal.T_Order();
                order.CancleDeliverOrder(_orderid, _morderid);
                DialogResult = false;
            }
        }
    }
}
