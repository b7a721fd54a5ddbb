/*
 * Returns a JSON list of employees for the session's period, with the query chosen by the "params"
 * request value. An empty value lists every employee that passes the finance-year filter, and a
 * value of up to three characters is used as a cycle code and joined with YTDEMPL. A longer value
 * is split on commas into the arguments of an auto-prompt lookup, which keeps only employees found
 * in a named auto-prompt table. All three paths sort by name and build Employee objects the same
 * way: the photo as base64, Status "T" when terminated by today, and "H" when hired in the session
 * month and year. One connection, opened from the session token, is used throughout and closed
 * after the response is written.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using System.Linq;
using Lorrerex.WebUtil;
using Newtonsoft.Json;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.IconMenu.Handler
{
    public class EmployeeList : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Set at the start of ProcessRequest so GetAutoPromptFromDatabase can read the session
        /// cache through it.
        /// </summary>
        HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            _context = context;
            DbConnect DbConn = new DbConnect();
            DbToken objDbToken = (DbToken)context.Session["DbToken"];
            DbConn.OpenConnection(objDbToken);
            context.Response.ContentType = "application/json";

            List<Employee> empList = new List<Employee>();
            // The HttpRequest indexer searches the query string, form fields, cookies and server
            // variables for "params".
            string queryString = context.Request["params"];
            if (queryString == "")
            {
                empList = GetEmployeesFromDatabase(DbConn);
            }
            else if (queryString.Length <= 3)
            {
                empList = GetEmployeesFromDatabase(DbConn, queryString);
            }
            else if (queryString.Length > 3)
            {
                // The value needs at least five comma-separated parts, in the order ID, FileName,
                // Name, ColumnName, ReportBy; fewer makes the indexing throw.
                string[] strParams = queryString.Split(',').ToArray();
                empList = GetAutoPromptFromDatabase(DbConn, strParams[0], strParams[1], strParams[2], strParams[3], strParams[4]);

            }

            string strEmp = JsonConvert.SerializeObject(empList);

            context.Response.Write(strEmp);

            DbConn.CloseConnection();
        }

        /// <summary>
        /// Loads every employee with a non-empty number under the period filter and returns them
        /// sorted by name; a failed query throws with the connection's error text.
        /// </summary>
        private List<Employee> GetEmployeesFromDatabase(DbConnect db)
        {
            DataTable dtemp = new DataTable();

            List<Employee> empList = new List<Employee>();
            string strXquery = GetAllQueryCondition(LoginSession.Period, EPayrollSession.XQuery, ePayroll.Adapters.EMSGlobal.UserQuery());
            string strQry = "SELECT RTRIM(EMP_NO)NO, RTRIM(EMP_NAME)NAME,PHOTOGRAPH,HIRED_DATE,TERMINATION_DATE FROM EMPLOYEE " +
                            "WHERE EMP_NO<>''" + strXquery;

            if (!db.FillTable(strQry, false, ref dtemp))
                throw new Exception(db.ErrMsg);

            // The concatenation must match month padded to two digits plus year, such as "05" +
            // "2024" = "052024", so it only matches when LoginSession.Month is two digits.
            string currPeriod = LoginSession.Month + LoginSession.Year;

            if (dtemp != null && dtemp.Rows.Count > 0)
            {
                // Sorting through DefaultView and copying with ToTable gives a name-ordered table
                // to iterate.
                dtemp.DefaultView.Sort = "NAME ASC";
                DataTable dt = dtemp.DefaultView.ToTable();
                foreach (DataRow dr in dt.Rows)
                {
                    Employee emp = new Employee();
                    emp.EmpNo = dr["NO"].ToString();
                    emp.FullName = dr["NAME"].ToString();
                    // The as cast turns DBNull into null, so employees without a photo get no
                    // Base64String.
                    emp.Photo = (dr["PHOTOGRAPH"] == null) ? null : dr["PHOTOGRAPH"] as byte[];
                    if (emp.Photo != null)
                        emp.Base64String = Convert.ToBase64String(emp.Photo);
                    // An empty termination date, or one in 1900 or earlier, becomes
                    // default(DateTime), year 1. Status "T" is set when the real date is on or
                    // before today at midnight.
                    DateTime terminateDate = dr["TERMINATION_DATE"].ToString() != string.Empty && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year > 1900 ?
                        Convert.ToDateTime(dr["TERMINATION_DATE"]) : default(DateTime);
                    if (terminateDate.Year > 1900 && terminateDate <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                        emp.Status = "T";

                    DateTime hiredDate = dr["HIRED_DATE"].ToString() != string.Empty && Convert.ToDateTime(dr["HIRED_DATE"]).Year > 1900 ?
                        Convert.ToDateTime(dr["HIRED_DATE"]) : default(DateTime);
                    // This runs after the termination check, so "H" replaces "T". A hire date of
                    // 2024-05-03 against "052024" gives "H", while default(DateTime) produces
                    // "011" and never matches.
                    if (hiredDate.Month.ToString().PadLeft(2, '0') + hiredDate.Year.ToString() == currPeriod)
                    {
                        emp.Status = "H";
                    }

                    empList.Add(emp);
                }
                dtemp.Dispose();
                dt.Dispose();
            }
            return empList;
        }


        private List<Employee> GetEmployeesFromDatabase(DbConnect db, string Cycle)
        {
            DataTable dtemp = new DataTable();

            List<Employee> empList = new List<Employee>();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("CYCLE", Cycle);
            dic.Add("PERIOD", LoginSession.Period);
            dic.Add("BATCH_GROUP", "DEFAULT");


            string strXquery = GetAllQueryCondition(LoginSession.Period, EPayrollSession.XQuery, ePayroll.Adapters.EMSGlobal.UserQuery());
            // The batch group is written into the SQL as 'DEFAULT'. The period filter is inserted
            // between the employee-number test and that line, so it must start with AND.
            string strQry = @"SELECT RTRIM(EMP_NO)NO, RTRIM(EMP_NAME)NAME,PHOTOGRAPH,HIRED_DATE,TERMINATION_DATE 
 FROM   YTDEMPL P, 
        EMPLOYEE 
 WHERE P.EMP_CODE = EMPLOYEE.EMP_NO 
        AND P.CYCLE = @CYCLE 
        AND P.PERIOD = @PERIOD 
        AND EMPLOYEE.EMP_NO <> ''" + strXquery + @"
        AND EMPLOYEE.BATCH_GROUP = 'DEFAULT' ";

            if (!db.FillTable(strQry, false, ref dtemp, dic))
                throw new Exception(db.ErrMsg);

            string currPeriod = LoginSession.Month + LoginSession.Year;

            if (dtemp != null && dtemp.Rows.Count > 0)
            {
                dtemp.DefaultView.Sort = "NAME ASC";
                DataTable dt = dtemp.DefaultView.ToTable();
                foreach (DataRow dr in dt.Rows)
                {
                    Employee emp = new Employee();
                    emp.EmpNo = dr["NO"].ToString();
                    emp.FullName = dr["NAME"].ToString();
                    emp.Photo = (dr["PHOTOGRAPH"] == null) ? null : dr["PHOTOGRAPH"] as byte[];
                    if (emp.Photo != null)
                        emp.Base64String = Convert.ToBase64String(emp.Photo);
                    DateTime terminateDate = dr["TERMINATION_DATE"].ToString() != string.Empty && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year > 1900 ?
                        Convert.ToDateTime(dr["TERMINATION_DATE"]) : default(DateTime);
                    if (terminateDate.Year > 1900 && terminateDate <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                        emp.Status = "T";

                    DateTime hiredDate = dr["HIRED_DATE"].ToString() != string.Empty && Convert.ToDateTime(dr["HIRED_DATE"]).Year > 1900 ?
                        Convert.ToDateTime(dr["HIRED_DATE"]) : default(DateTime);
                    if (hiredDate.Month.ToString().PadLeft(2, '0') + hiredDate.Year.ToString() == currPeriod)
                    {
                        emp.Status = "H";
                    }

                    empList.Add(emp);
                }
                dtemp.Dispose();
                dt.Dispose();
            }
            return empList;
        }

        /// <summary>
        /// ProcessRequest calls this method directly, passing the five parts split from "params".
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public List<Employee> GetAutoPromptFromDatabase(DbConnect db, string ID, string FileName, string Name, string ColumnName, string ReportBy)
        {
            DataTable dtemp = new DataTable();

            List<Employee> empList = new List<Employee>();
            string strXquery = GetAllQueryCondition(LoginSession.Period, EPayrollSession.XQuery, ePayroll.Adapters.EMSGlobal.UserQuery());

            // DATE_OTHER and AUTOPROMPTDATE start as empty text columns so matched auto-prompt
            // values can be copied into them below.
            string strQry = @"SELECT RTRIM(EMP_NO)NO, RTRIM(EMP_NAME)NAME,PHOTOGRAPH,HIRED_DATE,TERMINATION_DATE,''DATE_OTHER, ''AUTOPROMPTDATE 
 FROM  EMPLOYEE 
 WHERE EMPLOYEE.EMP_NO <> ''" + strXquery;

            if (!db.FillTable(strQry, false, ref dtemp))
                throw new Exception(db.ErrMsg);

            string currPeriod = LoginSession.Month + LoginSession.Year;

            string userID = EPayrollSession.sUserId;
            ePayroll.Class.AutoPromptProfileItem profileItem = new ePayroll.Class.AutoPromptProfileItem();
            profileItem.UserId = userID;
            profileItem.Period = LoginSession.Period;
            profileItem.UQUERY = ePayroll.Adapters.EMSGlobal.UserQuery();
            profileItem.XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            int noOfRecords = 0;
            ePayroll.Adapter.AutoPromptAdapter adapter = new ePayroll.Adapter.AutoPromptAdapter();

            // A DataSet cached in session under "autoprompt-main-table" is used when present; this
            // code only reads that key. Otherwise the adapter is run with ID, and tables are
            // looked up in db.dbDataSet.
            DataSet ds = db.dbDataSet;
            if (_context.Session["autoprompt-main-table"] != null)
                ds = (DataSet)_context.Session["autoprompt-main-table"];
            else
                adapter.OpenDataTablebyDateField_Thet(ref db, false, profileItem, ref noOfRecords, ID);


            DataTable dt = new DataTable();
            // FileName picks the auto-prompt table; a missing or empty table returns an empty
            // list.
            DataTable dtAutoPrompt = ds.Tables[FileName];
            if (dtAutoPrompt == null || dtAutoPrompt.Rows.Count == 0)
                return empList;
            else
            {

                // "S" keeps every row. "M" keeps rows whose ColumnName date falls in the current
                // month of any year, and "D" also requires the current day; on 15 March,
                // 1990-03-02 passes "M" but only 15 March dates pass "D". Any other ReportBy skips
                // both filtering and the rename.
                if (ReportBy == "S")
                {
                    // The sixth column is renamed DATE_OTHER unless it is HIRED_DATE, in which
                    // case the fifth is renamed; this needs at least six columns.
                    if (dtAutoPrompt.Columns[5].ColumnName != "HIRED_DATE")
                        dtAutoPrompt.Columns[5].ColumnName = "DATE_OTHER";
                    else
                        dtAutoPrompt.Columns[4].ColumnName = "DATE_OTHER";
                }
                else if (ReportBy == "M")
                {
                    // The column is turned into DateTime first; values that fail to convert become
                    // DBNull, and those rows are left out.
                    bool success = ChangeColumnDataType(dtAutoPrompt, ColumnName, typeof(DateTime));
                    
                    var fields = dtAutoPrompt.AsEnumerable().Where(r => r.Table.Columns.Contains(ColumnName) && r[ColumnName] is DateTime && ((DateTime)r[ColumnName]).Month == DateTime.Now.Month);
                    if (fields != null && fields.Count() > 0)
                    {
                        // CopyToDataTable keeps the source schema, including the converted date
                        // column.
                        dtAutoPrompt = fields.CopyToDataTable();
                    }
                    else
                        return empList;

                    if (dtAutoPrompt.Columns[5].ColumnName != "HIRED_DATE")
                        dtAutoPrompt.Columns[5].ColumnName = "DATE_OTHER";
                    else
                        dtAutoPrompt.Columns[4].ColumnName = "DATE_OTHER";
                }
                else if (ReportBy == "D")
                {
                    bool success = ChangeColumnDataType(dtAutoPrompt, ColumnName, typeof(DateTime));
                    var fields = dtAutoPrompt.AsEnumerable().Where(r => r.Table.Columns.Contains(ColumnName) && r[ColumnName] is DateTime && ((DateTime)r[ColumnName]).Month == DateTime.Now.Month && ((DateTime)r[ColumnName]).Day == DateTime.Now.Day);
                    if (fields != null && fields.Count() > 0)
                    {
                        dtAutoPrompt = fields.CopyToDataTable();
                    }
                    else
                        return empList;

                    if (dtAutoPrompt.Columns[5].ColumnName != "HIRED_DATE")
                        dtAutoPrompt.Columns[5].ColumnName = "DATE_OTHER";
                    else
                        dtAutoPrompt.Columns[4].ColumnName = "DATE_OTHER";
                }

                // Each employee row is kept only when the auto-prompt table has the same EMP_NO;
                // single quotes are doubled so the Select filter stays a valid string literal.
                if (dtAutoPrompt != null && dtAutoPrompt.Rows.Count > 0 && dtemp != null && dtemp.Rows.Count > 0)
                {
                    foreach (DataRow r in dtemp.Rows)
                    {
                        DataRow[] dr = dtAutoPrompt.Select("EMP_NO='" + r["NO"].ToString().Trim().Replace("'", "''")+"'");
                        if (dr.Length == 0)
                        {
                            r.Delete();
                        }
                        else
                        {
                            // With several matches, only the first supplies the values.
                            r["DATE_OTHER"] = dr[0]["DATE_OTHER"];
                            // AUTOPROMPTDATE is taken from the auto-prompt table's last column.
                            r["AUTOPROMPTDATE"] = dr[0][dtAutoPrompt.Columns.Count - 1];
                        }
                    }
                    // Commits the deletions, so only matched employees are read below.
                    dtemp.AcceptChanges();
                }
                


                if (dtemp != null && dtemp.Rows.Count > 0)
                {
                    // Builds Employees as the other loaders do, and also fills DateOther and
                    // AutoPromptDate.
                    dtemp.DefaultView.Sort = "NAME ASC";
                    DataTable dtt = dtemp.DefaultView.ToTable();
                    foreach (DataRow dr in dtt.Rows)
                    {
                        Employee emp = new Employee();
                        emp.EmpNo = dr["NO"].ToString();
                        emp.FullName = dr["NAME"].ToString();
                        emp.Photo = (dr["PHOTOGRAPH"] == null) ? null : dr["PHOTOGRAPH"] as byte[];
                        if (emp.Photo != null)
                            emp.Base64String = Convert.ToBase64String(emp.Photo);
                        DateTime terminateDate = dr["TERMINATION_DATE"].ToString() != string.Empty && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year > 1900 ?
                            Convert.ToDateTime(dr["TERMINATION_DATE"]) : default(DateTime);
                        if (terminateDate.Year > 1900 && terminateDate <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                            emp.Status = "T";

                        DateTime hiredDate = dr["HIRED_DATE"].ToString() != string.Empty && Convert.ToDateTime(dr["HIRED_DATE"]).Year > 1900 ?
                            Convert.ToDateTime(dr["HIRED_DATE"]) : default(DateTime);
                        if (hiredDate.Month.ToString().PadLeft(2, '0') + hiredDate.Year.ToString() == currPeriod)
                        {
                            emp.Status = "H";
                        }
                        emp.DateOther = dr["DATE_OTHER"].ToString(); 
                        // The prompt date is reformatted, or blanked when it does not parse.
                        emp.AutoPromptDate = IsValidDate(dr["AUTOPROMPTDATE"].ToString());
                        empList.Add(emp);
                    }
                    
                }
                dt.Dispose();
                dtAutoPrompt.Dispose();
                return empList;
            }

        }

        /// <summary>
        /// Parses with the current culture and returns the date as dd-MM-yyyy, so "2024-03-15"
        /// gives "15-03-2024"; anything unparseable gives "".
        /// </summary>
        private string IsValidDate(string PromptDate)
        {
            DateTime validFromDate;

            if (DateTime.TryParse(PromptDate, out validFromDate))
                return Convert.ToDateTime(validFromDate).ToString("dd-MM-yyyy");
            else
                return "";
            
        }

        /// <summary>
        /// Replaces a column with one of the new type under the same name. It returns false when
        /// the column is missing or the swap fails, and true at once when the type already matches.
        /// The replacement is added last, so after a conversion it becomes the final column, which
        /// AUTOPROMPTDATE reads. This also shifts the indexes 4 and 5 used for the DATE_OTHER
        /// rename.
        /// </summary>
        public bool ChangeColumnDataType(DataTable table, string columnname, Type newtype)
        {
            if (!table.Columns.Contains(columnname))
                return false;

            DataColumn column = table.Columns[columnname];
            if (column.DataType == newtype)
                return true;

            try
            {
                // The table must not already have a column named "temporary", or Add throws and
                // false is returned.
                DataColumn newcolumn = new DataColumn("temporary", newtype);
                table.Columns.Add(newcolumn);
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        // A value that cannot be converted is skipped, and its cell is left empty.
                        row["temporary"] = Convert.ChangeType(row[columnname], newtype);
                    }
                    catch { }
                }
                table.Columns.Remove(columnname);
                newcolumn.ColumnName = columnname;
            }
            catch (Exception exep)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The same finance-year condition as elsewhere: a period starting "2024" keeps employees
        /// last paid on or after 2024-01-01 or never paid, then adds xQuery and UQuery.
        /// </summary>
        private string GetAllQueryCondition(string Period, string xQuery, string UQuery)
        {
            DateTime financeYearBegin = Convert.ToDateTime(Period.Substring(0, 4) + "-01-01");
            string AllFloatingCodesQueryCond = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + financeYearBegin.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " + xQuery + UQuery;
            return AllFloatingCodesQueryCond;
        }

        /// <summary>
        /// False means a new instance per request, so _context belongs to a single request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Holds the values serialized for each employee; Status is "T", "H" or null, and DateOther
        /// and AutoPromptDate are set only by the auto-prompt path.
        /// </summary>
        public class Employee
        {
            public string EmpNo { get; set; }
            public string FullName { get; set; }
            public byte[] Photo { get; set; }
            public string HiredDate { get; set; }
            public string TerminationDate { get; set; }
            public string Status { get; set; }
            public string DateOther { get; set; }
            public string Base64String { get; set; }
            public string AutoPromptDate { get; set; }
        }
    }
}
