/*
 * Loads one employee's free-field miscellaneous values into a new EmployeeMisc object. The method
 * gets a database value from the access token, opens a connection only when the shared conn field
 * is not already set, and asks EmpMiscDAL for a DataTable. It then copies one of three column
 * groups into the result, chosen by flags on the caller's obj.EmpMisc: CHAR/BOOLEAN, CODE, or
 * DATE/NUMERIC. A connection it opened itself is closed in finally. A connection the caller
 * already held is reused and left open.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Data.SqlClient;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {      
        /// <summary>
        /// Returns a new EmployeeMisc and does not fill obj.EmpMisc; obj is only read for its flags
        /// and gets Display_count written on it. Fields outside the chosen column group keep
        /// whatever defaults EmployeeMisc gives them. Any field whose column is DBNull in every row
        /// also keeps its default. With zero rows, the result is an EmployeeMisc with nothing
        /// copied in.
        /// </summary>
        public EmployeeMisc LoadFreeFieldMiscData(Employee obj, AccessToken accesstoken)
        {
            // This call runs on every entry, even when conn is already open. Its result is only
            // used when this method has to open its own connection.
            var dt = MiscBAL.initsqlserverDbToken(accesstoken);
            // A separate EmpMiscDAL is created per call. It is given the connection explicitly
            // below instead of opening one itself, so the query runs on whichever connection this
            // class currently holds.
            EmpMiscDAL objAtt = new EmpMiscDAL();
            // This object accumulates the copied values and is what the method returns, whether or
            // not any row is found.
            EmployeeMisc empmisc = new EmployeeMisc();

            // Records whether this call opened the connection. Because of it, finally closes only
            // a connection this method opened. A connection opened by an outer caller sharing this
            // EmployeeBAL instance is left open for that caller to keep using.
            bool bnewcon = false;
            System.Data.DataTable dtEmpMisc = new System.Data.DataTable();
            try
            {
                // conn is shared state on this EmployeeBAL instance. Checking it lets the method
                // run inside a wider sequence of calls on one connection or on its own. Setting
                // bnewcon before OpenDB matters: if OpenDB throws, finally still sees true and
                // calls CloseDB.
                if (conn == null)
                {
                    bnewcon = true;
                    OpenDB(dt);
                }

                // Writes onto the caller's Employee before the DAL call, which receives obj, so
                // the DAL sees 20. The value stays on the caller's object after this method
                // returns. It matches the twenty numbered columns each branch below reads (1
                // through 20).
                obj.EmpMisc.Display_count = 20;

                // The DAL runs the query on the current conn. The columns this method reads must
                // exist in the returned table under exactly these names. Indexing a column the
                // table lacks throws, and that exception goes through the catch and finally below.
                dtEmpMisc = objAtt.LoadFreeFieldMiscDataMax(obj, conn);

                // With zero rows, the loop is skipped entirely and the empty EmployeeMisc created
                // above is returned.
                if (dtEmpMisc.Rows.Count > 0)
                {
                    // The reader walks the in-memory DataTable already filled by the DAL, so
                    // reading here needs no further database round trip.
                    var dr = dtEmpMisc.CreateDataReader();
                    // Each row is copied into the same empmisc object. If several rows come back,
                    // a later row's non-null value overwrites an earlier one. A DBNull in a later
                    // row leaves the earlier row's value in place, so the result can mix values
                    // from different rows.
                    while (dr.Read())
                    {
                        // Exactly one group is read per call. IsDescAndIndicator is tested first,
                        // so if both flags are true the CHAR/BOOLEAN group wins and CODE is never
                        // read. With neither flag set, the final else reads the DATE/NUMERIC
                        // group.
                        if (obj.EmpMisc.IsDescAndIndicator)
                        {
                            // Each column is guarded by a DBNull check. A database NULL leaves the
                            // property untouched rather than setting it to null or an empty
                            // string.
                            if (!(dr["CHAR1"] == DBNull.Value))
                            {
                                // Text columns are trimmed but otherwise kept as is. A value of "
                                // abc " becomes "abc", and an all-space value becomes "", not
                                // null.
                                empmisc.CHAR1 = dr["CHAR1"].ToString().Trim();
                            }
                            if (!(dr["CHAR2"] == DBNull.Value))
                            {
                                empmisc.CHAR2 = dr["CHAR2"].ToString().Trim();
                            }
                            if (!(dr["CHAR3"] == DBNull.Value))
                            {
                                empmisc.CHAR3 = dr["CHAR3"].ToString().Trim();
                            }
                            if (!(dr["CHAR4"] == DBNull.Value))
                            {
                                empmisc.CHAR4 = dr["CHAR4"].ToString().Trim();
                            }
                            if (!(dr["CHAR5"] == DBNull.Value))
                            {
                                empmisc.CHAR5 = dr["CHAR5"].ToString().Trim();
                            }
                            if (!(dr["CHAR6"] == DBNull.Value))
                            {
                                empmisc.CHAR6 = dr["CHAR6"].ToString().Trim();
                            }
                            if (!(dr["CHAR7"] == DBNull.Value))
                            {
                                empmisc.CHAR7 = dr["CHAR7"].ToString().Trim();
                            }
                            if (!(dr["CHAR8"] == DBNull.Value))
                            {
                                empmisc.CHAR8 = dr["CHAR8"].ToString().Trim();
                            }
                            if (!(dr["CHAR9"] == DBNull.Value))
                            {
                                empmisc.CHAR9 = dr["CHAR9"].ToString().Trim();
                            }
                            if (!(dr["CHAR10"] == DBNull.Value))
                            {
                                empmisc.CHAR10 = dr["CHAR10"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN1"] == DBNull.Value))
                            {
                                // Boolean columns are held as text. After trimming, an empty value
                                // is replaced by "F", and anything else is kept verbatim without
                                // being checked against a fixed set. For example, " T " becomes
                                // "T", "   " becomes "F", and "Y" stays "Y".
                                empmisc.BOOLEAN1 = string.IsNullOrEmpty((dr["BOOLEAN1"].ToString().Trim())) ? ("F") : dr["BOOLEAN1"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN2"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN2 = string.IsNullOrEmpty((dr["BOOLEAN2"].ToString().Trim())) ? ("F") : dr["BOOLEAN2"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN3"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN3 = string.IsNullOrEmpty((dr["BOOLEAN3"].ToString().Trim())) ? ("F") : dr["BOOLEAN3"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN4"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN4 = string.IsNullOrEmpty((dr["BOOLEAN4"].ToString().Trim())) ? ("F") : dr["BOOLEAN4"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN5"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN5 = string.IsNullOrEmpty((dr["BOOLEAN5"].ToString().Trim())) ? ("F") : dr["BOOLEAN5"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN6"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN6 = string.IsNullOrEmpty((dr["BOOLEAN6"].ToString().Trim())) ? ("F") : dr["BOOLEAN6"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN7"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN7 = string.IsNullOrEmpty((dr["BOOLEAN7"].ToString().Trim())) ? ("F") : dr["BOOLEAN7"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN8"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN8 = string.IsNullOrEmpty((dr["BOOLEAN8"].ToString().Trim())) ? ("F") : dr["BOOLEAN8"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN9"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN9 = string.IsNullOrEmpty((dr["BOOLEAN9"].ToString().Trim())) ? ("F") : dr["BOOLEAN9"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN10"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN10 = string.IsNullOrEmpty((dr["BOOLEAN10"].ToString().Trim())) ? ("F") : dr["BOOLEAN10"].ToString().Trim();
                            }
                            // The second block of ten text columns (11 to 20) is read after
                            // BOOLEAN1 to BOOLEAN10. Reordering these statements changes nothing,
                            // since each assignment is independent of the others.
                            if (!(dr["CHAR11"] == DBNull.Value))
                            {
                                empmisc.CHAR11 = dr["CHAR11"].ToString().Trim();
                            }
                            if (!(dr["CHAR12"] == DBNull.Value))
                            {
                                empmisc.CHAR12 = dr["CHAR12"].ToString().Trim();
                            }
                            if (!(dr["CHAR13"] == DBNull.Value))
                            {
                                empmisc.CHAR13 = dr["CHAR13"].ToString().Trim();
                            }
                            if (!(dr["CHAR14"] == DBNull.Value))
                            {
                                empmisc.CHAR14 = dr["CHAR14"].ToString().Trim();
                            }
                            if (!(dr["CHAR15"] == DBNull.Value))
                            {
                                empmisc.CHAR15 = dr["CHAR15"].ToString().Trim();
                            }
                            if (!(dr["CHAR16"] == DBNull.Value))
                            {
                                empmisc.CHAR16 = dr["CHAR16"].ToString().Trim();
                            }
                            if (!(dr["CHAR17"] == DBNull.Value))
                            {
                                empmisc.CHAR17 = dr["CHAR17"].ToString().Trim();
                            }
                            if (!(dr["CHAR18"] == DBNull.Value))
                            {
                                empmisc.CHAR18 = dr["CHAR18"].ToString().Trim();
                            }
                            if (!(dr["CHAR19"] == DBNull.Value))
                            {
                                empmisc.CHAR19 = dr["CHAR19"].ToString().Trim();
                            }
                            if (!(dr["CHAR20"] == DBNull.Value))
                            {
                                empmisc.CHAR20 = dr["CHAR20"].ToString().Trim();
                            }
                            // BOOLEAN11 to BOOLEAN20 follow the same rule as the first ten: a
                            // DBNull is skipped, blank text becomes "F", and other text is trimmed
                            // and kept.
                            if (!(dr["BOOLEAN11"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN11 = string.IsNullOrEmpty((dr["BOOLEAN11"].ToString().Trim())) ? ("F") : dr["BOOLEAN11"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN12"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN12 = string.IsNullOrEmpty((dr["BOOLEAN12"].ToString().Trim())) ? ("F") : dr["BOOLEAN12"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN13"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN13 = string.IsNullOrEmpty((dr["BOOLEAN13"].ToString().Trim())) ? ("F") : dr["BOOLEAN13"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN14"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN14 = string.IsNullOrEmpty((dr["BOOLEAN14"].ToString().Trim())) ? ("F") : dr["BOOLEAN14"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN15"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN15 = string.IsNullOrEmpty((dr["BOOLEAN15"].ToString().Trim())) ? ("F") : dr["BOOLEAN15"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN16"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN16 = string.IsNullOrEmpty((dr["BOOLEAN16"].ToString().Trim())) ? ("F") : dr["BOOLEAN16"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN17"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN17 = string.IsNullOrEmpty((dr["BOOLEAN17"].ToString().Trim())) ? ("F") : dr["BOOLEAN17"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN18"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN18 = string.IsNullOrEmpty((dr["BOOLEAN18"].ToString().Trim())) ? ("F") : dr["BOOLEAN18"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN19"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN19 = string.IsNullOrEmpty((dr["BOOLEAN19"].ToString().Trim())) ? ("F") : dr["BOOLEAN19"].ToString().Trim();
                            }
                            if (!(dr["BOOLEAN20"] == DBNull.Value))
                            {
                                empmisc.BOOLEAN20 = string.IsNullOrEmpty((dr["BOOLEAN20"].ToString().Trim())) ? ("F") : dr["BOOLEAN20"].ToString().Trim();
                            }

                        }
                        else if (obj.EmpMisc.IsCodeAndDescription)
                        {
                            // CODE columns get the same treatment as CHAR: the DBNull check, then
                            // a trim, and an empty result stays "". No default is substituted the
                            // way "F" is for the BOOLEAN columns.
                            if (!(dr["CODE1"] == DBNull.Value))
                            {
                                empmisc.CODE1 = dr["CODE1"].ToString().Trim();
                            }
                            if (!(dr["CODE2"] == DBNull.Value))
                            {
                                empmisc.CODE2 = dr["CODE2"].ToString().Trim();
                            }
                            if (!(dr["CODE3"] == DBNull.Value))
                            {
                                empmisc.CODE3 = dr["CODE3"].ToString().Trim();
                            }
                            if (!(dr["CODE4"] == DBNull.Value))
                            {
                                empmisc.CODE4 = dr["CODE4"].ToString().Trim();
                            }
                            if (!(dr["CODE5"] == DBNull.Value))
                            {
                                empmisc.CODE5 = dr["CODE5"].ToString().Trim();
                            }
                            if (!(dr["CODE6"] == DBNull.Value))
                            {
                                empmisc.CODE6 = dr["CODE6"].ToString().Trim();
                            }
                            if (!(dr["CODE7"] == DBNull.Value))
                            {
                                empmisc.CODE7 = dr["CODE7"].ToString().Trim();
                            }
                            if (!(dr["CODE8"] == DBNull.Value))
                            {
                                empmisc.CODE8 = dr["CODE8"].ToString().Trim();
                            }
                            if (!(dr["CODE9"] == DBNull.Value))
                            {
                                empmisc.CODE9 = dr["CODE9"].ToString().Trim();
                            }
                            if (!(dr["CODE10"] == DBNull.Value))
                            {
                                empmisc.CODE10 = dr["CODE10"].ToString().Trim();
                            }
                            if (!(dr["CODE11"] == DBNull.Value))
                            {
                                empmisc.CODE11 = dr["CODE11"].ToString().Trim();
                            }
                            if (!(dr["CODE12"] == DBNull.Value))
                            {
                                empmisc.CODE12 = dr["CODE12"].ToString().Trim();
                            }
                            if (!(dr["CODE13"] == DBNull.Value))
                            {
                                empmisc.CODE13 = dr["CODE13"].ToString().Trim();
                            }
                            if (!(dr["CODE14"] == DBNull.Value))
                            {
                                empmisc.CODE14 = dr["CODE14"].ToString().Trim();
                            }
                            if (!(dr["CODE15"] == DBNull.Value))
                            {
                                empmisc.CODE15 = dr["CODE15"].ToString().Trim();
                            }
                            if (!(dr["CODE16"] == DBNull.Value))
                            {
                                empmisc.CODE16 = dr["CODE16"].ToString().Trim();
                            }
                            if (!(dr["CODE17"] == DBNull.Value))
                            {
                                empmisc.CODE17 = dr["CODE17"].ToString().Trim();
                            }
                            if (!(dr["CODE18"] == DBNull.Value))
                            {
                                empmisc.CODE18 = dr["CODE18"].ToString().Trim();
                            }
                            if (!(dr["CODE19"] == DBNull.Value))
                            {
                                empmisc.CODE19 = dr["CODE19"].ToString().Trim();
                            }
                            if (!(dr["CODE20"] == DBNull.Value))
                            {
                                empmisc.CODE20 = dr["CODE20"].ToString().Trim();
                            }
                           
                        }
                        else
                        {
                            // This branch covers dates and numbers. Here a blank value maps to a
                            // typed default: DateTime.MinValue for dates and 0 for numerics. A
                            // DBNull still leaves the property at whatever EmployeeMisc
                            // initialised it to.
                            if (!(dr["DATE1"] == DBNull.Value))
                            {
                                // The blank test uses the trimmed text, but the conversion uses
                                // the raw column value. A DateTime column converts directly. A
                                // string column holding text Convert.ToDateTime cannot parse
                                // throws a FormatException, which ends the whole load through
                                // catch and finally.
                                empmisc.DATE1 = string.IsNullOrEmpty((dr["DATE1"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE1"]);
                            }
                            if (!(dr["DATE2"] == DBNull.Value))
                            {
                                empmisc.DATE2 = string.IsNullOrEmpty((dr["DATE2"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE2"]);
                            }
                            if (!(dr["DATE3"] == DBNull.Value))
                            {
                                empmisc.DATE3 = string.IsNullOrEmpty((dr["DATE3"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE3"]);
                            }
                            if (!(dr["DATE4"] == DBNull.Value))
                            {
                                empmisc.DATE4 = string.IsNullOrEmpty((dr["DATE4"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE4"]);
                            }
                            if (!(dr["DATE5"] == DBNull.Value))
                            {
                                empmisc.DATE5 = string.IsNullOrEmpty((dr["DATE5"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE5"]);
                            }
                            if (!(dr["DATE6"] == DBNull.Value))
                            {
                                empmisc.DATE6 = string.IsNullOrEmpty((dr["DATE6"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE6"]);
                            }
                            if (!(dr["DATE7"] == DBNull.Value))
                            {
                                empmisc.DATE7 = string.IsNullOrEmpty((dr["DATE7"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE7"]);
                            }
                            if (!(dr["DATE8"] == DBNull.Value))
                            {
                                empmisc.DATE8 = string.IsNullOrEmpty((dr["DATE8"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE8"]);
                            }
                            if (!(dr["DATE9"] == DBNull.Value))
                            {
                                empmisc.DATE9 = string.IsNullOrEmpty((dr["DATE9"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE9"]);
                            }
                            if (!(dr["DATE10"] == DBNull.Value))
                            {
                                empmisc.DATE10 = string.IsNullOrEmpty((dr["DATE10"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE10"]);
                            }
                            if (!(dr["NUMERIC1"] == DBNull.Value))
                            {
                                // The conversion goes to double whatever the column's storage type
                                // is. For example, a decimal 12.50 becomes 12.5 and an integer 7
                                // becomes 7.0. Blank text gives 0, so a blank value and a stored
                                // zero look the same to callers.
                                empmisc.NUMERIC1 = string.IsNullOrEmpty((dr["NUMERIC1"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC1"]);
                            }
                            if (!(dr["NUMERIC2"] == DBNull.Value))
                            {
                                empmisc.NUMERIC2 = string.IsNullOrEmpty((dr["NUMERIC2"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC2"]);
                            }
                            if (!(dr["NUMERIC3"] == DBNull.Value))
                            {
                                empmisc.NUMERIC3 = string.IsNullOrEmpty((dr["NUMERIC3"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC3"]);
                            }
                            if (!(dr["NUMERIC4"] == DBNull.Value))
                            {
                                empmisc.NUMERIC4 = string.IsNullOrEmpty((dr["NUMERIC4"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC4"]);
                            }
                            if (!(dr["NUMERIC5"] == DBNull.Value))
                            {
                                empmisc.NUMERIC5 = string.IsNullOrEmpty((dr["NUMERIC5"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC5"]);
                            }
                            if (!(dr["NUMERIC6"] == DBNull.Value))
                            {
                                empmisc.NUMERIC6 = string.IsNullOrEmpty((dr["NUMERIC6"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC6"]);
                            }
                            if (!(dr["NUMERIC7"] == DBNull.Value))
                            {
                                empmisc.NUMERIC7 = string.IsNullOrEmpty((dr["NUMERIC7"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC7"]);
                            }
                            if (!(dr["NUMERIC8"] == DBNull.Value))
                            {
                                empmisc.NUMERIC8 = string.IsNullOrEmpty((dr["NUMERIC8"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC8"]);
                            }
                            if (!(dr["NUMERIC9"] == DBNull.Value))
                            {
                                empmisc.NUMERIC9 = string.IsNullOrEmpty((dr["NUMERIC9"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC9"]);
                            }
                            if (!(dr["NUMERIC10"] == DBNull.Value))
                            {
                                empmisc.NUMERIC10 = string.IsNullOrEmpty((dr["NUMERIC10"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC10"]);
                            }
                            // DATE11 to DATE20 repeat the rule used for DATE1 to DATE10. A blank
                            // value yields DateTime.MinValue, which callers must treat as "no
                            // date" since it cannot be told apart from a stored minimum date.
                            if (!(dr["DATE11"] == DBNull.Value))
                            {
                                empmisc.DATE11 = string.IsNullOrEmpty((dr["DATE11"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE11"]);
                            }
                            if (!(dr["DATE12"] == DBNull.Value))
                            {
                                empmisc.DATE12 = string.IsNullOrEmpty((dr["DATE12"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE12"]);
                            }
                            if (!(dr["DATE13"] == DBNull.Value))
                            {
                                empmisc.DATE13 = string.IsNullOrEmpty((dr["DATE13"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE13"]);
                            }
                            if (!(dr["DATE14"] == DBNull.Value))
                            {
                                empmisc.DATE14 = string.IsNullOrEmpty((dr["DATE14"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE14"]);
                            }
                            if (!(dr["DATE15"] == DBNull.Value))
                            {
                                empmisc.DATE15 = string.IsNullOrEmpty((dr["DATE15"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE15"]);
                            }
                            if (!(dr["DATE16"] == DBNull.Value))
                            {
                                empmisc.DATE16 = string.IsNullOrEmpty((dr["DATE16"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE16"]);
                            }
                            if (!(dr["DATE17"] == DBNull.Value))
                            {
                                empmisc.DATE17 = string.IsNullOrEmpty((dr["DATE17"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE17"]);
                            }
                            if (!(dr["DATE18"] == DBNull.Value))
                            {
                                empmisc.DATE18 = string.IsNullOrEmpty((dr["DATE18"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE18"]);
                            }
                            if (!(dr["DATE19"] == DBNull.Value))
                            {
                                empmisc.DATE19 = string.IsNullOrEmpty((dr["DATE19"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE19"]);
                            }
                            if (!(dr["DATE20"] == DBNull.Value))
                            {
                                empmisc.DATE20 = string.IsNullOrEmpty((dr["DATE20"].ToString().Trim())) ? (DateTime.MinValue) : Convert.ToDateTime(dr["DATE20"]);
                            }
                            if (!(dr["NUMERIC11"] == DBNull.Value))
                            {
                                empmisc.NUMERIC11 = string.IsNullOrEmpty((dr["NUMERIC11"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC11"]);
                            }
                            if (!(dr["NUMERIC12"] == DBNull.Value))
                            {
                                empmisc.NUMERIC12 = string.IsNullOrEmpty((dr["NUMERIC12"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC12"]);
                            }
                            if (!(dr["NUMERIC13"] == DBNull.Value))
                            {
                                empmisc.NUMERIC13 = string.IsNullOrEmpty((dr["NUMERIC13"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC13"]);
                            }
                            if (!(dr["NUMERIC14"] == DBNull.Value))
                            {
                                empmisc.NUMERIC14 = string.IsNullOrEmpty((dr["NUMERIC14"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC14"]);
                            }
                            if (!(dr["NUMERIC15"] == DBNull.Value))
                            {
                                empmisc.NUMERIC15 = string.IsNullOrEmpty((dr["NUMERIC15"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC15"]);
                            }
                            if (!(dr["NUMERIC16"] == DBNull.Value))
                            {
                                empmisc.NUMERIC16 = string.IsNullOrEmpty((dr["NUMERIC16"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC16"]);
                            }
                            if (!(dr["NUMERIC17"] == DBNull.Value))
                            {
                                empmisc.NUMERIC17 = string.IsNullOrEmpty((dr["NUMERIC17"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC17"]);
                            }
                            if (!(dr["NUMERIC18"] == DBNull.Value))
                            {
                                empmisc.NUMERIC18 = string.IsNullOrEmpty((dr["NUMERIC18"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC18"]);
                            }
                            if (!(dr["NUMERIC19"] == DBNull.Value))
                            {
                                empmisc.NUMERIC19 = string.IsNullOrEmpty((dr["NUMERIC19"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC19"]);
                            }
                            if (!(dr["NUMERIC20"] == DBNull.Value))
                            {
                                empmisc.NUMERIC20 = string.IsNullOrEmpty((dr["NUMERIC20"].ToString().Trim())) ? (0) : Convert.ToDouble(dr["NUMERIC20"]);
                            }
                        }
                    }
                }             

                
            }
            catch (Exception e)
            {               
                // Any failure in opening, querying or converting leaves the method through here.
                // The finally block still runs first, so a connection this call opened is closed
                // before the exception reaches the caller.
                throw e;
            }
            finally
            {
                objAtt = null;
                // Only a connection this method opened is closed. A connection that was already
                // open on entry survives, so an outer caller can go on using conn after this
                // returns or throws.
                if (bnewcon)
                {
                    CloseDB();
                }

            }
            // The object is returned even if no row matched or every guarded column was DBNull.
            // Callers cannot tell "no record" from "record with empty fields" by a null check.
            return empmisc;
        }
      
    }
}
