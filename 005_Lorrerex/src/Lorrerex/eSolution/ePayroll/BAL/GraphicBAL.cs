/*
 * Supplies the data for graphic analyses: the fixed list of report types, a summary table for a
 * chosen report type and grouping, and loads, inserts, updates and deletes of graphic group
 * records. Each method that touches the database uses the __db field inherited from BaseBAL in the
 * same way. If __db is null, the method opens its own DbConnect from the access token and closes
 * and clears it in finally. Otherwise it uses the existing connection and leaves it open. LoadData
 * first adjusts the query's wage filter, then picks one of six DAL queries from the report type
 * and the grouping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class GraphicBAL : BaseBAL, IGraphicBAL
    {
        public GraphicBAL() { }

        public GraphicBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// Returns a DataSet with exactly one table: either the summary for the report type, or an
        /// empty table when a wage-type report is asked for with WageQuery "Y". For wage-type
        /// reports the Query object is changed in place, so the caller sees the rewritten WQuery
        /// after the call.
        /// </summary>
        public DataSet LoadData(GraphicGroup graphicgroup, Query query, AccessToken accesstoken)
        {
            LeaveTrxDAL leavetrxdal = new LeaveTrxDAL();
            EmployeeDAL employeedal = new EmployeeDAL();
            PHtrxDAL phtrxdal = new PHtrxDAL();
            DataTable dt;  
            DataSet ds = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsValidOpen = false;

            try
            {
                // bIsValidOpen records whether this call opened the connection, so finally closes
                // only a connection opened here and never one it was handed.
                if (__db == null)
                {
                    bIsValidOpen = true;
                    __db = new DbConnect();
                    __db.OpenConnection(token);
                    // IsEncrypt is copied from the token only when this method opens the
                    // connection; a reused connection keeps whatever setting it already has.
                    __db.IsEncrypt = accesstoken.IsEncrypt;
                }
                // Wage-type reports are the listed codes plus any code containing AMOUNT in any
                // case, e.g. OVERTIMEAMOUNT, ABSENTAMOUNT, NPL_DAYAMOUNT and NPL_HOURAMOUNT from
                // LoadReportType. A null ReportType fails the equality checks, reaches ToUpper and
                // throws. Other report types leave WQuery untouched.
                if (graphicgroup.ReportType == "BASIC" || graphicgroup.ReportType == "GROSS_WAGE" || graphicgroup.ReportType == "CPF_WAGE" ||
                    graphicgroup.ReportType == "OVERTIME" || graphicgroup.ReportType.ToUpper().Contains("AMOUNT") ||
                    graphicgroup.ReportType == "SHIFT")
                {
                    // WageQuery "Y" ends early: a table with no columns is returned without any
                    // query, and finally still closes an owned connection.
                    if (query.WageQuery == "Y")
                    {
                        ds.Tables.Add(new DataTable());
                        return ds;
                    }
                    else if (query.WageQuery == "Q")
                    {
                        // Turns the existing filter into an exclusion, keeping employees whose
                        // EMP_NO is not in the set the original WQuery selects. Calling again with
                        // "Q" on the same Query object wraps the already rewritten text a second
                        // time.
                        query.WQuery = " and Employee.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") ";
                    }
                    else
                    {
                        // Any other WageQuery value drops the filter entirely for wage-type
                        // reports.
                        query.WQuery = "";
                    }
                }
                // Groupings other than COMPANY return rows keyed by code and description. COMPANY
                // uses the company-name versions of the same three queries.
                if (graphicgroup.GroupBy.SearchType != "COMPANY")
                {
                    // SICK and ANNU go to the leave transaction DAL.
                    if (graphicgroup.ReportType == "SICK" || graphicgroup.ReportType == "ANNU")
                    {
                        dt = leavetrxdal.LoadCodeDescriptionandSumLeavebyGraphicGroupandUXQuery(query, graphicgroup, __db);
                    }
                    else if (graphicgroup.ReportType == "LAST_PAYMENT_DATE" || graphicgroup.ReportType == "HIRED_DATE" || graphicgroup.ReportType == "TERMINATION_DATE")
                    {
                        dt = employeedal.LoadCodeDescriptionandSumRowbyGraphicGroupUXQuery(query, graphicgroup, __db);
                    }
                    else
                    {
                        // Every other type falls through to the PHtrxDAL query, including all
                        // wage-type codes and ABSENT, NPL_DAY and NPL_HOUR.
                        dt = phtrxdal.LoadCodeDescriptionandSumEmployeeAmountbyGraphicGroupandQuery(query, graphicgroup, __db);
                    }
                }
                else
                {
                    List<Company> companies = new List<Company>();
                    // SearchParam is split on commas into company codes. Each piece becomes a
                    // Company, including empty pieces from doubled or trailing commas.
                    foreach (string s in graphicgroup.GroupBy.SearchParam.Split(','))
                    {
                        companies.Add(new Company());
                        companies[companies.Count - 1].Code = s;
                    }
                    if (graphicgroup.ReportType == "SICK" || graphicgroup.ReportType == "ANNU")
                    {
                        dt = leavetrxdal.LoadCompanyNameandSumLeavebyGraphicGroupandUXQuery(query, graphicgroup, __db);
                    }
                    else if (graphicgroup.ReportType == "LAST_PAYMENT_DATE" || graphicgroup.ReportType == "HIRED_DATE" || graphicgroup.ReportType == "TERMINATION_DATE")
                    {
                        dt = employeedal.LoadCompanyNameandSumRowbyGraohpicGroupandUXQuery(query, graphicgroup, __db);
                    }
                    else
                    {
                        dt = phtrxdal.LoadCompanyNameandSumEmployeeAmountbyGraphicGroupandQuery(query, graphicgroup, __db);
                    }
                }
                // Every branch assigns dt, so the table added here is whatever the chosen DAL call
                // returned.
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bIsValidOpen)
                {
                    __db.CloseConnection();
                    __db = null;
                }
                leavetrxdal = null;
            }

            return ds;
        }

        /// <summary>
        /// Builds the fixed list of report codes (Value) and captions (Desc) in memory, with no
        /// database access. The Value strings are the exact codes LoadData branches on, so renaming
        /// one here changes which query LoadData picks. Rows keep the order in which they are
        /// added.
        /// </summary>
        public DataSet LoadReportType(AccessToken accesstoken)
        {
            
            DataTable dt;   
            DataSet ds = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);            
            
            try
            {
                dt = new DataTable();
                dt.Columns.Add("Value");
                dt.Columns.Add("Desc");

                dt.Rows.Add("BASIC", "Basic Salary Analysis");
                dt.Rows.Add("GROSS_WAGE", "Gross Wage Analysis");
                dt.Rows.Add("CPF_WAGE", "CPF Wages Analysis");
                dt.Rows.Add("OVERTIME", "Overtime Hours Analysis");
                dt.Rows.Add("OVERTIMEAMOUNT", "Overtime in Amounts Analysis");
                dt.Rows.Add("SHIFT", "Shift Amounts Analysis");
                dt.Rows.Add("ABSENT", "Absent Analysis");
                dt.Rows.Add("SICK", "Sick Leave Taken Analysis");
                dt.Rows.Add("ABSENTAMOUNT", "Absent Amount Analysis");
                dt.Rows.Add("ANNU", "Annual Leaves Taken Analysis");
                dt.Rows.Add("NPL_DAY", "NPL-Day Analysis");
                dt.Rows.Add("NPL_DAYAMOUNT", "NPL-Day Amount Analysis");
                dt.Rows.Add("NPL_HOUR", "NPL-Hour Analysis");
                dt.Rows.Add("NPL_HOURAMOUNT", "NPL-Hour Amount Analysis");
                dt.Rows.Add("LAST_PAYMENT_DATE", "Head Count");
                dt.Rows.Add("HIRED_DATE", "New Hire Staff");
                dt.Rows.Add("TERMINATION_DATE", "Resigned Staff");

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {                
            }

            return ds;
        }

        /// <summary>
        /// Wraps the single table the DAL returns for the given group profile master in a new
        /// DataSet.
        /// </summary>
        public DataSet LoadByGroupProfileMasterCode(GroupProfileMaster groupprofilemaster, AccessToken accesstoken)
        {
            GraphicGroupDAL graphicgroupdal = new GraphicGroupDAL();
            DataSet ds = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsValidOpen = false;

            try
            {
                if (__db == null)
                {
                    bIsValidOpen = true;
                    __db = new DbConnect();
                    __db.OpenConnection(token);
                }
                ds.Tables.Add(graphicgroupdal.LoadByGroupProfileMasterCode(groupprofilemaster, __db));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bIsValidOpen)
                {
                    __db.CloseConnection();
                    __db = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Passes the GraphicGroup to GraphicGroupDAL.Delete. When __db is null, the call runs on a
        /// connection opened and closed within this method.
        /// </summary>
        public void Delete(GraphicGroup graphicgroup, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            GraphicGroupDAL graphicgroupdal = new GraphicGroupDAL();
            bool bIsValidOpen = false;

            try
            {
                if (__db == null)
                {
                    bIsValidOpen = true;
                    __db = new DbConnect();
                    __db.OpenConnection(token);
                }
                graphicgroupdal.Delete(graphicgroup, __db);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                graphicgroupdal = null;
                if (bIsValidOpen)
                {
                    __db.CloseConnection();
                    __db = null;
                }
            }
        }

        /// <summary>
        /// Same connection handling as Delete, calling GraphicGroupDAL.Update.
        /// </summary>
        public void Update(GraphicGroup graphicgroup, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            GraphicGroupDAL graphicgroupdal = new GraphicGroupDAL();
            bool bIsValidOpen = false;

            try
            {
                if (__db == null)
                {
                    bIsValidOpen = true;
                    __db = new DbConnect();
                    __db.OpenConnection(token);
                }
                graphicgroupdal.Update(graphicgroup, __db);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                graphicgroupdal = null;
                if (bIsValidOpen)
                {
                    __db.CloseConnection();
                    __db = null;
                }
            }
        }

        /// <summary>
        /// Same connection handling as Delete, calling GraphicGroupDAL.Insert.
        /// </summary>
        public void Insert(GraphicGroup graphicgroup, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            GraphicGroupDAL graphicgroupdal = new GraphicGroupDAL();
            bool bIsValidOpen = false;

            try
            {
                if (__db == null)
                {
                    bIsValidOpen = true;
                    __db = new DbConnect();
                    __db.OpenConnection(token);
                }
                graphicgroupdal.Insert(graphicgroup, __db);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                graphicgroupdal = null;
                if (bIsValidOpen)
                {
                    __db.CloseConnection();
                    __db = null;
                }
            }
        }
    }
}
