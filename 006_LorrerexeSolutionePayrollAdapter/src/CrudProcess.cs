using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// An enumeration that represents type of action in the DAL
    /// </summary>
    public enum CrudAction  { Insert, Update, Delete,Upsert }
    /// <summary>
    /// An enumeration that represents the process status in insert , update or delete the record into or from EMP_PROS table
    /// </summary>
    public enum EMP_PROS_STATUS { SAVE, UPDATE, DELETE }
}
