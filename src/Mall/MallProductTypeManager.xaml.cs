/*
 * Shows every product type in lvTypes and lets the user add one, edit the selected one, or switch
 * its valid flag. After each change, and whenever the page loads, it reads all types again through
 * Dal.M_ProductType.GetAll and binds the result. Selecting a row copies its order and name into
 * tbxOrder and tbxType, and Add and Modify read those boxes back. Add and Modify need the order
 * text to parse as an integer. Modify and the toggle need a selected row.
 */
using RalbeDex._0.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalbeDex._0.Mall
{
    /// <summary>
    /// MallProductTypeManager.xaml 的交互逻辑
    /// </summary>
    public partial class MallProductTypeManager : Page, PageInterface
    {
        public MallProductTypeManager()
        {
            InitializeComponent();
            // The list is filled on Loaded, not in the constructor, so it is read again each time
            // WPF raises Loaded for this page.
            this.Loaded += MallProductTypeManager_Loaded;
        }

        private void MallProductTypeManager_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
        private void LoadData()
        {
            var list = Dal.M_ProductType.GetAll();
            // Each call binds a fresh read from Dal, so rows added or changed through Dal become
            // visible.
            lvTypes.ItemsSource = list;
        }

        public void SelectClientChanged(S_ClientCompany s_Client)
        {
            
        }

        private void lvTypes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void btnAdd_clicked(object sender, RoutedEventArgs e)
        {
            
            // Nothing is saved unless the user presses OK.
            if (MessageBox.Show("是否添加","警告",MessageBoxButton.OKCancel)==MessageBoxResult.OK)
            {
               
                    int order;
                    // For example, "12" passes, while "12a" or an empty box fails and shows the
                    // message in the else branch.
                    bool sus = int.TryParse(tbxOrder.Text, out order);
                    if (sus)
                    {
                        // A new type always starts valid ("1"), and its name is taken as typed.
                        M_ProductType type = new M_ProductType() { IsValid = "1", DisplayOrder = Convert.ToInt32(tbxOrder.Text), TypeName = tbxType.Text };
                        Dal.M_ProductType.Add(type);
                        MessageBox.Show("添加成功");
                        LoadData();
                    }
                    else
                    {
                        MessageBox.Show("请在排序中输入数字");
                    }

               
            }
        }

        private void btnModify_clicked(object sender, RoutedEventArgs e)
        {
            int order;
            bool sus = int.TryParse(tbxOrder.Text, out order);
            if (!sus)
            {
                MessageBox.Show("请在排序中输入数字");
                return;
            }
            // The order check runs first, so with bad order text and no selection the user sees
            // only the number message.
            if ( lvTypes.SelectedItem==null)
            {
                MessageBox.Show("请选中需要修改的产品类型");
                return;
            }
            if (MessageBox.Show("是否修改","警告",MessageBoxButton.OKCancel)==MessageBoxResult.OK)
            {
                    // IsValid is kept from the selected row, so an edit leaves a disabled category
                    // disabled.
                    M_ProductType product = new M_ProductType() { IsValid = (lvTypes.SelectedItem as M_ProductType).IsValid, DisplayOrder = Convert.ToInt32(tbxOrder.Text), TypeName = tbxType.Text };
                // The selected row's ID tells Update which record to overwrite.
                product.ID=(lvTypes.SelectedItem as M_ProductType).ID;
                    Dal.M_ProductType.Update(product);
                    MessageBox.Show("修改成功");
                    LoadData();
                

            }
        }

        private void btnAnUse_clicked(object sender, RoutedEventArgs e)
        {
            if (lvTypes.SelectedItem == null)
            {
                MessageBox.Show("请选中需要修改的产品类型");
                return;
            }
                
                  // "1" becomes "0", and any other value, null included, becomes "1".
                  if ((lvTypes.SelectedItem as M_ProductType).IsValid=="1")
                  {
                    Dal.M_ProductType.ChangeUse((lvTypes.SelectedItem as M_ProductType).ID, "0");
                  }
                  else
                  {
                    Dal.M_ProductType.ChangeUse((lvTypes.SelectedItem as M_ProductType).ID, "1");
                }
                MessageBox.Show("修改成功");
                    LoadData();
                

            
        }

        private void lvTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lvTypes.SelectedItem != null)
            {
                // A cleared selection skips this block and leaves both boxes holding their last
                // text.
                M_ProductType type =lvTypes.SelectedItem as M_ProductType;
              
                tbxOrder.Text = type.DisplayOrder.ToString()??"";
                tbxType.Text = type.TypeName;
            }
        }

        private void gdProducts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
