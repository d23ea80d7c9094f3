/*
 * A page for maintaining products: it lists all products, fills an edit form from the selected
 * one, and adds, modifies or deletes records from the form's values. On load, the type combo is
 * filled from the ProductionType enum, and the full product list is fetched into both the list box
 * and the cached list. GetModel builds a record from the form for every write. Each successful
 * write refetches the cache, and the search box filters that cache by short name.
 */
using RalbeDex._0.CommonLib;
using RalbeDex._0.Dal;
using RalbeDex._0.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0.Pages
{
    /// <summary>
    /// ProductionManager.xaml 的交互逻辑
    /// </summary>
    public partial class ProductionManager : Page, PageInterface
    {
        /// <summary>
        /// Cache of all products, filtered by the search box; it is replaced after each successful
        /// write.
        /// </summary>
        List<Model.S_Production> list = new List<Model.S_Production>();
        public ProductionManager()
        {
            InitializeComponent();

            this.Loaded += ProductionManager_Loaded;
        }

        private void ProductionManager_Loaded(object sender, RoutedEventArgs e)
        {
            cbxProductionType.Items.Clear();
            // GetFields on an enum also returns its value__ instance field, whose type is an
            // integer, so the IsEnum check keeps only the members, in declaration order.
            foreach (var item in typeof(ProductionType).GetFields())
            {
                if (item.FieldType.IsEnum)
                {
                    cbxProductionType.Items.Add(item.Name);
                }
            }
            cbxProductionType.SelectedIndex = 0;
            list = Dal.S_Production.GetAllProductions();
            lbProductions.ItemsSource = list;
        }

        private void lbProducSelectChanged(object sender, SelectionChangedEventArgs e)
        {
            // Replacing ItemsSource clears the selection and raises this event with no selected
            // item, which the null check skips.
            if (lbProductions.SelectedItem == null) return;
            SetProduction(lbProductions.SelectedItem as Model.S_Production);
        }

        private void SetProduction(Model.S_Production model)
        {
           
            tbxProductionDesc.Text = model.Remark;
            tbxProductionName.Text = model.Production_CName;
            tbxProductionPartNo.Text = model.ProductinCode;
            cbxProductionType.SelectedIndex = model.Production_Type.Value;
            tbxProductionSName.Text = model.Production_SName;
            tbxProductionVaildDays.Text = model.Expiry_Days.Value.ToString();
            tbxProductBatchNoDays.Text = model.Batch_EarlyDays.Value.ToString();
        }

        private Model.S_Production GetModel()
        {
            Model.S_Production newmodel = new Model.S_Production();


            newmodel.Production_CName = tbxProductionName.Text;
            newmodel.Remark = tbxProductionDesc.Text;
            newmodel.ProductinCode = tbxProductionPartNo.Text;
            newmodel.Production_SName = tbxProductionSName.Text;
            // Records written from the form are always marked as not deleted.
            newmodel.IsDelete = "0";
            newmodel.Production_Type = cbxProductionType.SelectedIndex;
            int days = 0;
            // TryParse leaves 0 on failure, so "30" saves 30 and "abc" or "" saves 0.
            int.TryParse(tbxProductionVaildDays.Text, out days);
            newmodel.Expiry_Days = days;
            // The batch days are read the same way, so an empty or non-numeric entry saves 0.
            int earlyDays = 0;
            int.TryParse(tbxProductBatchNoDays.Text, out earlyDays);
            newmodel.Batch_EarlyDays = earlyDays;

            return newmodel;
        }

        private void BtnSaveProdction_Click(object sender, RoutedEventArgs e)
        {
            // Insert sends the form values with no ID set.
            Model.S_Production model = GetModel();
            bool r = Dal.S_Production.InsertProductions(model);
            if (r)
            {
                // The cache is refreshed together with the list so that a later search includes
                // the new record.
                lbProductions.ItemsSource = list = Dal.S_Production.GetAllProductions();
                MessageBox.Show("添加成功");
            }
        }

        private void btnModifyProdction_Click(object sender, RoutedEventArgs e)
        {
            if (lbProductions.SelectedItem == null) return;
            Model.S_Production model = GetModel();
            // Every field except ID comes from the form, so unsaved edits in the form are written
            // as well.
            model.ID = (lbProductions.SelectedItem as Model.S_Production).ID;
            bool r = Dal.S_Production.UpdateProduction(model);
            if (r)
            {
                lbProductions.ItemsSource = list = Dal.S_Production.GetAllProductions();
                MessageBox.Show("修改成功");
            }
        }

        private void btnDeleteProdction_Click(object sender, RoutedEventArgs e)
        {
            if (lbProductions.SelectedItem == null) return;
            // Delete also builds the full record from the form and adds the selected ID.
            Model.S_Production model = GetModel();
            model.ID = (lbProductions.SelectedItem as Model.S_Production).ID;
            bool r = Dal.S_Production.DeleteProduction(model);
            if (r)
            {
                lbProductions.ItemsSource = list = Dal.S_Production.GetAllProductions();
                MessageBox.Show("修改成功");
            }
        }

        /// <summary>
        /// Required by PageInterface; a client change has no effect on this page.
        /// </summary>
        public void SelectClientChanged(Model.S_ClientCompany s_Client)
        {
        }

        private void tbxSearchChanged(object sender, TextChangedEventArgs e)
        {

            // Searches against the cached list, which each add, modify and delete reloads.
            lbProductions.ItemsSource = list;
            // Contains is case-sensitive, and an empty search text matches every product.
            var q = from r in list where r.Production_SName.Contains(tbxSearch.Text) select r;
            lbProductions.ItemsSource = q;
        }
    }
}
