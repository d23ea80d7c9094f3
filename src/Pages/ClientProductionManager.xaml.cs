/*
 * Links products to the selected client and sets a unit price for each link. The left list holds
 * every product from Dal.S_Production and is filtered in memory by name. The right list is a
 * DataView of the client's product rows from Dal.T_ClientProduction and is filtered through
 * RowFilter. The add, delete and price-save handlers write through Dal.T_ClientProduction, and
 * where rows change they query again to rebind the right list.
 */
using RalbeDex._0.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RalbeDex._0.Pages
{
    /// <summary>
    /// ClientProductionManager.xaml 的交互逻辑
    /// </summary>
    public partial class ClientProductionManager : Page,PageInterface
    {
        S_ClientCompany _Client ;
        /// <summary>
        /// The full product list is loaded once in Loaded. The name search filters this list and
        /// restores it when the search box is cleared.
        /// </summary>
        List<S_Production> _listProducts = null;
        public ClientProductionManager()
        {
            InitializeComponent();
            Loaded += ClientProductionManager_Loaded;
        }

        private void ClientProductionManager_Loaded(object sender, RoutedEventArgs e)
        {
            _listProducts = Dal.S_Production.GetAllProductions();
            lbProductions.ItemsSource = _listProducts;
        }
        public void SelectClientChanged(S_ClientCompany s_Client)
        {
            _Client = s_Client;
            // Each rebind uses DefaultView of a newly queried table, so a RowFilter set on the
            // previous view does not carry over.
            lbProductionsClient.ItemsSource = new Dal.T_ClientProduction().GetClientProduciton(s_Client.ID).DefaultView;
        }

        private void ClientProductionAdd_Click(object sender, RoutedEventArgs e)
        {
            if (lbProductions.SelectedItem == null || _Client == null)
                return;
            // Items in lbProductions are S_Production objects, so the cast yields the chosen
            // product's ID.
            int ID = (lbProductions.SelectedItem as S_Production).ID;
            Dal.T_ClientProduction t_ClientProduction = new Dal.T_ClientProduction();
            t_ClientProduction.InsertClientPro(_Client.ID, ID);
            lbProductionsClient.ItemsSource = new Dal.T_ClientProduction().GetClientProduciton(_Client.ID).DefaultView;
            SelectClientChanged(_Client);
        }

        private void ClientProductionUnitSave_Click(object sender, RoutedEventArgs e)
        {
            if (lbProductionsClient.SelectedItem == null)
            {
                MessageBox.Show("请选择客户产品");
                return;
            }
            // The link row's own ID column identifies what UpdateClientProUnit changes, not the
            // product ID.
            string ID = (lbProductionsClient.SelectedItem as DataRowView)["ID"].ToString();

            double price = 0;
            try
            {
                price = Convert.ToDouble(tbxUnitPrice.Text);
            }
            catch
            {
                MessageBox.Show("请在单价输入数字");
                return;
            }
            Dal.T_ClientProduction t_ClientProduction = new Dal.T_ClientProduction();
            if (t_ClientProduction.UpdateClientProUnit(ID, price ))
            {
                MessageBox.Show("保存成功");
            }
            else
            {
                MessageBox.Show("保存失败");
            }
        }

        private void DeleteClientPro_Click(object sender, RoutedEventArgs e)
        {
            Dal.T_ClientProduction t_ClientProduction = new Dal.T_ClientProduction();
            var button = sender as Button;
            // The button's DataContext is the DataRowView of the row it belongs to, so the ID read
            // here is that row's link ID.
            string ID= (button.DataContext as DataRowView).Row["ID"].ToString();
            t_ClientProduction.DeleteClientPro(ID);
            lbProductionsClient.ItemsSource = new Dal.T_ClientProduction().GetClientProduciton(_Client.ID).DefaultView;
        }

        private void lbProductionsClientSelected_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbProductionsClient.SelectedItem == null)
                return;
            string UnitPrice= (lbProductionsClient.SelectedItem as DataRowView)["UnitPrice"].ToString();
            tbxUnitPrice.Text = UnitPrice;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty((sender as TextBox).Text))
            {
                // Contains is case-sensitive, so typing "abc" does not match a name that contains
                // "ABC".
                List<S_Production> ls = _listProducts.Where(r => r.Production_SName.Contains((sender as TextBox).Text)).ToList();
                lbProductions.ItemsSource = ls;
            }
            else
                lbProductions.ItemsSource = _listProducts;
        }

        private void tbxProductClientSearch(object sender, TextChangedEventArgs e)
        {
            string TextSearch = (sender as TextBox).Text;
            DataView dt = lbProductionsClient.ItemsSource as System.Data.DataView;
            if (dt == null)
                return;
            // Escapes the text for a DataView LIKE pattern: *, %, [ and ] become bracketed
            // literals, and a single quote is doubled. For example, a'b* becomes a''b[*], which
            // gives the filter Production_SName like '*a''b[*]*'.
            StringBuilder escaped = new StringBuilder();
            foreach (char c in TextSearch)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    escaped.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    escaped.Append("''");
                else
                    escaped.Append(c);
            }
            dt.RowFilter = "Production_SName like '*"+ escaped + "*'";
        }
    }
}
