using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interfaces;
using IEpayroll.Interface.BonusAPS.Handlers;
using IEpayroll.Helpers.BonusAPS;

namespace IEpayroll.Handlers.BonusAPS
{
    public class CodeSetupHandler : ICodeSetupHandler
    {
        #region ICodeSetupHandler Members

        public DataTable LoadCode(IDBMS idbms, IQueryModel query, string type)
        {
            CodeSetupHelper helper = new CodeSetupHelper();
            return helper.LoadCode(idbms, query, type);
        }

        public DataTable LoadCodeSetup(IDBMS idbms, IQueryModel query, string type, string year)
        {
            CodeSetupHelper helper = new CodeSetupHelper();
            return helper.LoadCodeSetup(idbms, query, type, year);
        }

        public int InsertCodeSetup(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param)
        {
            CodeSetupHelper helper = new CodeSetupHelper();
            return helper.InsertCodeSetup(idbms, query, type, param);
        }

        public int UpdateCodeSetup(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param)
        {
            CodeSetupHelper helper = new CodeSetupHelper();
            return helper.UpdateCodeSetup(idbms, query, type, param);
        }

        public int InsertAuditCodeSetup(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            CodeSetupHelper helper = new CodeSetupHelper();
            return helper.InsertAuditCodeSetup(idbms, query, param);
        }

        public DataTable LoadAccessRight(IDBMS idbms, IQueryModel query, string menu)
        {
            CodeSetupHelper helper = new CodeSetupHelper();
            return helper.LoadAccessRight(idbms, query, menu);
        }

        #endregion
    }
}
