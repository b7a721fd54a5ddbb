using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Pay history for reports: the posted P_HTRX rows of the cycle over the period range (PayhistoryDAL).
    /// </summary>
    public class PayhistoryBAL : BaseBAL, IPayhistoryBAL
    {
        public PayhistoryBAL() { }

        public PayhistoryBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// One table P_HTRX: a row per employee, period and pay code from periodlst[0] to periodlst[1]
        /// (the one period when no range is given), of the company and within the session's query.
        /// </summary>
        public DataSet LoadData(Period period, Cycle cycle, Company company, List<Period> periodlst, List<Employee> emplst,
            List<Department> deplst, List<CostCentre> costcentrelst, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (periodlst == null || periodlst.Count < 2)
                    periodlst = new List<Period> { period, period };
                DataTable dt = new PayhistoryDAL().LoadPayHistory(periodlst[0].Value, periodlst[1].Value, cycle, company, query, zo);
                dt.TableName = "P_HTRX";
                ds.Tables.Add(dt);
            }
            finally
            {
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }
    }
}
