/*
 * Edits the per-client report and template settings held in a ClientConfigViewModel. On load, the
 * template combo boxes are filled with file lists from folders under the working directory.
 * Selecting a client replaces the view model with the one read from Dal.S_ClientCompanyConfig and
 * rebinds the page, and the modify button writes it back.
 */
using RalbeDex._0.CommonLib;
using RalbeDex._0.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0.Pages
{
    /// <summary>
    /// ClientConfigPage.xaml 的交互逻辑
    /// </summary>
    public partial class ClientConfigPage : Page,PageInterface
    {
        ClientConfigViewModel ClientConfigViewModel = new ClientConfigViewModel(); 
        S_ClientCompany _client;
        public ClientConfigPage()
        {
            InitializeComponent();
            Loaded += ClientConfigPage_Loaded;
        }

        private void ClientConfigPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Each combo box gets its own list from GetPathFile. The two COA boxes read one folder
            // and the two label boxes read another.
            cbxCOATemplet1.ItemsSource=        ConvertCommonClass.GetPathFile(System.Environment.CurrentDirectory + "\\COATemplate");
            cbxCOATemplet.ItemsSource = ConvertCommonClass.GetPathFile(System.Environment.CurrentDirectory + "\\COATemplate");
            cbxLabelSheepTemplet.ItemsSource = ConvertCommonClass.GetPathFile(System.Environment.CurrentDirectory + "\\LableTemplate");
            cbxLabelHorseTemplet.ItemsSource = ConvertCommonClass.GetPathFile(System.Environment.CurrentDirectory + "\\LableTemplate");
            cbxWordTemplet.ItemsSource = ConvertCommonClass.GetPathFile(System.Environment.CurrentDirectory + "\\出库单Template");
            cbxWordTempletNew.ItemsSource = ConvertCommonClass.GetPathFile(System.Environment.CurrentDirectory + "\\CKDNewTemplate");
        }
        public void SelectClientChanged(S_ClientCompany s_Client)
        {
            _client = s_Client;
            Dal.S_ClientCompanyConfig clientCompanyConfig = new Dal.S_ClientCompanyConfig();
            // The view model is replaced, not updated, so DataContext is reassigned below. It is
            // replaced before SelectedIndex is set, so the SelectionChanged handler writes into
            // the new object.
            ClientConfigViewModel = clientCompanyConfig.GetClientConfig(s_Client.ID);
            // IsPrintAllCOA is a string flag, and only "1" checks the box.
            cbxIsPrintEvery.IsChecked = ClientConfigViewModel.IsPrintAllCOA == "1";
            cbxCKDMerge.SelectedIndex = ClientConfigViewModel.MergeTypes;
            DataContext = ClientConfigViewModel;
        }

        private void btnModifyReport_Click(object sender, RoutedEventArgs e)
        {
            Dal.S_ClientCompanyConfig clientCompanyConfig = new Dal.S_ClientCompanyConfig();
            // Before the update, the checkbox state is copied into the view model explicitly, with
            // checked stored as "1" and unchecked as "0". If UpdateClientConfig returns false, no
            // message is shown.
            ClientConfigViewModel.IsPrintAllCOA = cbxIsPrintEvery.IsChecked .Value?"1":"0";
            if (clientCompanyConfig.UpdateClientConfig(ClientConfigViewModel))
            {
                MessageBox.Show("保存成功");
            }
        }

        private void cbxCKDMerge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps MergeTypes in step with the combo box index, so the next save stores the
            // current choice.
            ClientConfigViewModel.MergeTypes = cbxCKDMerge.SelectedIndex;
        }
    }
}
