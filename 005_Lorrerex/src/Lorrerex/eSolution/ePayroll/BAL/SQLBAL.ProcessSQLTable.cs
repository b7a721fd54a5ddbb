/*
 * Turns one export detail into a filled DataTable. It reads the global parameter rows and the
 * column rows of the detail's template header, then builds a SQL SELECT from them, or joins stored
 * formula text instead. It fills every placeholder token from parameters, period dates and request
 * fields, runs the query, reshapes the result for particular profiles and adds it to ds.
 * ProcessSQLTable reuses zo when it is already set; otherwise it creates and opens zo, then clears
 * it at the end. tempthid is passed by reference, so column building runs only when the header id
 * differs from the one the previous call recorded.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, ISQLBAL
    {
        #region ProcessSQLTable
        /// <summary>
        /// Returns 0 when zo.ErrMsg is set after the query. For a COMPLEXQUERY condition it returns
        /// the TDetail row count. It returns 1 for the other formula-style conditions and for any
        /// table with rows, and 0 otherwise. ds receives at most one table per call.
        /// exporttablename and tempthid are written back for the next call, and isAutomate only
        /// feeds the IsAutomate token as 1 or 0.
        /// </summary>
        public int ProcessSQLTable(AccessToken accesstoken, PDetail pdetail, ref DataSet ds, ref string exporttablename, Boolean export, ref int tempthid, bool isAutomate = true)
        {

            int result = 0;
            ActionLogDAL actionlogdal = new ActionLogDAL();
            // newconnection records whether this call created zo. The finally block therefore
            // closes and nulls only a zo opened here, and leaves one set by the caller, along with
            // its zo.dbTrans, untouched.
            bool newconnection = false;

            try
            {

                if (zo == null)
                {
                    newconnection = true;
                    zo = new DbConnect();
                    // The DbConnect is opened with the token that MiscBAL.initsqlserverDbToken
                    // derives from accesstoken. Every BAL created below receives this same zo.
                    zo.OpenConnection(MiscBAL.initsqlserverDbToken(accesstoken));

                }

                PGlobalBAL pgb = new PGlobalBAL(zo);
                // pgtb is read twice. Here it supplies the date separator and the trx_days value;
                // later it replaces {PGName} tokens in the generated SQL with their PGValue. An
                // empty parameter table leaves splitter and TrxDayCPFPaymentDue empty.
                DataTable pgtb = pgb.Load(accesstoken).Tables[0];
                string tables = "";
                string columnsname = "";
                string NoOfDay = string.Empty;
                string splitter = string.Empty;
                string TrxDayCPFPaymentDue = string.Empty;

                if (pgtb?.Rows.Count > 0)
                {
                    foreach (DataRow dr in pgtb.Rows)
                    {
                        // Parameter names are matched after trimming and lower-casing, so
                        // "Date-Splitter" and "DATE-SPLITTER" both count. If a name repeats, the
                        // last row wins.
                        string pgname = dr["PGName"].ToString().Trim().ToLower();
                        if (pgname == "date-splitter")
                        {
                            splitter = dr["PGValue"].ToString().Trim();
                            // Only a single "/" is kept as the splitter. Any other value, such as
                            // "." or "-", becomes empty, which later leaves hyphens in date
                            // formats unchanged unless a profile or customer rule applies.
                            splitter = splitter == "/" ? splitter : string.Empty;
                        }

                        if (pgname == "trx_days")
                        {
                            // This value is read later as the day count for the timesheet lookup;
                            // when it is empty, 21 is used there.
                            TrxDayCPFPaymentDue = dr["PGValue"].ToString().Trim();
                        }
                    }
                }

                string mdsql = string.Empty;
                string mdsql_Where = string.Empty;
                TDetailBAL tdbal = new TDetailBAL(zo);
                THeaderBAL thbal;
                RelationMappingBAL rmbal;
                // Each tddt row describes one output column, in order: its external name, length,
                // type, source table and column, format flags, mapping category and optional
                // formula.
                DataTable tddt = tdbal.LoadbyTHeader(pdetail.TCondition.THeader, accesstoken).Tables[0];
                // The three arrays start with one empty slot and are resized to one entry per tddt
                // row when columns are built. At the end, output column i is renamed from
                // headernames[i], limited by tablesname[i] (which holds the TDLength text) and
                // captioned with nametypes[i].
                string[] tablesname = new string[1];
                string[] headernames = new string[1];
                string[] nametypes = new string[1];
                // NPeriod holds SQL text for one customer code that is executed before the main
                // query. It is unrelated to the {NPeriod} token, which is filled from
                // GetNextPeriod.
                string NPeriod = string.Empty;

                // A COMPLEXQUERY condition uses the TDFormula texts as the whole query. Non-empty
                // formulas are joined line by line, and no columns, joins or where clause are
                // generated. The global-parameter token loop further down is also skipped for this
                // condition.
                if (pdetail.TCondition.TCName.ToUpper() == "COMPLEXQUERY")
                {
                    rmbal = new RelationMappingBAL(zo);
                    StringBuilder sbsql = new StringBuilder("");

                    foreach (DataRow dr in tddt.Rows)
                    {
                        if (!string.IsNullOrEmpty(dr["TDFormula"].ToString().Trim()))
                        {
                            
                            sbsql.Append(dr["TDFormula"].ToString() + Environment.NewLine);
                        }
                    }
                    mdsql = sbsql.ToString();
                    exporttablename = pdetail.PDExternalTableName;
                    // The count of TDetail rows, including rows with empty formulas, becomes the
                    // return value. The later code never overwrites it for this condition.
                    result = tddt.Rows.Count;

                }
                else
                {
                    // Column building runs only when this detail's header id differs from
                    // tempthid. tempthid is updated first, so a following detail with the same
                    // header skips this block. The variables the block fills then keep the values
                    // they were declared with above.
                    if (tempthid != pdetail.TCondition.THeader.THID)
                    {
                        tempthid = pdetail.TCondition.THeader.THID;
                        thbal = new THeaderBAL(zo);
                        rmbal = new RelationMappingBAL(zo);
                        string allcolumns = "";
                        string columns = "";
                        // temp is the separator appended after every column expression; the
                        // trailing one is trimmed after the loop.
                        string temp = ",";
                        string Tempcolumns = "";
                        string columnsformat = "";
                        string columncolumntype = "";
                        string columnrname = "";
                        string mappingtype = "";
                        string mappingcolumn = "";
                        string modeltest = "";


                        List<string> tablenamelist = new List<string>();



                        tablesname = new string[tddt.Rows.Count];


                        headernames = new string[tddt.Rows.Count];


                        nametypes = new string[tddt.Rows.Count];


                        // rgx matches one character that is not an ASCII letter or digit. The
                        // date-format loop treats every such character, for example "/" or "-", as
                        // a separator between date parts.
                        Regex rgx = new Regex("[^A-Za-z0-9]");



                        // One Mapping instance is reused. Its Category.ID is overwritten for each
                        // mapped column before that category's rows are loaded.
                        Mapping map = new Mapping();
                        MappingBAL mapbal = new MappingBAL(zo);
                        for (int i = 0; i < tddt.Rows.Count; i++)
                        {
                            // Every TDetail row adds its external name in brackets to columnsname,
                            // giving e.g. "[Emp No],[Name]" once the trailing comma is removed.
                            // This list becomes the outer SELECT and the GROUP BY list, so its
                            // order matches the inner aliases.
                            columnsname = columnsname + "[" + tddt.Rows[i]["TDExternalColumnName"].ToString() + "]" + ",";
                            tablesname[i] = tddt.Rows[i]["TDLength"].ToString();
                            headernames[i] = tddt.Rows[i]["TDExternalColumnName"].ToString();
                            nametypes[i] = tddt.Rows[i]["TDColumnType"].ToString().ToUpper();
                            // A row reads from the database only when both TDTableName and
                            // TDColumnName are filled; otherwise its column becomes the quoted
                            // TDFormula text below. Tables named here are collected for the FROM
                            // clause.
                            if (!"".Equals(tddt.Rows[i]["TDTableName"].ToString()) && !"".Equals(tddt.Rows[i]["TDColumnName"].ToString()))
                            {
                                tablenamelist.Add(tddt.Rows[i]["TDTableName"].ToString().ToUpper());
                                // The base expression is RTRIM(table.column), e.g.
                                // RTRIM(EMPLOYEE.EMP_NO). Each rule below wraps this string
                                // further, so the order of the rules decides the nesting.
                                columns = "RTRIM(" + tddt.Rows[i]["TDTableName"].ToString() + "." + tddt.Rows[i]["TDColumnName"].ToString() + ")";
                                columnsformat = tddt.Rows[i]["TDLength"].ToString();
                                mappingtype = tddt.Rows[i]["TDFormat"].ToString();
                                columncolumntype = tddt.Rows[i]["TDColumnType"].ToString().ToUpper();
                                columnrname = tddt.Rows[i]["TDColumnName"].ToString();

                                mappingcolumn = tddt.Rows[i]["TDMappingType"].ToString();
                                // A column saved with no mapping (0, or none at all) is exported as it stands.
                                if (mappingcolumn != "0" && mappingcolumn != "")
                                {

                                    // mappingcolumn must be integer text here; any other text
                                    // makes Convert.ToInt32 throw.
                                    map.Category.ID = Convert.ToInt32(mappingcolumn);
                                    DataTable mapnamenvalue = mapbal.LoadbyCategory(map.Category, accesstoken).Tables[0];
                                    // The mapping becomes a CASE that translates in both
                                    // directions: a pair ("M","MALE") yields when 'M' then 'MALE'
                                    // when 'MALE' then 'M'. Values are upper-cased and compared
                                    // with upper() of the column, so matching ignores case, but
                                    // the output is upper case.
                                    modeltest = "(Case upper(" + columns + ") ";

                                    for (int j = 0; j < mapnamenvalue.Rows.Count; j++)
                                    {
                                        modeltest = modeltest + "when '" + mapnamenvalue.Rows[j]["firstvalue"].ToString().ToUpper() + "' then '" + mapnamenvalue.Rows[j]["secondvalue"].ToString().ToUpper() + "' ";
                                        modeltest = modeltest + "when '" + mapnamenvalue.Rows[j]["secondvalue"].ToString().ToUpper() + "' then '" + mapnamenvalue.Rows[j]["firstvalue"].ToString().ToUpper() + "' ";
                                    }

                                    // A category with no rows leaves modeltest equal to its
                                    // prefix, so the column keeps its plain expression. Otherwise,
                                    // unmatched values fall through ELSE to the original trimmed
                                    // value.
                                    if (modeltest != "(Case upper(" + columns + ") ")
                                    {
                                        modeltest = modeltest + "ELSE " + columns + " end)";
                                        columns = modeltest;
                                    }
                                }
                                // A TDLength of "0" turns off every width rule; any other value is
                                // used as a character count. The flags are case-sensitive
                                // substrings of TDFormat: lower-case "decimal", "space" and
                                // "right" here, and upper-case "LOWER" and "UPPER" below.
                                if (!"0".Equals(columnsformat))
                                {
                                    //Check for decimal point format
                                    if (mappingtype.Contains("decimal"))
                                    {
                                        // A format such as "decimal,12,2" splits into three parts
                                        // and gives CONVERT(NVARCHAR,CAST(x AS DECIMAL(12,2))).
                                        // With fewer than three parts, the decimal flag has no
                                        // effect.
                                        string[] decimalformat = mappingtype.ToString().Split(',');
                                        if (decimalformat.Length > 2)
                                            columns = "CONVERT(NVARCHAR,CAST(" + columns + " AS DECIMAL(" + decimalformat[1] + "," + decimalformat[2] + ")))";
                                    }

                                    // SPACE pads the value before the cut below, so left(x +
                                    // SPACE(10),10) yields exactly ten characters, space-filled on
                                    // the right. A short value without the "space" flag stays
                                    // short.
                                    if (mappingtype.Contains("space"))
                                        columns = columns + " + SPACE(" + columnsformat + ")";

                                    // Without "right", the width rule keeps the leftmost TDLength
                                    // characters. With it, the rtrim-ed value keeps its rightmost
                                    // characters, so a length of 4 turns "000123" into "0123".
                                    if (mappingtype.Contains("right"))
                                    {
                                        columns = "right(rtrim(" + columns + ")," + columnsformat + ")";
                                    }

                                    else
                                    {

                                        columns = "left(" + columns + "," + columnsformat + ")";
                                    }
                                }

                                // Both case flags may apply; UPPER is wrapped last and therefore
                                // wins over LOWER.
                                if (mappingtype.Contains("LOWER"))
                                {
                                    columns = "LOWER(" + columns + ")";
                                }
                                if (mappingtype.Contains("UPPER"))
                                {
                                    columns = "UPPER(" + columns + ")";
                                }
                                // For DATE-type columns, the format is built from the bare
                                // TDColumnName, not table.column. When the format is non-empty, it
                                // replaces the whole expression and drops any mapping, width or
                                // case wrapping added above.
                                if (columncolumntype.Contains("DATE"))
                                {
                                    // Hyphens in the format become slashes for a fixed set of
                                    // customer codes and profile names, or when the global
                                    // date-splitter is "/". Otherwise the format keeps its
                                    // hyphens.
                                    if (accesstoken.Customize_Company == "LORREVEX" || accesstoken.Customize_Company == "YKGW" || accesstoken.Customize_Company == "OMG" || pdetail.PHeader.PHName == "LEAVE RECORD EXPORT" || pdetail.PHeader.PHName == "HC PAYROLL DATA" || pdetail.PHeader.PHName == "SAS FTP EMS EXPORT")
                                        mappingtype = mappingtype.Replace('-', '/');
                                    else if (splitter != string.Empty)
                                        mappingtype = mappingtype.Replace('-', '/');

                                    // Any format containing MMM uses SQL Server CONVERT style 106
                                    // (day, abbreviated month and year separated by spaces), cut
                                    // to CHAR of the format's length, and then spaces become
                                    // hyphens. "DD-MMM-YYYY" has 11 characters and yields e.g.
                                    // 05-Jan-2024. The separator written in the format itself is
                                    // not used.
                                    if (mappingtype.ToUpper().Contains("MMM"))
                                    {

                                        // The two branches differ only in whether the column is
                                        // RTRIM-ed before conversion.
                                        if (mappingtype.ToUpper().StartsWith("MMM"))
                                        {
                                            columns = "REPLACE(CONVERT(CHAR(" + mappingtype.Trim().Length + "), RTRIM(" + columnrname + "), 106), ' ', '-')";
                                        }
                                        else
                                        {
                                            columns = "REPLACE(CONVERT(CHAR(" + mappingtype.Trim().Length + "), " + columnrname + ", 106), ' ', '-')";
                                        }

                                    }
                                    else
                                    {
                                        // p counts the letters of the current date part. Each
                                        // separator emits RIGHT('0'+datepart(part),p) followed by
                                        // the separator, and the last character closes the final
                                        // part with length p+1. For "dd/mm/yyyy" this gives day
                                        // and month padded to 2 and the year cut to 4, joined by
                                        // '/', so 2024-03-05 becomes 05/03/2024.
                                        int p = 0;
                                        modeltest = "(";
                                        for (int o = 0; o < mappingtype.Length; o++)
                                        {
                                            if (rgx.IsMatch(mappingtype[o].ToString()))
                                            {
                                                // datepart receives the letter run itself, such as
                                                // dd, mm or yyyy, as its part name. The leading '0'
                                                // pads one-digit values before RIGHT cuts to the run
                                                // length: day 5 gives '05', day 15 gives '015' cut
                                                // to '15', and year 2024 gives '02024' cut to
                                                // '2024'.
                                                modeltest = modeltest + "RIGHT('0' + Convert(nvarchar,datepart(" + mappingtype.Substring(o - p, p) + ",RTRIM(" + columnrname + "))),"
                        + p + ") + '" + mappingtype[o].ToString() + "' + ";
                                                p = 0;
                                            }
                                            else
                                            {
                                                if (o == mappingtype.Length - 1)
                                                {
                                                    modeltest = modeltest + "RIGHT('0'+ Convert(nvarchar,datepart(" + mappingtype.Substring(o - p, p + 1) + ",RTRIM(" + columnrname + ")))," + (p + 1) + ")";
                                                }
                                                else
                                                {
                                                    p++;
                                                }
                                            }
                                        }
                                        modeltest += ")";
                                        // An empty format leaves columns as built above, since
                                        // modeltest is then just "()".
                                        if (mappingtype.Length != 0)
                                            columns = modeltest;
                                    }
                                }


                                // Every generated expression is aliased to its external column
                                // name, matching the bracketed names in columnsname.
                                columns = columns + " as '" + tddt.Rows[i]["TDExternalColumnName"].ToString() + "'";
                            }
                            else
                            {
                                Tempcolumns = tddt.Rows[i]["TDFormula"].ToString();
                                // Without a source table and column, the TDFormula text is emitted
                                // as a quoted string constant. For example, formula ABC with name
                                // Code gives ('ABC') as 'Code'.
                                columns = "('" + Tempcolumns + "') as '" + tddt.Rows[i]["TDExternalColumnName"].ToString() + "'";

                            }

                            // A non-empty TDFormula overrides any column expression built above,
                            // so a mapped column that has a formula still outputs the formula text
                            // as a constant.
                            if (tddt.Rows[i]["TDFormula"].ToString().Trim() != "")
                            {
                                Tempcolumns = tddt.Rows[i]["TDFormula"].ToString();
                                columns = "('" + Tempcolumns + "') as '" + tddt.Rows[i]["TDExternalColumnName"].ToString() + "'";

                            }

                            allcolumns = allcolumns + columns + temp;
                        }


                        // Trailing commas are removed so both lists drop straight into the SELECT
                        // template; an empty TDetail table leaves both lists empty.
                        if (columnsname.EndsWith(","))
                        {
                            columnsname = columnsname.Remove(columnsname.Length - 1, 1);
                        }
                        if (allcolumns.EndsWith(","))
                        {
                            allcolumns = allcolumns.Remove(allcolumns.Length - 1, 1);
                        }

                        // Tables named in the condition text are also collected. Each
                        // space-separated word holding a dot contributes the part before its first
                        // dot, so "EMPLOYEE.STATUS = 'A'" adds EMPLOYEE.
                        if (pdetail.TCondition.Value.Length > 0 && pdetail.TCondition.Value.Contains("."))
                        {
                            string[] selectcondition = pdetail.TCondition.Value.Split(' ');
                            for (int i = 0; i < selectcondition.Length; i++)
                            {
                                if (selectcondition[i].Contains("."))
                                {
                                    tablenamelist.Add(selectcondition[i].Split('.')[0].ToString().ToUpper());
                                }
                            }
                        }

                        // alltable must hold at least one name, since both branches below read its
                        // first entry.
                        string[] alltable = MiscBAL.RemoveDuplicates(tablenamelist.ToArray());

                        // MasterTableCheck marks every table that appears on either side of an
                        // emitted join; the outer loop skips marked tables.
                        bool[] MasterTableCheck = new bool[alltable.Length];

                        string QueryTable = string.Empty;
                        string QueryColumn = string.Empty;
                        // In export mode, the FROM clause starts at alltable[0] and left-joins
                        // each further table through the relation rows. For alltable [EMPLOYEE,
                        // EMPLOYMT] and a relation between EMPLOYMT.EMP_NO and EMPLOYEE.EMP_NO,
                        // this yields "EMPLOYEE left join EMPLOYMT on
                        // EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO".
                        if (export)
                        {
                            tables = alltable[0];

                            // Each relation row lists two table/column pairs. Table names are
                            // compared upper-cased, matching the upper-cased names in alltable.
                            DataTable fkdt = rmbal.Load();
                            exporttablename = pdetail.PDExternalTableName;
                            for (int i = 1; i < alltable.Length; i++)
                            {
                                if (MasterTableCheck[i] == false)
                                {
                                    for (int j = 0; j < fkdt.Rows.Count; j++)
                                    {
                                        // QueryTable is the column on table i's side of this
                                        // relation. The inner loop then looks for any other
                                        // collected table on the same row and takes its column as
                                        // QueryColumn.
                                        if (alltable[i] == fkdt.Rows[j]["RFirstTableName"].ToString().ToUpper() || alltable[i] == fkdt.Rows[j]["RSecondTableName"].ToString().ToUpper())
                                        {
                                            if (alltable[i] == fkdt.Rows[j]["RFirstTableName"].ToString().ToUpper())
                                            {
                                                QueryTable = fkdt.Rows[j]["RFirstColumnName"].ToString().ToUpper();
                                            }
                                            else
                                            {
                                                QueryTable = fkdt.Rows[j]["RSecondColumnName"].ToString().ToUpper();
                                            }


                                            for (int k = 0; k < alltable.Length; k++)
                                            {
                                                if (k != i)
                                                {
                                                    if (alltable[k] == fkdt.Rows[j]["RFirstTableName"].ToString().ToUpper() || alltable[k] == fkdt.Rows[j]["RSecondTableName"].ToString().ToUpper())
                                                    {
                                                        if (alltable[k] == fkdt.Rows[j]["RFirstTableName"].ToString().ToUpper())
                                                        {
                                                            QueryColumn = fkdt.Rows[j]["RFirstColumnName"].ToString().ToUpper();
                                                        }
                                                        else
                                                        {
                                                            QueryColumn = fkdt.Rows[j]["RSecondColumnName"].ToString().ToUpper();
                                                        }
                                                        // Each match appends one left join, so a relation
                                                        // row linking table i to several collected tables
                                                        // adds one join per match.
                                                        tables = tables + " left join " + alltable[i] + " on " + alltable[i] + "." + QueryTable + "=" + alltable[k] + "." + QueryColumn;

                                                        MasterTableCheck[k] = true;
                                                        MasterTableCheck[i] = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Outside export mode the roles swap: FROM reads PDExternalTableName,
                            // and exporttablename reports the first collected table.
                            tables = pdetail.PDExternalTableName;
                            exporttablename = alltable[0];
                        }


                        // The inner DISTINCT query is left-joined on 1=1 to a one-row dummy, so
                        // the result always has at least one row. With no matching data, that row
                        // holds only NULLs, which later code detects. The outer SELECT lists
                        // columnsname, so output columns follow TDetail order.
                        mdsql = "select {columnsname} from (select 1 as adummy) a left join (select distinct {columns} from {tablename} {condition}) t on 1=1";

                        // With 1!=1 the join never matches, so this condition always returns a
                        // single all-NULL row. Its real rows are built later from timesheet data.
                        if (pdetail.TCondition.TCName.Trim().ToLower() == "ontrackpeakperformance")
                            mdsql = "select {columnsname} from (select 1 as adummy) a left join (select distinct {columns} from {tablename} {condition}) t on 1!=1";

                        // For one customer code, an EMPLOYEE condition adds a further table to
                        // FROM after a comma.
                        if (pdetail.PHeader.CUSTOMIZE_COMPANY == "HNF")
                        {
                            if (pdetail.TCondition.TCName.ToUpper() == "EMPLOYEE")
                                mdsql = mdsql.Replace("{tablename}", tables + ",HNF_ExportCareer");
                            else
                                mdsql = mdsql.Replace("{tablename}", tables);
                            mdsql = mdsql.Replace("{columns}", allcolumns);
                            mdsql = mdsql.Replace("{columnsname}", columnsname);
                        }
                        else
                        {
                            mdsql = mdsql.Replace("{tablename}", tables);
                            mdsql = mdsql.Replace("{columns}", allcolumns);
                            mdsql = mdsql.Replace("{columnsname}", columnsname);
                        }
                    }

                    // The where text depends on whether the FROM text contains EMPLOYEE, tested
                    // case-sensitively. Xquery, Uquery and Wagequery are appended directly after
                    // the EMP_NO test, so each must begin with its own connective such as AND.
                    if (tables.Contains("EMPLOYEE"))
                    {
                        if (pdetail.TCondition.Value.Trim().Length > 0)
                        {
                            // A JoinTable Value is placed first here with no WHERE added. It must
                            // therefore carry its own join text and WHERE clause for the following
                            // AND to attach to.
                            if (pdetail.TCondition.TCName == "JoinTable")
                                mdsql_Where = pdetail.TCondition.Value + " AND EMPLOYEE.EMP_NO <> '' " + pdetail.Xquery.ToString().Trim() + pdetail.Uquery.ToString().Trim() + pdetail.Wagequery.ToString().Trim();
                            else
                                mdsql_Where = " Where " + pdetail.TCondition.Value + " AND EMPLOYEE.EMP_NO <> '' " + pdetail.Xquery.ToString().Trim() + pdetail.Uquery.ToString().Trim() + pdetail.Wagequery.ToString().Trim();
                        }

                        else if (pdetail.Xquery != "" || pdetail.Uquery != "" || pdetail.Wagequery != "")
                        {
                            mdsql_Where = " Where EMPLOYEE.EMP_NO <> ''" + pdetail.Xquery.ToString().Trim() + pdetail.Uquery.ToString().Trim() + pdetail.Wagequery.ToString().Trim();
                        }


                        // InterfaceCompanies is placed inside one pair of quotes, so a list must
                        // already hold the inner separators: A','B gives COMPANY_CODE in
                        // ('A','B').
                        if (pdetail.PHeader.InterfaceCompanies != string.Empty)
                        {
                            mdsql_Where = mdsql_Where + " AND EMPLOYEE.COMPANY_CODE in ('" + pdetail.PHeader.InterfaceCompanies + "')";
                        }
                    }
                    else if (tables.Contains("EMP_LVTX") && accesstoken.Customize_Company == "LORREVEX")
                    {
                        // For EMP_LVTX under one customer code, EMPLOYEE is comma-joined and the
                        // condition follows WHERE. The GROUP BY and ORDER BY appended further down
                        // belong to this same case.
                        mdsql_Where = ",EMPLOYEE WHERE " + pdetail.TCondition.Value;
                    }
                    else
                    {
                        // An empty condition leaves no where clause. For JoinTable, the Value is
                        // the join text, and the WHERE with the EMP_NO test is appended after it.
                        if (pdetail.TCondition.Value.Trim().Length > 0)
                        {
                            if (pdetail.TCondition.TCName == "JoinTable")
                                mdsql_Where = " " + pdetail.TCondition.Value + " Where EMPLOYEE.EMP_NO <> ''" + pdetail.Xquery.ToString().Trim() + pdetail.Uquery.ToString().Trim() + pdetail.Wagequery.ToString().Trim() + "";
                            else
                                mdsql_Where = " Where " + pdetail.TCondition.Value;
                        }
                    }

                    // For one customer code, dedicated SQL takes over. NPeriod receives text from
                    // GetCurrentEmployeeFromCareer, which is run before the main query. The two
                    // complex conditions replace mdsql outright using the GetMapping results, and
                    // the leave query also gets mdsql_Where appended at its end.
                    if (pdetail.PHeader.CUSTOMIZE_COMPANY == "HNF")
                    {
                        string depmap = GetMapping("DEP", "C1.DEPARTMENT", "DEPARTMENT", zo);
                        string occmap = GetMapping("OCU", "C1.OCCUPATION", "OCCUPATION", zo);
                        string tenmap = GetMapping("TEN", "(SELECT TOP 1 TENURE_SERV FROM   EMPLOYMT WHERE  EMP_NO = C1.EMP_NO)", "TENURE_SERV", zo);
                        NPeriod = GetCurrentEmployeeFromCareer(depmap, occmap, tenmap);
                        if (pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXCAREERQUERY")
                        {
                            mdsql = GetNHFComplexQueryString(depmap, occmap, tenmap);
                        }
                        if (pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXLEAVEQUERY")
                        {
                            string leaveTypemap = GetMapping("LEA", "LEAVE_CODE", "epLeaveType", zo);
                            mdsql = GetNHFComplexQueryLeaveString(leaveTypemap);
                            mdsql += mdsql_Where;
                        }
                    }

                    // payperiod keeps the first "NO OF DAY" value for one customer code, so a
                    // later duplicate row does not overwrite NoOfDay.
                    bool payperiod = false;
                    for (int k = 0; k < pgtb.Rows.Count; k++)
                    {
                        if (accesstoken.Customize_Company == "CHEERS")
                            if (pgtb.Rows[k]["PGName"].ToString().ToUpper() == "NO OF DAY" && !payperiod)
                            {
                                NoOfDay = pgtb.Rows[k]["PGValue"].ToString();
                                payperiod = true;
                            }


                        // For EMPLOYEE and the two complex conditions, {PGName} tokens are
                        // replaced case-sensitively in mdsql and NPeriod. The whole where text is
                        // first upper-cased and matched against the upper-cased name, so its
                        // literals become upper case too. Other conditions resolve tokens only in
                        // the where text, ignoring case through a regular expression built from
                        // the name.
                        if (pdetail.TCondition.TCName.ToUpper() == "EMPLOYEE" || pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXCAREERQUERY" || pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXLEAVEQUERY")
                        {
                            mdsql = mdsql.Replace("{" + pgtb.Rows[k]["PGName"].ToString().Trim() + "}", pgtb.Rows[k]["PGValue"].ToString());
                            NPeriod = NPeriod.Replace("{" + pgtb.Rows[k]["PGName"].ToString().Trim() + "}", pgtb.Rows[k]["PGValue"].ToString());
                            mdsql_Where = mdsql_Where.ToUpper().Replace("{" + pgtb.Rows[k]["PGName"].ToString().ToUpper() + "}", pgtb.Rows[k]["PGValue"].ToString());

                        }
                        else
                            mdsql_Where = System.Text.RegularExpressions.Regex.Replace(mdsql_Where, "{" + pgtb.Rows[k]["PGName"].ToString().ToUpper() + "}", pgtb.Rows[k]["PGValue"].ToString(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                }
                DataTable dt = new DataTable();
                // startdate and enddate stay at DateTime's default when PERIOD is blank, so date
                // tokens then render 0001-01-01.
                DateTime startdate = new DateTime();
                DateTime enddate = new DateTime();

                // PERIOD is read as yyyyMM. For "202402", startdate is 2024-01-01, or 2024-02-01
                // for one profile name. enddate is 2024-03-01 minus one day, which is 2024-02-29.
                if (pdetail.PHeader.PERIOD.Trim() != string.Empty)
                {
                    if (pdetail.PHeader.PHName == "FSI_PAY_SG")
                        startdate = Convert.ToDateTime(pdetail.PHeader.PERIOD.Substring(0, 4) + "-" + pdetail.PHeader.PERIOD.Substring(4, 2) + "-01");
                    else
                        startdate = Convert.ToDateTime(pdetail.PHeader.PERIOD.Substring(0, 4) + "-01-01");

                    DateTime CurrentDate = DateTime.ParseExact(pdetail.PHeader.PERIOD + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

                    CurrentDate = CurrentDate.AddMonths(1);
                    enddate = CurrentDate.AddDays(-1);

                }


                // For one profile name, Xquery is replaced by the query selection of the report
                // named SUB_VX for this period. The where text was already built, so the new value
                // only reaches the {XQUERY}-style tokens below and later code that reads pdetail.
                if (pdetail.PHeader.PHName == "SAS FTP EMS EXPORT")
                {
                    Period _period = new Period();
                    _period.Value = pdetail.PHeader.PERIOD;
                    ReportMain _reportmain = new ReportMain();
                    _reportmain.Selection = "XQUERY";
                    _reportmain.Type = "Q";
                    ReportMainBAL MainBAL = new ReportMainBAL();
                    DataSet MainDS = new DataSet();
                    MainDS = MainBAL.LoadIDandNamebyTypeandSelectionOrUser(_reportmain, accesstoken);

                    if (MainDS.Tables.Count > 0 && MainDS.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row whose trimmed REPORTNAME equals SUB_VX counts; with
                        // none, Xquery keeps its value.
                        DataRow temprow = MainDS.Tables[0].AsEnumerable().FirstOrDefault(row => row["REPORTNAME"].ToString().Trim() == "SUB_VX");
                        string ReportID = temprow != null ? temprow["REPORTID"].ToString().Trim() : "";
                        if (!string.IsNullOrEmpty(ReportID))
                        {
                            _reportmain.ID = Convert.ToInt32(ReportID);
                            ReportDetailBAL detailbal = new ReportDetailBAL();
                            pdetail.Xquery = detailbal.GetQuerySelectionbyReportMainandPeriod(_reportmain, _period, accesstoken);
                        }
                    }
                }

                // {condition} is filled only now, so tokens inside the where text are also
                // resolved by the replacements that follow.
                mdsql = mdsql.Replace("{condition}", mdsql_Where);

                if (mdsql.Contains("{UserID}"))
                    mdsql = mdsql.Replace("{UserID}", accesstoken.User.UserID);

                // Each token is replaced case-sensitively with exactly the spelling tested.
                // {Period} and {PERIOD} both become the quoted PERIOD, e.g. '202402'.
                if (mdsql.Contains("{Period}"))
                    mdsql = mdsql.Replace("{Period}", "'" + pdetail.PHeader.PERIOD + "'");

                if (mdsql.Contains("{PERIOD}"))
                    mdsql = mdsql.Replace("{PERIOD}", "'" + pdetail.PHeader.PERIOD + "'");

                // The previous, previous-but-one and next period values come from GetLastPeriod,
                // GetLastLastPeriod and GetNextPeriod, and are quoted the same way.
                if (mdsql.Contains("{LPeriod}"))
                    mdsql = mdsql.Replace("{LPeriod}", "'" + GetLastPeriod(pdetail.PHeader.PERIOD) + "'");

                if (mdsql.Contains("{LLPeriod}"))
                    mdsql = mdsql.Replace("{LLPeriod}", "'" + GetLastLastPeriod(pdetail.PHeader.PERIOD) + "'");

                if (mdsql.Contains("{NPeriod}"))
                    mdsql = mdsql.Replace("{NPeriod}", "'" + GetNextPeriod(pdetail.PHeader.PERIOD) + "'");

                if (mdsql.Contains("{Cycle}"))
                    mdsql = mdsql.Replace("{Cycle}", "'" + pdetail.PHeader.CYCLE + "'");

                // ENTITLEYEAR is the first four characters of PERIOD, and LENTITLEYEAR is that
                // year minus one: "202402" gives '2024' and '2023'.
                if (mdsql.Contains("{ENTITLEYEAR}"))
                    mdsql = mdsql.Replace("{ENTITLEYEAR}", "'" + pdetail.PHeader.PERIOD.Substring(0, 4) + "'");

                if (mdsql.Contains("{LENTITLEYEAR}"))
                    mdsql = mdsql.Replace("{LENTITLEYEAR}", "'" + (Convert.ToInt16(pdetail.PHeader.PERIOD.Substring(0, 4)) - 1).ToString() + "'");

                // CURRENTDATE uses the server clock at run time, not the period.
                if (mdsql.Contains("{CURRENTDATE}"))
                    mdsql = mdsql.Replace("{CURRENTDATE}", "'" + DateTime.Now.ToString("yyyy-MM-dd") + "'");

                // For one profile name, a leading zero is dropped: "202403" gives '3' there and
                // '03' elsewhere, while "202412" gives '12' in both cases.
                if (mdsql.Contains("{ENTITLEMONTH}"))
                {
                    if (pdetail.PHeader.PHName == "FSI_PAY_SG" && pdetail.PHeader.PERIOD.Substring(4, 2).StartsWith("0"))
                        mdsql = mdsql.Replace("{ENTITLEMONTH}", "'" + pdetail.PHeader.PERIOD.Substring(5, 1) + "'");
                    else
                        mdsql = mdsql.Replace("{ENTITLEMONTH}", "'" + pdetail.PHeader.PERIOD.Substring(4, 2) + "'");
                }

                // The GROUP BY repeats the bracketed output names, and the ORDER BY follows it;
                // both are appended after the complete query.
                if (tables.Contains("EMP_LVTX") && accesstoken.Customize_Company == "LORREVEX")
                    mdsql = mdsql + " GROUP BY " + columnsname + " ORDER BY EMPCODE";

                // For PERIOD "202402" with a January start, {StartDate} gives '2024-01-01',
                // {EndDate} gives '2024-02-29' and {EndDateYYYYMMDD} gives '20240229'. {DDMMMYYYY}
                // takes its month abbreviation from the current culture, e.g. '29Feb2024'.
                if (mdsql.Contains("{StartDate}"))
                    mdsql = mdsql.Replace("{StartDate}", "'" + startdate.ToString("yyyy-MM-dd") + "'");

                if (mdsql.Contains("{EndDate}"))
                    mdsql = mdsql.Replace("{EndDate}", "'" + enddate.ToString("yyyy-MM-dd") + "'");

                if (mdsql.Contains("{EndDateDD/MM/YYYY}"))
                    mdsql = mdsql.Replace("{EndDateDD/MM/YYYY}", "'" + enddate.ToString("dd/MM/yyyy") + "'");
                if (mdsql.Contains("{EndDateYYYYMMDD}"))
                    mdsql = mdsql.Replace("{EndDateYYYYMMDD}", "'" + enddate.ToString("yyyyMMdd") + "'");

                // zzz adds the server's local UTC offset, e.g. '2024-02-29+08:00'.
                if (mdsql.Contains("{EndDateWithTimezone}"))
                    mdsql = mdsql.Replace("{EndDateWithTimezone}", "'" + enddate.ToString("yyyy-MM-ddzzz") + "'");

                if (mdsql.Contains("{EndDateMM/DD/YYYY}"))
                    mdsql = mdsql.Replace("{EndDateMM/DD/YYYY}", "'" + enddate.ToString("MM/dd/yyyy") + "'");

                if (mdsql.Contains("{DDMMMYYYY}"))
                    mdsql = mdsql.Replace("{DDMMMYYYY}", "'" + enddate.ToString("ddMMMyyyy") + "'");

                // {MMM} uses startdate, so it renders the January abbreviation for every period,
                // except under the profile whose start is the period's own month.
                if (mdsql.Contains("{MMM}"))
                    mdsql = mdsql.Replace("{MMM}", "'" + startdate.ToString("MMM").ToUpper() + "'");

                // Only the three listed spellings of each token are replaced; any other mix of
                // case stays in the SQL.
                if (mdsql.Contains("{XQUERY}") || mdsql.Contains("{xquery}") || mdsql.Contains("{XQuery}"))
                {
                    mdsql = mdsql.Replace("{XQUERY}", pdetail.Xquery.ToString().Trim());
                    mdsql = mdsql.Replace("{xquery}", pdetail.Xquery.ToString().Trim());
                    mdsql = mdsql.Replace("{XQuery}", pdetail.Xquery.ToString().Trim());
                }
                if (mdsql.Contains("{UQUERY}") || mdsql.Contains("{uquery}") || mdsql.Contains("{UQuery}"))
                {
                    mdsql = mdsql.Replace("{UQUERY}", pdetail.Uquery.ToString().Trim());
                    mdsql = mdsql.Replace("{uquery}", pdetail.Uquery.ToString().Trim());
                    mdsql = mdsql.Replace("{UQuery}", pdetail.Uquery.ToString().Trim());
                }
                if (mdsql.Contains("{WAGEQUERY}") || mdsql.Contains("{wagequery}") || mdsql.Contains("{WageQuery}"))
                {
                    mdsql = mdsql.Replace("{WAGEQUERY}", pdetail.Wagequery.ToString().Trim());
                    mdsql = mdsql.Replace("{wagequery}", pdetail.Wagequery.ToString().Trim());
                    mdsql = mdsql.Replace("{WageQuery}", pdetail.Wagequery.ToString().Trim());
                }
                if (mdsql.Contains("{IsAutomate}") || mdsql.Contains("{isautomate}") || mdsql.Contains("{ISAUTOMATE}"))
                {
                    mdsql = mdsql.Replace("{IsAutomate}", isAutomate ? "1" : "0");
                    mdsql = mdsql.Replace("{isautomate}", isAutomate ? "1" : "0");
                    mdsql = mdsql.Replace("{ISAUTOMATE}", isAutomate ? "1" : "0");
                }

                #region Leave Trancation
                if (mdsql.Contains("{LeaveTransaction}"))
                {
                    // The LeaveTransaction app setting is parsed as an integer and negated, so
                    // "30" becomes -30. Text that is not a number yields 0.
                    string leavetransaction = ConfigurationManager.AppSettings["LeaveTransaction"].ToString();
                    int interfaceleavetrans = 0;
                    int.TryParse(leavetransaction, out interfaceleavetrans);
                    mdsql = mdsql.Replace("{LeaveTransaction}", (interfaceleavetrans * -1).ToString());
                }
                #endregion

                #region Sortby

                // For one profile and customer code, a marker token is removed and a matching
                // ORDER BY is appended. The ORDER BY uses t, the alias the SELECT template gives
                // the inner query.
                if (pdetail.PHeader.PHName == "MASTER EMPLOYEE DATA" && accesstoken.Customize_Company == "SUNTORY")
                {
                    if (mdsql.Contains("{E5}"))
                        mdsql = mdsql.Replace("{E5}", "") + " ORDER BY t.E5";
                    if (mdsql.Contains("{T2}"))
                        mdsql = mdsql.Replace("{T2}", "") + " ORDER BY t.T2";
                    if (mdsql.Contains("{D2}"))
                        mdsql = mdsql.Replace("{D2}", "") + " ORDER BY t.D2";
                }

                #endregion

                #region Productional Generation
                // The NPeriod SQL runs first inside zo.dbTrans. For EMPLOYEE, the query is wrapped
                // to keep only rows with an EPID, which also drops the all-NULL row from the 1=1
                // join.
                if (pdetail.PHeader.CUSTOMIZE_COMPANY == "HNF")
                {
                    zo.ExecuteNonQuery(NPeriod, zo.dbTrans);
                    if (pdetail.TCondition.TCName.ToUpper() == "EMPLOYEE")
                    {
                        mdsql = "SELECT * FROM (\r\n" + mdsql + "\r\n )A  WHERE A.EPID IS NOT NULL";
                    }
                }
                #endregion                



                #region Emergency Export Sort
                // For one profile and customer code, the two named conditions get a fixed sort
                // appended to the query.
                if (pdetail.PHeader.PHName == "E-PAYROLL EMERGENCY EXPORT" && accesstoken.Customize_Company == "ZALSAZO")
                {
                    if (pdetail.TCondition.TCName == "EmergencyContact")
                    {
                        mdsql = mdsql + " ORDER BY DEPARTMENT_DESC, SECTION_DESC" ;
                    }
                    else if (pdetail.TCondition.TCName == "EmployeeList")
                    {
                        mdsql = mdsql + " ORDER BY EMP_NAME";
                    }
                }
                #endregion

                try
                {
                    // Failures from zo.FillTable are rethrown with the stack trace text folded
                    // into the message.
                    zo.FillTable(mdsql, zo.dbTrans, dt);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message + " Line 484: " + ex.StackTrace);
                }
                // A non-empty zo.ErrMsg after the fill ends the call with 0 and no table added to
                // ds; the finally block still runs.
                if (zo.ErrMsg != "")
                {
                    return 0;
                }

                // For two profile names, the queried rows are discarded and dt comes from a
                // dedicated builder that receives NoOfDay.
                if (pdetail.PHeader.PHName == "CHEERS INTRANET")
                {
                    dt = new DataTable();
                    dt = dtCheersIntranet(pdetail, accesstoken, NoOfDay);
                }
                else if (pdetail.PHeader.PHName == "CHEERS LEAVE")
                {
                    dt = new DataTable();
                    dt = dtCheersLeave(pdetail, accesstoken, NoOfDay);
                }
                else if (pdetail.PHeader.PHName == "CHEERS EXPORT SQL" && pdetail.PDExternalTableName == "PS_FP_TMS_CAR_HIST")
                {
                    // For one profile and external table, values from a service table are merged
                    // in. Each dt row takes REG_TEMP and FULL_PART_TIME from service rows whose
                    // EMP_NO equals its EMPLID and whose P_DATE text equals its EFFDT text.
                    DataTable dtService = new DataTable();
                    dtService = dtCheersSQLExport(pdetail, accesstoken, NoOfDay);
                    foreach (DataRow dr in dt.Rows)
                    {
                        DataRow[] drs = dtService.Select("EMP_NO='" + dr["EMPLID"]?.ToString() + "'");
                        foreach (DataRow drser in drs)
                        {
                            if (dr["EFFDT"] != null)
                            {
                                if (dr["EFFDT"].ToString().Trim() == drser["P_DATE"].ToString().Trim())
                                {
                                    dr["REG_TEMP"] = drser["REG_TEMP"];
                                    dr["FULL_PART_TIME"] = drser["FULL_PART_TIME"];
                                }
                            }
                        }
                    }
                }

                // dt4 is the table handed on. By default it is the same object as dt, so later
                // changes to either are visible in both.
                DataTable dt4 = new DataTable();

                // For three profile names under one customer code, dt4 copies dt's columns and
                // starts with a row of readable header captions. It then takes the query rows and
                // the daily status rows by position, so both sources must match dt's column order.
                if ((pdetail.PHeader.PHName == "HR_EDOC_InterfaceD_YYYYMMDD" 
                    || pdetail.PHeader.PHName == "HR_EDOC_InterfaceM_YYYYMMDD" || pdetail.PHeader.PHName == "HR_EDOC_INTERFACE_v2") 
                    && pdetail.PHeader.CUSTOMIZE_COMPANY == "ZENNETOR")
                {
                    dt4 = dt.Clone();
                    DataRow dttmp = dt4.NewRow();
                    if (pdetail.PHeader.PHName == "HR_EDOC_INTERFACE_v2")
                    {
                        dttmp["ADID"] = "Login ID (ADID)";
                        dttmp["EMPLOYEEID"] = "Employee ID";
                        dttmp["EMPLOYEENAME"] = "Employee Name";
                        dttmp["COMPANYCODE"] = "Company Code";
                        dttmp["COMPANYDESCRIPTION"] = "Company Description";

                        dttmp["DIV_CODE"] = "Division Code";
                        dttmp["DIV_DESCR"] = "Division Description";

                        dttmp["DEPT_CODE"] = "Department Code";
                        dttmp["DEPT_DESCR"] = "Department Description";

                        dttmp["OCCU_CODE"] = "Occupation Code";
                        dttmp["OCCU_DESCR"] = "Occupation Description";
                        
                        dttmp["RESIGNDATE"] = "Resign Date";
                        dttmp["PRACTISING_CERT"] = "Practising Cert No";
                    }
                    else
                    {
                        dttmp["ADID"] = "Login ID (ADID)";
                        dttmp["EMPLOYEEID"] = "Employee ID";
                        dttmp["EMPLOYEENAME"] = "Employee Name";
                        dttmp["COMPANYCODE"] = "Company Code";
                        dttmp["COMPANYDESCRIPTION"] = "Company Description";

                        dttmp["OLD_DIVCODE"] = "Old Division Code";
                        dttmp["OLD_DIVDESCR"] = "Old Division Description";
                        dttmp["NEW_DIVCODE"] = "New Division Code";
                        dttmp["NEW_DIVDESCR"] = "New Division Description";

                        dttmp["OLD_DEPTCODE"] = "Old Department Code";
                        dttmp["OLD_DEPTDESCR"] = "Old Department Description";
                        dttmp["NEW_DEPTCODE"] = "New Department Code";
                        dttmp["NEW_DEPTDESCR"] = "New Department Description";


                        dttmp["OLD_OCCUCODE"] = "Old Occupation Code";
                        dttmp["OLD_OCCUDESCR"] = "Old Occupation Description";
                        dttmp["NEW_OCCUCODE"] = "New Occupation Code";
                        dttmp["NEW_OCCUDESCR"] = "New Occupation Description";
                        if (pdetail.PHeader.PHName == "HR_EDOC_InterfaceD_YYYYMMDD")
                            dttmp["RESIGNDATE"] = "Resign Date";
                    }
                    
                    dt4.Rows.Add(dttmp);

                    // The query rows are copied unless the result is the single all-NULL row from
                    // the 1=1 join. An empty result therefore leaves only the caption row plus the
                    // daily status rows.
                    if (dt.Rows.Count > 1 || (dt.Rows.Count == 1 && !dt.Rows[0].ItemArray.All(v => v == DBNull.Value)))
                    {
                        foreach (DataRow dr in dt.Rows)
                            dt4.Rows.Add(dr.ItemArray);
                    }

                    DataTable dt2tmp = new DataTable();

                    dt2tmp = dtGetDailyEmpStatus(pdetail, accesstoken);

                    foreach (DataRow dr in dt2tmp.Rows)
                        dt4.Rows.Add(dr.ItemArray);
                }
                else dt4 = dt;

                if (pdetail.PHeader.PHName == "FINANCE PAYSLIP2_YYYYMMDDHHMM" && accesstoken.Customize_Company == "LORREVEX")
                {
                    dt4 = new DataTable();
                    dt4 = dtLORREVEXPayslip_Interface(pdetail, accesstoken, isAutomate);

                }

                #region Labour Cost Interface Generation
                // The monthly variants run on the first day of the month for the previous period.
                // This overwrites pdetail.PHeader.PERIOD before the interface builder reads it,
                // and for any later use of pdetail.
                if (pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY STORE (INTERFACE FILE-M)" || pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY STORE (INTERFACE FILE-D)"
                    || pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-D)" || pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)")
                {
                    //On the 1st day of each month, the monthly files are generated for the last month
                    if ((pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY STORE (INTERFACE FILE-M)" && DateTime.Now.Day.ToString().Trim() == "1") ||
                        (pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)" && DateTime.Now.Day.ToString().Trim() == "1")
                        )
                        pdetail.PHeader.PERIOD = GetLastPeriod(pdetail.PHeader.PERIOD);

                    dt4 = LORREVEXLaborCostInterface(dt4, pdetail, accesstoken);
                }

                if (pdetail.PHeader.PHName.ToUpper().Trim() == "MASTER EMPLOYEE DATA (LORVEBEX)")
                {
                    // Called only for its effect; nothing is read back from it.
                    LogicApply(dt4, pdetail.PHeader.PERIOD, zo);
                }
                #endregion
                if (pdetail.PHeader.PHName == "TIMESHEET EMPLOYEE JOB COSTING EXPORT")
                {
                    dt4 = new DataTable();
                    dt4 = dtTimesheetEmployeeJobCosting(pdetail, accesstoken);
                }

                if (accesstoken.Customize_Company == "RES" && pdetail.PHeader.PHName.Contains("MASTER EMPLOYEE INTERFACE"))
                {
                    // Called only for its effect; nothing is read back from it.
                    LogicApplyRes(dt4, pdetail.PHeader.PERIOD, zo);
                }

                // Rows whose Pay Rate holds the marker text HOURYRATE() get the employee's basic
                // hourly rate for the period, looked up by Employee ID. Tables lacking either
                // column are left alone.
                if (dt4 != null && dt4.Rows.Count > 0 && dt4.Columns.Contains("Pay Rate") && dt4.Columns.Contains("Employee ID"))
                { 
                    Period period = new Period();
                    period.Value = pdetail.PHeader.PERIOD;
                    foreach (DataRow dr in dt4.Rows)
                    {
                        if (dr["Pay Rate"].ToString().ToUpper() == "HOURYRATE()")
                        {
                            dr["Pay Rate"] = GetEmployeeBasicHourlyRate(period, dr["Employee ID"].ToString(), zo);
                        }
                    }
                }

                #region Hours and Earnings Interface
                if (pdetail.TCondition.TCName.Trim().ToLower() == "ontrackpeakperformance")
                {
                    EmployeeProgressionDAL empProgDAL = new EmployeeProgressionDAL();
                    // The timesheet rows come from GetTimeSheetData with the trx_days value, or 21
                    // when it is unset. Their employee numbers then select the progression rows
                    // from GetTop1ByDate.
                    DataTable timeSheetData = empProgDAL.GetTimeSheetData(TrxDayCPFPaymentDue == string.Empty ? 21 : Convert.ToInt32(TrxDayCPFPaymentDue), zo);
                    DataTable empProgDt = new DataTable();

                    if (timeSheetData != null && timeSheetData.Rows.Count > 0)
                    {
                        var empNos = timeSheetData.AsEnumerable().Select(r => r["EMP_NO"].ToString().Trim()).ToList();
                        empProgDt = empProgDAL.GetTop1ByDate(zo, empNos);
                    }

                    DataTable tempDt = new DataTable();
                    tempDt.Columns.Add("Date", typeof(DateTime));
                    tempDt.Columns.Add("DataType", typeof(Int16));
                    tempDt.Columns.Add("Data", typeof(decimal));
                    tempDt.Columns.Add("PositionID", typeof(string));
                    tempDt.Columns.Add("DepartmentID", typeof(string));
                    tempDt.Columns.Add("PropertyID", typeof(string));

                    if (timeSheetData != null && timeSheetData.Rows.Count > 0 && empProgDt != null && empProgDt.Rows.Count > 0)
                    {
                        // Clearing dt also empties dt4 when they are the same object, which
                        // removes the all-NULL row of the 1!=1 template. This happens only when
                        // both lookups returned rows.
                        dt.Rows.Clear();

                        foreach (DataRow timeSheetDr in timeSheetData.Rows)
                        {
                            // Each timesheet row with a progression match yields eight rows, one
                            // per DataType code. Timesheet rows whose employee has no match add
                            // nothing.
                            for (int i = 0; i <= 7; i++)
                            {
                                DataRow row = tempDt.NewRow();
                                DataRow[] progDrs = empProgDt.Select("EMP_NO='" + timeSheetDr["EMP_NO"].ToString().Trim() + "'");
                                if (progDrs != null && progDrs.Length > 0)
                                {
                                    //Gather source data (start)
                                    decimal nmHrs = timeSheetDr["NM_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(timeSheetDr["NM_HRS"]);
                                    // Empty hour text counts as 0.
                                    decimal ot2 = timeSheetDr["_OT2"].ToString() == string.Empty ? 0 : Convert.ToDecimal(timeSheetDr["_OT2"]);
                                    decimal ot3 = timeSheetDr["_OT3"].ToString() == string.Empty ? 0 : Convert.ToDecimal(timeSheetDr["_OT3"]);
                                    decimal hourlyRate = progDrs[0]["HOURLY_RATE"].ToString() == string.Empty ? 0 : Convert.ToDecimal(progDrs[0]["HOURLY_RATE"]);
                                    // The rate is rounded to 2 places first, so every pay figure
                                    // below uses the rounded rate.
                                    hourlyRate = FltRoundWithHelper(hourlyRate, 2);
                                    //Gather source data (end)

                                    //Calculate value (start)
                                    if (i == 0) // Total Worked Hours
                                    {
                                        row["DataType"] = 1;
                                        row["Data"] = FltRoundWithHelper(Convert.ToDecimal(timeSheetDr["TOTAL_WORKED_HOURS"]), 2);
                                    }
                                    else if (i == 1) // Salary Amount
                                    {
                                        row["DataType"] = 6;
                                        // Salary adds normal pay and both overtime pays. A rate of
                                        // 10 with 8 normal hours, 2 hours at 1.5 and 1 hour at 2.0
                                        // gives 80 + 30 + 20 = 130.
                                        row["Data"] = FltRoundWithHelper(nmHrs * hourlyRate + hourlyRate * 1.5m * ot2 + hourlyRate * 2m * ot3, 2);
                                    }
                                    else if (i == 2) // OT 1.5 Hours
                                    {
                                        row["DataType"] = 11;
                                        row["Data"] = ot2.ToString();
                                    }
                                    else if (i == 3) // OT 2.0 hours
                                    {
                                        row["DataType"] = 12;
                                        row["Data"] = ot3;
                                    }
                                    else if (i == 4) // Normal Hours
                                    {
                                        row["DataType"] = 13;
                                        row["Data"] = nmHrs;
                                    }
                                    else if (i == 5) // OT 1.5 Pay
                                    {
                                        row["DataType"] = 14;
                                        row["Data"] = FltRoundWithHelper(hourlyRate * 1.5m * ot2, 2);
                                    }
                                    else if (i == 6) // OT 2.0 pay
                                    {
                                        row["DataType"] = 15;
                                        row["Data"] = FltRoundWithHelper(hourlyRate * 2m * ot3, 2);
                                    }
                                    else if (i == 7) // Normal Pay
                                    {
                                        row["DataType"] = 16;
                                        row["Data"] = FltRoundWithHelper(hourlyRate * nmHrs, 2);
                                    }
                                    //Calculate value (end)

                                    row["Date"] = Convert.ToDateTime(timeSheetDr["DATE"]);
                                    // Position and department come from the first progression
                                    // match; the date comes from the timesheet row, and PropertyID
                                    // is a fixed constant.
                                    row["PositionID"] = progDrs[0]["OCCUPATION"].ToString().Trim();
                                    row["DepartmentID"] = progDrs[0]["DEPARTMENT"].ToString().Trim();
                                    row["PropertyID"] = "FSSingapore";

                                    tempDt.Rows.Add(row);
                                }
                            }
                        }
                    }

                    if (tempDt.Rows.Count > 0)
                    {
                        // The five key columns and the Data column go to MiscBAL.DistinctColumns.
                        // The columns are then put in a fixed order, and the rows are sorted by
                        // Date ascending. With no rows built, dt4 stays as it was.
                        dt4 = MiscBAL.DistinctColumns(tempDt, new List<string> { "Date", "PositionID", "DepartmentID", "PropertyID", "DataType" }, new List<string> { "Data" });
                        dt4.Columns["Date"].SetOrdinal(0);
                        dt4.Columns["DataType"].SetOrdinal(1);
                        dt4.Columns["Data"].SetOrdinal(2);
                        dt4.Columns["PositionID"].SetOrdinal(3);
                        dt4.Columns["DepartmentID"].SetOrdinal(4);
                        dt4.Columns["PropertyID"].SetOrdinal(5);
                        dt4 = dt4.AsEnumerable().OrderBy(r => r.Field<DateTime>("Date")).CopyToDataTable();
                    }
                }
                #endregion

                #region Datatable

                // Formula-style and builder outputs skip renaming and are added even when empty.
                // COMPLEXQUERY keeps the TDetail row count as its result, while the others report
                // 1.
                if (pdetail.TCondition.TCName.ToUpper() == "COMPLEXQUERY" || pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXCAREERQUERY" || pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXLEAVEQUERY" || pdetail.PHeader.PHName == "TIMESHEET EMPLOYEE JOB COSTING EXPORT" || pdetail.TCondition.TCName.ToUpper() == "ONTRACKPEAKPERFORMANCE")
                {
                    if (pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXCAREERQUERY" || pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXLEAVEQUERY" || pdetail.PHeader.PHName == "TIMESHEET EMPLOYEE JOB COSTING EXPORT" || pdetail.TCondition.TCName.ToUpper() == "ONTRACKPEAKPERFORMANCE")
                    {
                        result = 1;
                    }

                    ds.Tables.Add(dt4);
                }
                else
                {
                    if (dt4.Rows.Count > 0)
                    {
                        result = 1;

                        // Columns are renamed by position, so dt4 must not have more columns than
                        // there are TDetail rows. For example, TDetail row 0 with name "Emp No",
                        // length "10" and type "char" makes column 0 "Emp No" with MaxLength 10
                        // and Caption CHAR. A length of 0 leaves MaxLength unchanged.
                        for (int i = 0; i < dt4.Columns.Count; i++)
                        { //the metadata will be changed dynamically depend to user setup
                            dt4.Columns[i].ColumnName = headernames[i];

                            if (Convert.ToInt32(tablesname[i]) > 0)
                            {
                                dt4.Columns[i].MaxLength = Convert.ToInt32(tablesname[i]);
                            }
                            dt4.Columns[i].Caption = nametypes[i];
                        }

                        ds.Tables.Add(dt4);
                    }
                }

                #endregion

                #region Productional Generation
                // For one customer code, the table name follows the condition.
                if (pdetail.PHeader.CUSTOMIZE_COMPANY == "HNF")
                {
                    if (pdetail.TCondition.TCName.ToUpper() == "EMPLOYEE")
                    {
                        dt4.TableName = "Employee";
                    }
                    if (pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXCAREERQUERY")
                    {
                        dt4.TableName = "Career";
                    }
                    if (pdetail.TCondition.TCName.ToUpper() == "HNFCOMPLEXLEAVEQUERY")
                    {
                        dt4.TableName = "Leave";
                    }
                }
                #endregion

                #region Employee Integration Requests
                // For one customer code and three employee request conditions, each row gets its
                // request type and a file name made of today's date as yyyyMMdd plus a fixed
                // suffix. Its reporting position is replaced from the first approval row whose
                // KEY1 equals the row's EMPLOYEE ID. COSTCENTERID gets a fixed prefix, and dt4
                // must hold all of these columns.
                if (accesstoken.Customize_Company == "LAP")
                {
                    DataTable dt7 = actionlogdal.GetCpfApproval(zo);

                    if (pdetail.TCondition.TCName.ToUpper() == "CREATEEMPLOYEE")
                    {
                        dt4.TableName = "CreateEmployee";
                        foreach (DataRow dr in dt4.Rows)
                        {
                            dr["REQUESTTYPE"] = "CreateEmployee";
                            dr["INTEGRATIONFILENAME"] = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "LAPNEW";

                            //Replace of Reporting Manager ID with new IDs
                            DataRow[] rs = dt7.Select("KEY1='" + dr["EMPLOYEE ID"].ToString().Trim() + "'");

                            if (rs != null && rs.Length > 0)
                            {
                                dr["REPORTSTOPOSITIONID"] = rs[0]["NEW_VALUE"].ToString().Trim();
                            }
                            dr["COSTCENTERID"] = "304" + dr["COSTCENTERID"].ToString().Trim();
                        }
                    }
                    if (pdetail.TCondition.TCName.ToUpper() == "UPDATEEMPLOYEE")
                    {
                        dt4.TableName = "UpdateEmployee";
                        foreach (DataRow dr in dt4.Rows)
                        {
                            dr["REQUESTTYPE"] = "UpdateEmployee";
                            dr["INTEGRATIONFILENAME"] = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "LAPUPDATE";

                            //Replace of Reporting Manager ID with new IDs
                            DataRow[] rs = dt7.Select("KEY1='" + dr["EMPLOYEE ID"].ToString().Trim() + "'");

                            if (rs != null && rs.Length > 0)
                            {
                                dr["REPORTSTOPOSITIONID"] = rs[0]["NEW_VALUE"].ToString().Trim();
                            }
                            dr["COSTCENTERID"] = "304" + dr["COSTCENTERID"].ToString().Trim();
                        }
                    }
                    if (pdetail.TCondition.TCName.ToUpper() == "TERMINATEEMPLOYEE")
                    {
                        dt4.TableName = "TerminateEmployee";
                        foreach (DataRow dr in dt4.Rows)
                        {
                            dr["REQUESTTYPE"] = "TerminateEmployee";
                            dr["INTEGRATIONFILENAME"] = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "LAPTERMINATE";

                            //Replace of Reporting Manager ID with new IDs
                            DataRow[] rs = dt7.Select("KEY1='" + dr["EMPLOYEE ID"].ToString().Trim() + "'");

                            if (rs != null && rs.Length > 0)
                            {
                                dr["REPORTSTOPOSITIONID"] = rs[0]["NEW_VALUE"].ToString().Trim();
                            }
                            dr["COSTCENTERID"] = "304" + dr["COSTCENTERID"].ToString().Trim();
                        }
                    }
                }
                #endregion

                #region Table Names

                // For these profile names, the table name is set from the condition or from the
                // profile itself. Other profiles keep whatever name earlier steps gave.
                if (pdetail.PHeader.PHName == "FSI_PAY_SG")
                {
                    if (pdetail.TCondition.TCName == "DocumentHeader")
                        dt4.TableName = "DocumentHeader";
                    else if (pdetail.TCondition.TCName == "DocumentDetail")
                        dt4.TableName = "DocumentDetail";
                    else if (pdetail.TCondition.TCName == "PayrollHeader")
                        dt4.TableName = "PayrollHeader";
                    else if (pdetail.TCondition.TCName == "PayrollDetail")
                        dt4.TableName = "PayrollDetail";
                }
                else if (pdetail.PHeader.PHName == "E-PAYROLL TIMES LEAVE EXPORT")
                {
                    if (pdetail.TCondition.TCName.StartsWith("User_interface_") ||
                        pdetail.TCondition.TCName.StartsWith("Leave_interface_"))
                        dt4.TableName = pdetail.TCondition.TCName;
                }
                else if (pdetail.PHeader.PHName == "EMPLOYEE DATA TIMES LEAVE EXPORT" || pdetail.PHeader.PHName == "EPAYROLL EMPLOYEE LEAVE DATA EXPORT" || pdetail.PHeader.PHName == "PAYROLL LEAVE HRIS EXPORT")
                {
                    dt4.TableName = pdetail.TCondition.TCName;

                }
                else if (pdetail.PHeader.PHName == "MOS_PAY_SG" || pdetail.PHeader.PHName == "MOS_IRAS_SG")
                {
                    dt4.TableName = pdetail.PHeader.PHName;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the message.
                throw new Exception(ex.Message);
            }
            finally
            {
                // A zo created by this call is closed and set to null, so the next call opens a
                // new one; a zo supplied from outside stays open.
                if (newconnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return result;
        }
        #endregion
    }
}
