using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    /// <summary>
    /// A repository interface to fetch data from the server database.  
    /// </summary>
    public interface IGroupCodeSetupRepo
    {
        /// <summary>
        /// This method is used to fetch DataTable from the server database.
        /// </summary>        
        DataTable GetAllowCodes(string year);

        /// <summary>
        /// This method is used to fetch DataTable from the server database.
        /// </summary>        
        DataTable GetGroupCodeList();

        /// <summary>
        /// This method is used to fetch DataTable from the server database.
        /// </summary>        
        DataTable GetGroupCodeSetups(string groupCode, string year);

        /// <summary>
        /// This method is used to delete GroupCodeSetup from the server database.
        /// </summary>        
        void DeleteGroupCodeSetup(int id);

        /// <summary>
        /// This method is used to add GroupCodeSetup to the server database.
        /// </summary>        
        void AddGroupCodeSetup(GroupCodeModel groupCodeSetup);

        /// <summary>
        /// This method is used to update GroupCodeSetup to the server database.
        /// </summary>        
        void UpdateGroupCodeSetup(GroupCodeModel groupCodeSetup);
    }
}
