using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.BankExport.Controllers
{
    /// <summary>
    /// Handles static parameters request for Bank Export of salary generation by bank
    /// </summary>
    public class StaticParams
    {
        public bool IsNewLineFormat { get; set; }
        /// <summary>
        ///Represents the company selected by the user in the UI
        /// </summary>
        public string CSelectCompany { get; set; }

        /// <summary>
        ///Represents the country selected by the user in the UI
        /// </summary>
        public string CCountry { get; set; }

        /// <summary>
        /// Represents the User ID used by the user in the UI at Login
        /// </summary>
        public string CUserId { get; set; }

        /// <summary>
        /// Represents the selected Period by the user in the UI
        /// </summary>
        public string CPeriod { get; set; }

        /// <summary>
        ///Represents the selected Year by the user in the UI
        /// </summary>
        public string CYear { get; set; }

        /// <summary>
        ///Represents the selected Month by the user in the UI
        /// </summary>
        public string CMonth { get; set; }

        /// <summary>
        ///Bank Code Representing the Bank in the UI
        /// </summary>
        public string PBankCode { get; set; }

        /// <summary>
        ///Represents the selected Bank by the user in the UI
        /// </summary>
        public string PBankDesc { get; set; }

        /// <summary>
        /// Custom ID for filtering payroll details based on the custom ID. 
        /// </summary>
        public string CustomId { get; set; }

        /// <summary>
        /// Cycle ID Representing a number to the Cycle Identifier in the UI
        /// </summary>
        public int Cycle { get; set; }

        /// <summary>
        /// Cycle Description Representing a description to the Cycle Identifier in the UI
        /// </summary>
        public string CycleQuery { get; set; }
        
        public bool MaskNRIC { get; set; } = false;

        /// <summary>"1": the cover report's masked NRIC keeps no leading letter (setting skip_nric_alphabet).</summary>
        public string skipNricAlphabet { get; set; }

        public bool MidMonthCycle { get; set; }

        public bool EndMonthCycle { get; set; }

        public bool MidnEndMonthCycle { get; set; }

        public bool SpecialCycle { get; set; }

        public bool BonusCycle { get; set; }

        public bool FullMonthCycle { get; set; }

        public bool Week1Cycle { get; set; }

        public bool Week2Cycle { get; set; }

        public bool Week3Cycle { get; set; }

        public bool Week4Cycle { get; set; }

        public bool Week5Cycle { get; set; }

        public bool IncludeSpecial { get; set; }

        public bool IncludeBonus { get; set; }

        public bool IncludeWeek1 { get; set; }

        public bool IncludeWeek2 { get; set; }

        public bool IncludeWeek3 { get; set; }

        public bool IncludeWeek4 { get; set; }

        public bool IncludeWeek5 { get; set; }

        public bool Claim1 { get; set; }

        public bool Claim2 { get; set; }

        public int SortBy { get; set; }

        public string TextBox0 { get; set; }

        public string TextBox1 { get; set; }

        public string TextBox2 { get; set; }

        public string TextBox3 { get; set; }

        public string TextBox4 { get; set; }

        public string TextBox5 { get; set; }

        public string TextBox6 { get; set; }

        public string TextBox7 { get; set; }

        public string TextBox8 { get; set; }

        public string TextBox9 { get; set; }

        public string ComboBox0 { get; set; }

        public string ComboBox1 { get; set; }

        public string ComboBox2 { get; set; }

        public string ComboBox3 { get; set; }

        public string ComboBox4 { get; set; }

        public string ComboBox5 { get; set; }

        public string ComboBox6 { get; set; }

        public string ComboBox7 { get; set; }

        public string ComboBox8 { get; set; }

        public string ComboBox9 { get; set; }

        public DateTime DateEdit1 { get; set; }

        public DateTime DateEdit2 { get; set; }

        public DateTime DateEdit3 { get; set; }

        public DateTime DateEdit4 { get; set; }

        public DateTime DateEdit5 { get; set; }

        public DateTime DateEdit6 { get; set; }

        public DateTime DateEdit7 { get; set; }

        public DateTime DateEdit8 { get; set; }

        public DateTime DateEdit9 { get; set; }

        public bool CheckBox1 { get; set; }

        public bool CheckBox2 { get; set; }

        public bool CheckBox3 { get; set; }

        public bool CheckBox4 { get; set; }

        /// <summary>
        ///Represents a static value to the Employer Bank Account Number in the UI
        /// </summary>
        public string EmployerBankAcc { get; set; }

        /// <summary>
        ///Represents a static value to the Employer Bank in the UI
        /// </summary>
        public string EmployerBank { get; set; }

        /// <summary>
        /// Filled only by the constructor from the ePayroll "G3PBankCode" parameter. The list is
        /// empty when nothing is configured or the database cannot be reached.
        /// </summary>
        public List<string> G3PBankCodes { get; set; }

        public string IsMultiPage { get; set; }

        /// <summary>
        /// Represents the file format to be generated when performing salary generation by the user in the 
        /// UI to support bank export. 
        /// </summary>
        public string FileFormat { get; set; }

        /// <summary>
        /// Represents CLMGIRO to be generated when performing salary generation by the user in the 
        /// UI to support bank export.
        /// </summary>
        public string CLMGIRO { get; set; }

        public string LoginCycle { get; set; }

        /// <summary>"pro3" (the API solution): a claim GIRO marks only the claims already coded $CLMGIRO.</summary>
        public string SolutionVersion { get; set; }


        public bool cbxPeriodCycleQuery { get; set; }

        /// <summary>
        /// This method is a default constructor for the class. It does not take any parameters and 
        /// initializes some properties of the class.
        /// </summary>
        public StaticParams()
        {
            CUserId = string.Empty;
            CPeriod = string.Empty;
            CYear = string.Empty;
            CMonth = string.Empty;
            PBankCode = string.Empty;
            PBankDesc = string.Empty;
            CustomId = string.Empty;
            Cycle = 0;
            FileFormat = string.Empty;
            IsMultiPage = string.Empty;
            CLMGIRO = string.Empty;
            LoginCycle = string.Empty;
            MidMonthCycle = false;
            EndMonthCycle = false;
            MidnEndMonthCycle = false;
            SpecialCycle = false;
            BonusCycle = false;
            FullMonthCycle = false;
            Week1Cycle = false;
            Week2Cycle = false;
            Week3Cycle = false;
            Week4Cycle = false;
            Week5Cycle = false;
            IncludeSpecial = false;
            IncludeBonus = false;
            IncludeWeek1 = false;
            IncludeWeek2 = false;
            IncludeWeek3 = false;
            IncludeWeek4 = false;
            IncludeWeek5 = false;
            Claim1 = false;
            Claim2 = false;
            // The default is -1, not 0.
            SortBy = -1;
            TextBox0 = string.Empty;
            TextBox1 = string.Empty;
            TextBox2 = string.Empty;
            TextBox3 = string.Empty;
            TextBox4 = string.Empty;
            TextBox5 = string.Empty;
            TextBox6 = string.Empty;
            TextBox7 = string.Empty;
            TextBox8 = string.Empty;
            TextBox9 = string.Empty;
            // ComboBox0, CSelectCompany, CCountry, CycleQuery and IsNewLineFormat are not set
            // here. The strings stay null and the bool stays false until a caller assigns them.
            ComboBox1 = string.Empty;
            ComboBox2 = string.Empty;
            ComboBox3 = string.Empty;
            ComboBox4 = string.Empty;
            ComboBox5 = string.Empty;
            ComboBox6 = string.Empty;
            ComboBox7 = string.Empty;
            ComboBox8 = string.Empty;
            ComboBox9 = string.Empty;
            // Each DateEdit is set by its own DateTime.Now call in local time, so the nine
            // defaults can differ by a few ticks.
            DateEdit1 = DateTime.Now;
            DateEdit2 = DateTime.Now;
            DateEdit3 = DateTime.Now;
            DateEdit4 = DateTime.Now;
            DateEdit5 = DateTime.Now;
            DateEdit6 = DateTime.Now;
            DateEdit7 = DateTime.Now;
            DateEdit8 = DateTime.Now;
            DateEdit9 = DateTime.Now;
            CheckBox1 = false;
            CheckBox2 = false;
            CheckBox3 = false;
            EmployerBankAcc = string.Empty;
            EmployerBank = string.Empty;
            


            var dbConn = new DbConnect();
            // Must be constructed during a web request that has session state, because the
            // connection token is read from HttpContext.Current.Session; outside a request
            // HttpContext.Current is null and this line throws.
            var open = dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            if (open)
            {
                var dtParameter = GetParameterTable(ref dbConn, "ePayroll", string.Empty, "G3PBankCode", string.Empty, string.Empty);
                // The connection is closed as soon as the query returns, before any row is read,
                // so the rows are read from the table returned by GetParameterTable.
                dbConn.CloseConnection();
                // Only the first row's VALUE is used. A null table, which means the query failed,
                // or a table with no rows gives an empty list.
                var listValue = (dtParameter != null && dtParameter.Rows.Count > 0) ? dtParameter.Rows[0]["VALUE"].ToString().Trim() : string.Empty;
                // Entries are split on commas but not trimmed, and empty entries are kept. For
                // example, "A, B,,C," gives "A", " B", "", "C" and "". Store the value without
                // spaces if lookups compare whole codes.
                G3PBankCodes = string.IsNullOrEmpty(listValue) ? new List<string>() : listValue.Split(',').ToList();
            }
            else
                G3PBankCodes = new List<string>();
        }
        /// <summary>
        /// Looks up the parameter rows that match the given category, subcategory, parameter name,
        /// value and access. Returns null if the adapter cannot open them, and copies the adapter's
        /// error into dbConn.ErrMsg. Otherwise returns the table from dbConn.dbDataSet.
        /// </summary>
        private System.Data.DataTable GetParameterTable(ref DbConnect dbConn, string sCategory, string sSubCategory, string sParam,
                   string sValue, string sAccess)
        {
            var parameterAdapter = new ParameterAdapter();
            var query = new ParameterAdapter.Parameter();

            query.Query.Category = sCategory;
            query.Query.Value = sValue;
            query.Query.SubCategory = sSubCategory;
            query.Query.Param = sParam;
            query.Query.Access = sAccess;
            // Rows are ordered by their configured order, so the caller's Rows[0] is the first row
            // in that order.
            query.OrderBy = ParameterAdapter.OrderBy.Order;

            // The same name is used to fill the table and to read it back from the data set, so
            // both must stay the same.
            var table = "dtParameter";
            var open = parameterAdapter.Open(ref dbConn, table, query);
            if (!open)
            {
                dbConn.ErrMsg = parameterAdapter.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables[table];
        }
    }
}
