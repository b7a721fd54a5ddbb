using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interfaces;
using IEpayroll.Interface.BonusAPS.Handlers;
using IEpayroll.Helpers.BonusAPS;

namespace IEpayroll.Handlers.BonusAPS
{
    public class EmployeeHandler : IEmployeeHandler
    {
        #region IEmployeeHandler Members

        public DataTable LoadEmployee(IDBMS idbms, IQueryModel query, string type)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.LoadEmployee(idbms, query, type);
        }

        public DataTable LoadEmpPro(IDBMS idbms, IQueryModel query, string emp, string type, string date)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.LoadEmpPro(idbms, query, emp, type, date);
        }

        public DataTable LoadEmpProAll(IDBMS idbms, IQueryModel query, string emp, string date)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.LoadEmpProAll(idbms, query, emp, date);
        }

        public double LoadEmpLeave(IDBMS idbms, IQueryModel query, string emp, string type, string from, string to)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.LoadEmpLeave(idbms, query, emp, type, from, to);
        }

        public DataTable LoadTableRefAPS(IDBMS idbms, IQueryModel query, string type, string action)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.LoadTableRefAPS(idbms, query, type, action);
        }

        public DataTable LoadTableRefAPS_Jul(IDBMS idbms, IQueryModel query)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.LoadTableRefAPS_Jul(idbms, query);
        }

        public int InsertEmpPro(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.InsertEmpPro(idbms, query, param);
        }

        public int InsertTableRef(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.InsertTableRef(idbms, query, param);
        }

        public int InsertTableRefAPS(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.InsertTableRefAPS(idbms, query, type, param);
        }

        public int DeleteTableRefAPS(IDBMS idbms, IQueryModel query, string type, string year)
        {
            EmployeeHelper helper = new EmployeeHelper();
            return helper.DeleteTableRefAPS(idbms, query, type, year);
        }

        #endregion
    }
}
