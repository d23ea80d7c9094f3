/*
 * Shows and edits one client company record together with its current sheep-blood and horse-blood
 * COA numbers. A client arrives either from MainWindow's static selection when the page loads or
 * through SelectClientChanged. It is stored in the S_ClientCompany field and copied into a
 * ClientManagerViewModel that the page binds to. The COA text boxes are filled from
 * Dal.S_COAConfig and saved back one product type at a time. The add, modify and delete buttons
 * build a fresh S_ClientCompany from the view model, call the static Dal.S_ClientCompany methods,
 * then ask the main window to reload its client list.
 */
using RalbeDex._0.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalbeDex._0.Pages
{
    /// <summary>
    /// ClientCompanyManager.xaml 的交互逻辑
    /// </summary>
    public partial class ClientCompanyManager : Page,PageInterface
    {
        /// <summary>
        /// The currently selected client starts as an empty instance and is replaced by the main
        /// window's selection or by SelectClientChanged. SetCoa and both COA save handlers read its
        /// ID.
        /// </summary>
        S_ClientCompany S_ClientCompany = new S_ClientCompany();
        /// <summary>
        /// One view model lives for the page's whole lifetime. SetViewModel overwrites its
        /// properties instead of replacing it, so bindings keep pointing at the same object.
        /// </summary>
        ClientManagerViewModel viewmodel = new ClientManagerViewModel();
        public ClientCompanyManager()
        {
            InitializeComponent();
            // Loading waits for Loaded, so the main window's selection is read when the page is
            // shown rather than when it is constructed.
            Loaded += ClientCompanyManager_Loaded;
        }

        private void ClientCompanyManager_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = viewmodel;
            if (MainWindow.S_ClientCompany != null)
            {
                // The field must be set before SetViewModel, because SetCoa reads
                // S_ClientCompany.ID and not the argument passed to SetViewModel.
                S_ClientCompany = MainWindow.S_ClientCompany;
                SetViewModel(MainWindow.S_ClientCompany);
            }
        }

        public void SelectClientChanged(S_ClientCompany s_ClientCompany)
        {
            S_ClientCompany = s_ClientCompany;
            SetViewModel(s_ClientCompany);
        }

        void SetViewModel(S_ClientCompany s_ClientCompany)
        {
            // A null client leaves the view model and the COA boxes showing whatever was loaded
            // last.
            if (s_ClientCompany!=null)
            {
                viewmodel.ClientID = s_ClientCompany.ID;  
                viewmodel.ClientName = s_ClientCompany.Client_CName;
                viewmodel.ClientSName = s_ClientCompany.Client_SName;
                viewmodel.ClientAddr = s_ClientCompany.Client_Addr;
                viewmodel.Remark = s_ClientCompany.Remark;
                Dal.S_COAConfig s_COAConfig = new Dal.S_COAConfig();
                // The COA number is queried once per product type here for the view model. SetCoa
                // then queries again and writes the results into the text boxes.
                viewmodel.NowHorseCOANO = s_COAConfig.GetCOANO(s_ClientCompany.ID, CommonLib.ProductionType.HorseBlood);
                viewmodel.NowSheepCOANO = s_COAConfig.GetCOANO(s_ClientCompany.ID, CommonLib.ProductionType.SheepBlood);
                DataContext = viewmodel;
                SetCoa();
            }
        }
        void SetCoa()
        {
            // Each line builds its own Dal.S_COAConfig and queries by the stored client ID. Any
            // user edit in these boxes is overwritten whenever a client is loaded.
            tbxNowSheepCOA.Text = new Dal.S_COAConfig().GetCOANO(S_ClientCompany.ID, CommonLib.ProductionType.SheepBlood);
            tbxNowHorseCOA.Text = new Dal.S_COAConfig().GetCOANO(S_ClientCompany.ID, CommonLib.ProductionType.HorseBlood);
        }

        /// <summary>
        /// Stamps the save with the current time and calls InserCOA with ProductionType SheepBlood. Only the
        /// sheep text box is saved here.
        /// </summary>
        private void ButtonSaveSheepCOA_Click(object sender, RoutedEventArgs e)
        {
            S_COAConfig s_COAConfig = new S_COAConfig();
            s_COAConfig.ClientID = S_ClientCompany.ID;
            s_COAConfig.COANO = tbxNowSheepCOA.Text;
            s_COAConfig.ProductionType = (int)CommonLib.ProductionType.SheepBlood;
            s_COAConfig.ReportDate = DateTime.Now;
            if (new Dal.S_COAConfig().InserCOA(s_COAConfig))
            {
                MessageBox.Show("修改成功");
            }
            else
                MessageBox.Show("修改失败");
        }

        private void ButtonHorseCOANum_Click(object sender, RoutedEventArgs e)
        {
            S_COAConfig s_COAConfig = new S_COAConfig();
            s_COAConfig.ClientID = S_ClientCompany.ID;
            s_COAConfig.COANO = tbxNowHorseCOA.Text;
            // Horse uses HorseBlood where the sheep handler uses SheepBlood. These two values must
            // stay paired with their text boxes.
            s_COAConfig.ProductionType = (int)CommonLib.ProductionType.HorseBlood;
            s_COAConfig.ReportDate = DateTime.Now;
            if (new Dal.S_COAConfig().InserCOA(s_COAConfig))
            {
                MessageBox.Show("修改成功");
            }
            else
                MessageBox.Show("修改失败");
        }

        /// <summary>
        /// Order matters: InsertClient returns the new ID, the main window client list is
        /// refreshed, and then a config row is created for it. That row is what ClientConfigPage
        /// later loads for this client.
        /// </summary>
        private void BtnSaveClient_Click(object sender, RoutedEventArgs e)
        {
            S_ClientCompany client = new S_ClientCompany();
            client.Client_CName = viewmodel.ClientName;
            client.Client_SName = viewmodel.ClientSName;
            client.Client_Addr = viewmodel.ClientAddr;
            client.Remark = viewmodel.Remark;
            client.IsDelete = "0";
            int clientId = Dal.S_ClientCompany.InsertClient(client);
            // SetClient on the main window reloads its client list, so the newly inserted client
            // appears there.
            MainWindow main = Application.Current.MainWindow as MainWindow;
            main.SetClient();
            new Dal.S_ClientCompanyConfig().InsertClietConfig(clientId);
        }

        private void btnModifyClient_Click(object sender, RoutedEventArgs e)
        {
            S_ClientCompany client = new S_ClientCompany();
            // ClientID holds the ID from the last SetViewModel call. The update therefore targets
            // the client loaded last, using whatever text the bound fields hold now.
            client.ID = viewmodel.ClientID;
            client.Client_CName = viewmodel.ClientName ;
            client.Client_SName = viewmodel.ClientSName ;
            client.Client_Addr = viewmodel.ClientAddr;
            client.Remark = viewmodel.Remark ;
            Dal.S_ClientCompany.UpdateClient(client);
            MainWindow main = Application.Current.MainWindow as MainWindow;
            main.SetClient();
        }

        private void btnDeleteClient_Click(object sender, RoutedEventArgs e)
        {
            // Only the ID is filled in. It comes from the view model, so the deleted client is the
            // one loaded last into this page.
            S_ClientCompany client = new S_ClientCompany();
            client.ID = viewmodel.ClientID;
            Dal.S_ClientCompany.DeleteClient(client);
            MainWindow main = Application.Current.MainWindow as MainWindow;
            main.SetClient();
        }
    }
    /// <summary>
    /// A bindable copy of the editable client fields and the two current COA numbers. Each property
    /// setter raises PropertyChanged with its own name.
    /// </summary>
    public class ClientManagerViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// This is a plain field, not a property, so it raises no change notification. Only the
        /// modify and delete handlers read it.
        /// </summary>
        public int ClientID;
        private string clientName;

        public string ClientName
        {
            get { return clientName; }
            set { clientName = value; RaisePropertyChanged("ClientName"); }
        }

        private string clientSName;

        public string ClientSName
        {
            get { return clientSName; }
            set { clientSName = value; RaisePropertyChanged("ClientSName"); }
        }

        private string remark;

        public string Remark
        {
            get { return remark; }
            set { remark = value;RaisePropertyChanged("Remark"); }
        }

        private string clientAddr;

        public string ClientAddr
        {
            get { return clientAddr; }
            set { clientAddr = value;RaisePropertyChanged("ClientAddr"); }
        }

        private string nowSheepCOA;

        public string NowSheepCOANO
        {
            get { return nowSheepCOA ; }
            set { nowSheepCOA = value ;RaisePropertyChanged("NowSheepCOANO"); }
        }

        private string nowHorseCOA;

        public string NowHorseCOANO
        {
            get { return nowHorseCOA ; }
            set { nowHorseCOA = value;RaisePropertyChanged("NowHorseCOANO"); }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(String propertyName)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
