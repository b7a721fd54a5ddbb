/*
 * Business-layer entry points for employee service data. Each method turns the access token into a
 * database token, makes one or more data-layer calls on a shared connection, and returns a
 * DataSet, a list, a count or a status code. The shared state is the dbConnect field from the base
 * class. A method that finds it null opens its own connection, marks that with flag, and closes
 * and clears it in finally. A connection supplied through the constructor is used as is and left
 * open. ComputeEmployeeStatus is the only method with its own logic: it classifies an employee
 * against the pay group's period dates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class EmpServBAL : BaseBAL, EpayrollServiceLibrary.IEmpServBAL  
    {
        public EmpServBAL()
        {
        }

        /// <summary>
        /// Every method uses this connection, skips opening and closing it, and leaves ownership
        /// and closing with the caller.
        /// </summary>
        public EmpServBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
        }

        /// <summary>
        /// Builds a dropdown source of employee number and name pairs. A row with a null EMP_NO or
        /// EMP_NAME still produces an entry, with that property left at its default. An empty
        /// result gives an empty list, not null.
        /// </summary>
        public List<EmpNoAndEmpName> LoadEmployeeForDropdownList(Query query, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpServDAL empservdal = new EmpServDAL();
            DataSet objDataSet = new DataSet();

            List<EmpNoAndEmpName> list = new List<EmpNoAndEmpName>();
            bool flag = false;
            DataTable table = new DataTable();

            try
            {
                // Opens a private connection only when none was injected. flag records that this
                // call owns it, so finally closes that one and not an injected one.
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                }

                // Any Page value other than the exact empty string, including null, selects the
                // job-grade query.
                if (query.Page != "")
                {
                    table = empservdal.LoadEmployeeCodeAndNamebyQueryandYearByJobGrade(query, this.dbConnect);
                }
                else
                {
                    table = empservdal.LoadEmployeeCodeAndNamebyQueryandYear(query, this.dbConnect);
                }
      
                objDataSet.Tables.Add(table);

                if (objDataSet.Tables[0].Rows.Count > 0)
                {
                    // The table is read through a data reader so columns are fetched by name, and
                    // values are trimmed before they are stored.
                    IDataReader reader = objDataSet.Tables[0].CreateDataReader();
                    while (reader.Read())
                    {
                        EmpNoAndEmpName obj = new EmpNoAndEmpName();

                        if (reader["EMP_NO"] != DBNull.Value)
                        {
                            obj.No = reader["EMP_NO"].ToString().Trim();
                        }
                        if (reader["EMP_NAME"] != DBNull.Value)
                        {
                            obj.EmpName = reader["EMP_NAME"].ToString().Trim();
                        }

                        list.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                query = null;
                // Runs whether the query succeeds or throws, so an owned connection is closed and
                // the field reset to null for the next call.
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return list;
        }


        #region Salary Summary


        /// <summary>
        /// Wraps the data layer's search rows for the period held in query in a one-table DataSet.
        /// GetEmployeeSearchByPeriodCount passes the same kind of query to the matching count
        /// method.
        /// </summary>
        public DataSet LoadEmployeeSearchByPeriod(Query query, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpServDAL empservdal = new EmpServDAL();
            DataSet objDataSet = new DataSet();

            bool flag = false;

            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                }

                 objDataSet.Tables.Add(empservdal.LoadEmployeeSearchByPeriod(query, this.dbConnect));
  
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                query = null;
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return objDataSet;
        }

        public int GetEmployeeSearchByPeriodCount(Query query, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpServDAL empservdal = new EmpServDAL();
            int Count = 0;

            bool flag = false;

            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                }

                // The count is whatever the data layer returns; a failure is rethrown rather than
                // returning the initial 0.
                Count = empservdal.GetEmployeeSearchByPeriodCount(query, this.dbConnect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                query = null;
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return Count;
        }

        #endregion Salary Summary

        #region Salary Variance

        /// <summary>
        /// Wraps the single variance-detail table in a DataSet. DATE4, GROUPCODE and FILTER_QUERY
        /// are passed to the data layer without checks here.
        /// </summary>
        public DataSet GetSalaryVarianceDetails(string DATE4, string GROUPCODE,string FILTER_QUERY, AccessToken accesstoken)
        {
            DataSet objDataSet = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpServDAL empservdal = new EmpServDAL();
            bool flag = false;
            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                }
                objDataSet.Tables.Add(empservdal.GetSalaryVarianceDetails(DATE4, GROUPCODE, FILTER_QUERY, this.dbConnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empservdal = null;
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return objDataSet;
        }

        /// <summary>
        /// Follows the same pattern as GetSalaryVarianceDetails for the main variance table, but
        /// also changes connection settings before querying.
        /// </summary>
        public DataSet GetSalaryVarianceMain(string FROM_PERIOD, string TO_PERIOD, string PERIOD_SELECTED, string DATE1, string DATE2, string DATE3, string DATE4, string GROUPCODE, Query queryObj, AccessToken accesstoken)
        {
            DataSet objDataSet = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpServDAL empservdal = new EmpServDAL();
            bool flag = false;
            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                    // IsEncrypt is copied from the token on both branches, so an injected
                    // connection also takes the caller's setting.
                    this.dbConnect.IsEncrypt = accesstoken.IsEncrypt; 
                }
                else
                    this.dbConnect.IsEncrypt = accesstoken.IsEncrypt; 
                // Timeout is set to 0 on whichever connection is in use and is not reset
                // afterwards, so an injected connection keeps this value for later calls.
                this.dbConnect.Timeout = 0;
                objDataSet.Tables.Add(empservdal.GetSalaryVarianceMain(FROM_PERIOD, TO_PERIOD, PERIOD_SELECTED, DATE1, DATE2, DATE3, DATE4, GROUPCODE,this.dbConnect, queryObj));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empservdal = null;
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return objDataSet;
        }
        #endregion


        /// <summary>
        /// Works out a status code for an employee in the period given by
        /// employee.Progression.EffectivePeriod. It loads the employee's dates and pay group, then
        /// that pay group's start, mid and end dates for the period. It then walks an ordered chain
        /// of date tests where the first match wins, and returns an empty string when none matches.
        /// </summary>
        public string ComputeEmployeeStatus(Employee employee, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dal = new EmployeeDAL();
            PayGroupTrxDAL paygrouptrxdal = new PayGroupTrxDAL();

            DataRow dr;

            DateTime datetr = default(DateTime);
            DateTime datepay = default(DateTime);
            DateTime datestopstart = default(DateTime);
            DateTime datestopend = default(DateTime);
            DateTime datestart = default(DateTime);
            DateTime datemid = default(DateTime);
            DateTime dateend = default(DateTime);
            DateTime datehired = default(DateTime);

            string semimth = "";
            string status = "";
            string stopind = "";
            string paySvc = "E";
            bool flag = false;

            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                }

                // Only the first row is used, so the lookup must return at least one row.
                dr = dal.GetEmployeeDate(employee, this.dbConnect).Rows[0];

                // Empty termination, last-payment and stop dates become default(DateTime), which
                // is earlier than any real date. The tests below rely on this: a missing
                // termination date never falls inside the period.
                datetr = string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) ? datetr = default(DateTime) : Convert.ToDateTime(dr["TERMINATION_DATE"]);
                datepay = string.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString()) ? datepay = default(DateTime) : Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
                datestopstart = string.IsNullOrEmpty(dr["STOP_STDATE"].ToString()) ? datestopstart = default(DateTime) : Convert.ToDateTime(dr["STOP_STDATE"]);
                datestopend = string.IsNullOrEmpty(dr["STOP_ENDDATE"].ToString()) ? datestopend = default(DateTime) : Convert.ToDateTime(dr["STOP_ENDDATE"]);
                datehired = Convert.ToDateTime(dr["HIRED_DATE"]);
                semimth = dr["IS_SEMI_MTH"].ToString();
                stopind = dr["STOP_IND"].ToString();

                // The pay group code and period must be set before GetStartDate, which looks up
                // the period dates from them.
                employee.PayGroup.Code = dr["PAY_GROUP"].ToString();
                employee.PayGroup.Period.sPeriod = employee.Progression.EffectivePeriod;

                dr = null;
                dr = paygrouptrxdal.GetStartDate(employee.PayGroup, this.dbConnect).Rows[0];

                if (dr != null)
                {
                    datestart = dr["START_DATE"] == DBNull.Value ? datestart = default(DateTime) : Convert.ToDateTime(dr["START_DATE"]);
                    datemid = dr["MID_DATE"] == DBNull.Value ? datemid = default(DateTime) : Convert.ToDateTime(dr["MID_DATE"]);
                    dateend = dr["END_DATE"] == DBNull.Value ? dateend = default(DateTime) : Convert.ToDateTime(dr["END_DATE"]);

                    // Earlier tests take priority. Example with start 1 Mar, mid 15 Mar and end 31
                    // Mar: termination on 20 Mar gives RE, and termination on 10 Feb gives TD.
                    // With no termination, a hire on 5 Apr gives NA, a hire on 10 Mar gives NH,
                    // and a hire on 1 Jan gives AC, because a default or year-1900 termination
                    // date counts as none. ST needs stop indicator E with the stop range covering
                    // the whole period.
                    if (datetr > datemid && datetr <= dateend)
                        status = "RE";
                    else
                        if (datetr >= datestart && datetr <= datemid)
                            status = "RE";
                        else
                            if (paySvc == "E" && semimth == "T" && datetr >= datestart && datetr <= datemid && datepay > datemid && datepay <= dateend)
                                status = "TD";
                            else
                                if (datetr < datestart && datetr != default(DateTime))
                                    status = "TD";
                                else
                                    if (datehired > dateend)
                                        status = "NA";
                                    else
                                        if (datehired >= datestart && datehired <= dateend)
                                            status = "NH";
                                        else
                                            if (stopind == "E" && datestopstart <= datestart && datestopend >= dateend)
                                                status = "ST";
                                            else
                                                if (datestart >= datehired && datehired < datetr || ((datetr.Year == 1900 || datetr == default(DateTime)) && datestart >= datehired && datehired.Year != 1900))
                                                    status = "AC";
                }
                else
                {
                    // -E is returned only when the period-dates row is null.
                    status = "-E";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                employee = null;
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return status;
        }

        /// <summary>
        /// Delegates to the data-layer method of the same name and wraps its table in a DataSet,
        /// with the same open-if-needed, close-if-owned handling.
        /// </summary>
        public DataSet LoadEMPSERVCOMPANYbyPeriod(Query query, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpServDAL empservdal = new EmpServDAL();
            DataSet objDataSet = new DataSet();

            bool flag = false;

            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                }

                objDataSet.Tables.Add(empservdal.LoadEMPSERVCOMPANYbyPeriod(query, this.dbConnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empservdal = null;
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return objDataSet;
        }

        /// <summary>
        /// Same pattern as LoadEMPSERVCOMPANYbyPeriod, calling the job-grade method of the data
        /// layer.
        /// </summary>
        public DataSet LoadEMPSERVJobGradebyPeriod(Query query, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpServDAL empservdal = new EmpServDAL();
            DataSet objDataSet = new DataSet();

            bool flag = false;

            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                }
                objDataSet.Tables.Add(empservdal.LoadEMPSERVJobGradebyPeriod(query, this.dbConnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empservdal = null;
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return objDataSet;
        }
    }
}
