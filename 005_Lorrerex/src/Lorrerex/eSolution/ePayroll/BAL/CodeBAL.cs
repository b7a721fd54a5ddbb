/*
 * Reads and writes payroll code tables, sub-codes, code mappings, salary scales and their audit
 * rows: each public method turns an AccessToken into a DbToken, calls one or more DAL classes, and
 * reshapes the results into DataSets, lists or strings. Most methods share the inherited DbConn
 * field. When DbConn is null on entry they open a connection, sometimes begin a transaction, and
 * in finally close it and set DbConn back to null; a non-null DbConn is used as given. This is how
 * Insert, Update, UpdateWithListObj and Delete get their helpers (InsertAudit, UpdateAudit,
 * DeleteAudit, CheckIsUsedCode, LoadByID) to run on the same connection and transaction, so audit
 * rows commit or roll back with the change. Many methods also branch on string flags, such as the
 * token's Country and Customize_Company or a code's Category.Code, to choose queries, extra
 * columns and extra writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil;
using Lorrerex.Misc2;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Holds no fields of its own. Every method reads and rewrites the DbConn inherited from
    /// BaseBAL, so two calls running at once on one instance would share, and could close, the same
    /// connection.
    /// </summary>
    public class CodeBAL : BaseBAL, ICodeBAL, IDisposable
    {
        #region "Constructor"
        public CodeBAL() { }
        /// <summary>
        /// Hands dbconnect to BaseBAL. When DbConn is non-null on entry, most methods below use it
        /// without opening, committing or closing it, so a caller that shares one connection across
        /// calls owns its lifetime and its transaction.
        /// </summary>
        public CodeBAL(DbConnect dbconnect) : base(dbconnect) { }
        #endregion

        /// <summary>
        /// Returns a DataSet with one table: the active codes of category "OCU". The filter travels
        /// in a fresh Code object (IsActive = 1, Category.Code = "OCU") handed to
        /// CodeDAL.LoadCodeandDescriptionbyCategoryandIsActive on the shared DbConn.
        /// </summary>
        public DataSet LoadDesignation(AccessToken accesstoken)
        {
            // The DbToken is derived from the access token up front, but it is only used when
            // DbConn is null and this call has to open a connection of its own.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dtResult = new DataTable();
            DataSet ds = new DataSet();
            Code obj = new Code();
            // IsAddDbconn records ownership. It turns true only when this call opened DbConn, and
            // finally closes the connection only in that case, so a connection supplied by a
            // caller is still open after the call.
            Boolean IsAddDbconn = false;
            obj.IsActive = 1;
            obj.Category.Code = "OCU";

            try
            {
                // A non-null DbConn means an outer caller already holds a connection, and possibly
                // a transaction; reusing it keeps this read inside that caller's work.
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                // The DAL table is added as returned, so callers see whatever table name the DAL
                // gave it.
                ds.Tables.Add(dal.LoadCodeandDescriptionbyCategoryandIsActive(obj, this.DbConn));

            }

            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    // Closing and then nulling DbConn returns the instance to its idle state, so
                    // the next call on it opens a fresh connection instead of reusing a closed
                    // one.
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            // If the DAL call throws, the exception leaves the method after finally has run, so a
            // partly filled DataSet is never returned.
            return ds;
        }

        /// <summary>
        /// Same lookup as LoadDesignation, but for the active codes of category "TEN"; the result
        /// is again a one-table DataSet.
        /// </summary>
        public DataSet LoadTenureOfService(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dtResult = new DataTable();
            DataSet ds = new DataSet();
            Code obj = new Code();
            Boolean IsAddDbconn = false;
            obj.IsActive = 1;
            obj.Category.Code = "TEN";

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dal.LoadCodeandDescriptionbyCategoryandIsActive(obj, this.DbConn));

            }

            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Active codes of category "DEP" as a one-table DataSet, through the same DAL query as the
        /// other fixed-category loaders here.
        /// </summary>
        public DataSet LoadDepartment(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dtResult = new DataTable();
            DataSet ds = new DataSet();
            Code obj = new Code();
            Boolean IsAddDbconn = false;
            obj.IsActive = 1;
            obj.Category.Code = "DEP";

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dal.LoadCodeandDescriptionbyCategoryandIsActive(obj, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Unlike the parameterless overload, this one writes IsActive = 1 and Category.Code =
        /// "DEP" onto the caller's own Code object, so those two properties are changed after the
        /// call. It queries LoadCodeandDescriptionbyCategoryandCode, which receives everything else
        /// the caller set on code.
        /// </summary>
        public DataSet LoadDepartment(Code code,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dtResult = new DataTable();
            DataSet ds = new DataSet();
            code.IsActive = 1;
            code.Category.Code = "DEP";
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                // This is the only loader in this group that calls the ...andCode DAL variant
                // instead of ...andIsActive.
                ds.Tables.Add(dal.LoadCodeandDescriptionbyCategoryandCode(code, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Active codes of category "LEA". GetGovernmentLeaveCodeByCategory further down uses the
        /// same category with a different DAL query.
        /// </summary>
        public DataSet LoadLeave(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dtResult = new DataTable();
            DataSet ds = new DataSet();
            Code obj = new Code();
            obj.IsActive = 1;
            obj.Category.Code = "LEA";

            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.LoadCodeandDescriptionbyCategoryandIsActive(obj, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Active codes of category "PAT"; apart from the category, it matches LoadDesignation step
        /// for step.
        /// </summary>
        public DataSet LoadPayType(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dtResult = new DataTable();
            DataSet ds = new DataSet();
            Code obj = new Code();
            obj.IsActive = 1;
            obj.Category.Code = "PAT";

            Boolean isAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    isAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.LoadCodeandDescriptionbyCategoryandIsActive(obj, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (isAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Builds a DataSet whose tables depend on code.MapType. "ETT" yields three tables named
        /// dtOcu, dt_wgp and dt_scheme, "OCU" yields one table named dtJob, and any other value
        /// yields an empty DataSet. MapType and Category.Code are overwritten on the caller's
        /// object along the way, so callers must not rely on them afterwards.
        /// </summary>
        public DataSet LoadCodeandDescriptionbyCategoryAndMapCode(Code code,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();

            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                DataTable dt = new DataTable();
                // The "ETT" branch runs two map-code lookups on the same Code object, changing
                // MapType and Category.Code before each one so a single object can serve both
                // queries.
                if (code.MapType == "ETT")
                {
                    code.MapType = "ETT_OCU";
                    code.Category.Code = "OCU";

                    dt = dal.LoadCodeandDescriptionbyCategoryandIsActiveAndMapCode(code, this.DbConn);
                    // Table names are set after the DAL returns, so callers can find each table by
                    // name rather than by position.
                    dt.TableName = "dtOcu";
                    ds.Tables.Add(dt);

                    dt = new DataTable();
                    // From this assignment on, MapType stays "ETT_WG" for the rest of the method.
                    code.MapType = "ETT_WG";
                    code.Category.Code = "WGP";

                    dt = dal.LoadCodeandDescriptionbyCategoryandIsActiveAndMapCode(code, this.DbConn);
                    dt.TableName = "dt_wgp";
                    ds.Tables.Add(dt);

                    dt = new DataTable();
                    // The scheme table is keyed by MapFor and MAPCODE2, not by MapType, so an
                    // "ETT" request must fill those two properties as well.
                    dt = dal.GetLeaveSchemeByEmploymentType(code.MapFor, code.MAPCODE2, this.DbConn);
                    dt.TableName = "dt_scheme";
                    ds.Tables.Add(dt);
                }
                // An "ETT" request leaves MapType at "ETT_WG", so this test is true only when the
                // caller passed "OCU"; the two branches never both run in one call.
                if (code.MapType == "OCU")
                {
                    dt = new DataTable();
                    code.MapType = "ETT_OCU";
                    // The job-grade request reuses map type "ETT_OCU" with category "JOB" and goes
                    // to LoadJobGradeMapCode rather than the map-code query used above.
                    code.Category.Code = "JOB";

                    dt = dal.LoadJobGradeMapCode(code, this.DbConn);
                    dt.TableName = "dtJob";
                    ds.Tables.Add(dt);
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Picks one of five DAL queries from COMPANY_CODE, IsActive and Category.Code, then may
        /// drop rows for Singapore. Trace: COMPANY_CODE "", IsActive 1 and category "DEP" end in
        /// LoadCodeandDescriptionbyCategoryandIsActive. COMPANY_CODE "RES" always ends in
        /// LoadMapCodebyCategory. Any other company code picks one of the two ByCompanyCode queries
        /// by the same IsActive rule.
        /// </summary>
        public DataSet LoadCodeandDescriptionbyCategoryandIsActive(Code code, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();

            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                DataTable dt = new DataTable();
                
                // The comparison is an exact string match, so a null COMPANY_CODE equals neither
                // "" nor "RES" and falls through to the company-code branch at the bottom.
                if (code.COMPANY_CODE == "")
                {
                    // IsActive -1 is the value that routes to LoadCodeandDescriptionbyCategory,
                    // the only variant in this branch without IsActive in its name; any other
                    // IsActive goes to an ...andIsActive variant.
                    if (code.IsActive == -1)
                        dt = dal.LoadCodeandDescriptionbyCategory(code, this.DbConn);
                    else if (code.Category.Code == "SEMITECH")
                    {
                        // A category of "SEMITECH" is replaced by "CAT" on the caller's object
                        // before the map-code query, so the Singapore check below sees "CAT".
                        code.Category.Code = "CAT";
                        dt = dal.LoadMapCodeCategoryandIsActive(code, this.DbConn);
                    }
                    else
                        dt = dal.LoadCodeandDescriptionbyCategoryandIsActive(code, this.DbConn);
                }
                else if (code.COMPANY_CODE == "RES")
                {
                    // With company code "RES", neither IsActive nor the "SEMITECH" rewrite
                    // matters; the whole Code object goes to LoadMapCodebyCategory.
                    dt = dal.LoadMapCodebyCategory(code, this.DbConn);
                }
                else
                {
                    if (code.IsActive == -1)
                        dt = dal.LoadCodeandDescriptionbyCategoryByCompanyCode(code, this.DbConn);
                    else
                        dt = dal.LoadCodeandDescriptionbyCategoryandIsActiveByCompanyCode(code, this.DbConn);
                }
                // For Singapore tokens and category "DAI", the rows whose trimmed, upper-cased
                // CODE is "12" are taken out. Example: " 12 " matches, while "012" and "12A" do
                // not.
                if (accesstoken.Country == "SINGAPORE" && code.Category.Code == "DAI")
                {
                    // Rows are read through Field<string>, so CODE must be a string column; each
                    // value is trimmed and upper-cased before the comparison.
                    var lst = dt.AsEnumerable().Where(r => r.Field<string>("CODE").Trim().ToUpper() == "12");
                    // ToList takes a snapshot before deleting, so the query is never enumerated
                    // while rows change. DataRow.Delete removes rows added since the last
                    // AcceptChanges outright but only marks other rows as Deleted. Marked rows
                    // stay in dt.Rows until AcceptChanges, reading their fields throws, and
                    // DataView-based binding skips them.
                    foreach (var row in lst.ToList()) row.Delete();
                }
                ds.Tables.Add(dt);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Passes the Category straight to the DAL and wraps the single table in a DataSet; no Code
        /// object is built and no filtering happens here.
        /// </summary>
        public DataSet LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(Category category, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();

            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(category, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Builds one code-and-description table for a setup screen, chosen by
        /// category.Description. "PAY CODE" merges allowance codes, shift codes and a fixed list of
        /// pay items. "FUND LEVY" returns levy classes for the period. "ALLOWANCE" and every other
        /// description get a computed CodeShow column. Only one table is ever added, so callers
        /// read ds.Tables[0].
        /// </summary>
        public DataSet LoadCodeSetup(Category category, Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            AllowanceDAL allowancedal = new AllowanceDAL();
            CodeDAL codedal = new CodeDAL();
            PayparaShiftDAL payparashiftdal = new PayparaShiftDAL();
            FWLevyDAL fwlevyporveDAL = new FWLevyDAL();
            DataTable dtshift;
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                DataTable dt;
                // The period's profile code decides which shift descriptions PayparaShiftDAL
                // returns.
                string pCode = period.Profile_code;
                if (category.Description == "PAY CODE" || category.Description == "FUND LEVY")
                {
                    if (category.Description == "PAY CODE")
                    {
                        // The allowance table sets the schema for the whole pay-code list: its
                        // first column holds the code and its second the text shown. The shift
                        // table and the fixed rows are shaped to fit it.
                        dt = allowancedal.Load_As_Code_andDescriptionbyYear(period, this.DbConn);
                        dtshift = payparashiftdal.LoadDescription(this.DbConn, pCode);
                        // A table with no columns means the shift query gave nothing usable, so
                        // the merge is skipped rather than adding mismatched columns.
                        if (dtshift.Columns.Count > 0)
                        {
                            // Renaming the shift table's first column to the allowance table's
                            // code column name lets Merge line the codes up. Merge matches columns
                            // by name, and it appends rows because neither table is given a
                            // primary key here.
                            dtshift.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                            // The added column takes the allowance table's description column
                            // name, so after the merge shift rows fill the same description column
                            // as allowance rows.
                            DataColumn expColumn = dtshift.Columns.Add(dt.Columns[1].ColumnName);
                            // The expression is a constant, so every shift row shows the literal
                            // text (Shift) as its description, whatever its code.
                            expColumn.Expression = "'(Shift)'";
                            dt.Merge(dtshift);
                        }

                        // Fixed pay items are appended by position. Each object array fills the
                        // first column with the code and the second with the label, so dt needs at
                        // least two columns (Rows.Add throws otherwise); any further columns keep
                        // their defaults.
                        dt.Rows.Add(new object[] { "BASIC", "BASIC" });
                        // Overtime items follow the pattern used through this list: the code is
                        // repeated and a type in parentheses is added, so code OT1.5 shows as
                        // OT1.5(OT).
                        dt.Rows.Add(new object[] { "OT1.0", "OT1.0(OT)" });
                        dt.Rows.Add(new object[] { "OT1.5", "OT1.5(OT)" });
                        dt.Rows.Add(new object[] { "OT2.0", "OT2.0(OT)" });
                        dt.Rows.Add(new object[] { "OT3.0", "OT3.0(OT)" });
                        dt.Rows.Add(new object[] { "Absent", "Absent(Absent Leave deduction)" });
                        dt.Rows.Add(new object[] { "NPL Day", "NPL Day(No Pay Leave Day)" });
                        dt.Rows.Add(new object[] { "NPL Hr", "NPL Hr(No Pay Leave Hour)" });
                        dt.Rows.Add(new object[] { "0.5D Day", "0.5D Day(Rest Day Pay)" });
                        dt.Rows.Add(new object[] { "1.0D Day", "1.0D Day(Rest Day Pay)" });
                        dt.Rows.Add(new object[] { "2.0D Day", "2.0D Day(Rest Day Pay)" });
                        dt.Rows.Add(new object[] { "0.5LDay#", "0.5LDay#(Rest Day Pay)" });
                        dt.Rows.Add(new object[] { "1.0LDay#", "1.0LDay#(Rest Day Pay)" });
                        dt.Rows.Add(new object[] { "2.0LDay#", "2.0LDay#(Rest Day Pay)" });
                        dt.Rows.Add(new object[] { "OT1.0C", "OT1.0C(OT)" });
                        dt.Rows.Add(new object[] { "OT1.5C", "OT1.5C(OT)" });
                        dt.Rows.Add(new object[] { "OT2.0C", "OT2.0C(OT)" });
                        dt.Rows.Add(new object[] { "OT3.0C", "OT3.0C(OT)" });
                        dt.Rows.Add(new object[] { "OT1.0L", "OT1.0L(OT)" });
                        dt.Rows.Add(new object[] { "OT1.5L", "OT1.5L(OT)" });
                        dt.Rows.Add(new object[] { "OT2.0L", "OT2.0L(OT)" });
                        dt.Rows.Add(new object[] { "OT3.0L", "OT3.0L(OT)" });
                    }
                    else
                    {
                        // For "FUND LEVY" the levy classes for the period are returned as the DAL
                        // delivers them, with no CodeShow column and no fixed rows.
                        dt = fwlevyporveDAL.LoadClassandDescriptionbyYear(period, this.DbConn);
                    }
                }
                else if (category.Description == "ALLOWANCE")
                {
                    AllowanceDAL allowanced = new AllowanceDAL();
                    // This branch passes no period, so the allowance list does not change with the
                    // year, unlike the "PAY CODE" list.
                    dt = allowanced.LoadUniqueAllowanceCode(this.DbConn);
                    // The rename and the computed column only happen when the query returned
                    // columns, so an empty result keeps whatever shape the DAL gave it.
                    if (dt.Columns.Count > 0)
                    {
                        dt.Columns[0].ColumnName = "Code";
                        DataColumn expColumn = dt.Columns.Add("CodeShow");
                        // CodeShow is an expression column built from Desc and the code: Desc
                        // "Transport" with Code "TPT" gives "Transport [TPT]". The description
                        // column must therefore be named Desc, or setting Expression throws.
                        expColumn.Expression = "Desc + ' [' + [Code] + ']'";
                    }
                }
                else
                {
                    // Every other description is looked up as an ordinary code category and gets
                    // the same renamed Code column and CodeShow expression as allowances.
                    dt = codedal.LoadCodeandDescriptionbyCategoryCode(category, this.DbConn);
                    if (dt.Columns.Count > 0)
                    {
                        dt.Columns[0].ColumnName = "Code";
                        DataColumn expColumn = dt.Columns.Add("CodeShow");
                        expColumn.Expression = "Desc + ' [' + [Code] + ']'";
                    }
                }
                // Each branch assigns dt, so exactly one table is added whatever the description.
                ds.Tables.Add(dt);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
                codedal = null;
                allowancedal = null;
                payparashiftdal = null;
                dtshift = null;
            }
            return ds;
        }

        /// <summary>
        /// Builds the list of pay codes accepted by dynamic import. It starts with allowance codes
        /// for the period, adds shift and overtime codes, then rest-day codes that depend on the
        /// token's country, then fixed absence, no-pay and BASIC items. At the end every row's
        /// CodeShow is rewritten to "label [code] : PayCode", so the allowance table must have
        /// columns named Code and CodeShow.
        /// </summary>
        public DataSet LoadDynamicImportCode(Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataTable dtshift;
            AllowanceDAL allowancedal = new AllowanceDAL();
            CodeDAL codedal = new CodeDAL();
            PayparaShiftDAL payparashiftdal = new PayparaShiftDAL();
            PayparaOverTimeDAL payparaOTDal = new PayparaOverTimeDAL();
            FWLevyDAL fwlevyporveDAL = new FWLevyDAL();

            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                string pCode = period.Profile_code;
                // The allowance table anchors the schema: later tables are renamed to its first
                // two column names, and fixed rows fill those two positions.
                dt = allowancedal.Load_As_Code_andDescriptionbyYear(period, this.DbConn);
                dtshift = payparashiftdal.LoadDescription(this.DbConn, pCode);
                if (dtshift.Columns.Count > 0)
                {
                    dtshift.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                    DataColumn expColumn = dtshift.Columns.Add(dt.Columns[1].ColumnName);
                    // Here the added description column copies each row's own code, so shift code
                    // S1 gets the description S1. In LoadCodeSetup, shifts show (Shift) instead.
                    expColumn.Expression = "[" + dt.Columns[0].ColumnName + "]";
                    dt.Merge(dtshift);
                }
                // Overtime codes from PayparaOverTimeDAL get the same rename and merge as the
                // shift codes; dtshift is reused as a scratch variable.
                dtshift = payparaOTDal.LoadDescription(this.DbConn, pCode);
                if (dtshift.Columns.Count > 0)
                {
                    dtshift.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                    DataColumn expColumn = dtshift.Columns.Add(dt.Columns[1].ColumnName);
                    expColumn.Expression = "[" + dt.Columns[0].ColumnName + "]";
                    dt.Merge(dtshift);
                }

                // Rest-day codes depend on the token's country. Malaysia merges PayparaRestDayDAL
                // codes, Singapore merges PayparaRestDaySgDAL codes, and every other country gets
                // six fixed D Day and LDay# rows instead.
                if (accesstoken.Country == "MALAYSIA")
                {
                    PayparaRestDayDAL payparaRestDayDAL = new PayparaRestDayDAL();
                    dtshift = payparaRestDayDAL.LoadDescription(this.DbConn, pCode);
                    if (dtshift.Columns.Count > 0)
                    {
                        dtshift.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                        DataColumn expColumn = dtshift.Columns.Add(dt.Columns[1].ColumnName);
                        expColumn.Expression = "[" + dt.Columns[0].ColumnName + "]";
                        dt.Merge(dtshift);
                    }
                }
                else if (accesstoken.Country == "SINGAPORE")
                {
                    PayparaRestDaySgDAL payparaRestDaySgDal = new PayparaRestDaySgDAL();
                    dtshift = payparaRestDaySgDal.LoadCodeDesc(this.DbConn, pCode);
                    if (dtshift.Columns.Count > 0)
                    {
                        // This merge does no renaming, so LoadCodeDesc must already return columns
                        // named like dt's. Merge adds any differently named column as an extra
                        // column, and those values then stay out of Code and CodeShow.
                        dt.Merge(dtshift);
                    }
                }
                else
                {
                    // Fixed rows carry the code as their own label, so after the final loop 0.5D
                    // Day reads "0.5D Day [0.5D Day] : PayCode".
                    dt.Rows.Add(new object[] { "0.5D Day", "0.5D Day" });
                    dt.Rows.Add(new object[] { "1.0D Day", "1.0D Day" });
                    dt.Rows.Add(new object[] { "2.0D Day", "2.0D Day" });
                    dt.Rows.Add(new object[] { "0.5LDay#", "0.5LDay#" });
                    dt.Rows.Add(new object[] { "1.0LDay#", "1.0LDay#" });
                    dt.Rows.Add(new object[] { "2.0LDay#", "2.0LDay#" });
                }
                // These absence, no-pay and BASIC rows are appended for every country, after any
                // rest-day rows.
                dt.Rows.Add(new object[] { "Absent-C", "Absent-C" });
                dt.Rows.Add(new object[] { "Absent-L", "Absent-L" });
                dt.Rows.Add(new object[] { "Absent-N", "Absent-N" });
                dt.Rows.Add(new object[] { "Absent-O", "Absent-O" });
                dt.Rows.Add(new object[] { "NPL Day-C", "NPL Day-C" });
                dt.Rows.Add(new object[] { "NPL Day-L", "NPL Day-L" });
                dt.Rows.Add(new object[] { "NPL Day-N", "NPL Day-N" });
                dt.Rows.Add(new object[] { "NPL Day-O", "NPL Day-O" });
                dt.Rows.Add(new object[] { "NPL Hr-C", "NPL Hr-C" });
                dt.Rows.Add(new object[] { "NPL Hr-L", "NPL Hr-L" });
                dt.Rows.Add(new object[] { "BASIC", "BASIC" });

                // Decorates every row, merged ones included, trimming label and code first: a row
                // with CodeShow "Transport " and Code "TPT" becomes "Transport [TPT] : PayCode".
                // The table is built fresh on each call, so no row is decorated twice.
                for (int count = 0; count < dt.Rows.Count; count++)
                {
                    dt.Rows[count]["CodeShow"] = dt.Rows[count]["CodeShow"].ToString().Trim() + " [" + dt.Rows[count]["Code"].ToString().Trim() + "] : PayCode";
                }
                ds.Tables.Add(dt);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
                codedal = null;
                allowancedal = null;
                payparashiftdal = null;
                dtshift = null;
            }
            return ds;
        }

        /// <summary>
        /// Returns the rate type of a pay code for dynamic import. When AllowanceDAL finds the code
        /// for code.Period, its stored RateType is returned. Otherwise codes starting with SHIFT
        /// get "AT" and all others "DR".
        /// </summary>
        public string LoadDynamicImportRateTypebyCode(Code code, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL allowanceDal = new AllowanceDAL();
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                Allowance allowance = new Allowance();
                allowance.Period = code.Period;
                allowance.Code = code.CODE;
                // The allowance is passed by ref so the DAL can fill RateType. The boolean result
                // says whether a match was found, and RateType is only used when it is true.
                if (allowanceDal.LoadRateTypeByCodeAndYear(ref allowance, this.DbConn))
                {
                    return allowance.RateType;
                }
                else
                {
                    // The prefix test ignores case: "shift2" and "SHIFT-A" give "AT", while
                    // "BASIC" and "OT1.5" give "DR". A null CODE throws here.
                    if (code.CODE.ToUpper().StartsWith("SHIFT"))
                        return "AT";
                    else
                        return "DR";
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                // Returning from inside try still runs finally, so an owned connection is closed
                // on both the found path and the fallback path.
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Single-value lookup: desc starts as "" but is replaced by the DAL's result whenever the
        /// call succeeds.
        /// </summary>
        public string LoadDescriptionbyCodeandCategory(Code code, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            string desc = "";
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                desc = dal.LoadDescriptionbyCodeandCategory(code, this.DbConn);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return desc;
        }

        /// <summary>
        /// Resolves a search key to a display name. Four spellings of the search type are treated
        /// as a company lookup and answered by CompanyDAL.LoadNamebyCode; every other search type
        /// goes to a code lookup.
        /// </summary>
        public string LoadDescriptionbySearch(Search search, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companydal = new CompanyDAL();
            CodeDAL codedal = new CodeDAL();
            string desc = "";
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                // SearchType is trimmed and upper-cased before each comparison, so " company_code
                // " and "CompanyCode" both pick the company branch. A null SearchType throws.
                if (search.SearchType.Trim().ToUpper() == "COMPANY" || search.SearchType.Trim().ToUpper() == "COMPANY_CODE" || search.SearchType.Trim().ToUpper() == "COMPANYCODE" || search.SearchType.Trim().ToUpper() == "OLD_COMPANY")
                {
                    Company com = new Company();
                    com.Code = search.SearchParam;
                    desc = companydal.LoadNamebyCode(com, this.DbConn);
                }

                else
                {
                    Code code = new Code();
                    // Both CodeComplete fields get the same SearchType, so whichever of the two
                    // the DAL consults sees the same value; SearchParam travels as Value.
                    code.CodeComplete1 = search.SearchType;
                    code.CodeComplete2 = search.SearchType;
                    code.Value = search.SearchParam;
                    desc = codedal.LoadDescriptionbyCodeandCodeComplete1orCodeComplete2(code, this.DbConn);
                }

            }
            catch (Exception ex) { throw ex; }
            finally
            {
                companydal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return desc;
        }

        /// <summary>
        /// Returns a pay-group string for a code, except under the Customize_Company value "STE".
        /// There the method returns the code's maximum salary, formatted with two decimals,
        /// instead.
        /// </summary>
        public string GetPayGroupByCategory(Code code, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            string sPayGroup = "";
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                // ToString("F2") always gives two decimals in the current culture's format: 3500
                // becomes "3500.00" and 1234.567 becomes "1234.57" where the separator is a dot.
                if (accesstoken.Customize_Company == "STE")
                    sPayGroup = dal.GetMaxSalByCode(code, this.DbConn).ToString("F2");
                else
                    sPayGroup = dal.GetPayGroupByCategory(code, this.DbConn);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return sPayGroup;
        }

        /// <summary>
        /// Adds to category "GR#" every pay-group code from PayGroupMasterDAL that the category
        /// does not yet hold. Example: existing GR# codes A and B with master codes A, B and C
        /// insert one row, C, as active with an empty group code. With an owned connection, all
        /// inserts share one transaction.
        /// </summary>
        public void PopulateWeeklyPattern(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            PayGroupMasterDAL paygroupmasterdal = new PayGroupMasterDAL();
            DataTable dt = new DataTable();
            Code obj = new Code();
            obj.Category.Code = "GR#";

            Boolean isAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    isAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    // A transaction is begun only on an owned connection; on a borrowed one, the
                    // inserts join whatever transaction the caller holds.
                    this.DbConn.TransBegin();
                }
                // Column 0 of each category row is taken as the code, and each becomes a PayGroup
                // with only Code set; that list is what LoadCodeNotInList receives.
                dt = dal.LoadCodebyCategoryCode(obj.Category, this.DbConn);
                List<PayGroup> lstpaygroup = new List<PayGroup>();
                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {
                        lstpaygroup.Add(new PayGroup());
                        lstpaygroup[lstpaygroup.Count - 1].Code = dt.Rows[count][0].ToString();
                    }
                }
                // dt is reused for the codes not yet in the category, because the first result is
                // no longer needed once lstpaygroup is built.
                dt = paygroupmasterdal.LoadCodeNotInList(lstpaygroup, this.DbConn);
                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {
                        // A new Code per row keeps each insert free of values left over from the
                        // previous one.
                        obj = new Code();
                        obj.Category.Code = "GR#";
                        obj.Value = dt.Rows[count][0].ToString();
                        obj.IsActive = 1;
                        obj.GroupCode = "";
                        dal.InsertCodeandCategoryandIsActiveandGroupCode(obj, this.DbConn);
                    }
                }
                // Commits only when this call began the transaction; on failure, the catch rolls
                // back the same owned transaction before rethrowing.
                if (isAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (isAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                paygroupmasterdal = null;
                dt = null;
                dal = null;
                if (isAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Writes each code's ApyMsg by ID in list order. With an owned connection the updates run
        /// in one transaction, so one failure also undoes the earlier updates in the list. An empty
        /// list commits without writing.
        /// </summary>
        public void UpdateApyMsgbyID(List<Code> codes, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                for (int count = 0; count < codes.Count; count++)
                {
                    dal.UpdateApyMsgbyID(codes[count], this.DbConn);
                }
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Read-only lookup that wraps the DAL's distinct code-and-description table in a DataSet.
        /// </summary>
        public DataSet LoadDistinctCodeAndDescription(Code code, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();

            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }

                ds.Tables.Add(dal.LoadDistinctCodeAndDescription(code, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns levy codes for the period: local rows first, leaving out the code "NONE", then
        /// every non-local row. Blank TIER1 or TIER2 values are turned into 0 before conversion.
        /// </summary>
        public List<Code> LoadFundCodeAndDescByYear(Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL dal = new FWLevyDAL();
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            List<Code> list = new List<Code>();
            Code code;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                // Both tables are loaded before either is read, so both queries run even when the
                // first returns no rows.
                dt = dal.LoabyYearForLocal(period, this.DbConn);
                dt1 = dal.LoabyYearForNonLocal(period, this.DbConn);
                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {

                        if (dt.Rows[count]["TIER1"].ToString() == string.Empty) dt.Rows[count]["TIER1"] = 0;
                        if (dt.Rows[count]["TIER2"].ToString() == string.Empty) dt.Rows[count]["TIER2"] = 0;
                        code = new Code();
                        code.CODE = dt.Rows[count]["Code"].ToString().Trim();
                        code.DESC = dt.Rows[count]["CodeShow"].ToString().Trim();
                        code.CAT = dt.Rows[count]["CATEGORY"].ToString().Trim();
                        code.TIER1 = Convert.ToDouble(dt.Rows[count]["TIER1"]);
                        code.TIER2 = Convert.ToDouble(dt.Rows[count]["TIER2"]);
                        // Local rows with CODE "NONE" are dropped; the non-local loop below has no
                        // such test and keeps every row.
                        if (code.CODE == "NONE")
                        { 

                        }
                        else
                       {
                            list.Add(code);
                        }
                    }
                }
                // Non-local rows get the same blank-to-0 treatment and are appended after all
                // local rows.
                if (dt1.Rows.Count > 0)
                {
                    for (int count = 0; count < dt1.Rows.Count; count++)
                    {

                        if (dt1.Rows[count]["TIER1"].ToString() == string.Empty) dt1.Rows[count]["TIER1"] = 0;
                        if (dt1.Rows[count]["TIER2"].ToString() == string.Empty) dt1.Rows[count]["TIER2"] = 0;
                        code = new Code();
                        code.CODE = dt1.Rows[count]["Code"].ToString().Trim();
                        code.DESC = dt1.Rows[count]["CodeShow"].ToString().Trim();
                        code.CAT = dt1.Rows[count]["CATEGORY"].ToString().Trim();
                        code.TIER1 = Convert.ToDouble(dt1.Rows[count]["TIER1"]);
                        code.TIER2 = Convert.ToDouble(dt1.Rows[count]["TIER2"]);
                        list.Add(code);
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Maps each work-code row (CODE, DESCR and VALUE, all trimmed) into a Code with CODE, DESC
        /// and Value; an empty table gives an empty list.
        /// </summary>
        public List<Code> LoadWorkCodeSetupByYear(WorkCode obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            WorkCodeDAL dal = new WorkCodeDAL();
            DataTable dt = new DataTable();
            List<Code> list = new List<Code>();
            Code code;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                dt = dal.LoadCodeByYear(obj, this.DbConn);
                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {
                        code = new Code();
                        code.CODE = dt.Rows[count]["CODE"].ToString().Trim();
                        code.DESC = dt.Rows[count]["DESCR"].ToString().Trim();
                        code.Value = dt.Rows[count]["VALUE"].ToString().Trim();
                        list.Add(code);
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Employer CPF numbers come from one of three queries chosen by obj.Flag: "GARVILIO", "TPL", or
        /// any other value for the standard query.
        /// </summary>
        public List<Code> LoadEmployerCPFNoByCountry(Country obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            StatutoryDAL dal = new StatutoryDAL();
            DataTable dt = new DataTable();
            List<Code> list = new List<Code>();
            Code code;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                if (obj.Flag == "GARVILIO")
                {
                    dt = dal.LoadCPFAccNoByEmpNoGARVILIO(obj, this.DbConn);
                }
                else if (obj.Flag == "TPL")
                {
                    dt = dal.LoadCPFAccNoByEmpNoTPL(obj, this.DbConn);
                }
                else 
                {
                    dt = dal.LoadCPFAccNoByEmpNoSTD(obj, this.DbConn);
                }
                // Each row becomes a Code with CODE, with DESC from CODE_DESC and with
                // COMPANY_CODE from COMPANYCODE, all trimmed. All three queries must return these
                // column names.
                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {
                        code = new Code();
                        code.CODE = dt.Rows[count]["CODE"].ToString().Trim();
                        code.DESC = dt.Rows[count]["CODE_DESC"].ToString().Trim();
                        code.COMPANY_CODE = dt.Rows[count]["COMPANYCODE"].ToString().Trim();
                        list.Add(code);
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Streams active categories from a data reader into Category objects. A DBNull CODE or
        /// CODEDESC leaves that property at its default instead of failing the cast.
        /// </summary>
        public List<Category> LoadCategory(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            CategoryDAL dal = new CategoryDAL();
            List<Category> list = new List<Category>();
            Category obj = null;
            IDataReader reader = null;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                reader = dal.LoadActive(this.DbConn);
                while (reader.Read())
                {
                    obj = new Category();
                    if (reader["CODE"] != DBNull.Value)
                    {
                        // The direct (string) cast needs a string column; any other type throws
                        // InvalidCastException.
                        obj.Code = (string)reader["CODE"];
                    }
                    if (reader["CODEDESC"] != DBNull.Value)
                    {
                        obj.Description = (string)reader["CODEDESC"];
                    }
                    list.Add(obj);
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
                dal = null;
            }
            return list;
        }

        /// <summary>
        /// Maps a code category to the table and column(s) that may reference it, for one of eight
        /// tables chosen by index: 0 EMPLOYEE, 1 EMPLOYMT, 2 EMP_PROS, 3 LEV_BEF_SCHEME, 4
        /// TERMINATION, 5 P_HTRX, 6 CASUAL, 7 FAMILY. sTblName is set for every valid index. The
        /// column names are set only when the category is listed for that table. An index outside 0
        /// to 7 throws from the list indexer.
        /// </summary>
        protected void GetColumnAndTable(Code code, int index)
        {
            // Starting from the values already on code means an unlisted category writes those
            // values back unchanged. CheckIsUsedCode clears them to "" after each index, so from
            // the second index on that case reads as no column.
            string sColumnName = code.sColumnName;
            string sColumnName2 = code.sColumnName2;
            // The order of these names is the index contract with CheckIsUsedCode, which walks
            // indices 0 to 7; reordering them changes which table is searched, and reported,
            // first.
            List<string> sTableName = new List<string>();
            sTableName.Add("EMPLOYEE");
            sTableName.Add("EMPLOYMT");
            sTableName.Add("EMP_PROS");
            sTableName.Add("LEV_BEF_SCHEME");
            sTableName.Add("TERMINATION");
            sTableName.Add("P_HTRX");
            sTableName.Add("CASUAL");
            sTableName.Add("FAMILY");

            // Each table block is a separate if rather than else-if, but only the block whose name
            // equals sTableName[index] can run.
            if (sTableName[index] == "EMPLOYEE")
            {
                code.sTblName = "EMPLOYEE";

                switch (code.Category.Code)
                {
                    case "SEX":
                        sColumnName = "SEX_TITLE";
                        break;
                    case "RAC":
                        sColumnName = "RACE_CODE";
                        break;
                    case "REL":
                        sColumnName = "RELIGION_CODE";
                        break;
                    case "NAT":
                        sColumnName = "NATIONAL_CODE";
                        break;
                    case "EDU":
                        sColumnName = "EDUCATION_CODE";
                        break;
                    case "MAS":
                        sColumnName = "MARITAL_STATUS";
                        break;
                    case "BLT":
                        sColumnName = "BLOOD_TYPE";
                        break;
                    case "COB":
                        sColumnName = "DOBCTRY";
                        break;
                    case "CTY":
                        sColumnName = "CITIZEN_CODE";
                        break;
                    // Two-column categories count a code as used if it appears in either column:
                    // "LAN" checks both SPOKEN_1 and SPOKEN_2 in EMPLOYEE.
                    case "LAN":
                        sColumnName = "SPOKEN_1";
                        sColumnName2 = "SPOKEN_2";
                        break;
                    case "WRI":
                        sColumnName = "WRITTEN_1";
                        sColumnName2 = "WRITTEN_2";
                        break;
                    case "HOB":
                        sColumnName = "HOBBY_1";
                        sColumnName2 = "HOBBY_2";
                        break;
                    case "DEP":
                        sColumnName = "DEPARTMENT_CODE";
                        break;
                    case "CAT":
                        sColumnName = "CATEGORY_CODE";
                        break;
                    case "OCU":
                        sColumnName = "OCCUPATION_CODE";
                        break;
                    case "CST":
                        sColumnName = "COST_CENTRE_CODE";
                        break;
                    case "SEC":
                        sColumnName = "SECTION_CODE";
                        break;
                    case "JOB":
                        sColumnName = "JOB_GRADE_CODE";
                        break;
                    case "OVL":
                        sColumnName = "GRADE";
                        break;
                    case "DIV":
                        sColumnName = "DIVISION_CODE";
                        break;
                    case "CLS":
                        sColumnName = "CLASSIFICATION_CODE";
                        break;
                    case "CUR":
                        sColumnName = "FCURR_CODE";
                        break;
                    // One category can map to different columns in different tables: "ESS" is
                    // TERMINATION_STATUS here and EMPLOYMENT_STATUS in EMPLOYMT.
                    case "ESS":
                        sColumnName = "TERMINATION_STATUS";
                        break;
                    // Leave and benefit schemes are searched in both the current and the old
                    // scheme column, in EMPLOYEE and again in LEV_BEF_SCHEME.
                    case "LSC":
                        sColumnName = "LEAVE_SCHEME";
                        sColumnName2 = "OLD_LV_SCHEME";
                        break;
                    case "BEN":
                        sColumnName = "BENEFIT_SCHEME";
                        sColumnName2 = "OLD_BF_SCHEME";
                        break;
                    case "TER":
                        sColumnName = "REASON_TERMINATE_CODE";
                        break;
                    case "RE":
                        sColumnName = "EMG_CONTACT_RELATION";
                        break;
                    default:
                        break;
                }

            }
            // EMP_PROS is index 2, so category "DEP" is searched in EMPLOYEE.DEPARTMENT_CODE
            // first, then EMP_PROS.DEPARTMENT, then P_HTRX.DEPARTMENT at index 5.
            if (sTableName[index] == "EMP_PROS")
            {
                code.sTblName = "EMP_PROS";
                switch (code.Category.Code)
                {
                    // Only here is the referencing column literally named CODE, for category
                    // "PRO".
                    case "PRO":
                        sColumnName = "CODE";
                        break;
                    case "DEP":
                        sColumnName = "DEPARTMENT";
                        break;
                    case "CAT":
                        sColumnName = "CATEGORY";
                        break;
                    case "OCU":
                        sColumnName = "OCCUPATION";
                        break;
                    case "CST":
                        sColumnName = "COST_CENTRE";
                        break;
                    case "SEC":
                        sColumnName = "SECTION";
                        break;
                    case "JOB":
                        sColumnName = "JOBGRADE";
                        break;
                    case "OVL":
                        sColumnName = "GRADE";
                        break;
                    case "DIV":
                        sColumnName = "DIVISION";
                        break;
                    case "SAL":
                        sColumnName = "SALARY_SCALE";
                        break;
                    case "CLS":
                        sColumnName = "CLASSIFICATION_CODE";
                        break;
                    default:
                        break;
                }

            }
            // EMPLOYMT is index 1 and is checked right after EMPLOYEE: "OCU" is searched in
            // OCCUPATION_CODE, then SUBTOCCP, then EMP_PROS.OCCUPATION.
            if (sTableName[index] == "EMPLOYMT")
            {
                code.sTblName = "EMPLOYMT";
                switch (code.Category.Code)
                {
                    case "OCU":
                        sColumnName = "SUBTOCCP";
                        break;
                    case "LVL":
                        sColumnName = "JOBLEVEL";
                        break;
                    case "SVS":
                        sColumnName = "SERVICE_GRADE";
                        break;
                    case "UNT":
                        sColumnName = "UNIT";
                        break;
                    case "CUR":
                        sColumnName = "CURR_CODE";
                        break;
                    case "TEN":
                        sColumnName = "TENURE_SERV";
                        break;
                    case "ESS":
                        sColumnName = "EMPLOYMENT_STATUS";
                        break;
                    default:
                        break;
                }
            }
            if (sTableName[index] == "LEV_BEF_SCHEME")
            {
                code.sTblName = "LEV_BEF_SCHEME";
                switch (code.Category.Code)
                {
                    case "LSC":
                        sColumnName = "LEAVE_SCHEME";
                        sColumnName2 = "OLD_LV_SCHEME";
                        break;
                    case "BEN":
                        sColumnName = "BENEFIT_SCHEME";
                        sColumnName2 = "OLD_BF_SCHEME";
                        break;
                    default:
                        break;
                }
            }
            if (sTableName[index] == "TERMINATION")
            {
                code.sTblName = "TERMINATION";
                switch (code.Category.Code)
                {
                    case "TER":
                        sColumnName = "REASON_TERMINATE_CODE";
                        break;
                    default:
                        break;
                }
            }
            if (sTableName[index] == "P_HTRX")
            {
                code.sTblName = "P_HTRX";
                switch (code.Category.Code)
                {
                    case "DEP":
                        sColumnName = "DEPARTMENT";
                        break;
                    case "CST":
                        sColumnName = "COSTCENTER";
                        break;
                    case "CAT":
                        sColumnName = "CATEGORY";
                        break;
                    // Currency codes in P_HTRX are checked in both CURR_CODE and FCURR_CODE, while
                    // EMPLOYEE checks only FCURR_CODE and EMPLOYMT only CURR_CODE.
                    case "CUR":
                        sColumnName = "CURR_CODE";
                        sColumnName2 = "FCURR_CODE";
                        break;
                    default:
                        break;
                }
            }
            if (sTableName[index] == "FAMILY")
            {
                code.sTblName = "FAMILY";
                switch (code.Category.Code)
                {
                    case "RE":
                        sColumnName = "RELATIONSHIP";
                        break;
                    default:
                        break;
                }
            }
            // CASUAL lists only category "BAT". Every other category gets the CASUAL table name
            // with the column names CheckIsUsedCode has already cleared, so the table is skipped.
            if (sTableName[index] == "CASUAL")
            {
                code.sTblName = "CASUAL";
                switch (code.Category.Code)
                {
                    case "BAT":
                        sColumnName = "BATCHNO";
                        break;
                    default:
                        break;
                }
            }

            // The results are written back onto code, and that is where CheckIsUsedCode and the
            // dynamic DAL query read the table and columns from.
            code.sColumnName = sColumnName;
            code.sColumnName2 = sColumnName2;
        }

        /// <summary>
        /// Returns true as soon as any of the eight tables holds the code in a mapped column. On a
        /// hit the loop stops before clearing, so obj.sTblName still names the matching table,
        /// which Delete puts in its error message. When nothing matches, all three fields end as
        /// "".
        /// </summary>
        public bool CheckIsUsedCode(Code obj, AccessToken accesstoken)
        {
            Boolean blnx = false;

            CodeDAL dal = new CodeDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            Boolean IsAddDbconn = false;
            // The connection is opened before the try, so a failure to open propagates without
            // running the finally block.
            if (this.DbConn == null)
            {
                IsAddDbconn = true;
                this.DbConn = new DbConnect();
                this.DbConn.OpenConnection(dbtoken);
            }

            try
            {
                // 8 is the number of table names in GetColumnAndTable; a larger bound would make
                // it throw.
                int i = 8;
                for (int index = 0; index < i; index++)
                {
                    GetColumnAndTable(obj, index);
                    // A one-column mapping copies sColumnName into sColumnName2, so the dynamic
                    // query gets two column names and checks the same column twice.
                    if (obj.sColumnName2 == string.Empty) obj.sColumnName2 = obj.sColumnName;
                    // No column means the category is not referenced in this table, so no query is
                    // run for it.
                    if (!string.IsNullOrEmpty(obj.sTblName) && !string.IsNullOrEmpty(obj.sColumnName))
                    {
                        // Any count above zero marks the code as in use: a single EMPLOYEE row
                        // whose DEPARTMENT_CODE equals the code is enough.
                        if (dal.LoadDataByDynamic(obj, this.DbConn) > 0)
                        {
                            blnx = true;
                            break;
                        }
                    }
                    // Clearing all three fields before the next index keeps one table's column
                    // names out of the next table's query.
                    obj.sTblName = "";
                    obj.sColumnName = "";
                    obj.sColumnName2 = "";
                }

            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return blnx;
        }

        /// <summary>
        /// Loads codes into a list either by search (SearchBy "C" searches codes, any other value
        /// searches descriptions) or by category, where "LeaveDeduction" uses its own leave query.
        /// Which reader columns are copied depends on the mode, the country and the customization,
        /// so each DAL query must return every column that the active flags read.
        /// </summary>
        public List<Code> LoadAllCodeByCategory(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            List<Code> list = new List<Code>();
            IDataReader reader = null;
            Boolean isLeave = false;
            Boolean IsAddDbconn = false;
            Boolean isMaxSal = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    // This read begins and commits a transaction when it owns the connection. On a
                    // borrowed connection it runs inside the caller's transaction, as it does when
                    // AuditUpdateMenu calls it.
                    this.DbConn.TransBegin();
                }
                // The sentinel MINSAL -8062022 switches isMaxSal on; under it, each row's PERCENTS
                // value is copied into MAXSAL below.
                if (obj.MINSAL == -8062022)
                    isMaxSal = true;

                if (obj.IsSearch)
                {
                    if (obj.SearchBy == "C")
                    {
                        reader = dal.SearchByCode(obj, this.DbConn);
                    }
                    else
                    {
                        reader = dal.SearchByDesc(obj, this.DbConn);
                    }
                }
                else
                {
                    // For "LeaveDeduction", isLeave turns off the whole ID-to-MAPFIELD block, so
                    // the leave query only needs CODE, DESC and ALLOW_CODE plus any customization
                    // columns.
                    if (obj.Category.Code == "LeaveDeduction")
                    {
                        isLeave = true;
                        reader = dal.LoadALLLeave(obj, this.DbConn);
                    }
                    else
                    {
                        reader = dal.LoadALLByCategory(obj, this.DbConn);
                    }
                }
                // Country and customization are captured before the loop because obj is replaced
                // by a new Code for every row. COUNTRY must be non-null for ToString.
                String sCountry = obj.COUNTRY.ToString();
                String sCustomizedCompany = obj.CustomizedCompany;
                while (reader.Read())
                {
                    obj = new Code();
                    if (reader["CODE"] != DBNull.Value)
                    {
                        obj.CODE = (string)reader["CODE"];
                    }
                    if (reader["DESC"] != DBNull.Value)
                    {
                        obj.DESC = (string)reader["DESC"];
                    }
                    // ALLOW_CODE is read in every mode, so every query behind this method must
                    // return that column.
                    if (reader["ALLOW_CODE"] != DBNull.Value)
                    {
                        obj.ALLOW_CODE = (string)reader["ALLOW_CODE"];
                    }
                    if (!isLeave)
                    {
                        if (reader["ID"] != DBNull.Value)
                        {
                            obj.ID = (int)reader["ID"];
                        }
                        if (reader["GROUPCODE"] != DBNull.Value)
                        {
                            obj.GroupCode = (string)reader["GROUPCODE"];
                        }
                        if (reader["ISACTIVE"] != DBNull.Value)
                        {
                            // ISACTIVE is a bit value mapped to 1 or 0 for the int IsActive. For
                            // the direct casts to succeed, ID must come back as int and MAXSAL and
                            // MINSAL as double.
                            obj.IsActive = ((bool)reader["ISACTIVE"]) ? 1 : 0;
                        }
                        if (reader["IS_XMONTH"] != DBNull.Value)
                        {
                            obj.IS_XMONTH = (bool)reader["IS_XMONTH"];
                        }
                        if (reader["PAYGROUP"] != DBNull.Value)
                        {
                            obj.PAYGROUP = (string)reader["PAYGROUP"];
                        }
                        if (reader["MAPCODE"] != DBNull.Value)
                        {
                            obj.MAPCODE = (string)reader["MAPCODE"];
                        }
                        if (reader["MAXSAL"] != DBNull.Value)
                        {
                            obj.MAXSAL = (double)reader["MAXSAL"];
                        }
                        if (reader["MINSAL"] != DBNull.Value)
                        {
                            obj.MINSAL = (double)reader["MINSAL"];
                        }
                        if (reader["COMPANY_CODE"] != DBNull.Value)
                        {
                            obj.COMPANY_CODE = (string)reader["COMPANY_CODE"];
                        }
                        if (reader["APY_MSG"] != DBNull.Value)
                        {
                            obj.ApyMsg = (string)reader["APY_MSG"];
                        }
                        if (reader["MAPFIELD"] != DBNull.Value)
                        {
                            obj.MAPFIELD = (string)reader["MAPFIELD"];
                        }

                        // These columns are read only for Malaysia; for other countries the query
                        // need not return them.
                        if (sCountry == "MALAYSIA")
                        {
                            if (reader["METHOD"] != DBNull.Value)
                            {
                                obj.METHOD = (string)reader["METHOD"];
                            }

                            if (reader["SOCSO_CODE"] != DBNull.Value)
                            {
                                obj.SOCSO_CODE = (string)reader["SOCSO_CODE"];
                            }
                            if (reader["BMDESC"] != DBNull.Value)
                            {
                                obj.BMDESC = (string)reader["BMDESC"];
                            }

                            if (reader["COUNTRY_ALPHA2"] != DBNull.Value)
                            {
                                obj.COUNTRY_ALPHA2 = (string)reader["COUNTRY_ALPHA2"];
                            }

                            if (reader["COUNTRY_ALPHA3"] != DBNull.Value)
                            {
                                obj.COUNTRY_ALPHA3 = (string)reader["COUNTRY_ALPHA3"];
                            }
                        }
                    }

                    // Customization columns are read only when the matching flag is set, so each
                    // customization's query must supply its extra column; a column the query does
                    // not return makes the indexer throw.
                    if (sCustomizedCompany == "CHEERS")
                        if (reader["PERCENTS"] != DBNull.Value)
                            obj.MVC = (double)reader["PERCENTS"];

                    // This runs after the MAXSAL column was read, so under the sentinel PERCENTS
                    // replaces it: MAXSAL 5000 with PERCENTS 12.5 leaves MAXSAL at 12.5.
                    if (isMaxSal)
                        if (reader["PERCENTS"] != DBNull.Value)
                            obj.MAXSAL = (double)reader["PERCENTS"];

                    // TIMEKEEPER is a bit value mapped to 1 or 0, like ISACTIVE.
                    if (sCustomizedCompany == "BMWL")
                        if (reader["TIMEKEEPER"] != DBNull.Value)
                            obj.TimeKeeper = (bool)reader["TIMEKEEPER"] ? 1 : 0;

                    if (sCustomizedCompany == "LORREVEX")
                    {
                        // For "LORREVEX", MCODE is carried in the Email property.
                        if (reader["MCODE"] != DBNull.Value)
                            obj.Email = (string)reader["MCODE"];

                        if (reader["DEP_REPORT_PWD"] != DBNull.Value)
                            obj.DepRptPwd = (string)reader["DEP_REPORT_PWD"];
                    }

                    // Three customizations read the second map code the same way, each in its own
                    // test.
                    if (sCustomizedCompany == "SABRE")
                        if (reader["MAPCODE2"] != DBNull.Value)
                            obj.MAPCODE2 = (string)reader["MAPCODE2"];

                    if (sCustomizedCompany == "PANDORA")
                        if (reader["MAPCODE2"] != DBNull.Value)
                            obj.MAPCODE2 = (string)reader["MAPCODE2"];

                    if (sCustomizedCompany == "GEPL")
                        if (reader["MAPCODE2"] != DBNull.Value)
                            obj.MAPCODE2 = (string)reader["MAPCODE2"];

                    if (obj.CustomizedCompany == "GALDALOR")
                        if (reader["SELECTED"] != DBNull.Value)
                            obj.Selected = (string)reader["SELECTED"];

                    list.Add(obj);
                }
                // The commit comes after the reader has been fully consumed; a failure while
                // reading rolls back instead.
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Lists country alpha codes. COUNTRY_ALPHA2, COUNTRY_ALPHA3 and COUNTRY_DIALING are copied
        /// only for Malaysia. For any other country each row still yields a Code, with none of
        /// these fields set.
        /// </summary>
        public List<Code> LoadAlphaCodes(Code obj, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            CodeDAL dal = new CodeDAL();
            List<Code> list = new List<Code>();
            IDataReader reader = null;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                // COUNTRY is read from the incoming obj before obj is replaced per row, and it
                // must be non-null.
                String sCountry = obj.COUNTRY.ToString();
                reader = dal.GetCountryAlphaCode(obj, this.DbConn);
                while (reader.Read())
                {
                    obj = new Code();

                    if (sCountry == "MALAYSIA")
                    {
                        if (reader["COUNTRY_ALPHA2"] != DBNull.Value)
                        {
                            obj.COUNTRY_ALPHA2 = (string)reader["COUNTRY_ALPHA2"];
                        }

                        if (reader["COUNTRY_ALPHA3"] != DBNull.Value)
                        {
                            obj.COUNTRY_ALPHA3 = (string)reader["COUNTRY_ALPHA3"];
                        }

                        if (reader["COUNTRY_DIALING"] != DBNull.Value)
                        {
                            obj.DIALING_CODE = (string)reader["COUNTRY_DIALING"];
                        }
                    }
                    list.Add(obj);
                }
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Lists the pay groups of a period as Code objects with only PAYGROUP set, trimmed. A
        /// DBNull PAYGROUP still adds a Code whose PAYGROUP stays at its default.
        /// </summary>
        public List<Code> LoadPayGroupMasterByYear(Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayGroupMasterDAL dal = new PayGroupMasterDAL();
            DataTable dt = new DataTable();
            List<Code> list = new List<Code>();
            IDataReader reader = null;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                // The DAL returns a DataTable, which is read here through CreateDataReader in the
                // same way as the reader-based loaders.
                reader = dal.GetPayGroupByYear(period, this.DbConn).CreateDataReader();
                while (reader.Read())
                {
                    Code obj = new Code();
                    if (reader["PAYGROUP"] != DBNull.Value)
                    {
                        obj.PAYGROUP = reader["PAYGROUP"].ToString().Trim();
                    }
                    list.Add(obj);
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Loads one code by obj.ID. If the query returns rows, a new Code built from the last row
        /// read is returned. If it returns none, the very object passed in comes back unchanged;
        /// UpdateAudit then compares against that object.
        /// </summary>
        public Code LoadByID(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            IDataReader reader = null;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                // The result must contain all eleven columns read below, though DBNull values are
                // skipped.
                DataTable dt = dal.LoadDataByID(obj, this.DbConn);
                reader = dt.CreateDataReader();
                while (reader.Read())
                {
                    // Because obj is replaced on each row, only the last row survives when more
                    // than one row matches the ID.
                    obj = new Code();
                    if (reader["CODE"] != DBNull.Value)
                    {
                        obj.CODE = (string)reader["CODE"];
                    }
                    if (reader["ID"] != DBNull.Value)
                    {
                        obj.ID = (int)reader["ID"];
                    }
                    if (reader["DESC"] != DBNull.Value)
                    {
                        obj.DESC = (string)reader["DESC"];
                    }
                    if (reader["GROUPCODE"] != DBNull.Value)
                    {
                        obj.GroupCode = (string)reader["GROUPCODE"];
                    }
                    if (reader["ISACTIVE"] != DBNull.Value)
                    {
                        obj.IsActive = ((bool)reader["ISACTIVE"]) ? 1 : 0;
                    }
                    if (reader["IS_XMONTH"] != DBNull.Value)
                    {
                        obj.IS_XMONTH = (bool)reader["IS_XMONTH"];
                    }
                    if (reader["PAYGROUP"] != DBNull.Value)
                    {
                        obj.PAYGROUP = (string)reader["PAYGROUP"];
                    }
                    if (reader["MINSAL"] != DBNull.Value)
                    {
                        obj.MINSAL = (double)reader["MINSAL"];
                    }
                    if (reader["MAXSAL"] != DBNull.Value)
                    {
                        obj.MAXSAL = (double)reader["MAXSAL"];
                    }
                    if (reader["APY_MSG"] != DBNull.Value)
                    {
                        obj.ApyMsg = (string)reader["APY_MSG"];
                    }
                    if (reader["SELECTED"] != DBNull.Value)
                    {
                        obj.Selected = (string)reader["SELECTED"];
                    }
                }
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return obj;
        }

        /// <summary>
        /// Inserts a code after a duplicate check. When no code-complete data exists for this code,
        /// GroupCode and both CodeComplete values are filled from the category. Category "UPF" also
        /// rebuilds its group profile rows, and "BIC" adds a second audit row. All writes and
        /// audits share DbConn, so with an owned connection they commit or roll back together.
        /// </summary>
        public void Insert(Code obj, ESetup0 objsetup, AccessToken accesstoken)
        {
            int ipResult = 0;
            DataTable dtCode = new DataTable();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            Category objCat = new Category();
            CategoryDAL dalCat = new CategoryDAL();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                // Any positive count for the same code and category aborts with "Duplicate Code"
                // before anything is written; the catch rolls back an owned transaction.
                ipResult = dal.LoadByCodeAndCategory(obj, this.DbConn);
                if (ipResult > 0)
                {
                    throw new Exception("Duplicate Code");
                }

                // The category's GROUPCODE, CODE_COMPLETE1 and CODE_COMPLETE2 are copied onto obj
                // only when the code/category pair has no code-complete row; otherwise obj keeps
                // what the caller set.
                dtCode = dal.GetCodeCompleteByCodeAndCategory(obj, this.DbConn);
                if (dtCode == null || dtCode.Rows.Count == 0)
                {
                    objCat.Code = obj.Category.Code;
                    dtCode = dalCat.LoadGroupCodeCodeComplete1AndCodeComplete2ByCode(objCat, this.DbConn);
                    // Only the first category row is used, and with no category row obj keeps its
                    // caller values.
                    if (dtCode != null && dtCode.Rows.Count > 0)
                    {
                        obj.GroupCode = dtCode.Rows[0]["GROUPCODE"].ToString();
                        obj.CodeComplete1 = dtCode.Rows[0]["CODE_COMPLETE1"].ToString();
                        obj.CodeComplete2 = dtCode.Rows[0]["CODE_COMPLETE2"].ToString();
                    }
                }

                // For "UPF", existing group profile rows for this code are deleted first, then one
                // row is inserted per GROUP_ID in the master. A repeated insert therefore cannot
                // leave duplicates: master groups G1 and G2 give exactly two rows for the code.
                if (obj.Category.Code == "UPF")
                {
                    GroupProfileDAL groupProfiledal = new GroupProfileDAL();
                    GroupProfileMasterDAL groupProfileMasterdal = new GroupProfileMasterDAL();
                    groupProfiledal.DeleteGroupProfileByProfile(obj.CODE, this.DbConn);
                    dtCode = groupProfileMasterdal.Load(this.DbConn);
                    for (int count = 0; count < dtCode.Rows.Count; count++)
                    {
                        groupProfiledal.InsertGroupProfile(dtCode.Rows[count]["GROUP_ID"].ToString().Trim(), obj.CODE, this.DbConn);
                    }
                }
                // The "TORMENEX" setup forces pay group "STD" and uses its own insert. The "DepMap"
                // insert also stores the department mapping.
                if (objsetup.PayrollCustomTORMENEX == "1")
                {
                    obj.PAYGROUP = "STD";
                    dal.InsertTORMENEX(obj, this.DbConn);
                    // InsertAudit finds DbConn already set, so it writes on this connection inside
                    // this transaction and neither commits nor closes. Each insert path calls it
                    // right after its own insert.
                    InsertAudit(obj, accesstoken);
                }
                else if (obj.MapFor == "DepMap")
                {
                    dal.InsertWithDepartment(obj, this.DbConn);
                    InsertAudit(obj, accesstoken);
                }
                else
                {
                    dal.Insert(obj, this.DbConn);
                    InsertAudit(obj, accesstoken);
                }
                // BIC codes get a second audit row recording ApyMsg, written after the normal
                // insert audit.
                if (obj.Category.Code.Trim().ToUpper() == "BIC")
                {
                    InsertAuditIBGBankCode(obj, accesstoken);
                }
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Updates one code after an optional duplicate-description check. GroupCode is refreshed
        /// from the category. UpdateAudit records DESC (and ApyMsg for "BIC") against the stored
        /// row, and only then is the row changed, so the audit compares with the old values.
        /// </summary>
        public void Update(Code obj, AccessToken accesstoken)
        {
            int ipResult = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            Category objCat = new Category();
            CategoryDAL dalCat = new CategoryDAL();
            Boolean IsAddDbconn = false;
            DataTable dt = new DataTable();

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                // IsDuplicate requests the description check; a positive count aborts with
                // "Duplicate Description" before anything is written.
                if (obj.IsDuplicate)
                {
                    ipResult = dal.LoadByDescAndCategory(obj, this.DbConn);
                    if (ipResult > 0)
                    {
                        throw new Exception("Duplicate Description");
                    }
                }
                // Only GROUPCODE is taken from the category here; the CodeComplete values stay as
                // the caller sent them.
                objCat.Code = obj.Category.Code;
                dt = dalCat.LoadGroupCodeCodeComplete1AndCodeComplete2ByCode(objCat, this.DbConn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    obj.GroupCode = dt.Rows[0]["GROUPCODE"].ToString();
                }

                // This must run before the DAL update. UpdateAudit reloads the stored row by ID on
                // this same connection; after the update it would see the new values and record
                // nothing.
                UpdateAudit(obj, accesstoken, true);
                // DepMap edits also write the department mapping, mirroring the
                // InsertWithDepartment path in Insert.
                if (obj.MapFor == "DepMap")
                    dal.UpdateWithDepartment(obj, this.DbConn);
                else
                    dal.Update(obj, this.DbConn);
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Applies a list of code edits, in one transaction when it owns the connection. For each
        /// item the first set flag decides the update: pay group, salary, company code, tier, map
        /// code, ESS map code, two map codes, the MINSAL sentinel, or otherwise the active flag
        /// plus customization extras. Each edit is audited before it is written.
        /// </summary>
        public void UpdateWithListObj(List<Code> listobj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            Code obj = null;
            Boolean IsMinSal_Dummy = false;
            Boolean IsOpenConnection = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsOpenConnection = true;
                    // OpenDB must leave DbConn set, because TransBegin is called on it right away.
                    this.OpenDB(dbtoken);
                    this.DbConn.TransBegin();
                }

                for (int count = 0; count < listobj.Count; count++)
                {
                    obj = new Code();
                    obj = listobj[count];
                    // The sentinel MINSAL -8062022 is replaced with 0 before the audit and the
                    // update, so the sentinel itself is never written as MINSAL.
                    if (obj.MINSAL == -8062022)
                    {
                        IsMinSal_Dummy = true;
                        obj.MINSAL = 0;
                    }
                    // The audit runs after MINSAL is zeroed but before IsUpdateSal is cleared. The
                    // fields UpdateAudit lists, MAXSAL and MINSAL when IsUpdateSal is set,
                    // therefore follow the flags as they arrived.
                    UpdateAudit(obj, accesstoken, false);

                    // Clearing IsUpdateSal keeps a sentinel item out of UpdateWithSalary; it
                    // reaches UpdatePercents unless another flag earlier in the chain is set.
                    if (IsMinSal_Dummy)
                        obj.IsUpdateSal = false;

                    // The else-if chain makes the flags exclusive by order: an item with both
                    // IsUpdatePaygroup and IsUpdateMapCode gets only the pay-group update.
                    if (obj.IsUpdatePaygroup)
                    {
                        dal.UpdateWithXmonthAndPayGroup(obj, this.DbConn);
                    }
                    else if (obj.IsUpdateSal)
                    {
                        dal.UpdateWithSalary(obj, this.DbConn);
                    }
                    else if (obj.IsUpdateWithCompanyCode)
                    {
                        dal.UpdateWithCompanyCode(obj, this.DbConn);
                    }
                    else if (obj.IsUpdateLORREVEXTier)
                    {
                        dal.UpdateWithLORREVEXTier(obj, this.DbConn);
                    }
                    else if (obj.IsUpdateMapCode)
                    {
                        dal.UpdateWithMapCode(obj, this.DbConn);
                    }
                    else if (obj.IsUpdateMapCodeESS)
                    {
                        dal.UpdateWithMapCodeESS(obj, this.DbConn);
                    }
                    else if (obj.IsUpdateTwoMapCode)
                    {
                        dal.UpdateMapCodeMapCode2WithID(obj, this.DbConn);
                    }
                    else if (IsMinSal_Dummy)
                    {
                        dal.UpdatePercents(obj, this.DbConn);
                    }
                    else
                    {
                        // The default path always updates the active flag, then applies every
                        // matching customization rule below. These rules are independent ifs, so
                        // one item can trigger several of them.
                        dal.UpdateIsActive(obj, this.DbConn);

                        // For "CHEERS" the category decides: occupation codes ("OCU") update the
                        // map code by ID, and any other category updates MVC instead.
                        if ((obj.CustomizedCompany == "CHEERS" || obj.CustomizedCompany == "FCIDAM") && obj.Category.Code == "OCU")
                            dal.UpdateMapCodeWithID(obj, this.DbConn);
                        else if (obj.CustomizedCompany == "CHEERS")
                            dal.UpdateMVC(obj, this.DbConn);

                        if (obj.CustomizedCompany == "BMWL")
                            dal.UpdateTimeKeeper(obj, this.DbConn);

                        // A positive code_Mapcode forces the map-code update for any
                        // customization.
                        if (obj.CustomizedCompany == "UOL" || ((obj.CustomizedCompany == "SEMITECH") && (obj.Category.Code == "CAT")) || obj.code_Mapcode > 0)
                            dal.UpdateMapCode(obj, this.DbConn);

                        // Several customizations reuse UpdateWithLORREVEXTier for specific
                        // categories; the method is not limited to the customization in its name.
                        if (obj.CustomizedCompany == "UOL2" && (obj.Category.Code == "CST" || obj.Category.Code == "DEP"))
                            dal.UpdateWithLORREVEXTier(obj, this.DbConn);

                        if (obj.CustomizedCompany == "RES" && obj.Category.Code == "SEC")
                            dal.UpdateWithLORREVEXTier(obj, this.DbConn);

                        if (obj.CustomizedCompany == "SGCHILDS" && (obj.Category.Code == "CST" || obj.Category.Code == "DEP"))
                            dal.UpdateWithLORREVEXTier(obj, this.DbConn);

                        if (obj.CustomizedCompany == "APBS" && obj.Category.Code == "CAT")
                            dal.UpdateMapCodeWithID(obj, this.DbConn);

                        // Category "OWSREPORT" updates the map code by ID under every
                        // customization.
                        if (obj.Category.Code == "OWSREPORT")
                            dal.UpdateMapCodeWithID(obj, this.DbConn);

                        if (obj.CustomizedCompany == "GALDALOR" && obj.Category.Code == "CST")
                            dal.UpdatSelectedByID(obj, this.DbConn);
                    }
                    // An "LORREVEX" occupation that is inactive after this edit loses its occupation
                    // mappings, whichever branch ran above.
                    if ((obj.CustomizedCompany == "LORREVEX") && (obj.Category.Code == "OCU") && (obj.IsActive == 0))
                    {
                        OccuMappingDAL occumappingDAL = new OccuMappingDAL();
                        occumappingDAL.DeleteMappingByOccupationCode(obj.CODE, this.DbConn);

                    }
                }
                // One commit covers every item, so an exception on the third item also undoes the
                // first two.
                if (IsOpenConnection)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsOpenConnection) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsOpenConnection)
                {
                    this.CloseDB();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Deletes a code unless CheckIsUsedCode finds it referenced. After the delete come the
        /// category-specific cleanup, the delete audit and, when IsProfileDelete is set, removal of
        /// the group profile, group user profile and group profile detail rows. All of it is one
        /// transaction when the connection is owned.
        /// </summary>
        public void Delete(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            GroupProfileDAL groupProfiledal = new GroupProfileDAL();
            GroupUserProfileDAL groupUserProfiledal = new GroupUserProfileDAL();
            GroupProfileDetailDAL groupProfileDetaildal = new GroupProfileDetailDAL();
            Boolean IsAddDbconn = false;
            OccuMappingDAL occuDAL = new OccuMappingDAL();
            string Category = string.Empty;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                // CheckIsUsedCode sees DbConn set and runs its lookups on this connection. When it
                // returns true, obj.sTblName still holds the table that matched.
                if (CheckIsUsedCode(obj, accesstoken))
                {
                    // Example message: code D01 found in EMPLOYEE gives "Not allowed to delete
                    // code D01, this code is used in EMPLOYEE table."; nothing has been written
                    // yet when this throws.
                    throw new Exception("Not allowed to delete code " + obj.CODE + ", this code is used in " + obj.sTblName + " table.");
                }

                dal.Delete(obj, this.DbConn);
                // For "LORREVEX", occupation and education deletes also remove their rows from the
                // occupation map, under the categories "EMP_OCC" and "OCU_EDU".
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    if (obj.Category.Code == "OCU")
                    {
                        Category = "EMP_OCC";
                        occuDAL.DeleteByCodeAndCategory(obj.CODE, Category, this.DbConn);
                    }
                    if (obj.Category.Code == "EDU")
                    {
                        Category = "OCU_EDU";
                        occuDAL.DeleteByCodeAndCategory(obj.CODE, Category, this.DbConn);
                    }
                }
                // The audit row is written on this connection after the delete, so it commits or
                // rolls back with it.
                DeleteAudit(obj, accesstoken);
                // Profile rows are removed only on request; a plain code delete leaves them in
                // place.
                if (obj.IsProfileDelete == true)
                {
                    groupProfiledal.Delete(obj, this.DbConn); //For UPF
                    groupUserProfiledal.Delete(obj, this.DbConn);
                    groupProfileDetaildal.Delete(obj, this.DbConn);
                }

                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Counts casual batches matching c through LoadCountBatch. The connection is opened with
        /// OpenDB when DbConn is null and closed with CloseDB in finally.
        /// </summary>
        public int LoadBatchCount(Code c, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            List<Code> list = new List<Code>();
            int cnt = 0;
            try
            {
                if (this.DbConn == null)
                {
                    this.OpenDB(dbtoken);
                }
                cnt = dal.LoadCountBatch(c, this.DbConn);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                this.CloseDB();
            }
            return cnt;
        }

        /// <summary>
        /// Returns the casual batch table for c as a one-table DataSet, with the same OpenDB and
        /// CloseDB handling as LoadBatchCount.
        /// </summary>
        public DataSet LoadBatc(Code c, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            List<Code> list = new List<Code>();
            DataSet ds = new DataSet();
            try
            {
                if (this.DbConn == null)
                {
                    this.OpenDB(dbtoken);
                }
                ds.Tables.Add(dal.LoadCasualBatch(c, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                this.CloseDB();
            }
            return ds;
        }

        /// <summary>
        /// Writes one INSERT audit row for a code, stamped with the current time, the token's user,
        /// the code's period and cycle, and the category in Otherdesciption. Called from Insert it
        /// joins the open transaction; called alone it opens, commits and closes its own.
        /// </summary>
        public void InsertAudit(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean IsAddDbconn = false;

            try
            {
                // The token's IsEncrypt is set on a borrowed connection too, before any audit row
                // is written.
                if (this.DbConn != null)
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                AuditDAL auditdal = new AuditDAL();
                Audit audit = new Audit();
                audit.NewValue = obj.CODE;
                audit.Operation = "INSERT";
                audit.Description = "INSERT CODE";
                // DateTime.Now is the server's local time, so audit stamps follow the server's
                // clock and time zone.
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.TableName = "CODE";
                audit.Otherdesciption = "CATEGORY [ " + obj.Category.Code + " ]";
                audit.FieldName = "CODE";
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                auditdal.Insert(audit, this.DbConn);

                // For "GALDALOR" cost centres a second audit goes to sp_UpsertAuditGALDALOR in the same
                // transaction, with "0" as both old and new value on insert.
                if (accesstoken.Customize_Company == "GALDALOR" && obj.Category.Code == "CST")
                {
                    Dictionary<string, object> pCustom = new Dictionary<string, object>() {
                        { "@USERID", accesstoken.User.UserID },
                        { "@OPERATION", "UPDATE GALDALOR_COST_CENTRE"},
                        { "@PERIOD", obj.Period.Value },
                        { "@CATEGORY", "GALDALOR_COST_CENTRE" },
                        { "@IP_ADD", "" },
                        { "@STATUS", "" },
                        { "@CODE", obj.CODE },
                        { "@OLD_VALUE", "0" },
                        { "@NEW_VALUE", "0" },
                        { "@FIELD_NAME", "SELECTED" },
                        { "@LOG_MSG", "INSERT" },
                    };

                    this.DbConn.ExecuteStoredProcedure("sp_UpsertAuditGALDALOR", this.DbConn.dbTrans, pCustom);
                }

                if (IsAddDbconn == true)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn == true) { DbConn.TransRollback(); } throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Records the IBG bank code of a "BIC" code: ApyMsg is the new value, FieldName is "IBG
        /// BANKCODE", and the trimmed code appears in the description. Connection handling matches
        /// InsertAudit.
        /// </summary>
        public void InsertAuditIBGBankCode(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn != null)
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                AuditDAL auditdal = new AuditDAL();
                Audit audit = new Audit();
                audit.NewValue = obj.ApyMsg;
                audit.Operation = "INSERT";
                // CODE is trimmed in this description but not in InsertAudit's; a null CODE throws
                // here.
                audit.Description = "INSERT CODE [CODE = " + obj.CODE.Trim() + "]";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.TableName = "CODE";
                audit.Otherdesciption = "CATEGORY [ " + obj.Category.Code + " ]";
                audit.FieldName = "IBG BANKCODE";
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                auditdal.Insert(audit, this.DbConn);
                if (IsAddDbconn == true)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn == true) { DbConn.TransRollback(); } throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Compares chosen properties of obj with the stored row and writes one UPDATE audit per
        /// property whose string form differs. With IsUpdateDescOnly the list is DESC (plus ApyMsg
        /// for "BIC"); otherwise it follows the update flags, DepMap and the customization. The
        /// stored row comes from LoadByID on the same connection, so this must run before the row
        /// is changed.
        /// </summary>
        public void UpdateAudit(Code obj, AccessToken accesstoken, Boolean IsUpdateDescOnly)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            List<string> list = new List<string>();
            if (IsUpdateDescOnly)
            {

                list.Add("DESC");

                if (obj.Category.Code.Trim().ToUpper() == "BIC")
                    list.Add("ApyMsg");
            }
            else
            {
                // PAYGROUP and the salary pair exclude each other in the same order
                // UpdateWithListObj uses to pick its update, while IsActive is always compared.
                if (obj.IsUpdatePaygroup)
                {
                    list.Add("PAYGROUP");
                }
                else if (obj.IsUpdateSal)
                {
                    list.Add("MAXSAL");
                    list.Add("MINSAL");
                }
                list.Add("IsActive");

                // MAPCODE can be added twice, for DepMap and for "LORREVEX", and each entry is
                // compared and audited separately.
                if (obj.MapFor == "DepMap")
                    list.Add("MAPCODE");

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    list.Add("DepRptPwd");
                    list.Add("Email");
                    list.Add("MAPFIELD");
                    list.Add("MAPCODE");
                }
                if (accesstoken.Customize_Company == "GALDALOR")
                {
                    list.Add("Selected");
                }
            }
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn != null)
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                Audit audit = new Audit();
                AuditDAL auditdal = new AuditDAL();
                Code oriaudit = new Code();
                oriaudit.ID = obj.ID;
                // LoadByID sees DbConn set and reads inside this transaction. If no row has this
                // ID it returns oriaudit unchanged, so every listed field is compared against an
                // empty Code: DESC "Sales" against null gives an audit with old value "" and new
                // value "Sales".
                oriaudit = LoadByID(oriaudit, accesstoken);
                if (obj != null)
                {
                    Type Type1 = obj.GetType();
                    System.Reflection.PropertyInfo[] proInfo = Type1.GetProperties();
                    object ProValue = null;
                    object OriValue = null;

                    // For each listed name, every property of Code is scanned. Only the property
                    // whose name matches, ignoring case, sets values; all others leave both values
                    // null.
                    for (int count = 0; count < list.Count; count++)
                    {

                        for (int index = 0; index < proInfo.Length; index++)
                        {
                            ProValue = null;
                            OriValue = null;
                            // Dotted names would select a property of a nested object, but none of
                            // the names added above contains a dot, so only the plain-name branch
                            // below runs for the current lists.
                            if (list[count].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (list[count].ToString().Trim().ToUpper().Split('.')[0] == proInfo[index].Name.Trim().ToUpper())
                                {
                                    if (proInfo[index].GetType().IsClass)
                                    {
                                        Type Type2 = proInfo[index].PropertyType;
                                        System.Reflection.PropertyInfo[] pro1Info = Type2.GetProperties();
                                        for (int count1 = 0; count1 < pro1Info.Length; count1++)
                                        {
                                            if (list[count].ToString().Trim().ToUpper().Split('.')[1] == pro1Info[count1].Name.Trim().ToUpper())
                                            {
                                                ProValue = pro1Info[count1].GetValue(proInfo[index].GetValue(obj, null), null);
                                                Type Type3 = oriaudit.GetType();
                                                System.Reflection.PropertyInfo[] ori1Info = Type3.GetProperties();
                                                Type Type4 = ori1Info[index].PropertyType;
                                                System.Reflection.PropertyInfo[] ori2Info = Type4.GetProperties();
                                                OriValue = ori2Info[count1].GetValue(ori1Info[index].GetValue(oriaudit, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ProValue = proInfo[index].GetValue(obj, null);
                                        Type Type3 = oriaudit.GetType();
                                        System.Reflection.PropertyInfo[] ori1Info = Type3.GetProperties();
                                        OriValue = ori1Info[index].GetValue(oriaudit, null);

                                    }
                                }
                            }
                            else
                            {
                                if (list[count].ToString().Trim().ToUpper() == proInfo[index].Name.Trim().ToUpper())
                                {
                                    ProValue = proInfo[index].GetValue(obj, null);
                                    // oriaudit is also a Code, so the same property index picks
                                    // the same property on it.
                                    OriValue = oriaudit.GetType().GetProperties()[index].GetValue(oriaudit, null);
                                }
                            }

                            // Null becomes "", so non-matching properties compare "" with "" and
                            // are skipped, while a null old value against a set new value still
                            // counts as a change.
                            if (ProValue == null) ProValue = "";
                            if (OriValue == null) OriValue = "";

                            // The comparison is on ToString() of each value, so IsActive 1 against
                            // 0 is a change and booleans compare as "True" and "False".
                            if (ProValue.ToString().CompareTo(OriValue.ToString()) != 0)
                            {

                                audit = new Audit();

                                //Make the datetime value change into correct readable format
                                if (proInfo[index].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    // For DateTime properties, DateTime.MinValue is written as an
                                    // empty string, and any other value in dd/MM/yyyy form.
                                    if (ProValue != null)
                                    {
                                        if (Convert.ToDateTime(ProValue) != DateTime.MinValue)
                                            ProValue = Convert.ToDateTime(ProValue).ToString("dd/MM/yyyy");
                                        else
                                            ProValue = "";
                                    }

                                    if (OriValue != null)
                                    {
                                        if (Convert.ToDateTime(OriValue) != DateTime.MinValue)
                                            OriValue = Convert.ToDateTime(OriValue).ToString("dd/MM/yyyy");
                                        else
                                            OriValue = "";
                                    }
                                }

                                // Values are trimmed only after the comparison, so a change in
                                // surrounding spaces alone is audited with old and new values that
                                // look equal.
                                audit.NewValue = ProValue.ToString().Trim();
                                audit.OldValue = OriValue.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "UPDATE CODE [ " + obj.CODE + " ]";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                audit.TableName = "CODE".ToUpper();
                                audit.Otherdesciption = "CATEGORY [ " + obj.Category.Code + " ]";
                                // The field name is the upper-cased list entry, so IsActive is
                                // stored as ISACTIVE.
                                if (list[count].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = list[count].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = list[count].ToString().Trim().ToUpper();

                                    // list[count] is compared untrimmed against "ApyMsg", the
                                    // exact casing used when the list was built.
                                    if (obj.Category.Code.Trim().ToUpper() == "BIC" && list[count] == "ApyMsg")
                                    {
                                        audit.FieldName = "IBG BankCode";
                                    }
                                }
                                auditdal.Insert(audit, this.DbConn);

                                // Only a change to Selected on a "GALDALOR" cost centre is also sent to
                                // sp_UpsertAuditGALDALOR, with the real old and new values.
                                if (accesstoken.Customize_Company == "GALDALOR" && obj.Category.Code == "CST" && audit.FieldName.ToUpper() == "SELECTED")
                                {
                                    Dictionary<string, object> pCustom = new Dictionary<string, object>() {
                                        { "@USERID", accesstoken.User.UserID },
                                        { "@OPERATION", "UPDATE GALDALOR_COST_CENTRE"},
                                        { "@PERIOD", obj.Period.Value },
                                        { "@CATEGORY", "GALDALOR_COST_CENTRE" },
                                        { "@IP_ADD", "" },
                                        { "@STATUS", "" },
                                        { "@CODE", obj.CODE },
                                        { "@OLD_VALUE", audit.OldValue },
                                        { "@NEW_VALUE", audit.NewValue },
                                        { "@FIELD_NAME", "SELECTED" },
                                        { "@LOG_MSG", "UPDATE" },
                                    };

                                    this.DbConn.ExecuteStoredProcedure("sp_UpsertAuditGALDALOR", this.DbConn.dbTrans, pCustom);
                                }
                            }
                        }
                    }
                }

                if (IsAddDbconn == true)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn == true) { DbConn.TransRollback(); } throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Writes one DELETE audit row with the deleted code as the old value. Alone, it opens and
        /// commits its own connection; within Delete it joins that transaction.
        /// </summary>
        public void DeleteAudit(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn != null)
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                AuditDAL auditdal = new AuditDAL();
                Audit audit = new Audit();
                audit.OldValue = obj.CODE;
                audit.Operation = "DELETE";
                audit.Description = "DELETE CODE";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.Otherdesciption = "CATEGORY [ " + obj.Category.Code + " ]";
                audit.TableName = "CODE".ToUpper();
                audit.FieldName = "CODE";
                auditdal.Insert(audit, this.DbConn);

                // For "GALDALOR" cost centres the delete is also recorded through sp_UpsertAuditGALDALOR,
                // with "-" for both values.
                if (accesstoken.Customize_Company == "GALDALOR" && obj.Category.Code == "CST")
                {
                    Dictionary<string, object> pCustom = new Dictionary<string, object>() {
                        { "@USERID", accesstoken.User.UserID },
                        { "@OPERATION", "UPDATE GALDALOR_COST_CENTRE"},
                        { "@PERIOD", obj.Period.Value },
                        { "@CATEGORY", "GALDALOR_COST_CENTRE" },
                        { "@IP_ADD", "" },
                        { "@STATUS", "" },
                        { "@CODE", obj.CODE },
                        { "@OLD_VALUE", "-" },
                        { "@NEW_VALUE", "-" },
                        { "@FIELD_NAME", "SELECTED" },
                        { "@LOG_MSG", "DELETE" },
                    };

                    this.DbConn.ExecuteStoredProcedure("sp_UpsertAuditGALDALOR", this.DbConn.dbTrans, pCustom);
                }

                if (IsAddDbconn == true)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn == true) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Returns code-and-description items for one category. "PAYGROUP", "FWLEVY" and
        /// "COMPANYCODE" each read from their own DAL with their own column names; any other
        /// category goes through GetCodeAndDescDB with the item list. Every row becomes a
        /// CodeAndDescItem with trimmed CODE and DESC_CODE.
        /// </summary>
        public List<CodeAndDescItem> LoadCodeAndDescWithCategoryIn(CodeItem code, List<CategoryItem> item, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dt = new DataTable();
            List<CodeAndDescItem> list = new List<CodeAndDescItem>();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                if (code.Category == "PAYGROUP")
                {
                    PayGroupMasterDAL paygrpDal = new PayGroupMasterDAL();
                    Period prd = new Period();
                    // The first four characters of code.Period are taken as the year, and a Period
                    // shorter than four characters throws ArgumentOutOfRangeException.
                    prd.Year = code.Period.Substring(0, 4);
                    dt = paygrpDal.LoadPayGroupByYear(prd, this.DbConn);
                    paygrpDal = null;
                }
                else if (code.Category == "FWLEVY")
                {
                    FWLevyDAL FwLevyDal = new FWLevyDAL();
                    dt = new DataTable();
                    dt = FwLevyDal.LoadPeriodPartClassandDescriptionbyYear(code.Period.Substring(0, 4), this.DbConn);
                    FwLevyDal = null;
                }
                else if (code.Category == "COMPANYCODE")
                {
                    CompanyDAL companyDal = new CompanyDAL();
                    // Company codes are filtered by the token's LoginCountry, not by code or item.
                    dt = companyDal.LoadCodeandNamebyCountryCodeNotInAllNone(accesstoken.LoginCountry, this.DbConn);
                    companyDal = null;
                }
                else
                {
                    dt = dal.GetCodeAndDescDB(code, item, this.DbConn);
                }

                // A null or empty table gives an empty list. The column names read below differ
                // per branch and must match what each DAL returns.
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (code.Category == "PAYGROUP")
                    {
                        for (int count = 0; count < dt.Rows.Count; count++)
                        {
                            CodeAndDescItem obj = new CodeAndDescItem();
                            obj.CODE = dt.Rows[count]["PAYGROUP"].ToString().Trim();
                            obj.DESC_CODE = dt.Rows[count]["PAYGROUP"].ToString().Trim();
                            // For the three special categories CATEGORY is the requested name;
                            // only the generic branch takes CATEGORY from the row, and it does so
                            // untrimmed.
                            obj.CATEGORY = code.Category;
                            list.Add(obj);
                        }
                    }
                    else if (code.Category == "FWLEVY")
                    {
                        for (int count = 0; count < dt.Rows.Count; count++)
                        {
                            CodeAndDescItem obj = new CodeAndDescItem();
                            obj.CODE = dt.Rows[count]["CODE"].ToString().Trim();
                            obj.DESC_CODE = dt.Rows[count]["CODE_DESC"].ToString().Trim();
                            obj.CATEGORY = code.Category;
                            list.Add(obj);
                        }
                    }
                    else if (code.Category == "COMPANYCODE")
                    {
                        for (int count = 0; count < dt.Rows.Count; count++)
                        {
                            CodeAndDescItem obj = new CodeAndDescItem();
                            obj.CODE = dt.Rows[count]["CompanyCode"].ToString().Trim();
                            obj.DESC_CODE = dt.Rows[count]["COMPANYNAME"].ToString().Trim();
                            obj.CATEGORY = code.Category;
                            list.Add(obj);
                        }
                    }
                    else
                    {
                        for (int count = 0; count < dt.Rows.Count; count++)
                        {
                            CodeAndDescItem obj = new CodeAndDescItem();
                            obj.CODE = dt.Rows[count]["CODE"].ToString().Trim();
                            obj.DESC_CODE = dt.Rows[count]["DESC_CODE"].ToString().Trim();
                            obj.CATEGORY = dt.Rows[count]["CATEGORY"].ToString();
                            list.Add(obj);
                        }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                // dt is disposed after its rows were copied into the list, and nothing returned
                // refers to it.
                dt.Dispose();
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Runs CodeDAL.GetByCategory with the given parameters on a connection it always opens
        /// itself, replacing anything in DbConn. The DAL reports errors through DbConn.ErrMsg,
        /// which is turned into an exception here. The result table is named "Code".
        /// </summary>
        public DataSet GetByCategory(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                this.DbConn = new DbConnect();
                this.DbConn.IsEncrypt = accessTokenDB.IsEncrypt;
                this.DbConn.OpenConnection(dbtoken);

                DataSet ds = new DataSet();
                CodeDAL codedal = new CodeDAL();
                DataTable dt = codedal.GetByCategory(DbConn, param);
                // A non-empty ErrMsg is thrown as an exception; the catch closes the connection
                // and rethrows with throw;, which keeps the stack trace.
                if (!String.IsNullOrEmpty(DbConn.ErrMsg))
                {
                    throw new Exception(DbConn.ErrMsg);
                }
                dt.TableName = "Code";
                ds.Tables.Add(dt);
                // Disposing the DataTable does not clear its rows, so the table already added to
                // ds stays usable.
                dt.Dispose();
                DbConn.CloseConnection();
                return ds;
            }
            catch
            {
                DbConn.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Returns levy codes for one employee. EmpID "F" forces local rates, an empty EmpID is
        /// treated as non-local, and a longer EmpID is resolved through its NEW_IC, local when it
        /// starts with S or T. Unlike LoadFundCodeAndDescByYear, only one of the two tables is
        /// loaded and "NONE" rows are kept.
        /// </summary>
        public List<Code> LoadFundCodeAndDescByYearLORREVEX(Period period, string EmpID, AccessToken accesstoken)
        {
            Boolean Islocal = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL dal = new FWLevyDAL();
            EmployeeDAL Empdal = new EmployeeDAL();
            DataTable dt = new DataTable();
            List<Code> list = new List<Code>();
            Code code;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                // Before any lookup, Islocal depends on EmpID alone: only the literal "F" makes it
                // true.
                if (EmpID == "F") Islocal = true;
                else Islocal = false;
                // Replacing "" with "@" gives a one-character ID, so the employee lookup below is
                // skipped.
                if (EmpID == string.Empty) EmpID = "@";

                // Only IDs longer than one character are looked up, which excludes "F" and "@". An
                // employee with an empty NEW_IC keeps Islocal false.
                if (EmpID.Length > 1)
                {
                    DataRow dr = Empdal.GetNricPassportByEmpNo(EmpID, this.DbConn);
                    if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                    {
                        // NEW_IC is trimmed and upper-cased first, so "s1234567a" counts as local,
                        // and an IC starting with any other letter does not.
                        Islocal = ((dr["NEW_IC"].ToString().Trim().ToUpper().Substring(0, 1) == "S") || (dr["NEW_IC"].ToString().Trim().ToUpper().Substring(0, 1) == "T")) ? true : false;
                    }
                }

                if (Islocal)
                {
                    dt = dal.LoabyYearForLocalLORREVEX(period, this.DbConn);
                }
                else
                {
                    dt = dal.LoabyYearForNonLocal(period, this.DbConn);
                }

                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {
                        code = new Code();
                        code.CODE = dt.Rows[count]["Code"].ToString().Trim();
                        code.DESC = dt.Rows[count]["CodeShow"].ToString().Trim();
                        code.CAT = dt.Rows[count]["CATEGORY"].ToString().Trim();
                        code.TIER1 = Convert.ToDouble(dt.Rows[count]["TIER1"]);
                        code.TIER2 = Convert.ToDouble(dt.Rows[count]["TIER2"]);
                        list.Add(code);
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Loads mapping rows for the occupation mapping screen. Code2 "PGP" with map type
        /// "ETT_PGP" reads pay-group mappings, and "EMS_AP" reads job-grade approval mappings.
        /// Otherwise codes MRRT, MRPE and MRPO use the monthly query and all others LoadByOccu.
        /// Each row becomes an OccuMap with a checkbox flag, a third map code and an ID.
        /// </summary>
        public List<OccuMap> LoadByOccupation(AccessToken accesstoken, OccuMap newObj)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dt = new DataTable();
            List<OccuMap> list = new List<OccuMap>();
            OccuMap obj;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                if (newObj.Code2 == "PGP" && newObj.mapType == "ETT_PGP")
                {
                    dt = dal.LoadPayGroupMapping(accesstoken, this.DbConn, newObj);
                }
                else if (newObj.mapType == "EMS_AP")
                {
                    dt = dal.LoadJobGradeApprovalMapping(accesstoken, this.DbConn, newObj);
                }
                else
                {
                    if (newObj.Code == "MRRT" || newObj.Code == "MRPE" || newObj.Code == "MRPO")
                        dt = dal.LoadByOccuForMonthly(accesstoken, this.DbConn, newObj);
                    else
                        dt = dal.LoadByOccu(accesstoken, this.DbConn, newObj);
                }

                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {
                        obj = new OccuMap();
                        obj.Code = dt.Rows[count]["CODE"].ToString().Trim();
                        obj.Desc = dt.Rows[count]["DESC"].ToString().Trim();
                        // Only the trimmed string "1" checks the box; "0", "" or "True" leave it
                        // unchecked.
                        obj.checkbox = dt.Rows[count]["CHECKBOX"].ToString().Trim() == "1" ? true : false;
                        obj.Code3 = dt.Rows[count]["MAP_CODE3"].ToString().Trim();
                        // An empty ID (DBNull prints as "") becomes 0, which
                        // SaveMappingBySingaleObject treats as a new row.
                        obj.Id = (dt.Rows[count]["ID"].ToString() == "") ? 0 : Convert.ToInt32(dt.Rows[count]["ID"]);
                        list.Add(obj);
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Lists code-and-description pairs for a dropdown from CodeDAL.LoadDDL for the given code;
        /// LoadDepartmentMappingDropdown uses the same query once per category.
        /// </summary>
        public List<OccuMap> LoadDDL(AccessToken accesstoken, string code)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dt = new DataTable();
            List<OccuMap> list = new List<OccuMap>();
            OccuMap obj;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                dt = dal.LoadDDL(accesstoken, this.DbConn, code);
                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {
                        obj = new OccuMap();
                        obj.Code = dt.Rows[count]["CODE"].ToString().Trim();
                        obj.Desc = dt.Rows[count]["DESC"].ToString().Trim();
                        list.Add(obj);
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Replaces the mappings selected by newObj with listObj. Existing rows are read and
        /// audited against the new list first, then deleted, then each item is inserted; "ETT_OCU"
        /// items also go through OccuMappingDAL.Update. With an owned connection, all of it is one
        /// transaction.
        /// </summary>
        public void SaveMapping(List<OccuMap> listObj, AccessToken accesstoken, OccuMap newObj)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            OccuMappingDAL occumappingDAL = new OccuMappingDAL();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }

                // Reading the current rows before the delete is what lets AuditEmploymentMapping
                // see what existed; after the delete, every item would be audited as new.
                DataTable dtbyMapType = occumappingDAL.LoadMapByEmpType(newObj.mapType, newObj.Code, this.DbConn);
                AuditEmploymentMapping(listObj, newObj.mapType, dtbyMapType, accesstoken.User.UserID, this.DbConn);

                dal.Delete(listObj, this.DbConn, newObj);
                if (listObj.Count > 0)
                {
                    for (int count = 0; count < listObj.Count; count++)
                    {
                        OccuMap obj = new OccuMap();
                        // Each field is trimmed into a fresh OccuMap, and a null Code, Code2,
                        // mapType or Code3 throws on ToString.
                        obj.Code = listObj[count].Code.ToString().Trim();
                        obj.Code2 = listObj[count].Code2.ToString().Trim();
                        obj.mapType = listObj[count].mapType.ToString().Trim();
                        obj.Code3 = listObj[count].Code3.ToString().Trim();
                        dal.SaveMapping(obj, this.DbConn);
                        if (obj.mapType == "ETT_OCU") occumappingDAL.Update(obj, this.DbConn);
                    }
                }
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Wraps the distinct occupation table for a WageHeader in a DataSet.
        /// </summary>
        public DataSet LoadDistinctOccupation(WageHeader obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            OccuMappingDAL dal = new OccuMappingDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dal.LoadOccupation(obj, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// FreeVar picks one of five DAL queries: "R" LoadOccupationForRedesignation, "D"
        /// LoadOccupationForDemotion, "P" LoadOccupationForPromotion, "S"
        /// LoadOccupationForPromotionEqualAndHiger, and any other value
        /// LoadCodeEmptTypeAndCodeAndJobGradeDataTable.
        /// </summary>
        public DataSet LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(WageHeader obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                if (obj.FreeVar == "R")
                {
                    ds.Tables.Add(dal.LoadOccupationForRedesignation(obj, this.DbConn));
                }
                else if (obj.FreeVar == "D")
                {
                    ds.Tables.Add(dal.LoadOccupationForDemotion(obj, this.DbConn));
                }
                else if (obj.FreeVar == "P")
                {
                    ds.Tables.Add(dal.LoadOccupationForPromotion(obj, this.DbConn));
                }
                else if (obj.FreeVar == "S")
                {
                    ds.Tables.Add(dal.LoadOccupationForPromotionEqualAndHiger(obj, this.DbConn));
                }
                else
                {
                    ds.Tables.Add(dal.LoadCodeEmptTypeAndCodeAndJobGradeDataTable(obj, this.DbConn));
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    // The null check guards the close, so a failure while creating DbConn does not
                    // raise a second exception in finally.
                    if (this.DbConn != null) this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Updates ALLOW_CODE for each listed code after auditing the changes. The audit comes
        /// first because AuditUpdateMenu reads the current leave-deduction allowances on this
        /// connection and compares them with the list.
        /// </summary>
        public void UpdateAllowanceCode(List<Code> lstObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            try
            {
                if (this.DbConn == null)
                {
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                if (lstObj.Count > 0)
                {
                    // An empty list skips both the audit and the updates.
                    AuditUpdateMenu(lstObj, accesstoken);
                    for (int count = 0; count < lstObj.Count; count++)
                    {
                        dal.UpdateAllowance(lstObj[count].CODE, lstObj[count].ALLOW_CODE, this.DbConn);
                    }
                }
                this.DbConn.TransCommit();
            }
            catch (Exception ex) { this.DbConn.TransRollback(); this.DbConn.CloseConnection(); throw ex; }
            finally
            {
                dal = null;
                this.DbConn.CloseConnection();
                this.DbConn = null;
            }
        }

        /// <summary>
        /// Compares the stored leave-deduction allowance of each code with the value in lstObj and
        /// writes one audit row per changed code. The stored values come from LoadAllCodeByCategory
        /// with category "LeaveDeduction" on the same connection.
        /// </summary>
        public void AuditUpdateMenu(List<Code> lstObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn != null)
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.IsEncrypt = accesstoken.IsEncrypt;
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                Audit audit = new Audit();
                AuditDAL auditdal = new AuditDAL();
                List<Code> lstOriAudit = new List<Code>();
                Code objOriCode = new Code();
                Code oldObj = new Code();
                objOriCode.Category.Code = "LeaveDeduction";
                // COUNTRY is set because LoadAllCodeByCategory calls ToString on it.
                objOriCode.COUNTRY = accesstoken.Country;
                lstOriAudit = LoadAllCodeByCategory(objOriCode, accesstoken);

                if (lstOriAudit != null && lstOriAudit.Count > 0)
                {
                    for (int count = 0; count < lstOriAudit.Count; count++)
                    {
                        // Stored code and allowance are trimmed and upper-cased before matching.
                        // An item in lstObj only matches if its CODE is already trimmed and
                        // upper-case: "NPL" matches, "npl" is skipped.
                        oldObj.CODE = lstOriAudit[count].CODE.Trim().ToUpper();
                        oldObj.ALLOW_CODE = lstOriAudit[count].ALLOW_CODE.Trim().ToUpper();
                        audit = new Audit();
                        audit.Operation = "UPDATE";
                        audit.Description = "";
                        audit.TranStamp = DateTime.Now;
                        audit.User.UserID = accesstoken.User.UserID;
                        // Period and cycle for every audit row come from the first list item;
                        // UpdateAllowanceCode only calls this for a non-empty list.
                        audit.Period.Value = lstObj[0].Period.Value;
                        audit.Cycle.Code = lstObj[0].Period.sCycle;
                        audit.Otherdesciption = oldObj.CODE;
                        audit.TableName = "CODE(" + oldObj.CODE + ")";

                        object ObjValue = null;
                        object OriValue = null;

                        Code objObjNew = lstObj.Find(x => x.CODE == oldObj.CODE);
                        if (objObjNew == null)
                            continue;

                        ObjValue = objObjNew.ALLOW_CODE;
                        OriValue = oldObj.ALLOW_CODE;

                        if (ObjValue == null) ObjValue = "";
                        if (OriValue == null) OriValue = "";

                        // Only the stored value was upper-cased, so stored A01 against new a02
                        // gives an audit with old A01 and new a02; equal values write nothing.
                        if (ObjValue.ToString().CompareTo(OriValue.ToString()) != 0)
                        {
                            audit.NewValue = ObjValue.ToString().Trim();
                            audit.OldValue = OriValue.ToString().Trim();
                            audit.FieldName = "ALLOW_CODE (Leave Deduction)";
                            auditdal.Insert(audit, this.DbConn);
                        }
                    }
                }

                if (IsAddDbconn == true)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn == true) { DbConn.TransRollback(); } throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.CloseDB();
                }
            }
        }

        /// <summary>
        /// Returns all cost centres from CodeDAL.LoadAllCostCtr as a one-table DataSet.
        /// </summary>
        public DataSet LoadAllCostCtr(AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();

            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.LoadAllCostCtr(this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns cost centres with their descriptions as a one-table DataSet.
        /// </summary>
        public DataSet GetAllCostCentreAndDesc(AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();

            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.GetAllCostCentreAndDesc(this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns the department mapping rows that match the Search as a one-table DataSet.
        /// </summary>
        public DataSet LoadDepartmentMapping(Search obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dal.LoadDepartmentMapping(obj, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {

                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Builds one dropdown table per category in lst, each named after its category code. A
        /// repeated code in lst makes DataSet.Tables.Add throw DuplicateNameException.
        /// </summary>
        public DataSet LoadDepartmentMappingDropdown(AccessToken accesstoken, List<Category> lst)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                for (int count = 0; count < lst.Count; count++)
                {
                    DataTable dt = dal.LoadDDL(accesstoken, this.DbConn, lst[count].Code);
                    dt.TableName = lst[count].Code;
                    ds.Tables.Add(dt);
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {

                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Saves one department mapping. An Id above 0 means an existing row: its old MAP_CODE1 to
        /// MAP_CODE4 are read, audited as UPDATE against obj, and then overwritten. Otherwise the
        /// row is inserted and audited as INSERT with empty old values. No transaction is begun
        /// here.
        /// </summary>
        public void SaveMappingBySingaleObject(OccuMap obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            OccuMappingDAL occumappingDAL = new OccuMappingDAL();


            try
            {
                if (this.DbConn == null)
                {
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                OccuMap objOld = new OccuMap();
                if (obj.Id > 0)
                {
                    DataTable dt = occumappingDAL.LoadByID(obj.Id, this.DbConn);
                    // If the Id is not found, objOld keeps its defaults and the UPDATE audit
                    // compares against those.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        objOld.Code = dt.Rows[0]["MAP_CODE1"].ToString().Trim();
                        objOld.Code2 = dt.Rows[0]["MAP_CODE2"].ToString().Trim();
                        objOld.Code3 = dt.Rows[0]["MAP_CODE3"].ToString().Trim();
                        objOld.Code4 = dt.Rows[0]["MAP_CODE4"].ToString().Trim();
                    }
                    AuditDepartmentMapping(obj, objOld, "UPDATE", accesstoken.User.UserID, this.DbConn);
                    dal.UpdateMapping(obj, this.DbConn);
                }
                else
                {
                    dal.SaveMapping(obj, this.DbConn);
                    AuditDepartmentMapping(obj, objOld, "INSERT", accesstoken.User.UserID, this.DbConn);
                }
            }
            catch (Exception ex) { this.DbConn.CloseConnection(); throw ex; }
            finally
            {
                dal = null;
                this.DbConn.CloseConnection();
                this.DbConn = null;
            }
        }

        /// <summary>
        /// Returns cost centre, division and section rows for one department code as a one-table
        /// DataSet.
        /// </summary>
        public DataSet LoadCostDivSecByDepartment(string Department, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.GetCostDivSecByDepCode(Department, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Loads the code mappings matching codeMapping into a one-table DataSet.
        /// </summary>
        public DataSet Load(CodeMapping codeMapping, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DataTable dataTable = new DataTable();
            CodeDAL c_CodeDAL = new CodeDAL();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                dataTable = c_CodeDAL.Load(codeMapping, this.DbConn);
                ds.Tables.Add(dataTable);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
                c_CodeDAL = null;
            }
            return ds;
        }

        /// <summary>
        /// Returns the DAL's success flag; with an owned connection the update is committed before
        /// returning.
        /// </summary>
        public Boolean Update(CodeMapping codeMapping, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL c_CodeDAL = new CodeDAL();
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                Boolean bResult = c_CodeDAL.Update(codeMapping, this.DbConn);

                if (IsAddDbconn == true)
                {
                    this.DbConn.TransCommit();
                }
                return bResult;
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Returns the DAL's success flag. An owned transaction is committed when no exception
        /// occurs, even if the result is false, and rolled back on an exception.
        /// </summary>
        public Boolean Insert(CodeMapping codeMapping, AccessToken accesstoken)
        {
            DataTable dataTable = new DataTable();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL c_CodeDAL = new CodeDAL();
            Boolean IsAddDbconn = false;


            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }

                Boolean bResult = c_CodeDAL.Insert(codeMapping, this.DbConn);

                if (IsAddDbconn == true)
                {
                    this.DbConn.TransCommit();
                }
                return bResult;
            }
            catch (Exception ex)
            {
                if (IsAddDbconn == true) { DbConn.TransRollback(); } throw ex;
            }
            finally
            {
                c_CodeDAL = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Returns the DAL's delete result, committing an owned transaction first.
        /// </summary>
        public Boolean Delete(CodeMapping codeMapping, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            Boolean IsAddDbconn = false;
            CodeDAL c_CodeDAL = new CodeDAL();
            DataSet dataSet = new DataSet();

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                Boolean bResult = c_CodeDAL.Delete(codeMapping, this.DbConn);

                if (IsAddDbconn == true)
                {
                    this.DbConn.TransCommit();
                }
                return bResult;
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Returns the casual batch count from LoadCountBatch, as LoadBatchCount does.
        /// </summary>
        public int GetBatchCount(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();
            int Count = 0;
            try
            {
                if (this.DbConn == null)
                {
                    this.OpenDB(dbtoken);
                }
                Count = dal.LoadCountBatch(obj, this.DbConn);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                this.CloseDB();
            }
            return Count;
        }

        /// <summary>
        /// Returns the casual batch table, as LoadBatc does.
        /// </summary>
        public DataSet LoadCasualBatch(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();
            try
            {
                if (this.DbConn == null)
                {
                    this.OpenDB(dbtoken);
                }
                ds.Tables.Add(dal.LoadCasualBatch(obj, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                this.CloseDB();
            }
            return ds;
        }

        /// <summary>
        /// Returns every code of obj.Category.Code through LoadAllCode as a one-table DataSet.
        /// </summary>
        public DataSet LoadAllCodeByCategoryIn(Code obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            CategoryDAL dalCategory = new CategoryDAL();
            DataSet ds = new DataSet();
            try
            {
                if (this.DbConn == null)
                {
                    this.OpenDB(dbtoken);
                }
                ds.Tables.Add(dal.LoadAllCode(obj.Category.Code, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {

                this.CloseDB();
            }
            return ds;
        }

        /// <summary>
        /// Local or non-local levy table chosen from the IC. It is local when the IC is longer than
        /// one character and starts with S or T. For "LORREVEX" a second table holds the user's
        /// auto-created setting.
        /// </summary>
        public DataSet LoadCpfLevy(Period period, string NewIC, AccessToken accesstoken)
        {
            Boolean Islocal = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL dal = new FWLevyDAL();
            DataTable dataTable = new DataTable();
            DataSet dataSet = new DataSet();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                if (NewIC != string.Empty && NewIC.Length > 1)
                {
                    Islocal = ((NewIC.Trim().ToUpper().Substring(0, 1) == "S") || (NewIC.ToString().Trim().ToUpper().Substring(0, 1) == "T")) ? true : false;
                }

                if (Islocal)
                {
                    // Every caller whose IC counts as local gets LoabyYearForLocalLORREVEX,
                    // whatever Customize_Company is; only the second table depends on the
                    // customization.
                    dataTable = dal.LoabyYearForLocalLORREVEX(period, this.DbConn);
                }
                else
                {
                    dataTable = dal.LoabyYearForNonLocal(period, this.DbConn);
                }
                dataSet.Tables.Add(dataTable);

                if (accesstoken.Customize_Company == "LORREVEX") // required in autocreated 
                {
                    UserAccessDAL uadal = new UserAccessDAL();
                    dataSet.Tables.Add(uadal.GetEnabledAutoCreated(accesstoken.User.UserID, this.DbConn));
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Looks up the category description for a category code through CategoryDAL.
        /// </summary>
        public DataSet LoadDescByCategoryCode(string Code, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CategoryDAL dal = new CategoryDAL();
            DataSet ds = new DataSet();
            try
            {
                if (this.DbConn == null)
                {
                    this.OpenDB(dbtoken);
                }
                ds.Tables.Add(dal.LoadDescriptionByCode(Code, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {

                this.CloseDB();
            }
            return ds;
        }

        /// <summary>
        /// Government leave codes for category "LEA"; the DAL receives the bare category string
        /// rather than a Code object.
        /// </summary>
        public DataSet GetGovernmentLeaveCodeByCategory(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            Code obj = new Code();
            obj.Category.Code = "LEA";
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.GetGovernmentLeaveCodeByCategory(obj.Category.Code, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Updates map codes for a list, auditing each item first with the full field list rather
        /// than description only. With an owned connection, all items commit together.
        /// </summary>
        public void UpdateLeaveMapCodeWithListObj(List<Code> listobj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            Code obj = null;
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.OpenDB(dbtoken);
                    this.DbConn.TransBegin();
                }

                for (int count = 0; count < listobj.Count; count++)
                {
                    obj = new Code();
                    obj = listobj[count];
                    UpdateAudit(obj, accesstoken, false);
                    dal.UpdateMapCode(obj, this.DbConn);
                }
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.CloseDB();
                    this.DbConn = null;
                }
            }
        }

        #region "Audit Insert"
        /// <summary>
        /// Writes OCCU_MAP audit rows by comparing the new list with dtByMapType, the rows stored
        /// before the save. For map types ETT_OCU, ETT_WG, ETT_LS and ETT_PGP, an item with no
        /// stored row of the same MAP_CODE1 and MAP_CODE2 is an INSERT. A matched "ETT_OCU" item
        /// with a new or changed MAP_CODE3 is an INSERT or UPDATE of MAP_CODE3. Each matched row is
        /// removed, and the rows left are audited as DELETE. An empty list writes no audit rows at
        /// all.
        /// </summary>
        public void AuditEmploymentMapping(List<OccuMap> listObj, string MapType, DataTable dtByMapType, string UserID, DbConnect dbconn)
        {
            AuditDAL aDAL = new AuditDAL();
            Audit audit = new Audit();
            DataRow[] dr = null;

            if (listObj.Count > 0)
            {
                for (int i = 0; i < listObj.Count; i++)
                {
                    OccuMap obj = listObj[i];
                    string sDesc = string.Empty;
                    switch (obj.mapType)
                    {
                        case "ETT_OCU": sDesc = "Employment-Occupation Mapping"; break;
                        case "ETT_WG": sDesc = "Employment-Work Group Mapping"; break;
                        case "DEP_MAP": sDesc = "Department-Cost Center,Division,Session Mapping"; break;
                        case "ETT_LS": sDesc = "Employment-Leave Scheme Mapping"; break;
                        case "ETT_PGP": sDesc = "Employment-Pay Group Mapping"; break;
                    }
                    audit.Description = "Mapp Type Code [" + MapType + "]";
                    audit.TranStamp = DateTime.Now;
                    audit.User.UserID = UserID;
                    audit.TableName = "OCCU_MAP";
                    audit.Period.Value = obj.Period.Value;
                    audit.Cycle.Code = obj.Period.sCycle;

                    if (MapType == "ETT_OCU" || MapType == "ETT_WG" || MapType == "ETT_LS" || MapType == "ETT_PGP")
                    {
                        // Rows are matched on MAP_CODE1 and MAP_CODE2 only; MAP_CODE3 is compared
                        // afterwards.
                        dr = dtByMapType.Select("MAP_CODE1 ='" + obj.Code + "' and MAP_CODE2 = '" + obj.Code2 + "'");
                        if (dr.Length == 0) //if not found equal
                        {

                            audit.Operation = "INSERT";
                            audit.NewValue = obj.Code2;
                            audit.FieldName = "MAP_CODE2";

                            if (MapType == "ETT_OCU") audit.Otherdesciption = "Occupation Mapping [ Employment:" + obj.Code + " ]";
                            if (MapType == "ETT_WG") audit.Otherdesciption = "Work Group Mapping [ Employment:" + obj.Code + " ]";
                            if (MapType == "ETT_LS") audit.Otherdesciption = "Leave Scheme Mapping [ Employment:" + obj.Code + " ]";
                            if (MapType == "ETT_PGP") audit.Otherdesciption = "Pay Group Mapping [ Employment:" + obj.Code + " ]";

                            // When a third code is present, the INSERT records both codes: Code2
                            // O1 with Code3 G1 gives new value "O1,G1" under field
                            // MAP_CODE2,MAP_CODE3.
                            if (obj.Code3 != string.Empty)
                            {
                                audit.Operation = "INSERT";
                                audit.NewValue = obj.Code2 + "," + obj.Code3;
                                audit.FieldName = "MAP_CODE2,MAP_CODE3";
                                audit.Otherdesciption = "Occupation-Job Grade Mapping";
                            }
                            aDAL.Insert(audit, dbconn);
                        }
                        else
                        {
                            if (obj.mapType == "ETT_OCU")
                            {
                                if (dr.Length != 0)
                                {
                                    // An empty stored MAP_CODE3 turns a newly chosen job grade
                                    // into an INSERT of MAP_CODE3, a different non-empty one
                                    // becomes an UPDATE with the old grade, and an equal grade
                                    // writes nothing.
                                    if (dr[0]["MAP_CODE3"].ToString() == "")
                                    {
                                        audit.Operation = "INSERT";
                                        audit.NewValue = obj.Code3;
                                        audit.FieldName = "MAP_CODE3";
                                        audit.Otherdesciption = "Insert Job Grade [ Employment:" + obj.Code + " ],[ Occupation:" + obj.Code2 + " ]";
                                        aDAL.Insert(audit, dbconn);
                                    }
                                    else
                                    {
                                        if (dr[0]["MAP_CODE3"].ToString() != obj.Code3)
                                        {
                                            audit.Operation = "UPDATE";
                                            audit.OldValue = dr[0]["MAP_CODE3"].ToString();
                                            audit.NewValue = obj.Code3;
                                            audit.FieldName = "MAP_CODE3";
                                            audit.Otherdesciption = "Update Job Grade [ Employment:" + obj.Code + " ],[ Occupation:" + obj.Code2 + " ]";
                                            aDAL.Insert(audit, dbconn);
                                        }
                                    }
                                }
                            }
                            // Removing the matched row leaves only rows absent from the new list
                            // for the DELETE pass; AcceptChanges then commits the removal inside
                            // the table.
                            dtByMapType.Rows.Remove(dr[0]);
                            dtByMapType.AcceptChanges();
                        }
                    }
                }

                // Worked example: stored (E1,O1,G1) and (E1,O2,""), new list (E1,O1,G2) and
                // (E1,O3,""). O1 gives an UPDATE from G1 to G2, O3 gives an INSERT, and the
                // leftover O2 gives a DELETE with old value "O2".
                if (dtByMapType.Rows.Count > 0)
                {
                    for (int index = 0; index < dtByMapType.Rows.Count; index++)
                    {
                        string MapCode3 = dtByMapType.Rows[index]["MAP_CODE3"].ToString();
                        string MapCode = dtByMapType.Rows[index]["MAP_CODE1"].ToString();
                        audit = new Audit();
                        audit.Description = "Mapp Type Code [" + MapType + "]";
                        audit.TranStamp = DateTime.Now;
                        audit.User.UserID = UserID;
                        audit.TableName = "OCCU_MAP";

                        if (MapType == "ETT_OCU") audit.Otherdesciption = "Occupation Mapping [ Employment:" + MapCode + " ]";
                        if (MapType == "ETT_WG") audit.Otherdesciption = "Work Group Mapping [ Employment:" + MapCode + " ]";
                        if (MapType == "ETT_LS") audit.Otherdesciption = "Leave Scheme Mapping [ Employment:" + MapCode + " ]";
                        if (MapType == "ETT_PGP") audit.Otherdesciption = "Pay Group Mapping [ Employment:" + MapCode + " ]";

                        audit.NewValue = "";
                        if (listObj.Count > 0)
                        {
                            audit.Period.Value = listObj[0].Period.Value;
                            audit.Cycle.Code = listObj[0].Period.sCycle;
                        }
                        audit.Operation = "DELETE";
                        // Old value and field name include MAP_CODE3 only when the stored row had
                        // one, for example "O2,G3" under field "MAP_CODE2,MAP_CODE3".
                        audit.OldValue = dtByMapType.Rows[index]["MAP_CODE2"].ToString() + (MapCode3 != string.Empty ? "," + dtByMapType.Rows[index]["MAP_CODE3"].ToString() : "");
                        audit.FieldName = "MAP_CODE2" + (MapCode3 != string.Empty ? ",MAP_CODE3" : "");
                        aDAL.Insert(audit, dbconn);
                    }
                }
            }
        }

        /// <summary>
        /// Writes at most one OCCU_MAP audit row for a department mapping. INSERT records all four
        /// codes. For UPDATE the three comparisons run in order and a later difference overwrites
        /// an earlier one, so the row describes the deepest changed level: if Code2 and Code4 both
        /// change, the values carry all four codes. With no difference, or an operation other than
        /// INSERT or UPDATE, nothing is written.
        /// </summary>
        public void AuditDepartmentMapping(OccuMap obj, OccuMap oldObj, String Operation, string UserId, DbConnect dbconn)
        {
            Boolean IsAddDbconn = false;
            try
            {
                AuditDAL auditdal = new AuditDAL();
                Audit audit = new Audit();
                Boolean IsDone = false;
                if (Operation == "INSERT")
                {
                    audit.NewValue = obj.Code + "," + obj.Code2 + "," + obj.Code3 + "," + obj.Code4;
                    audit.Operation = "INSERT";
                    audit.Otherdesciption = "Department [ " + obj.Code + " ],Cost Center [" + obj.Code2 + " ],"
                    + "Division [" + obj.Code3 + " ],Section [ " + obj.Code4 + " ]";
                    IsDone = true;
                }
                if (Operation == "UPDATE")
                {
                    if (obj.Code2 != oldObj.Code2)
                    {
                        audit.NewValue = obj.Code + "," + obj.Code2;
                        audit.OldValue = oldObj.Code + "," + oldObj.Code2;
                        audit.Otherdesciption = "Department [ " + obj.Code + " ],Cost Center [" + obj.Code2 + " ]";
                        IsDone = true;
                    }
                    if (obj.Code3 != oldObj.Code3)
                    {
                        audit.NewValue = obj.Code + "," + obj.Code2 + "," + obj.Code3;
                        audit.OldValue = oldObj.Code + "," + oldObj.Code2 + "," + oldObj.Code3;
                        audit.Otherdesciption = "Department [ " + obj.Code + " ],Cost Center [" + obj.Code2 + " ]," + "Division [" + obj.Code3 + " ]";
                        IsDone = true;
                    }
                    if (obj.Code4 != oldObj.Code4)
                    {
                        audit.NewValue = obj.Code + "," + obj.Code2 + "," + obj.Code3 + "," + obj.Code4;
                        audit.OldValue = oldObj.Code + "," + oldObj.Code2 + "," + oldObj.Code3 + "," + oldObj.Code4;
                        audit.Otherdesciption = "Department [ " + obj.Code + " ],Cost Center [" + obj.Code2 + " ],"
                        + "Division [" + obj.Code3 + " ],Section [ " + obj.Code4 + " ]";
                        IsDone = true;
                    }
                    audit.Operation = "UPDATE";
                }
                audit.Description = "DEP_MAP";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = UserId;
                audit.TableName = "OCCU_MAP";
                audit.FieldName = "OCCU_MAP";
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Period.sCycle;
                if (IsDone)
                    auditdal.Insert(audit, dbconn);

                if (IsAddDbconn == true)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn == true) { dbconn.TransRollback(); } throw ex; }
            finally
            {
                if (IsAddDbconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Inserts a sub-code after checking for one with the same main and sub code. A hit aborts
        /// with "Duplicate Code" and rolls back an owned transaction; the "N" audit is written on
        /// the same connection after the insert.
        /// </summary>
        public void InsertSubCode(CodeSubBO obj, AccessToken accesstoken)
        {
            int ipResult = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeSubDAL dal = new CodeSubDAL();
            Boolean IsAddDbconn = false;


            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                DataTable dt = dal.LoadSubCodeByMainCodeAndSubCode(obj, this.DbConn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    throw new Exception("Duplicate Code");
                }

                dal.Insert(obj, this.DbConn);
                Audit("N", accesstoken.User.UserID, "", "", "", obj, this.DbConn);
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Updates a sub-code. The stored S_DESC is read first and audited only if it differs
        /// ignoring case and surrounding spaces, so "Manager" against " manager " writes nothing.
        /// The update itself always runs.
        /// </summary>
        public void UpdateSubCode(CodeSubBO obj, AccessToken accesstoken)
        {
            int ipResult = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeSubDAL dal = new CodeSubDAL();
            Boolean IsAddDbconn = false;


            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                DataTable dt = dal.LoadSubCodeByMainCodeAndSubCode(obj, this.DbConn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string sOldSDesc = dt.Rows[0]["S_DESC"].ToString().Trim();
                    if (sOldSDesc.ToUpper() != obj.S_DESC.Trim().ToUpper()) Audit("U", accesstoken.User.UserID, sOldSDesc, "", "", obj, this.DbConn);
                }
                dal.Update(obj, this.DbConn);
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Deletes a sub-code only when CheckAlreadyInUsedInEmpPros returns an empty string. A
        /// non-empty result lists where it is used, and for M_TYPE "PRO" and "TER" it is raised as
        /// an exception naming the main code, the sub code and that result. No transaction is
        /// begun; the "D" audit follows the delete.
        /// </summary>
        public void DeleteSubCode(CodeSubBO obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeSubDAL dal = new CodeSubDAL();
            string CodeCode = string.Empty;
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                string sResultCode = dal.CheckAlreadyInUsedInEmpPros(obj, this.DbConn);
                if (sResultCode.Trim() != string.Empty)
                {
                    if (obj.M_TYPE == "PRO")
                        throw new Exception("Code : " + obj.M_CODE + "," + obj.S_CODE + ", [" + sResultCode.Trim() + "] already used in Career.");

                    if (obj.M_TYPE == "TER")
                        throw new Exception("Code: " + obj.M_CODE + "," + obj.S_CODE + ", [" + sResultCode.Trim() + "] already used in Exit Records.");
                }
                else
                {
                    dal.Delete(obj, this.DbConn);
                    Audit("D", accesstoken.User.UserID, "", "", "", obj, this.DbConn);
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Returns the sub-codes of one main code as a one-table DataSet.
        /// </summary>
        public DataSet LoadSubCodeByMasterCode(CodeSubBO obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeSubDAL dal = new CodeSubDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dal.LoadSubCodeByMainCode(obj, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns the sub-code row for one main and sub code pair, the same query InsertSubCode
        /// uses for its duplicate check.
        /// </summary>
        public DataSet LoadSubCodeByMasterCodeAndSubCode(CodeSubBO obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeSubDAL dal = new CodeSubDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dal.LoadSubCodeByMainCodeAndSubCode(obj, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Sets the active flag of each sub-code, auditing the old and new flags (IS_OLD_ACTIVE,
        /// IS_ACTIVE) before each update; with an owned connection everything commits together.
        /// </summary>
        public void ActivateSubCode(List<CodeSubBO> liObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeSubDAL dal = new CodeSubDAL();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }

                for (int count = 0; count < liObj.Count; count++)
                {
                    Audit("A", accesstoken.User.UserID, "", liObj[count].IS_OLD_ACTIVE, liObj[count].IS_ACTIVE, liObj[count], this.DbConn);
                    dal.UpdateIsActive(liObj[count], this.DbConn);
                }
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }

        /// <summary>
        /// Builds one CODE_SUB audit row on dbconn. AudityType "N", "U", "D" and "A" fill value,
        /// operation and description for insert, description update, delete and activation. Any
        /// other letter still writes a row holding only the common fields below. The given
        /// connection is used as is and never committed or closed here.
        /// </summary>
        protected void Audit(string AudityType, string UserID, string OldSDesc, string OldIsActivate, string NewOldActivate, CodeSubBO obj, DbConnect dbconn)
        {
            try
            {
                AuditDAL auditdal = new AuditDAL();
                Audit audit = new Audit();

                if (AudityType == "N")
                {
                    audit.NewValue = obj.M_CODE + "," + obj.S_CODE;
                    audit.Operation = "INSERT";
                    audit.Otherdesciption = "SUB CODE TYPE [ " + obj.M_TYPE + " ]";
                    audit.FieldName = "M_CODE";
                    audit.Description = "INSERT NEW CODE";
                }
                if (AudityType == "U")
                {
                    audit.NewValue = obj.S_DESC;
                    audit.OldValue = OldSDesc;
                    audit.Operation = "UPDATE";
                    audit.Otherdesciption = "SUB CODE TYPE [ " + obj.M_TYPE + " ]";
                    audit.FieldName = "S_DESC";
                    audit.Description = "UPDATE [" + obj.M_CODE + "," + obj.S_CODE + "]";
                }
                if (AudityType == "D")
                {
                    audit.NewValue = "";
                    audit.OldValue = obj.M_CODE + "," + obj.S_CODE;
                    audit.Operation = "DELETE";
                    audit.Otherdesciption = "SUB CODE TYPE [ " + obj.M_TYPE + " ]";
                    audit.FieldName = "M_CODE";
                    audit.Description = "DELETE";
                }
                if (AudityType == "A")
                {
                    audit.NewValue = NewOldActivate;
                    audit.OldValue = OldIsActivate;
                    audit.Operation = "ACTIVATE";
                    audit.Otherdesciption = "SUB CODE TYPE [ " + obj.M_TYPE + " ]";
                    audit.FieldName = "M_CODE";
                    audit.Description = "ACTIVATE [" + obj.M_CODE + "," + obj.S_CODE + "]";
                }
                // These common fields apply to every type, and Period.Value and Cycle.Code come
                // from the sub-code object, so the caller must set them.
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = UserID;
                audit.TableName = "CODE_SUB";
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                auditdal.Insert(audit, dbconn);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dbconn = null;
            }
        }

        /// <summary>
        /// Inserts a salary scale row, then audits it with old value "0" only when Amount is above
        /// 0; a zero or negative amount is inserted without an audit row. No transaction is begun.
        /// </summary>
        public void InsertSalaryScale(SalaryScale obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            try
            {
                if (this.DbConn == null)
                {
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                dal.InsertSalaryScale(obj, this.DbConn);

                if (obj.Amount > 0)
                {
                    AuditDAL auditdal = new AuditDAL();
                    Audit audit = new Audit();
                    audit.NewValue = obj.Amount.ToString();
                    audit.OldValue = "0";
                    audit.Operation = "INSERT";
                    audit.Description = obj.Code + ": " + obj.NYear;
                    audit.TranStamp = DateTime.Now;
                    audit.User.UserID = accesstoken.User.UserID;
                    audit.Empno = "";
                    audit.Period.Value = obj.Period.Value;
                    audit.Cycle.Code = obj.Cycle.Code;
                    audit.Otherdesciption = "";
                    audit.TableName = "SCALETBL";
                    audit.FieldName = "AMOUNT";
                    auditdal.Insert(audit, this.DbConn);
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                this.DbConn.CloseConnection();
                this.DbConn = null;
            }
        }

        /// <summary>
        /// Audits an amount change, then updates. The stored AMOUNT is read by ID, an empty value
        /// counts as "0", and the comparison is decimal, so stored "1500.00" against new 1500 is
        /// equal and writes no audit. The update runs whether or not a row was found.
        /// </summary>
        public void UpdateSalaryScale(SalaryScale obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            try
            {
                if (this.DbConn == null)
                {
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                DataTable dt = dal.GetSalaryScaleByID(obj.ID, this.DbConn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string sOldSalAmt = dt.Rows[0]["AMOUNT"].ToString();
                    if (sOldSalAmt == string.Empty) sOldSalAmt = "0";
                    // Convert.ToDecimal parses with the current culture, so the stored text must
                    // use that culture's decimal separator.
                    if (Convert.ToDecimal(sOldSalAmt) != obj.Amount)
                    {
                        AuditDAL auditdal = new AuditDAL();
                        Audit audit = new Audit();
                        audit.NewValue = obj.Amount.ToString();
                        audit.OldValue = sOldSalAmt.ToString();
                        audit.Operation = "UPDATE";
                        audit.Description = obj.Code + ": " + obj.NYear;
                        audit.TranStamp = DateTime.Now;
                        audit.User.UserID = accesstoken.User.UserID;
                        audit.Empno = "";
                        audit.Period.Value = obj.Period.Value;
                        audit.Cycle.Code = obj.Cycle.Code;
                        audit.Otherdesciption = "";
                        audit.TableName = "SCALETBL";
                        audit.FieldName = "AMOUNT";
                        auditdal.Insert(audit, this.DbConn);
                    }
                }
                dal.UpdateSalaryScale(obj, this.DbConn);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                this.DbConn.CloseConnection();
                this.DbConn = null;
            }
        }

        /// <summary>
        /// Returns the salary scale rows of one year as a one-table DataSet.
        /// </summary>
        public DataSet LoadSalaryScale(string Year, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();

            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.GetSalaryScale(Year, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns the salary scale rows for one year and salary code.
        /// </summary>
        public DataSet LoadSalaryScaleByCode(string Year, string SalaryCode, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();

            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.GetSalaryScaleByCode(Year, SalaryCode, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns the salary scale row for one year, salary code and step.
        /// </summary>
        public DataSet LoadSalaryByRangeAndStep(string Year, string SalaryCode, string Step, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;


            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.GetSalaryScaleByCodeAndStep(Year, SalaryCode, Step, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Runs CodeDAL.CheckForNewColumn on the connection and closes it afterwards.
        /// </summary>
        public void CheckForNewColumn(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();

            try
            {
                if (this.DbConn == null)
                {
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }

                dal.CheckForNewColumn(this.DbConn);
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                this.DbConn.CloseConnection();
                this.DbConn = null;
            }
        }

        /// <summary>
        /// Returns the codes for the data item screen for one category as a one-table DataSet.
        /// </summary>
        public DataSet LoadCodeForDataItem(Category category, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            DataSet ds = new DataSet();
            Boolean IsAddDbconn = false;

            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dal.LoadCodeForDataItem(category, this.DbConn));
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Same as UpdateApyMsgbyID, but each code goes through UpdateApyMsgbyIDForDataItem; with
        /// an owned connection it is one transaction.
        /// </summary>
        public void UpdateApyMsgbyIDForDataItem(List<Code> codes, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CodeDAL dal = new CodeDAL();
            Boolean IsAddDbconn = false;
            try
            {
                if (this.DbConn == null)
                {
                    IsAddDbconn = true;
                    this.DbConn = new DbConnect();
                    this.DbConn.OpenConnection(dbtoken);
                    this.DbConn.TransBegin();
                }
                for (int count = 0; count < codes.Count; count++)
                {
                    dal.UpdateApyMsgbyIDForDataItem(codes[count], this.DbConn);
                }
                if (IsAddDbconn)
                {
                    this.DbConn.TransCommit();
                }
            }
            catch (Exception ex) { if (IsAddDbconn) { this.DbConn.TransRollback(); } throw ex; }
            finally
            {
                dal = null;
                if (IsAddDbconn)
                {
                    this.DbConn.CloseConnection();
                    this.DbConn = null;
                }
            }
        }
        #endregion

    }
}
