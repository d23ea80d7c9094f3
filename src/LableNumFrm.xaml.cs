using System.Windows;

namespace RalbeDex._0
{
    /// <summary>
    /// LableNumFrm.xaml 的交互逻辑
    /// </summary>
    public partial class LableNumFrm : Window
    {
        public string LableNum;

        public CommonLib.ProductionType productionType;

        public LableNumFrm()
        {
            InitializeComponent();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Stored as raw text; callers must parse the label count themselves.
            LableNum = tbxLableNum.Text;
            // Matches the displayed item text exactly; any other text, including the third item,
            // maps to all (every type).
            if (cbxType.Text == "羊血")
            {
                productionType = CommonLib.ProductionType.SheepBlood;
            }
            else if (cbxType.Text == "马血")
            {
                productionType = CommonLib.ProductionType.HorseBlood;
            }
            else
            {
                productionType = CommonLib.ProductionType.all;
            }
            DialogResult = true;
        }

        private void BtnCancle_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
