/*
 * Lists all products and opens FrmProductEdit to add or change one. A further button switches
 * whether a product is shown in the shop. Each of these actions reloads the whole grid from the
 * data layer afterwards.
 */
using RalbeDex._0.Model;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0.Mall
{
    /// <summary>
    /// MallProductManager.xaml 的交互逻辑
    /// </summary>
    public partial class MallProductManager : Page,PageInterface
    {
        private Dal.M_Productions dal = new Dal.M_Productions();
        public MallProductManager()
        {
            InitializeComponent();
            this.Loaded += MallProductManager_Loaded;
        }

        private void MallProductManager_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            gdProducts.ItemsSource = dal.GetAllProductions();
        }

        public void SelectClientChanged(S_ClientCompany s_Client)
        {
        }

        private void gdProducts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnAdd_Clicked(object sender, RoutedEventArgs e)
        {
            // Passing null opens the editor on a new product. The grid reloads however the dialog
            // was closed, because the editor may already have saved.
            FrmProductEdit frm = new FrmProductEdit(null);
            frm.ShowDialog();
            LoadData();
        }

        private void btnModify_Clicked(object sender, RoutedEventArgs e)
        {
            if (gdProducts.SelectedItem == null)
            {
                MessageBox.Show("请选中商品");
                return;
            }

            Model.M_Productions model = gdProducts.SelectedItem as Model.M_Productions;

            // The editor re-reads the product by ID instead of reusing the grid item, so a failed
            // or cancelled edit leaves this row untouched.
            FrmProductEdit frm = new FrmProductEdit(model.ID);
            frm.ShowDialog();
            LoadData();
        }

        private void btn_notUseClicked(object sender, RoutedEventArgs e)
        {
            if (gdProducts.SelectedItem == null)
            {
                MessageBox.Show("请选中商品");
                return;
            }
            Model.M_Productions model = gdProducts.SelectedItem as Model.M_Productions;
            // A product is switched off only when IsValid is "1". Any other value is treated as
            // hidden, and the prompt offers to show it and sets it to "1".
            if (model.IsValid == "1")
            {
                if (MessageBox.Show("是否不在商店展示此商品", "警告", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    dal.SetProductState(model.ID, "0");
                }
            }
            else
            {
                if (MessageBox.Show("是否在商店展示此商品", "警告", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    dal.SetProductState(model.ID, "1");
                }
            }
            // Reloads so the row shows its new state and the next click offers the other action.
            LoadData();
        }
    }
}
