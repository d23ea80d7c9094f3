using RalbeDex._0.Model;
using System.Windows;

namespace RalbeDex._0
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Set only after a successful login, and null until then.
        /// </summary>
        public static RalbeDex._0.Model.S_User CurrentUser;

    }
}
