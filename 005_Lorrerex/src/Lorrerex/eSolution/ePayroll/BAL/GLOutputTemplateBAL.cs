/*
 * Loads the rows of a GL output template through the DAL, using filter conditions built from the
 * properties of the template object. When no shared connection is set, it opens one from the
 * access token and closes it in the finally block, so a caller that already holds a connection
 * keeps it open.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class GLOutputTemplateBAL : BaseBAL, EpayrollServiceLibrary.IGLOutputTemplateBAL
    {
        private GLOutputTemplate GLOutputTemplate { get; set; }
        private AccessToken AccessToken { get; set; }
        public GLOutputTemplateBAL()
        {
        }
        public GLOutputTemplateBAL(AccessToken accessToken)
        { AccessToken = accessToken; }
        public GLOutputTemplateBAL(GLOutputTemplate glOutputTemplate, AccessToken accessToken)
        {
            GLOutputTemplate = glOutputTemplate;
            AccessToken = accessToken;
        }
        /// <summary>
        /// Uses the template and token passed to the two-argument constructor; with the
        /// parameterless constructor both are null.
        /// </summary>
        public DataTable Load()
        {
            return Load(GLOutputTemplate, AccessToken);
        }
        public DataTable Load(GLOutputTemplate glOutputTemplate, AccessToken accessToken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accessToken);
            GLOutputTemplateDAL glOutputTemplateDAL = new GLOutputTemplateDAL();
            bool isOpen = false;
            try
            {
                if (DB == null)
                {
                    isOpen = true;
                    DB = new DbUtil.DbConnect();
                    DB.OpenConnection(token);
                    DB.IsEncrypt = accessToken.IsEncrypt;
                }
                DataTable dt = new DataTable();
                // A null template gives an empty table, not null.
                if (glOutputTemplate == null)
                    return dt;
                var conditions = ObjectModelCollectionHelper.GetConditions(glOutputTemplate);
     
                dt = glOutputTemplateDAL.Open(glOutputTemplate, conditions, DB);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt;
                }
            }
            finally
            {
                glOutputTemplateDAL = null;
                if (isOpen)
                {
                    DB.CloseConnection();
                    DB = null;
                }
            }
            // Reached when the DAL returns null or no rows, so callers get null rather than an
            // empty table.
            return null;
        }
    }

}
