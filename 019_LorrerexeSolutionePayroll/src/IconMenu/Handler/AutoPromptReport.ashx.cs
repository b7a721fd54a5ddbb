/*
 * Loads the logged-in user's auto-prompt date data and writes it back as JSON with three lists of
 * reports: every non-empty report table with its row count ("System"), tables with dates in the
 * login period's month ("Month"), and tables with dates on today's month and day ("Day").
 * ProcessRequest opens a database connection from the session token and passes it to LoadSystem.
 * LoadSystem fills a DataSet through AutoPromptAdapter and keeps it in session. It builds a lookup
 * from TempTable1 that maps table names to descriptions, then counts and filters each remaining
 * table. ChangeColumnDataType turns dd/MM/yyyy text columns into DateTime so the month and day
 * filters can compare them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DataAccess;
using System.Data;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Adapter;
using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.IconMenu.Handler
{
    /// <summary>
    /// Session state is required because the handler reads the DbToken from session and stores the
    /// loaded DataSet there.
    /// </summary>
    public class AutoPromptReport : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Set by ProcessRequest for each request and used by LoadSystem to write the session
        /// entry; IsReusable returns false, so one instance never serves two requests.
        /// </summary>
        HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            _context = context;
            // Cleared first, so a load that throws leaves no DataSet from an earlier request in
            // session.
            _context.Session["autoprompt-main-table"] = null;

            Lorrerex.DbUtil.DbConnect db = new Lorrerex.DbUtil.DbConnect();
            Lorrerex.DbUtil.DbToken dt = ((Lorrerex.DbUtil.DbToken)(context.Session["DbToken"]));
            db.OpenConnection(dt);


            // LoadSystem returns null when the DataSet has no tables, and then no JSON object is
            // produced.
            string jsonReuslt = LoadSystem(db);
            context.Response.Write(jsonReuslt);

        }

        private string LoadSystem(Lorrerex.DbUtil.DbConnect db)
        {
            //***declare
            string sUserId = EPayrollSession.sUserId;
            // Period must be a yyyyMM string, because the Month pass parses it with exactly that
            // format and throws on anything else.
            Lorrerex.eSolution.ePayroll.Class.AutoPromptProfileItem _items = new Lorrerex.eSolution.ePayroll.Class.AutoPromptProfileItem();
            _items.UserId = sUserId;
            _items.Period = Lorrerex.WebUtil.LoginSession.Period;
            _items.UQUERY = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            _items.XQUERY = EPayrollSession.XQuery;
            int Count = 0;
            AutoPromptAdapter AutoP = new AutoPromptAdapter();
            DataSet dsReport = new DataSet();

            string _data = "";
            //ปีนี้ เดือนนี้ วันนี้
            try
            {
                // The adapter puts its result in db.dbDataSet and reports failure through
                // db.ErrMsg rather than by throwing, so ErrMsg is checked next.
                AutoP.OpenDataTablebyDateField_Thet(ref db, false, _items, ref Count, null);
                if (db.ErrMsg != String.Empty)
                {
                    throw new Exception(db.ErrMsg);
                }
                else
                {
                    dsReport = db.dbDataSet;
                    // Session holds the same DataSet object as dsReport, so the table removals
                    // below also show in the session entry.
                    _context.Session["autoprompt-main-table"] = dsReport;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }



            DataTable Vtable = new DataTable();
            DataTable VtableMon = new DataTable();
            DataTable VtableDay = new DataTable();

            DataTable masterFI = new DataTable();

            // The adapter result must include a table named TempTable1, which serves as the master
            // list of field names, descriptions and IDs.
            if (dsReport == null || dsReport.Tables.Count == 0) return null;

            // Copied so that renaming FIELDNAME below does not change TempTable1 inside dsReport.
            masterFI = dsReport.Tables["TempTable1"].Copy();

            // COLUMNNAME keeps the original field name, underscores included, before FIELDNAME is
            // rewritten to match result table names.
            masterFI.Columns.Add(new DataColumn("COLUMNNAME", typeof(string)));
            foreach (DataRow r in masterFI.Rows)
            {
                r["COLUMNNAME"] = r["FIELDNAME"];
            }
            foreach (DataRow dr in masterFI.Rows)
            {
                // Result tables are named after the field without underscores, and the two
                // hired-date fields also carry their REPCODE; e.g. FIELDNAME "ORI_HIRED_DATE" with
                // REPCODE "5" becomes "ORIHIREDDATE5", while COLUMNNAME stays "ORI_HIRED_DATE".
                dr["FIELDNAME"] = dr["FIELDNAME"].ToString().Replace("_", "");
                if (dr["FIELDNAME"].ToString().Trim() == "HIREDDATE") dr["FIELDNAME"] = dr["FIELDNAME"].ToString().Trim() + dr["REPCODE"].ToString().Trim();
                if (dr["FIELDNAME"].ToString().Trim() == "ORIHIREDDATE") dr["FIELDNAME"] = dr["FIELDNAME"].ToString().Trim() + dr["REPCODE"].ToString().Trim();
            }

            //***load tree
            if (dsReport != null && dsReport.Tables.Count > 0)
            {
                // Names are collected first and removed afterwards, because removing inside the
                // index loop would shift the tables and skip some. Empty tables, TempTable1,
                // DESCTEMP and every "Table_" table are dropped, so only report tables with rows
                // remain.
                List<string> TableRemove = new List<string>();
                for (int i = 0; i < dsReport.Tables.Count; i++)
                {
                    DataTable Table = dsReport.Tables[i];
                    if (Table.Rows.Count == 0 || (Table == null || Table.TableName == "TempTable1") || Table.TableName=="DESCTEMP")
                    {
                        TableRemove.Add(Table.TableName);
                    }
                    else if (Table.TableName.StartsWith("Table_"))
                        TableRemove.Add(Table.TableName);
                }

                if (TableRemove.Count > 0)
                {
                    for (int i = 0; i < TableRemove.Count; i++)
                    {
                        dsReport.Tables.Remove(TableRemove[i]);
                    }
                }
                TextInfo ENG_Lang;
                // The en-US TextInfo turns descriptions into title case; e.g. "HIRED DATE" is
                // lowered to "hired date" and becomes "Hired Date".
                System.Globalization.CultureInfo ENG = new System.Globalization.CultureInfo("en-US", false);

                ENG_Lang = ENG.TextInfo;
                dsReport.AcceptChanges();

                // This schema is cloned for the Month and Day lists, so all three serialize with
                // the same columns.
                Vtable.Columns.Add(new DataColumn("COUNT", typeof(System.Int32)));
                Vtable.Columns.Add(new DataColumn("NAME", typeof(String)));
                Vtable.Columns.Add(new DataColumn("FILENAME", typeof(String)));
                Vtable.Columns.Add(new DataColumn("ID", typeof(System.Int32)));
                Vtable.Columns.Add(new DataColumn("COLUMNNAME", typeof(String)));

                // The System list gets one row per remaining table, whatever its dates, and COUNT
                // is the table's full row count.
                for (int i = 0; i < dsReport.Tables.Count; i++)
                {
                    DataRow mRow = Vtable.NewRow();
                    mRow["COUNT"] = dsReport.Tables[i].Rows.Count;
                    mRow["FILENAME"] = dsReport.Tables[i].TableName;
                    var a = masterFI.Select("FIELDNAME='" + dsReport.Tables[i].TableName + "'");
                    // Only the hired-date fields get REPCODE appended at the rename step, so a
                    // table named EXPIRYDATE13 finds no master row by name and is looked up as
                    // EXPIRYDATE with REPCODE 13 instead.
                    if (dsReport.Tables[i].TableName.ToUpper().Trim() == "EXPIRYDATE13" && (a == null || a.Length == 0))
                    {
                        a = masterFI.Select("FIELDNAME='EXPIRYDATE' AND REPCODE='13'");
                    }

                    if (a != null && a.Length > 0)
                    {
                        mRow["NAME"] = ENG_Lang.ToTitleCase(a[0]["REPDESC"].ToString().Trim().ToLower());
                        mRow["ID"] = a[0]["ID"];
                        mRow["COLUMNNAME"] = a[0]["COLUMNNAME"].ToString().Trim();
                    }
                    else
                    {
                        // A table with no master row keeps its own name as NAME, gets ID 0 and
                        // leaves COLUMNNAME empty.
                        mRow["NAME"] = dsReport.Tables[i].TableName;
                        mRow["ID"] = 0;
                    }

                    Vtable.Rows.Add(mRow);
                }

                //***Month
                VtableMon = Vtable.Clone();
                // Month pass: tables with no master row are skipped, because without one there is
                // no date column to filter on.
                for (int i = 0; i < dsReport.Tables.Count; i++)
                {
                    DataTable Table = dsReport.Tables[i];
                    var a = masterFI.Select("FIELDNAME='" + dsReport.Tables[i].TableName + "'");
                    if (dsReport.Tables[i].TableName.ToUpper().Trim() == "EXPIRYDATE13" && (a == null || a.Length == 0))
                    {
                        a = masterFI.Select("FIELDNAME='EXPIRYDATE' AND REPCODE='13'");
                    }
                    if (a == null || a.Length == 0) continue;
                    string columnName = a[0]["COLUMNNAME"].ToString().Trim();
                    // The result table's column for ORI_HIRED_DATE carries the REPCODE, e.g.
                    // "ORI_HIRED_DATE5", so the suffix is added before the column is read.
                    if (columnName.ToString().ToUpper() == "ORI_HIRED_DATE") columnName = columnName + a[0]["REPCODE"].ToString().Trim();
                    // The column is converted in place on the dsReport table. The Day pass then
                    // finds it already DateTime, and values that did not parse as dd/MM/yyyy are
                    // left as DBNull.
                    bool result = ChangeColumnDataType(Table, columnName, typeof(System.DateTime));
                    var _login_period = DateTime.ParseExact(_items.Period.ToString().Trim(), "yyyyMM", null);
                    var currentMonth = _login_period.Month;
                    if (Table != null && Table.Rows.Count > 0)
                    {
                        // A table whose date values are all blank is skipped. DBNull prints as
                        // empty, so a column whose dates all failed to parse counts as blank.
                        bool flag = true;
                        foreach (DataRow row in Table.Rows)
                        {
                            if (row[columnName].ToString().Trim() != string.Empty)
                            {
                                flag = false;
                                break;
                            }
                        }
                        if (flag) continue;

                        // Only the month is compared and the year is ignored; e.g. period "202403"
                        // gives month 3, so 15/03/2019 and 02/03/2024 both match.
                        var _vtmp = Table.AsEnumerable()
                                        .Where(r => r[columnName] != DBNull.Value && r.Field<DateTime>(columnName).Month == currentMonth);
                        // Table is swapped for a filtered copy only to count the matches; the
                        // table in dsReport keeps all its rows.
                        if (_vtmp != null && _vtmp.Count() > 0) Table = _vtmp.CopyToDataTable(); else continue;
                    }
                    else continue;

                    DataRow mRow = VtableMon.NewRow();
                    mRow["COUNT"] = Table.Rows.Count;
                    mRow["FILENAME"] = dsReport.Tables[i].TableName;
                    mRow["COLUMNNAME"] = columnName;
                    a = masterFI.Select("FIELDNAME='" + dsReport.Tables[i].TableName + "'");
                    if (dsReport.Tables[i].TableName.ToUpper().Trim() == "EXPIRYDATE13" && (a == null || a.Length == 0))
                    {
                        a = masterFI.Select("FIELDNAME='EXPIRYDATE' AND REPCODE='13'");
                    }
                    if (a != null && a.Length > 0)
                    {
                        mRow["NAME"] = ENG_Lang.ToTitleCase(a[0]["REPDESC"].ToString().Trim().ToLower());
                        mRow["ID"] = a[0]["ID"];
                    }
                    else
                    {
                        mRow["NAME"] = dsReport.Tables[i].TableName;
                        mRow["ID"] = dsReport.Tables[i].Rows[0]["ID"];
                    }


                    VtableMon.Rows.Add(mRow);
                }

                //***Day
                VtableDay = Vtable.Clone();
                // Day pass: the same steps as the Month pass, but dates are matched against the
                // server clock's current month and day, not the login period.
                for (int i = 0; i < dsReport.Tables.Count; i++)
                {
                    DataTable Table = dsReport.Tables[i];
                    var a = masterFI.Select("FIELDNAME='" + dsReport.Tables[i].TableName + "'");
                    if (dsReport.Tables[i].TableName.ToUpper().Trim() == "EXPIRYDATE13" && (a == null || a.Length == 0))
                    {
                        a = masterFI.Select("FIELDNAME='EXPIRYDATE' AND REPCODE='13'");
                    }
                    if (a == null || a.Length == 0) continue;
                    string columnName = a[0]["COLUMNNAME"].ToString().Trim();
                    if (columnName.ToString().ToUpper() == "ORI_HIRED_DATE") columnName = columnName + a[0]["REPCODE"].ToString().Trim();
                    bool result = ChangeColumnDataType(Table, columnName, typeof(System.DateTime));
                    if (Table != null && Table.Rows.Count > 0)
                    {
                        bool flag = true;
                        foreach (DataRow row in Table.Rows)
                        {
                            if (row[columnName].ToString().Trim() != string.Empty)
                            {
                                flag = false;
                                break;
                            }
                        }
                        if (flag) continue;

                        // The year is ignored here too; on 7 May any date 07/05 in any year
                        // matches.
                        var _vtmp = Table.AsEnumerable().Where(r => r[columnName] != DBNull.Value && r.Field<DateTime>(columnName).Month == DateTime.Now.Month && r.Field<DateTime>(columnName).Day == DateTime.Now.Day);
                        if (_vtmp != null && _vtmp.Count() > 0) Table = _vtmp.CopyToDataTable(); else continue;
                    }
                    else continue;

                    DataRow mRow = VtableDay.NewRow();
                    mRow["COUNT"] = Table.Rows.Count;
                    mRow["FILENAME"] = dsReport.Tables[i].TableName;
                    mRow["COLUMNNAME"] = columnName;
                    a = masterFI.Select("FIELDNAME='" + dsReport.Tables[i].TableName + "'");
                    if (dsReport.Tables[i].TableName.ToUpper().Trim() == "EXPIRYDATE13" && (a == null || a.Length == 0))
                    {
                        a = masterFI.Select("FIELDNAME='EXPIRYDATE' AND REPCODE='13'");
                    }
                    if (a != null && a.Length > 0)
                    {
                        mRow["NAME"] = ENG_Lang.ToTitleCase(a[0]["REPDESC"].ToString().Trim().ToLower());
                        mRow["ID"] = a[0]["ID"];
                    }
                    else
                    {
                        mRow["NAME"] = dsReport.Tables[i].TableName;
                        mRow["ID"] = dsReport.Tables[i].Rows[0]["ID"];
                    }
                    VtableDay.Rows.Add(mRow);
                }
            }

            Vtable.DefaultView.Sort = "NAME ASC";
            VtableMon.DefaultView.Sort = "NAME ASC";
            VtableDay.DefaultView.Sort = "NAME ASC";

            // Each table is serialized to a JSON string and the dictionary is serialized again, so
            // each value in the response is a string holding JSON, e.g.
            // {"System":"[{\"COUNT\":3,...}]",...}, and the client must parse it a second time.
            Dictionary<string, object> _ht = new Dictionary<string, object>();
            _ht.Add("System", JsonConvert.SerializeObject(Vtable));
            _ht.Add("Month", JsonConvert.SerializeObject(VtableMon));
            _ht.Add("Day", JsonConvert.SerializeObject(VtableDay));
            string jsonReuslt = JsonConvert.SerializeObject(_ht);
            return jsonReuslt;
        }

        /// <summary>
        /// Replaces a column with one of newtype. It adds a column named "temporary", copies the
        /// converted values into it, removes the old column and gives the new one the old name,
        /// which moves it to the end of the column order. It returns false when the column is
        /// missing or the swap throws, and true at once when the type already matches.
        /// </summary>
        public static bool ChangeColumnDataType(DataTable table, string columnname, Type newtype)
        {
            if (!table.Columns.Contains(columnname))
                return false;

            DataColumn column = table.Columns[columnname];
            if (column.DataType == newtype)
                return true;

            try
            {
                DataColumn newcolumn = new DataColumn("temporary", newtype);
                table.Columns.Add(newcolumn);
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        if (newtype == typeof(System.DateTime))
                        {

                            DateTime ArrivalDateCultureSpecific;
                            string format = "dd/MM/yyyy";
                            // Only exact dd/MM/yyyy text is accepted; e.g. "05/03/2024" becomes 5
                            // March 2024, while "2024-03-05" or text with a time part leaves the
                            // new cell DBNull.
                            if (DateTime.TryParseExact(row[columnname].ToString(), format, System.Globalization.CultureInfo.InvariantCulture,
                                     System.Globalization.DateTimeStyles.None, out ArrivalDateCultureSpecific)) row["temporary"] = ArrivalDateCultureSpecific;
                        }
                        else
                        {
                            // For other types, a value that fails to convert throws, the catch
                            // below swallows it, and that row is left DBNull.
                            row["temporary"] = Convert.ChangeType(row[columnname], newtype);
                        }

                    }
                    catch
                    {
                        // Possibly the old row has been removed or is in some other way
                        // no longer available.
                    }
                }

                // The old column must be removed before the rename, since a table cannot hold two
                // columns with the same name.
                table.Columns.Remove(columnname);
                newcolumn.ColumnName = columnname;
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// False makes ASP.NET create a new handler for each request, which the per-request
        /// _context field depends on.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
