/*
 * Produces a table of GL export rows for one payroll cycle of the login period.
 * ProcessMappingReport gathers the pay-code mapping rows from the mapping service and the period's
 * transactions and employees from stored procedures on DbConn. It then reshapes the transactions
 * so every amount sits in AMT_EE. Next it walks each employee's transactions, looks each pay code
 * up in the mapping rows, and adds one export row per match plus one wages row per employee. The
 * GL code is fetched once and cached in glid, and it selects the stored procedures, columns and
 * row layout; SELBETIA is the only code handled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlClient;
using System.Data.Sql;
using Lorrerex.Misc;
using System.Collections.Generic;
using Lorrerex.Misc.Utils;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Linq;
using Lorrerex.eSolution.ePayroll.MappingService;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
	/// <summary>
	/// Builds the GL export table from payroll transactions and GL mappings.
	/// </summary>
	public class GLCustomMappingAdapter : EPayrollBasePage
    {
        /// <summary>
        /// Holds the query filters that are passed as stored-procedure parameters;
        /// ProcessMappingReport rebuilds it from the session and EMSGlobal on each run.
        /// </summary>
        private Query queryObj = null;
        /// <summary>
        /// Cache for the GL code; an empty value means GetGLID has not fetched it yet.
        /// </summary>
        private string glid = "";
        /// <summary>
        /// Value is set from the login session on each run, and EndDate supplies the Date column of
        /// every export row.
        /// </summary>
        Period period = new Period();
        /// <summary>
        /// Collects messages about missing or duplicate mappings while rows are built; callers read
        /// it through GetErrorMessage.
        /// </summary>
        private string errorMessage = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public GLCustomMappingAdapter()
        {
        }

        /// <summary>
        /// The mapping rows are fetched before the connection opens, and the connection is closed
        /// before any rows are built, because everything after the two stored procedures works on
        /// in-memory tables only.
        /// </summary>
        public DataTable ProcessMappingReport(Cycle cycle)
        {
            try
            {
                queryObj = new Query();
                queryObj.XQuery = EPayrollSession.XQuery;
                EMSGlobal emsglobal = new EMSGlobal();
                queryObj.UQuery = emsglobal.EmsGlobalQuery();
                period.Value = Lorrerex.WebUtil.LoginSession.Period;

                AccessToken accesstoken = GetAccessToken();

                //FromLoadMappingPage
                DataTable dtDataFromMappingSetup = GetDataFromMappingSetup(accesstoken);
                OpenDB();
                DataTable dtTransaction = GetGLTransaction(period, cycle, queryObj, DbConn);
                // Must run before rows are built, because the row builders read amounts only from
                // AMT_EE.
                dtTransaction = GetTransformTransactionIntoStandardFormat(dtTransaction);

                DataTable dtEmployee = GetEmployee(period, cycle, queryObj, DbConn);
                CloseDB(); 
                //Set Column For Mapping Table
                DataTable dtExportTable = SetColumnMapping(accesstoken);
                //modification loop start
                dtExportTable = ProcessSingleLineGLMappingTable(dtExportTable, dtDataFromMappingSetup, dtTransaction, dtEmployee);
                return dtExportTable;
            }
            catch (Exception ex)
            {
                // The exception text replaces any messages collected so far, and the empty table
                // returned here looks the same as a run with no data, so callers must check
                // GetErrorMessage.
                errorMessage = ex.Message;
                // Closes the connection here as well, so a failing stored procedure or parse does
                // not leave it open.
                CloseDB();
                return new DataTable();
            }
           
        }

        /// <summary>
        /// The CPFEMP split runs first and leaves AMT_ER at zero on both resulting rows, so the
        /// second pass only moves employer amounts on the other rows.
        /// </summary>
        private DataTable GetTransformTransactionIntoStandardFormat(DataTable dtTransaction)
        {
            dtTransaction = TransformCPFEMP(dtTransaction);
            dtTransaction = TransformRemainingErAmountRecordToEE(dtTransaction);

            return dtTransaction;
        }

        // Logic for cpfempr to be ee and ee split as er and ee
        private DataTable TransformCPFEMP(DataTable dtTransaction)
        {
            // Select returns a fixed array, so the CPFER rows added inside the loop are not picked
            // up and split again.
            DataRow[] drsCPFEMP = dtTransaction.Select("PAYCODE = 'CPFEMP'");

            foreach (var drCPFEMP in drsCPFEMP)
            {
                var drInsert = dtTransaction.NewRow();
                // Copies every column, then turns the original row into the employee part and the
                // copy into the employer part. Example: a CPFEMP row with AMT_EE 200 and AMT_ER
                // 340 becomes CPFEE with 200 and 0, and CPFER with 340 and 0.
                drInsert.ItemArray = drCPFEMP.ItemArray;
                drCPFEMP["PAYCODE"] = "CPFEE";
                drCPFEMP["AMT_ER"] = 0;
                drInsert["PAYCODE"] = "CPFER";
                drInsert["AMT_EE"] = drInsert["AMT_ER"].ToString().Trim();
                drInsert["AMT_ER"] = 0;
                dtTransaction.Rows.Add(drInsert);
            }
            return dtTransaction;
        }
        // Logic for cpfempr to be ee and ee split as er and ee
        private DataTable TransformRemainingErAmountRecordToEE(DataTable dtTransaction)
        {
            // The employer amount overwrites AMT_EE rather than adding to it. Example: AMT_EE 50
            // and AMT_ER 30 become AMT_EE 30 and AMT_ER 0.
            DataRow[] drs = dtTransaction.Select("AMT_ER <> 0");
            foreach (var dr in drs)
            {
                dr["AMT_EE"] = dr["AMT_ER"];
                dr["AMT_ER"] = 0;
            }

            return dtTransaction;

        }

        /// <summary>
        /// Drives the export by employee, so transactions whose EMPCODE is not in dtEmployee
        /// produce no rows.
        /// </summary>
        private DataTable ProcessSingleLineGLMappingTable(DataTable dtExportTable, DataTable dtDataFromMappingSetup,
            DataTable dtTransaction, DataTable dtEmployee)
        {
            string paycodeKey = "";
            List<string> payCodeKeys = new List<string>();
            // The filter below is built with paycodeKey as the column name, so when the GL code is
            // not SELBETIA the key stays empty and the filter expression does not name a column.
            if (GetGLID() == "SELBETIA")
            {
                //as discussed here so far I know for eSolution formats firstvalue for paycode, for new CC's it will surely be resource mapping.
                paycodeKey = "firstvalue";
                // These summary codes are kept out of the per-pay-code rows and are folded into
                // the single wages row built after each employee's transactions.
                payCodeKeys.Add("NETT_WAGE");
                payCodeKeys.Add("GROSS_WAGE");
                payCodeKeys.Add("TOTAL_DEDUCTION");
            }

            foreach (DataRow drEmployee in dtEmployee.Rows)
            {
                //Filter employee records
                DataRow[] drsTransaction = dtTransaction.Select("EMPCODE = '" + drEmployee["EMPCODE"].ToString().Trim() + "'");
                

                //Process export table
                foreach (DataRow drTransaction in drsTransaction)
                {
                    // The comparison uses the trimmed code, so padded codes such as 'NETT_WAGE '
                    // are also skipped.
                    if (payCodeKeys.Contains(drTransaction["PAYCODE"].ToString().Trim()))
                        continue;

                    // The new row is added to the table only when a mapping is found; otherwise it
                    // is discarded.
                    DataRow drExport = dtExportTable.NewRow();

                    //search maaping, if mapping not found, ignore
                    DataRow[] drsMapping = dtDataFromMappingSetup.Select(" " + paycodeKey + " = '" + drTransaction["PAYCODE"].ToString().Trim() + "'");
                    // A miss is logged for each transaction, so a pay code missing its mapping is
                    // reported once for every employee who has it.
                    if (drsMapping.Length == 0)
                    {
                        errorMessage = errorMessage + "Mapping not found for CODE:" + drTransaction["PAYCODE"].ToString().Trim() + " \r\n ";
                    }
                    else
                    {
                        drExport = processExportDataRow(drExport, drEmployee, drTransaction, drsMapping);
                        dtExportTable.Rows.Add(drExport);
                    }
                }

                // One wages row is added per employee even without wage transactions; its amounts
                // then stay 0.
                if (GetGLID() == "SELBETIA")
                {
                    DataRow drExport = dtExportTable.NewRow();
                    drExport = ProcessSELBETIAWagesLogic(drExport, drEmployee, dtTransaction);
                    dtExportTable.Rows.Add(drExport);
                }
            }

            if (GetGLID() == "SELBETIA")
            {
                // GLIdentifier is a string column, so identifiers sort as text; for example, "30"
                // sorts before "4".
                dtExportTable.DefaultView.Sort = "EmpNo ASC, GLIdentifier ASC";
                dtExportTable = dtExportTable.DefaultView.ToTable();
            }

            return dtExportTable;
        }

        /// <summary>
        /// Only SELBETIA fills the row; for any other code the row comes back unchanged.
        /// </summary>
        private DataRow processExportDataRow(DataRow drExport, DataRow drEmployee, DataRow drTransaction, DataRow[] drsMapping)
        {
            if (GetGLID() == "SELBETIA")
                drExport = ProcessSELBETIALogic(drExport, drEmployee, drTransaction, drsMapping);
            return drExport;
        }

        /// <summary>
        /// Only the first matching mapping row is used, and the messages below are appended without
        /// stopping the row from being built.
        /// </summary>
        private DataRow ProcessSELBETIALogic(DataRow drExport, DataRow drEmployee, DataRow drTransaction, DataRow[] drsMapping)
        {
            if (drsMapping.Length > 1)
                errorMessage = errorMessage + drsMapping[0]["firstvalue"].ToString().Trim() + " more than 1 mapping found Please remove duplicated record to avoid wrong mapping taken.";
            if (drsMapping[0]["CustomField1"].ToString().Trim() == "")
                errorMessage = errorMessage + drEmployee["EMPCODE"].ToString().Trim() + " : GL Identifer for paycode " + drsMapping[0]["firstvalue"].ToString().Trim() + " not found \r\n ";
            if (drsMapping[0]["CustomField1"].ToString().Trim() == "")
                errorMessage = errorMessage + drEmployee["EMPCODE"].ToString().Trim() + " : Work Code for paycode " + drsMapping[0]["firstvalue"].ToString().Trim() + " not found \r\n ";

            // Rounds to two places and then drops the sign. Example: -123.456 becomes -123.46 and
            // then 123.46. Math.Round rounds halves to even, so 2.345 gives 2.34. A non-numeric
            // AMT_EE throws and ends the whole run through ProcessMappingReport's catch.
            decimal gl_amount_field2 = Math.Abs(Math.Round(decimal.Parse(drTransaction["AMT_EE"].ToString().Trim()), 2));

            drExport["GLIdentifier"] = drsMapping[0]["CustomField1"].ToString().Trim(); ;
            drExport["Date"] = period.EndDate.ToString("dd/MM/yyyy").Trim();
            drExport["EmpNo"] = drEmployee["EMPCODE"].ToString().Trim();

            //common logic for mapvaluecostcenter
            drExport["Field1"] = drsMapping[0]["secondvalue"].ToString().Trim();
            // G29 drops trailing zeros, so 123.40 is written as "123.4".
            drExport["Field2"] = gl_amount_field2.ToString("G29").Trim();
            drExport["Field3"] = "";
            
            return drExport;
        }

        /// <summary>
        /// Builds the per-employee summary row. Field1 holds the gross wage and Field2 the total
        /// deduction, both made positive. Field3 holds the net wage with its sign kept. Each field
        /// uses the first matching transaction, or 0 if none exists.
        /// </summary>
        private DataRow ProcessSELBETIAWagesLogic(DataRow drExport, DataRow drEmployee, DataTable dtTransaction)
        {
            decimal gl_amount_field1 = 0, gl_amount_field2 = 0, gl_amount_field3 = 0;

            DataRow[] drsGrossWage = dtTransaction.Select("EMPCODE = '" + drEmployee["EMPCODE"].ToString().Trim() + "' and PAYCODE ='GROSS_WAGE'");
            if (drsGrossWage.Length != 0)
            {
                gl_amount_field1 = Math.Abs(Math.Round(decimal.Parse(drsGrossWage[0]["AMT_EE"].ToString().Trim()), 2));
            }

            DataRow[] drsTotalDeduction = dtTransaction.Select("EMPCODE = '" + drEmployee["EMPCODE"].ToString().Trim() + "' and PAYCODE ='TOTAL_DEDUCTION'");
            if (drsTotalDeduction.Length != 0)
            {
                gl_amount_field2 = Math.Abs(Math.Round(decimal.Parse(drsTotalDeduction[0]["AMT_EE"].ToString().Trim()), 2));
            }

            DataRow[] drsNettWage = dtTransaction.Select("EMPCODE = '" + drEmployee["EMPCODE"].ToString().Trim() + "' and PAYCODE ='NETT_WAGE'");
            if (drsNettWage.Length != 0)
            {
                gl_amount_field3 = Math.Round(decimal.Parse(drsNettWage[0]["AMT_EE"].ToString().Trim()), 2);
            }

            // The summary row uses a fixed identifier instead of a mapped one.
            drExport["GLIdentifier"] = "30";
            drExport["Date"] = period.EndDate.ToString("dd/MM/yyyy").Trim();
            drExport["EmpNo"] = drEmployee["EMPCODE"].ToString().Trim();
            drExport["Field1"] = gl_amount_field1.ToString("G29").Trim();
            drExport["Field2"] = gl_amount_field2.ToString("G29").Trim();
            drExport["Field3"] = gl_amount_field3.ToString("G29").Trim();

            return drExport;
        }

        /// <summary>
        /// FixedValue is created here but is never filled by the row builders. For a GL code other
        /// than SELBETIA, the returned table has no columns.
        /// </summary>
        public DataTable SetColumnMapping(AccessToken accesstoken)
        {
            DataTable dtExportTable = new DataTable();
            switch (GetGLID())
            {
                
                case "SELBETIA":
                    dtExportTable.Columns.Add("GLIdentifier", typeof(string));
                    dtExportTable.Columns.Add("Date", typeof(string));
                    dtExportTable.Columns.Add("FixedValue", typeof(string));
                    dtExportTable.Columns.Add("EmpNo", typeof(string));
                    dtExportTable.Columns.Add("Field1", typeof(string));
                    dtExportTable.Columns.Add("Field2", typeof(string));
                    dtExportTable.Columns.Add("Field3", typeof(string));
                    break;
            }

            return dtExportTable;

        }

        /// <summary>
        /// The first call contacts the GL service with a fresh access token; later calls return the
        /// cached code with no service call.
        /// </summary>
        private string GetGLID()
        {
            if (string.IsNullOrEmpty(glid))
            {
                AccessToken accesstoken = GetAccessToken();
                Lorrerex.eSolution.ePayroll.GLService.GLBALClient GLService = new Lorrerex.eSolution.ePayroll.GLService.GLBALClient();
                glid = GLService.GetCODE(accesstoken);
            }
            return glid;
        }

        /// <summary>
        /// Only the SELBETIA branch runs a procedure and adds WQUERY, so for other GL codes an
        /// empty table comes back and no employee rows are processed.
        /// </summary>
        private DataTable GetEmployee(Period period, Cycle cycle, Query query, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> paramData = new Dictionary<string, object>()
            {
                { (dbconn.ParamSyntax) + "Period", period.Value },
                { (dbconn.ParamSyntax) + "Cycle", cycle.sCycle },
                { dbconn.ParamSyntax + "XQUERY", query.XQuery},
                { dbconn.ParamSyntax + "UQUERY", query.UQuery}
            };

            try
            {
                if (GetGLID().ToUpper() == "SELBETIA")
                {
                    paramData.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                    dbconn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE_SELBETIA", ref dt, paramData);
                }


                // Turns a failure reported in ErrMsg into an exception, which reaches
                // ProcessMappingReport so that the connection is closed and an empty table is
                // returned.
                if (dbconn.ErrMsg != null && dbconn.ErrMsg != "")
                {
                    throw new Exception(dbconn.ErrMsg);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        private DataTable GetGLTransaction(Period period, Cycle cycle, Query query, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                // When the cycle contains "B", the letters E, M and S are tested in turn against
                // the already shortened string, and each match strips four more leading
                // characters.
                string cyclecheck = cycle.sCycle;
                if (cyclecheck.Contains("B"))
                {
                    if (cyclecheck.Contains("E"))
                        cyclecheck = cyclecheck.Substring(4, cyclecheck.Length - 4);
                    if (cyclecheck.Contains("M"))
                        cyclecheck = cyclecheck.Substring(4, cyclecheck.Length - 4);
                    if (cyclecheck.Contains("S"))
                        cyclecheck = cyclecheck.Substring(4, cyclecheck.Length - 4);
                }

                // Both the full cycle and the shortened CYCLE_CHECK are passed, together with the
                // connection's IsEncrypt flag.
                Dictionary<string, object> paramData = new Dictionary<string, object>()
                    {
                        { (dbconn.ParamSyntax) + "Period", period.Value },
                        { (dbconn.ParamSyntax) + "Cycle", cycle.sCycle },
                        { dbconn.ParamSyntax + "CYCLE_CHECK", cyclecheck},
                        { dbconn.ParamSyntax + "XQUERY", query.XQuery},
                        { dbconn.ParamSyntax + "UQUERY", query.UQuery},
                        { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt},
                        { dbconn.ParamSyntax + "WQUERY", query.WQuery}
                    };
                if (GetGLID() == "SELBETIA")
                {
                    dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_SELBETIA", ref dt, paramData);
                }

                if (dbconn.ErrMsg != null && dbconn.ErrMsg != "")
                {
                    
                    throw new Exception(dbconn.ErrMsg);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Returns the mapping rows of the category whose CODE is 'PAY'; the rows are read by
        /// firstvalue, secondvalue and CustomField1. If no such category exists, or its ID is 0,
        /// the result is an empty table with no columns.
        /// </summary>
        private DataTable GetDataFromMappingSetup(AccessToken accesstoken)
        {
            Lorrerex.eSolution.ePayroll.CategoryService.CategoryBALClient CategorySer = new Lorrerex.eSolution.ePayroll.CategoryService.CategoryBALClient();
            Lorrerex.eSolution.ePayroll.MappingService.MappingBALClient MappingSer = new Lorrerex.eSolution.ePayroll.MappingService.MappingBALClient();

            Lorrerex.eSolution.ePayroll.BO.Category category = new Lorrerex.eSolution.ePayroll.BO.Category();
            DataTable dtSource = new DataTable();

            DataTable dtCategory = CategorySer.Load(accesstoken).Tables[0];
            DataRow[] dr = dtCategory.Select("CODE ='PAY'");

            if (dr.Length != 0)
            {
                // int.Parse throws if the ID is not an integer.
                category.ID = int.Parse(dr[0]["ID"].ToString().Trim());
            }

            if (category.ID != 0)
            {
                dtSource = MappingSer.LoadbyCategory(category, accesstoken).Tables[0];
            }

            return dtSource;
        }

        /// <summary>
        /// Returns the collected messages, or the exception text from a failed run.
        /// </summary>
        public string GetErrorMessage()
        {
            return errorMessage;
        }
    }
}
