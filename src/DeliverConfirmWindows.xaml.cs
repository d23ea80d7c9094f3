/*
 * Shows a list of orders for the user to confirm as delivered, through one shared window instance.
 * Callers take the window from the static property, fill dtOrder, then show it, and on Loaded the
 * grid binds to that table. Confirming sends each row's ID to the data layer, one row at a time,
 * then closes; cancelling only closes.
 */
using System.Windows;

namespace RalbeDex._0
{
    public partial class DeliverConfirmWindows : Window
    {
        private static DeliverConfirmWindows deliverConfirm;
        public static DeliverConfirmWindows _DeliverConfirmWindows
        {
            get
            {
                if (deliverConfirm == null)
                {
                    deliverConfirm = new DeliverConfirmWindows();
                    return deliverConfirm;
                }
                else
                {
                    return deliverConfirm;
                }

            }
        }
        public DeliverConfirmWindows()
        {
            InitializeComponent();
            Loaded += DeliverConfirmWindows_Loaded;

            Closing += DeliverConfirmWindows_Closing;
        }

        private void DeliverConfirmWindows_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the shared instance makes the next property access build a fresh window,
            // since a closed WPF window cannot be shown again.
            deliverConfirm = null;
        }

        public System.Data.DataTable dtOrder = new System.Data.DataTable();//定义成员名
        private void DeliverConfirmWindows_Loaded(object sender, RoutedEventArgs e)
        {
            dgOrder.ItemsSource = dtOrder.DefaultView;//设置数据源为赋值完成后的dtOrder
        }

        private void btnEntureClicked(object sender, RoutedEventArgs e)
        {
            System.Data.DataTable dt = this.dtOrder;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                //确认完成送达
                Dal.T_Order order = new Dal.T_Order();
                order.DeliverConfirmOrder(dt.Rows[i]["ID"].ToString());
            }
            Close();
        }

        private void btnCancleClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
