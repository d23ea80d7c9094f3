/*
 * Contract for pages told when the selected client company changes.
 */
namespace RalbeDex._0
{
    public interface PageInterface
    {
        void SelectClientChanged(Model.S_ClientCompany s_Client);
    }
}
