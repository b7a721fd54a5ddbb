/*
 * Merges one general-ledger line into a table of lines already gathered. A filter expression built
 * from the incoming row dr is set as the RowFilter of dt.DefaultView. When that view finds a row,
 * dr's ShowDebit and ShowCredit (and, for a few codes, one more amount) are added to the first row
 * found. When it finds none, dr is appended to dt, provided its GLCode is not empty. The columns
 * that form the match key depend first on whether dr's GLType is "P", then on glObj.CODE, and for
 * many codes also on GLProcessReportType, CustomGLReportType, IsCustomGLReport, FreeField or a
 * flag column of dr. The filter lives on the table's own default view, so it stays set after the
 * call until the next call replaces it.
 */
using EpayrollServiceLibrary;
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL {
    public partial class GLBAL : BaseBAL,
        IGLBAL {
        /// <summary>
        /// Takes the GL settings object, the candidate row and the table being built. Callers run
        /// it once per candidate row, so dt ends up with one row per distinct key, provided every
        /// row for that key enters through this method with the same settings. A row is appended
        /// only after the filter found no match, so a later row with the same key is summed into it
        /// instead of being appended. dr must not already be in dt: the filter would find dr
        /// itself, and its amounts would be added to itself.
        /// </summary>
        private void SumAndInsert(GL glObj, DataRow dr, DataTable dt) {
            // DefaultView is the one view that dt owns, not a fresh copy. So the RowFilter set
            // below is also what any other code reading dt.DefaultView sees afterwards. Each
            // assignment to RowFilter parses the expression and re-evaluates it over the rows of
            // dt. A column named in the expression that dt lacks makes the assignment throw, so
            // every column a branch cites must exist in dt's schema.
            DataView dataView = dt.DefaultView;
            // The compare is ordinal and case-sensitive after trimming. " P " takes this first
            // chain, while "p", an empty value or DBNull (whose ToString is empty) take the second
            // chain. For the same CODE the second chain often leaves out columns that the first
            // uses. Under ADCO, for instance, the non-P key has no Cost_Centre or DEPARTMENT, so
            // non-P lines merge across cost centres while P lines do not.
            if (dr["GLType"].ToString().Trim() == "P") {
                // Each CODE test in this chain is an exact, case-sensitive string comparison, and
                // the chain stops at the first branch that matches. A code named in none of them
                // lands in the default branch at the end of the chain. GARVILIO keys on GLType,
                // Cost_Centre, Debit_Credit, GLCode, COMPANY and DEPARTMENT, and adds PayCode
                // unless the report type is text.
                if (glObj.CODE == "GARVILIO") {
                    // GLProcessReportType must equal "text" exactly. Any other value, including
                    // null, an empty string or "Text", takes the else branch. The same exact test
                    // recurs throughout both chains.
                    if (glObj.GLProcessReportType == "text") {
                        // Each value is trimmed and wrapped in single quotes, so each test is a
                        // string equality against the stored column value. Example: GLType P,
                        // Cost_Centre CC10, Debit_Credit D, GLCode 5000, COMPANY C1 and DEPARTMENT
                        // HR give GLType='P' AND Cost_Centre='CC10' AND Debit_Credit='D' AND
                        // GLCode='5000' AND COMPANY='C1' AND DEPARTMENT='HR'. Two P rows equal in
                        // those six columns merge here even when their PayCode differs.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim() + "'";
                    } else {
                        // Non-text output keeps PayCode in the key, so the two rows of the text
                        // example above, which differ only by PayCode, stay as two lines here. The
                        // non-P GARVILIO branch builds these same two keys column for column, so
                        // only GLType separates P lines from non-P lines for this code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "'";
                    }
                } else
                    if (glObj.CODE == "ADCO") {
                    // ADCO has no report-type split. For P rows the key uses the same six columns
                    // as GARVILIO's text key. The non-P ADCO key keeps only GLType, Debit_Credit,
                    // GLCode and COMPANY. Example: two non-P debit rows for company C1 and GL 5000
                    // in cost centres CC1 and CC2 become one line, while two P rows with those
                    // values stay separate.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                        + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                        + "'";
                } else
                        if (glObj.CODE == "STAD") {
                    // STAD keys on PayCode and COMPANY but not DEPARTMENT, and it ignores report
                    // type. The non-P STAD branch builds the identical six-column key, so GLType
                    // is the only thing that keeps P and non-P lines of this code apart.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                        + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                        + "'";
                } else
                    if (glObj.CODE == "BS") {
                    // BS splits on report type. The text key groups by cost centre and ignores
                    // PayCode. The other key groups by PayCode and Category and ignores cost
                    // centre.
                    if (glObj.GLProcessReportType == "text") {
                        // Columns here are GLType, Debit_Credit, GLCode and Cost_Centre. The non-P
                        // BS text key drops Cost_Centre, so non-P text output ends with one line
                        // per GLType, GL code and side.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    } else {
                        // Cost_Centre is absent, so P rows for one GL code, pay code and category
                        // merge across every cost centre. The non-P BS non-text branch uses these
                        // same five columns.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "'";
                    }
                } else
                        if (glObj.CODE == "COND") {
                    // COND, PELVEZO and DRANOZO build the same pair of P keys. All three add the
                    // free-text LineDesc, and the non-text key also carries PayCode and Category.
                    if (glObj.GLProcessReportType == "text") {
                        // LineDesc has each single quote doubled, because RowFilter string
                        // literals are delimited by single quotes and a doubled quote stands for
                        // one. Example: the description Staff's meal becomes 'Staff''s meal' in
                        // the expression, which the parser reads back as Staff's meal and compares
                        // with the stored text. Undoubled, the literal would end after Staff, and
                        // the RowFilter assignment would throw a syntax error.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Non-text COND keeps Cost_Centre and adds PayCode and Category ahead of
                        // LineDesc, so a description shared by two pay codes yields two lines.
                        // Both non-P COND keys leave out Cost_Centre, so non-P descriptions merge
                        // across cost centres.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else
                       if (glObj.CODE == "PELVEZO") {
                    // PELVEZO uses the COND keys unchanged. What sets it apart is the Amount
                    // column, which is rewritten after a merge at the end of the method.
                    if (glObj.GLProcessReportType == "text") {
                        // Text key: GLType, Cost_Centre, Debit_Credit, GLCode and the
                        // quote-escaped LineDesc. Because Debit_Credit is part of it, a matched
                        // row is on the same side as dr, which the Amount rewrite at the end
                        // relies on.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // After a merge through this key, Amount on the kept row becomes the
                        // running ShowDebit or ShowCredit total, chosen by dr's Debit_Credit. A
                        // row that is appended instead keeps whatever Amount it arrived with.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else
                            if (glObj.CODE == "DRANOZO") {
                    // DRANOZO repeats the COND and PELVEZO keys. Each branch builds its own
                    // string, so changing the key of one of these three codes leaves the other two
                    // as they are.
                    if (glObj.GLProcessReportType == "text") {
                        // Same five columns as the COND text key. No amount besides ShowDebit and
                        // ShowCredit is summed for this code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // The non-text key has seven columns: the five text columns plus PayCode
                        // and Category.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else
                             if (glObj.CODE == "ROCKET") {
                    // ROCKET uses LineMemo, not LineDesc, in its text key, and it lets a column of
                    // dr itself, CONTROL, choose between two text keys.
                    if (glObj.GLProcessReportType == "text") {
                        // CONTROL is compared, after trimming, with the exact string "S", and only
                        // then does PayCode join the key. A row with any other CONTROL value, or
                        // an empty one, merges across pay codes.
                        if (dr["CONTROL"].ToString().Trim() == "S")
                        {
                            // Example: two P rows with CONTROL S and the same cost centre, side,
                            // GL code and memo, but PayCode A1 and A2, produce two lines. With
                            // CONTROL N they would produce one. CONTROL itself is not in the
                            // filter, so this key can also find a row with a different CONTROL
                            // value whose columns, PayCode included, agree.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineMemo='" + dr["LineMemo"].ToString().Trim().Replace("'", "''")
                            + "'";
                        }
                        else
                        {
                            // Without PayCode the key is GLType, Cost_Centre, Debit_Credit, GLCode
                            // and LineMemo. The first row inserted for that combination collects
                            // the amounts for every pay code, and its own PayCode is the one that
                            // stays on the line.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineMemo='" + dr["LineMemo"].ToString().Trim().Replace("'", "''")
                            + "'";
                        }
                    } else {
                        // The non-text ROCKET key leaves out Cost_Centre, switches from LineMemo
                        // to LineDesc, and adds PayCode and Category, so rows from different cost
                        // centres sum onto one line. The non-P ROCKET branches use LineDesc in
                        // both report types and never read CONTROL.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else
                                if (glObj.CODE == "BMWL") {
                    // BMWL's text key handles a missing TimeKeeper or PayItemDesc specially, so
                    // rows with an empty value and rows with a null value in those columns still
                    // meet on one line.
                    if (glObj.GLProcessReportType == "text") {
                        // This piece begins with a quote because it closes the literal that the
                        // Cost_Centre part opens. With a value, it adds an equality test. When the
                        // trimmed value is empty, it tests IS NULL OR = '', because in a RowFilter
                        // a comparison against a DBNull column is not true, so = '' alone would
                        // never match rows holding null.
                        string TimeKeeper = dr["TimeKeeper"].ToString().Trim() != "" ?
                            "' AND TimeKeeper='" + dr["TimeKeeper"].ToString().Trim() + "'" :
                            "' AND (TimeKeeper IS NULL OR TimeKeeper = '')";
                        // This piece starts with a space, not a quote, because the TimeKeeper
                        // piece has already closed its own literal. A present PayItemDesc has its
                        // single quotes doubled. An absent one again accepts both null and empty
                        // stored values.
                        string PayItemDesc = dr["PayItemDesc"].ToString().Trim() != "" ?
                            " AND PayItemDesc='" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''") + "'" :
                            " AND (PayItemDesc IS NULL OR PayItemDesc = '')";
                        // Example: Cost_Centre CC1, an empty TimeKeeper and PayItemDesc Basic give
                        // ... AND Cost_Centre='CC1' AND (TimeKeeper IS NULL OR TimeKeeper = '')
                        // AND PayItemDesc='Basic'. The order Cost_Centre, TimeKeeper, PayItemDesc
                        // must stay as it is, because each piece relies on how the one before it
                        // ended its quoting.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + TimeKeeper
                            + PayItemDesc;
                    } else {
                        // Non-text BMWL keys on GLType, Debit_Credit, GLCode and Cost_Centre only,
                        // so timekeeper and pay item play no part. The non-P BMWL non-text key is
                        // the same, while the non-P text key drops Cost_Centre as well.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                           + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                           + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                           + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                           + "'";
                    }
                } else
                                    if (glObj.CODE == "PSSB" || glObj.CODE == "BRAVIVIA") {
                    // PSSB and BRAVIVIA share one key whatever the report type: GLType,
                    // Cost_Centre, Debit_Credit, GLCode and LineDesc. Non-P rows for these two
                    // codes drop Cost_Centre, so their descriptions merge across cost centres.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                } else
                                        if (glObj.CODE == "CBM") {
                    // CBM adds DEPARTMENT beside Cost_Centre and ignores report type. Its non-P
                    // key keeps DEPARTMENT but drops Cost_Centre.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                } else if (glObj.CODE == "CHEERSC" && glObj.IsCustomGLReport) {
                    // CHEERSC is handled here only when IsCustomGLReport is true. Otherwise no
                    // later test names it, and it falls to the default key at the end of this
                    // chain. The space before = in DEPARTMENT = is ignored by the expression
                    // parser. Non-P CHEERSC rows use the same five columns.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND DEPARTMENT ='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "'";
                }else if (glObj.CODE == "CYVITRA" && glObj.IsCustomGLReport && glObj.IsSumAndInsertByEmployee) {
                    // This branch must stay ahead of the plain CYVITRA branch below: that branch's
                    // test is true whenever this one's is, and the chain takes the first match.
                    // Adding EMPCODE gives each employee a line of their own. Otherwise the key
                    // equals the plain CYVITRA key: CLASSIFICATION, COMPANY, DIVISION, LineDesc
                    // and CONTRACT_CURRENCY on top of GLType, Cost_Centre, Debit_Credit and
                    // GLCode.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND CLASSIFICATION='" + dr["CLASSIFICATION"].ToString().Trim()
                            + "' AND COMPANY ='" + dr["COMPANY"].ToString().Trim()
                            + "' AND DIVISION ='" + dr["DIVISION"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND CONTRACT_CURRENCY='" + dr["CONTRACT_CURRENCY"].ToString().Trim().Replace("'", "''")
                            + "' AND EMPCODE = '"+ dr["EMPCODE"].ToString().Trim().Replace("'", "''")
                            + "' ";
                }else if (glObj.CODE == "CYVITRA" && glObj.IsCustomGLReport) {
                    // Custom CYVITRA without per-employee summing merges every employee's amounts
                    // for the same classification, company, division, description and contract
                    // currency. Non-P CYVITRA rows have no per-employee case and also leave out
                    // Cost_Centre, COMPANY and DIVISION; IsSumAndInsertByEmployee is not read for
                    // them.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND CLASSIFICATION='" + dr["CLASSIFICATION"].ToString().Trim()
                            + "' AND COMPANY ='" + dr["COMPANY"].ToString().Trim()
                            + "' AND DIVISION ='" + dr["DIVISION"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND CONTRACT_CURRENCY='" + dr["CONTRACT_CURRENCY"].ToString().Trim().Replace("'", "''")
                            + "' ";
                } else

                                        if (glObj.CODE == "TGS") {
                    // TGS ignores report type and keys on GLType, Debit_Credit, GLCode,
                    // Cost_Centre and LineDesc, and the non-P TGS branch is identical. The space
                    // after the closing quote does not affect the filter.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' ";
                } else
                                        if (glObj.CODE == "JCD") {
                    // JCD keys on COMPANY in both report types, and only text output adds the
                    // quote-escaped TEXT column.
                    if (glObj.GLProcessReportType == "text") {
                        // For P rows this text key uses Cost_Centre, while the non-P JCD text key
                        // uses PROFIT_CTR in its place. dt therefore needs both columns when P and
                        // non-P rows arrive for a text report.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Without TEXT, P rows merge per company, cost centre, side and GL code.
                        // The non-P non-text key also drops Cost_Centre, leaving one line per
                        // company, side and GL code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "'";
                    }
                } else
                                            if (glObj.CODE == "APE") {
                    // APE always keys on COMPANY and SubCode. For P rows it also keys on
                    // Cost_Centre. Text output adds Category and DEPARTMENT, while other output
                    // goes per employee, pay code and cycle.
                    if (glObj.GLProcessReportType == "text") {
                        // This key has eight columns: GLType, COMPANY, Cost_Centre, Debit_Credit,
                        // GLCode, Category, DEPARTMENT and SubCode. The non-P APE text key keeps
                        // only GLType, COMPANY, Debit_Credit, GLCode and SubCode.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND SubCode='" + dr["SubCode"].ToString().Trim()
                            + "'";
                    } else {
                        // dr["Empcode"] and dr["Paycode"] use different casing from the names in
                        // the filter. A DataRow indexer falls back to a case-insensitive match
                        // when no column has the exact name, so one column can serve both.
                        // Example: employee E01, pay code BAS and cycle 1 add EMPCODE = 'E01' AND
                        // Paycode = 'BAS' AND Cycle = '1', so two cycles of one employee stay on
                        // separate lines.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND SubCode='" + dr["SubCode"].ToString().Trim()
                            + "' AND EMPCODE = '" + dr["Empcode"].ToString().Trim().Replace("'", "''")
                            + "' AND Paycode = '" + dr["Paycode"].ToString().Trim().Replace("'", "''")
                            + "' AND Cycle = '" + dr["Cycle"].ToString().Trim()
                            + "'";
                    }
                } else
                                            if (glObj.CODE == "SOAP") {
                    // SOAP text output keys on ship and ledger columns instead of a cost centre.
                    // Other output keys on COMPANY and Cost_Centre.
                    if (glObj.GLProcessReportType == "text") {
                        // The square brackets around the LEDGER column names make the parser read
                        // each name literally; that is the form names with special characters
                        // need. The LEDGER_TYPE_1 value is not trimmed, so any leading or trailing
                        // spaces in dr must equal the stored value's. The non-P SOAP text key is
                        // this one without SHIP_CODE.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND SHIP_CODE='" + dr["SHIP_CODE"].ToString().Trim()
                            + "' AND [LEDGER_TYPE_1]='" + dr["LEDGER_TYPE_1"].ToString()
                            + "' AND [LEDGER_CODE_1]='" + dr["LEDGER_CODE_1"].ToString().Trim() + "'";
                    } else {
                        // Five columns including COMPANY and Cost_Centre. The non-P SOAP non-text
                        // key drops Cost_Centre.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "'";
                    }
                } else
                                            if (glObj.CODE == "ANH") {
                    // ANH puts PayCode in the key only for text output. Several codes above do the
                    // reverse and carry PayCode only outside text output.
                    if (glObj.GLProcessReportType == "text") {
                        // The key is GLType, Debit_Credit, GLCode, COMPANY, Cost_Centre and
                        // PayCode. Non-P text rows lose Cost_Centre and so merge across cost
                        // centres.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "'";
                    } else {
                        // Without PayCode, P rows merge per company, cost centre, side and GL
                        // code. Non-P ANH non-text rows merge per company, side and GL code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "'";
                    }
                } else
                                            if (glObj.CODE == "SEA") {
                    // SEA never filters on GLCode; ACCTID takes the place in its key that GLCode
                    // holds for other codes. The GLCode column is still read at the end of the
                    // method when nothing matched, so an appended SEA row needs a non-empty GLCode
                    // even though GLCode plays no part in matching.
                    if (glObj.GLProcessReportType == "text") {
                        // The text key is GLType, COMPANY, DIVISION, COST_CENTRE, Debit_Credit,
                        // ACCTID and PayCode. The non-P SEA text key leaves out COST_CENTRE.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND ACCTID='" + dr["ACCTID"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "'";
                    } else {
                        // Non-text SEA sums per employee, pay code and cycle within each company,
                        // division, cost centre, side and account. The non-P SEA non-text branch
                        // builds the same key, and reads Empcode and Paycode with the same
                        // case-insensitive lookup.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND ACCTID='" + dr["ACCTID"].ToString().Trim()
                            + "' AND EMPCODE = '" + dr["Empcode"].ToString().Trim().Replace("'", "''")
                            + "' AND Paycode = '" + dr["Paycode"].ToString().Trim().Replace("'", "''")
                            + "' AND Cycle = '" + dr["Cycle"].ToString().Trim()
                            + "'";
                    }
                } else
                                     if (glObj.CODE == "OMD") {
                    // OMD splits like SEA. Text output adds a NARRATION column, and other output
                    // goes per employee, pay code and cycle. Both keys work within company, cost
                    // centre, side and GL code.
                    if (glObj.GLProcessReportType == "text") {
                        // NARRATION joins the key after trimming, so two lines with different
                        // narrations stay apart. The non-P OMD text key is identical.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND NARRATION='" + dr["NARRATION"].ToString().Trim()
                            + "'";
                    } else {
                        // The non-P OMD branch builds this same key, so the two chains treat OMD
                        // alike apart from the GLType value in the filter.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND EMPCODE = '" + dr["Empcode"].ToString().Trim().Replace("'", "''")
                            + "' AND Paycode = '" + dr["Paycode"].ToString().Trim().Replace("'", "''")
                            + "' AND Cycle = '" + dr["Cycle"].ToString().Trim()
                            + "'";
                    }
                } else
                                            if (glObj.CODE == "SCS") {
                    // SCS builds one key for both report types: GLType, Debit_Credit, GLCode,
                    // Centre_Code, Program_Code, LineDescription and Comm_Code. The double space
                    // before one AND is ignored by the parser.
                    if (glObj.GLProcessReportType == "text") {
                        // Non-P SCS rows drop Program_Code and Comm_Code, so non-P lines merge
                        // across different values of those two columns.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Centre_Code='" + dr["Centre_Code"].ToString().Trim()
                            + "' AND Program_Code='" + dr["Program_Code"].ToString().Trim()
                            + "'  AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''")
                            + "' AND Comm_Code='" + dr["Comm_Code"].ToString().Trim()
                            + "'";
                    } else {
                        // This string equals the text one, but it is kept as a separate branch, so
                        // either report type can be changed alone.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Centre_Code='" + dr["Centre_Code"].ToString().Trim()
                            + "' AND Program_Code='" + dr["Program_Code"].ToString().Trim()
                            + "'  AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''")
                            + "' AND Comm_Code='" + dr["Comm_Code"].ToString().Trim() + "'";
                    }
                } else
                                                if (glObj.CODE == "NCH") {
                    // NCH uses GLType, Debit_Credit, GLCode and Cost_Centre for both report types.
                    if (glObj.GLProcessReportType == "text") {
                        // Example: P debit rows of 10.00 and 15.00 for GL 6100 in cost centre CC2
                        // become one line of 25.00, while a third row in CC3 starts a new line.
                        // The non-P NCH key has no Cost_Centre, so there all three would share one
                        // line.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    } else {
                        // Same key as the text branch, so report type makes no difference for NCH
                        // P rows.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    }
                } else
                                                    if (glObj.CODE == "YKGW") {
                    // YKGW keys on Category, Cost_Centre and the quote-escaped Item_Text in both
                    // report types, and the non-P YKGW keys are the same.
                    if (glObj.GLProcessReportType == "text") {
                        // Item_Text is the free-text part of the key, so different texts under one
                        // GL code and category produce separate lines.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'  AND Item_Text='" + dr["Item_Text"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Identical to the text key, so output type does not change how YKGW lines
                        // group.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'  AND Item_Text='" + dr["Item_Text"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "ITSO") {
                    // ITSO uses one key for every report type: GLType, Debit_Credit, GLCode,
                    // DIVISION, Cost_Centre, OU, DEPT, PROD, CF2, CYCLE and Journal_Line_Desc.
                    if (glObj.GLProcessReportType == "text") {
                        // CYCLE is part of the key, so amounts from different cycles stay on
                        // different lines. Non-P ITSO rows use this same key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND OU='" + dr["OU"].ToString().Trim()
                            + "' AND DEPT='" + dr["DEPT"].ToString().Trim()
                            + "'  AND PROD='" + dr["PROD"].ToString().Trim()
                            + "' AND CF2='" + dr["CF2"].ToString().Trim()
                            + "' AND CYCLE='" + dr["CYCLE"].ToString().Trim()
                            + "'  AND Journal_Line_Desc='" + dr["Journal_Line_Desc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Kept identical to the text key. A change to one ITSO key should be made
                        // in the other, and in both non-P copies, if the groupings are to stay
                        // aligned.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND OU='" + dr["OU"].ToString().Trim()
                            + "' AND DEPT='" + dr["DEPT"].ToString().Trim()
                            + "'  AND PROD='" + dr["PROD"].ToString().Trim()
                            + "' AND CF2='" + dr["CF2"].ToString().Trim()
                            + "' AND CYCLE='" + dr["CYCLE"].ToString().Trim()
                            + "'  AND Journal_Line_Desc='" + dr["Journal_Line_Desc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "AMORE") {
                    // AMORE keys include PayCode and POSTING_DATE whatever the report type, so
                    // lines with different posting dates never merge. The non-P chain has no AMORE
                    // branch, so non-P AMORE rows take the default key there.
                    if (glObj.GLProcessReportType == "text") {
                        // The key is GLType, Debit_Credit, GLCode, Cost_Centre, PayCode and
                        // POSTING_DATE; GLCode is tested twice with the same value.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND POSTING_DATE='" + dr["POSTING_DATE"].ToString().Trim()
                            + "'";
                    } else {
                        // Same as the text key. When IsCustomGLReport is set, a merge through
                        // either key also sums TRAN_AMOUNT at the end of the method.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND POSTING_DATE='" + dr["POSTING_DATE"].ToString().Trim()
                            + "'";
                    }
                } else
                                                        if (glObj.CODE == "ZALSAZO") {
                    // ZALSAZO matches on the GL_Code column, not GLCode. The empty check at the
                    // end of the method still reads GLCode, so dt needs both columns.
                    if (glObj.GLProcessReportType == "text") {
                        // The key is GLType, Debit_Credit, GL_Code and Cost_Centre, in both report
                        // types. Non-P ZALSAZO rows drop Cost_Centre.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GL_Code='" + dr["GL_Code"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GL_Code='" + dr["GL_Code"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    }
                } else
                                                            if (glObj.CODE == "PAN") {
                    // PAN chooses by IsCustomGLReport, not by report type. The non-custom key
                    // includes EMPCODE, giving one line per employee; the custom key is otherwise
                    // the same and merges employees. Both keys also hold POSTING_KEY, Cost_Centre,
                    // SECTION and LINE_ITEM_TEXT. The if and else arms have no braces, so each
                    // covers just the single assignment after it.
                    if(!glObj.IsCustomGLReport)
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "' AND SECTION='" + dr["SECTION"].ToString().Trim()
                        + "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim()
                        + "'";
                    else
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "' AND SECTION='" + dr["SECTION"].ToString().Trim()
                        + "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim()
                        + "'";
                } else if (glObj.CODE == "PAN_CL") {
                    // PAN_CL has no custom or report-type split. It keys on GLType, Debit_Credit,
                    // GLCode, POSTING_KEY, Cost_Centre and LINE_ITEM_TEXT, without PAN's SECTION
                    // and EMPCODE. Its non-P key drops Cost_Centre and then equals the non-P PAN
                    // key.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim()
                        + "'";
                } else
                                                                if (glObj.CODE == "KAER") {
                    // KAER keys on PAYCODE, SECTION, DEPARTMENT and COMPANY in both report types,
                    // and non-P KAER rows use the same key. Only GLType separates P lines from
                    // non-P lines.
                    if (glObj.GLProcessReportType == "text") {
                        // Example: two P credit rows for GL 2100, pay code OT, section S1,
                        // department D2 and company C1 merge; a row differing only in SECTION
                        // stays apart.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND SECTION='" + dr["SECTION"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'";
                    } else {
                        // Same as the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND SECTION='" + dr["SECTION"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'";
                    }
                } else
                                                                    if (glObj.CODE == "TELTEBEX") {
                    // In text output, TELTEBEX also reads glObj.FreeField. Only the exact value
                    // "F2" drops Cost_Centre from the key.
                    if (glObj.GLProcessReportType == "text") {
                        // FreeField is compared case-sensitively and untrimmed; null or any other
                        // value keeps Cost_Centre in the key.
                        if (glObj.FreeField == "F2") {
                            // The key is GLType, Debit_Credit, GLCode and quote-escaped ItemText,
                            // so lines merge across cost centres.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                                + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                                + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                                + "' AND ItemText='" + dr["ItemText"].ToString().Trim().Replace("'", "''")
                                + "'";
                        } else {
                            // With Cost_Centre in the key, each cost centre gets its own line per
                            // item text.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                                + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                                + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                                + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                                + "' AND ItemText='" + dr["ItemText"].ToString().Trim().Replace("'", "''")
                                + "'";
                        }
                    } else {
                        // The non-text key adds PAYCODE and Cost_Centre, and FreeField is not
                        // read. The non-P TELTEBEX branches build these same three keys.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND ItemText='" + dr["ItemText"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CustomGLReportType == "AWS" && glObj.CODE == "BRAVARO") {
                    // The AWS variant must stay ahead of the plain BRAVARO branch, whose test is
                    // true for every row this one accepts. It adds PayCode to the plain BRAVARO
                    // key and ignores report type.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND GLCODE_COST_CENTRE='" + dr["GLCODE_COST_CENTRE"].ToString().Trim()
                            + "' AND GLCODE_PROFIT_CENTRE='" + dr["GLCODE_PROFIT_CENTRE"].ToString().Trim()
                            + "' AND LINE_TEXT='" + dr["LINE_TEXT"].ToString().Trim()
                            + "'";
                } else                                                
                if (glObj.CODE == "BRAVARO") {
                    // Plain BRAVARO builds one key for both report types: GLType, Debit_Credit,
                    // GLCode, DIVISION, GLCODE_COST_CENTRE, GLCODE_PROFIT_CENTRE and LINE_TEXT.
                    if (glObj.GLProcessReportType == "text") {
                        // Non-P BRAVARO rows replace DIVISION and both cost and profit centre
                        // columns with GLCODE_BUSINESS_AREA, so dt needs all of those columns when
                        // both kinds of rows arrive.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND GLCODE_COST_CENTRE='" + dr["GLCODE_COST_CENTRE"].ToString().Trim()
                            + "' AND GLCODE_PROFIT_CENTRE='" + dr["GLCODE_PROFIT_CENTRE"].ToString().Trim()
                            + "' AND LINE_TEXT='" + dr["LINE_TEXT"].ToString().Trim()
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim() 
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() 
                            + "' AND GLCODE_COST_CENTRE='" + dr["GLCODE_COST_CENTRE"].ToString().Trim()
                            + "' AND GLCODE_PROFIT_CENTRE='" + dr["GLCODE_PROFIT_CENTRE"].ToString().Trim()
                            + "' AND LINE_TEXT='" + dr["LINE_TEXT"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "OBLAZA") {
                    // OBLAZA chooses by CustomGLReportType and then by dr's IS_LUMP_SUM flag, so
                    // lump-sum rows and other rows of the same batch follow different keys.
                    if (glObj.CustomGLReportType == "CLAIM") {
                        // IS_LUMP_SUM must be exactly "T" after trimming; any other value,
                        // including empty, takes the itemised key.
                        if (dr["IS_LUMP_SUM"].ToString().Trim() == "T")
                        {
                            // Lump-sum claim rows key only on Debit_Credit, IS_LUMP_SUM and
                            // IS_CCC, with no GLType or GLCode. Example: lump-sum debits of 100,
                            // 200 and 50, each with IS_CCC F, end as one row with ShowDebit 350.
                            // That row keeps the GL code and other columns of whichever of them
                            // was appended first.
                            dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND IS_LUMP_SUM ='" + dr["IS_LUMP_SUM"].ToString().Trim()
                            + "' AND IS_CCC ='" + dr["IS_CCC"].ToString().Trim()
                            + "'";
                        }
                        else
                        {
                            // Non-lump-sum claim rows stay apart per employee and per
                            // ID_FOR_INDIVIDUAL_CLAIM, within the same side, GL code and pay code.
                            // GLType is not tested. The non-P CLAIM branch builds the same two
                            // keys.
                            dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND EMPCODE = '" + dr["EMPCODE"].ToString().Trim()
                            + "' AND ID_FOR_INDIVIDUAL_CLAIM = '" + dr["ID_FOR_INDIVIDUAL_CLAIM"].ToString().Trim()
                            + "'";
                        }
                    } else {
                        // Outside CLAIM, OBLAZA P rows still split on IS_LUMP_SUM, with the same
                        // exact "T" test.
                        if (dr["IS_LUMP_SUM"].ToString().Trim() == "T")
                        {
                            // Here lump-sum rows key only on Debit_Credit and IS_LUMP_SUM. All
                            // lump-sum debits become one line and all lump-sum credits another,
                            // whatever their IS_CCC or GL code.
                            dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND IS_LUMP_SUM ='" + dr["IS_LUMP_SUM"].ToString().Trim()
                            + "'";
                        }
                        else
                        {
                            // Other OBLAZA P rows key on GLType, Debit_Credit, GLCode, the
                            // quote-escaped LineDesc and Cost_Centre. The matching non-P branch
                            // uses PayCode and Category instead.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                        }
                    }
                } else if (glObj.CODE == "SMIT") {
                    // SMIT picks one of five keys by CustomGLReportType, using exact comparisons
                    // with no trimming or upper-casing, unlike ACCOR and DRAVOVEX below. A null or
                    // unlisted type takes the last SMIT key. The non-P SMIT branches build the
                    // same five keys.
                    if (glObj.CustomGLReportType == "SMITSMY")
                    {
                        // The SMITSMY key adds FINANCIAL_COMPANY, TRANS_REF, BUSINESS_UNITS,
                        // ProfitAndCostCentre, the quote-escaped LineDesc and LineOrder to GLType,
                        // side and GL code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND FINANCIAL_COMPANY='" + dr["FINANCIAL_COMPANY"].ToString().Trim()
                            + "' AND TRANS_REF='" + dr["TRANS_REF"].ToString().Trim()
                            + "' AND BUSINESS_UNITS='" + dr["BUSINESS_UNITS"].ToString().Trim()
                            + "' AND ProfitAndCostCentre='" + dr["ProfitAndCostCentre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND LineOrder='" + dr["LineOrder"].ToString().Trim()
                            + "'";
                    }
                    else if (glObj.CustomGLReportType == "SMITSEC")
                    {
                        // The SMITSEC key uses Project, Activity, SundryCost, INFORLN_NO and
                        // FINANCIAL_COMPANY. It has no PayCode, so pay codes on the same project
                        // and activity merge.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Project='" + dr["Project"].ToString().Trim()
                            + "' AND Activity='" + dr["Activity"].ToString().Trim()
                            + "' AND SundryCost='" + dr["SundryCost"].ToString().Trim()
                            + "' AND INFORLN_NO='" + dr["INFORLN_NO"].ToString().Trim()
                            + "' AND FINANCIAL_COMPANY='" + dr["FINANCIAL_COMPANY"].ToString().Trim()
                            + "'";
                    }
                    else if (glObj.CustomGLReportType == "CostCentre")
                    {
                        // CostCentre is a type name matched exactly. It adds Cost_Centre to the
                        // last SMIT key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND LineOrder='" + dr["LineOrder"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    }
                    else if (glObj.CustomGLReportType == "DIM2")
                    {
                        // DIM2 adds the DIM2 column to the last SMIT key in place of the
                        // Cost_Centre that the CostCentre type adds.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND LineOrder='" + dr["LineOrder"].ToString().Trim()
                            + "' AND DIM2='" + dr["DIM2"].ToString().Trim()
                            + "'";
                    }
                    else
                    {
                        // This key, used for any other type, is GLType, Debit_Credit, GLCode,
                        // PayCode and LineOrder. Lines merge across cost centres and DIM2 values.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND LineOrder='" + dr["LineOrder"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "HIP") {
                    // HIP uses one key for all report types: GLType, Debit_Credit, GLCode,
                    // COST_CENTRE and LineDesc. The non-P HIP branches are the same.
                    if (glObj.GLProcessReportType == "text") {
                        // Example: P debit rows with description Meal allowance in COST_CENTRE K1
                        // merge, while the same description in K2 starts a second line.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else
                                                                if (glObj.CODE == "RES") {
                    // RES text output puts the Amount1 column into the key, so lines merge only
                    // when Amount1 agrees as well. Other output leaves Amount1 out.
                    if (glObj.GLProcessReportType == "text") {
                        // EMPCODE and COST_CENTRE are in this key, so each employee and cost
                        // centre get a line of their own. Non-P RES text rows drop EMPCODE,
                        // COST_CENTRE and Amount1, leaving GLType, side, GL code, CATEGORY and
                        // LineDescription.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                            + "' AND LineDescription='" + dr["LineDescription"].ToString().Trim()
                            + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND Amount1='" + dr["Amount1"].ToString().Trim()
                            + "'";
                    } else {
                        // The non-text RES key is the text key without Amount1.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim() 
                            + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                            + "' AND LineDescription='" + dr["LineDescription"].ToString().Trim()
                            + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "'";
                    }
                } else
                if (glObj.CODE == "ST") {
                    // ST keys on GL_Account and two description columns, both with quotes doubled,
                    // in both report types. Non-P ST uses the same key.
                    if (glObj.GLProcessReportType == "text") {
                        // Two lines with one GL_Account but different GLDescription stay apart.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim()
                            + "' AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''")
                            + "' AND GLDescription='" + dr["GLDescription"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim()
                            + "' AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''")
                            + "' AND GLDescription='" + dr["GLDescription"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else
                                                                    if (glObj.CODE == "NIPPON") {
                    // NIPPON keys on PK, BusA, COST_CENTRE, Cost_Ctr and TEXT in every report
                    // type. Non-P NIPPON rows drop COST_CENTRE but keep Cost_Ctr, so dt needs both
                    // differently named columns.
                    if (glObj.GLProcessReportType == "text") {
                        // TEXT has its single quotes doubled, the only escaped value in this key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PK='" + dr["PK"].ToString().Trim()
                            + "' AND BusA='" + dr["BusA"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND Cost_Ctr='" + dr["Cost_Ctr"].ToString().Trim()
                            + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PK='" + dr["PK"].ToString().Trim()
                            + "' AND BusA='" + dr["BusA"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND Cost_Ctr='" + dr["Cost_Ctr"].ToString().Trim()
                            + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else
                                                                        if (glObj.CODE == "GARVOVAN") {
                    // GARVOVAN has four keys: one each for the exact report types text, splittext
                    // and customexcel, and a fallback for any other value. The non-P GARVOVAN
                    // branches build the same four keys.
                    if (glObj.GLProcessReportType == "text") {
                        // The text key is GLType, Debit_Credit, GLCode, SAP_COMPANYAREACODE,
                        // SAPCODE, SAP_INTERNALCODE and the quote-escaped GL_MEMOLINE.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim()
                            + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                            + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                            + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                    else if (glObj.GLProcessReportType == "splittext") {
                        // splittext adds CATEGORY to the text key, so lines also split by
                        // category.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim()
                            + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                            + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                            + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                            + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else if (glObj.GLProcessReportType == "customexcel") {
                        // customexcel uses a different column set: COST_CENTRE, DEPARTMENT,
                        // SAPCODE, LineSorting and LineDesc, without the SAP company-area and
                        // internal codes or GL_MEMOLINE.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                            + "' AND LineSorting='" + dr["LineSorting"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                    } else {
                        // The fallback key is the text key with COST_CENTRE added.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim()
                            + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                            + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                            + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else
                                                                            if (glObj.CODE == "HNF") {
                    // HNF text output lets dr's CYCLE choose the key. Other output keys on
                    // Cost_Centre beside GLType, side and GL code.
                    if (glObj.GLProcessReportType == "text") {
                        // CYCLE must be exactly "B" after trimming for IS_FUNDING to join the key.
                        if (dr["CYCLE"].ToString().Trim() == "B")
                        {
                            // LineDesc has both single quotes and @ characters doubled before it
                            // is placed in the filter. IS_FUNDING goes in without ToString or
                            // Trim, so its value is concatenated as it stands, and a DBNull
                            // becomes an empty literal. The missing space between the quote and
                            // AND is accepted by the parser.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND DIM1_CostCenter='" + dr["DIM1_CostCenter"].ToString().Trim()
                            + "' AND DIM2_Activity='" + dr["DIM2_Activity"].ToString().Trim()
                            + "' AND DIM3_Fund='" + dr["DIM3_Fund"].ToString().Trim()
                            + "' AND DIM6_DEPT='" + dr["DIM6_DEPT"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''").Replace("@", "@@")
                            + "'AND IS_FUNDING = '" + dr["IS_FUNDING"] + "'";
                        }
                        else
                        {
                            // Other cycles key on the four DIM columns and LineDesc, without
                            // IS_FUNDING. The non-P HNF text keys leave out the DIM columns
                            // altogether.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND DIM1_CostCenter='" + dr["DIM1_CostCenter"].ToString().Trim()
                            + "' AND DIM2_Activity='" + dr["DIM2_Activity"].ToString().Trim()
                            + "' AND DIM3_Fund='" + dr["DIM3_Fund"].ToString().Trim()
                            + "' AND DIM6_DEPT='" + dr["DIM6_DEPT"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''").Replace("@", "@@")
                            + "'";
                        }
                    } else {
                        // The non-text HNF key has no DIM columns or description. The non-P
                        // non-text key is identical.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    }
                } else
                                                                                if (glObj.CODE == "APBS") {
                    // APBS keys on fourteen columns in both report types, using GL_Account where
                    // other codes use GLCode and ending with KEY. The non-P APBS keys leave out
                    // KEY.
                    if (glObj.GLProcessReportType == "text") {
                        // Remark is the one value with quotes doubled. Because GLCode is not in
                        // this key, the GLCode column matters only for the empty check when a row
                        // is appended.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim()
                            + "' AND Remark='" + dr["Remark"].ToString().Trim().Replace("'", "''")
                            + "' AND Subledger='" + dr["Subledger"].ToString().Trim()
                            + "' AND Subledger_Type='" + dr["Subledger_Type"].ToString().Trim()
                            + "' AND COType2B='" + dr["COType2B"].ToString().Trim()
                            + "' AND CO2BrandLineExtnPackTy='" + dr["CO2BrandLineExtnPackTy"].ToString().Trim()
                            + "' AND COType3T='" + dr["COType3T"].ToString().Trim()
                            + "' AND CO3TradingPartner='" + dr["CO3TradingPartner"].ToString().Trim()
                            + "' AND COType4M_C='" + dr["COType4M_C"].ToString().Trim()
                            + "' AND CO4MovementType_Channel='" + dr["CO4MovementType_Channel"].ToString().Trim()
                            + "' AND KEY='" + dr["KEY"].ToString().Trim()
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim()
                            + "' AND Remark='" + dr["Remark"].ToString().Trim().Replace("'", "''")
                            + "' AND Subledger='" + dr["Subledger"].ToString().Trim()
                            + "' AND Subledger_Type='" + dr["Subledger_Type"].ToString().Trim()
                            + "' AND COType2B='" + dr["COType2B"].ToString().Trim()
                            + "' AND CO2BrandLineExtnPackTy='" + dr["CO2BrandLineExtnPackTy"].ToString().Trim()
                            + "' AND COType3T='" + dr["COType3T"].ToString().Trim()
                            + "' AND CO3TradingPartner='" + dr["CO3TradingPartner"].ToString().Trim()
                            + "' AND COType4M_C='" + dr["COType4M_C"].ToString().Trim()
                            + "' AND CO4MovementType_Channel='" + dr["CO4MovementType_Channel"].ToString().Trim()
                            + "' AND KEY='" + dr["KEY"].ToString().Trim()
                            + "'";
                    }
                } else
                                                                                    if (glObj.CODE == "UEMS") {
                    // UEMS filters on GLCODE written in capitals and ignores report type. Non-P
                    // UEMS builds the same key.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCODE='" + dr["GLCODE"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                } else if (glObj.CODE == "CBTL") {
                    // CBTL has no GLType in its key, and the non-P CBTL key is identical. A P row
                    // can therefore be summed into a non-P row already in dt, and the other way
                    // round.
                    if (glObj.GLProcessReportType == "text") {
                        // The fourteen columns include EMPCODE, PAYCODE, INVOICE and DOCUMENT, so
                        // lines stay apart per employee and per document.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND DMALLOCATION='" + dr["DMALLOCATION"].ToString().Trim()
                            + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim()
                            + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim()
                            + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim()
                            + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim()
                            + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim()
                            + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim()
                            + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND DMALLOCATION='" + dr["DMALLOCATION"].ToString().Trim()
                            + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim()
                            + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim()
                            + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim()
                            + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim()
                            + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim()
                            + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim()
                            + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "TALNONO") {
                    // None of the TALNONO keys holds GLType, so P and non-P rows can meet on one
                    // line when their key columns agree.
                    if (glObj.GLProcessReportType == "text") {
                        // The text key uses Business, Industry and Cost_Center, which is a
                        // different column from the Cost_Centre of the non-text key. The non-P
                        // text key instead uses CATEGORY and drops Debit_Credit.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Business='" + dr["Business"].ToString().Trim()
                            + "' AND Industry='" + dr["Industry"].ToString().Trim()
                            + "' AND Cost_Center='" + dr["Cost_Center"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // The non-text key is GLCode, Debit_Credit, Cost_Centre and LineDesc. The
                        // non-P non-text key has no Debit_Credit, so there debits and credits with
                        // one GL code, cost centre and description share a line.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") {
                    // GHOTEL and YORK share all three keys. None holds GLType, so P and non-P rows
                    // can merge.
                    if (glObj.GLProcessReportType == "text") {
                        // Text output matches on GLCODEDesc, not LineDesc. The non-P text key uses
                        // LineDesc instead.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND GLCODEDesc='" + dr["GLCODEDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else if (glObj.GLProcessReportType == "customexcel") {
                        // customexcel adds REPORT_GROUP and REPORT_ORDER, both quote-escaped, to
                        // the non-text key.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND REPORT_GROUP='" + dr["REPORT_GROUP"].ToString().Trim().Replace("'", "''")
                            + "' AND REPORT_ORDER='" + dr["REPORT_ORDER"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // The fallback key is GLCode, Debit_Credit, Cost_Centre and LineDesc, the
                        // same as the non-P fallback.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "ACCOR" && glObj.IsCustomGLReport) {
                    // ACCOR is handled here only when IsCustomGLReport is set. CustomGLReportType
                    // is trimmed and upper-cased, so " payroll" counts as PAYROLL, and it must not
                    // be null on this path. A type outside PAYROLL, BONUACCRU and ANNUACCRU sets
                    // no filter, so the view keeps the RowFilter left by the previous call.
                    if (glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                    {
                        // The PAYROLL key has fourteen columns, including PayCode,
                        // CONTRACT_CURRENCY, T10 and CurrencyType. Classification_Desc is
                        // quote-escaped but not trimmed. A match on this key also sums BaseAmount
                        // at the end of the method.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND CONTRACT_CURRENCY = '" + dr["CONTRACT_CURRENCY"].ToString().Trim()
                            + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''")
                            + "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim()
                            + "' AND DIVISION = '" + dr["DIVISION"].ToString().Trim()
                            + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim()
                            + "' AND T10 = '" + dr["T10"].ToString().Trim()
                            + "' AND CurrencyType = '" + dr["CurrencyType"].ToString().Trim()
                            + "' ";
                    }
                    else if (glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" || glObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU")
                    {
                        // The accrual types drop PayCode and T10 from the payroll key. BaseAmount
                        // is not summed for them.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''")
                            + "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim()
                            + "' AND DIVISION = '" + dr["DIVISION"].ToString().Trim()
                            + "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim()
                            + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND CONTRACT_CURRENCY = '" + dr["CONTRACT_CURRENCY"].ToString().Trim()
                            + "' AND CurrencyType = '" + dr["CurrencyType"].ToString().Trim()
                            + "' ";
                    }
                } else if (glObj.CODE == "DRAVOVEX" && glObj.IsCustomGLReport) {
                    // DRAVOVEX follows ACCOR's pattern with smaller keys. The same rules apply on
                    // a null type and on a type that sets no filter.
                    if (glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL") {
                        // This PAYROLL key has no DIVISION, CONTRACT_CURRENCY, T10 or
                        // CurrencyType, unlike ACCOR's. A match sums BaseAmount.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                         + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                         + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                         + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                         + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                         + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                         + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''")
                         + "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim()
                         + "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim()
                         + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''")
                         + "'";
                    }
                    else if (glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" || glObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU")
                    {
                        // This accrual key keeps Cost_Centre and CONTRACT_CURRENCY. The non-P
                        // DRAVOVEX accrual key has neither.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''")
                            + "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim()
                            + "' AND DIVISION = '" + dr["DIVISION"].ToString().Trim()
                            + "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim()
                            + "' AND CONTRACT_CURRENCY = '" + dr["CONTRACT_CURRENCY"].ToString().Trim()
                            + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''")
                            + "' ";
                    }
                } else if (glObj.CODE == "MELRARA") {
                    // MELRARA keys on GLCode, Debit_Credit, COST_CENTRE_CODE, LineDesc and
                    // ACC_NAME, without GLType. The non-P MELRARA key is the same, so P and non-P
                    // rows can share a line.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND COST_CENTRE_CODE='" + dr["COST_CENTRE_CODE"].ToString().Trim()
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "' AND ACC_NAME='" + dr["ACC_NAME"].ToString().Trim()
                       + "'";
                } else if (glObj.CODE == "DMES") {
                    // DMES P rows key on GLType, ACCOUNT_NUMBER, the quote-escaped REMARK,
                    // Debit_Credit and ID_FOR_SPLIT. Unlike non-P DMES, IS_SPLIT is not read here
                    // and EMPCODE never joins the key.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                       + "' AND ACCOUNT_NUMBER = '" + dr["ACCOUNT_NUMBER"].ToString().Trim()
                       + "' AND REMARK='" + dr["REMARK"].ToString().Trim().Replace("'", "''")
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND ID_FOR_SPLIT='" + dr["ID_FOR_SPLIT"].ToString().Trim()
                       + "'";
                } else if (glObj.CODE == "PLPP") {
                    // PLPP has no branch in the non-P chain, so its non-P rows take the default
                    // key.
                    if (glObj.GLProcessReportType == "text") {
                        // The text key is GLType, Debit_Credit, GLCode and COST_CENTRE.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "'";
                    } else {
                        // Non-text adds PayCode and Category, so each pay code and category gets
                        // its own line within a cost centre.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "SABRE") {
                    // SABRE builds the same four-column key, GLType, GLCode, Debit_Credit and
                    // Cost_Centre, for both report types and in both chains.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "SYLABEX") {
                    // SYLABEX P rows always include IS_SPLIT and EMPCODE, while non-P rows add
                    // EMPCODE only when IS_SPLIT is T. There is no GLType, so P and non-P split
                    // rows of one employee can share a line.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim()
                       + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                       + "'";
                } else if (glObj.CODE == "SCC") {
                    // SCC matches on CST_ACC instead of GLCode. Text output adds REF.
                    if (glObj.GLProcessReportType == "text") {
                        // The text key is GLType, Debit_Credit, CST_ACC, REF and the quote-escaped
                        // LineDesc.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND CST_ACC='" + dr["CST_ACC"].ToString().Trim()
                            + "' AND REF='" + dr["REF"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                    } else {
                        // Without REF, lines with different references merge when account, side
                        // and description agree.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND CST_ACC='" + dr["CST_ACC"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CODE == "SASS") {
                    // SASS P rows pick a key by dr's IS_SPLIT. Neither key holds GLType.
                    if (dr["IS_SPLIT"].ToString().Trim() == "T")
                    {
                        // Split rows stay apart per employee and per quote-escaped
                        // PAYCODE_DESCRIPTION. IS_SPLIT='T' in the key keeps them from joining
                        // unsplit rows.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                        + "' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim()
                        + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                        + "' AND PAYCODE_DESCRIPTION='" + dr["PAYCODE_DESCRIPTION"].ToString().Trim().Replace("'", "''")
                        + "'";
                    }
                    else
                    {
                        // Unsplit rows merge per GL code, side and COST_CENTRE. Their own IS_SPLIT
                        // value is in the key, so they never join a split row.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                        + "' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim()
                        + "'";
                    }
                } else if (glObj.CODE == "BRH") {
                    // BRH P rows key on REPORT_SECTION, REPORT_SECTION_ORDER and the quote-escaped
                    // COMMENTS, with no report-type or custom split.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND REPORT_SECTION='" + dr["REPORT_SECTION"].ToString().Trim()
                        + "' AND REPORT_SECTION_ORDER='" + dr["REPORT_SECTION_ORDER"].ToString().Trim()
                        + "' AND COMMENTS='" + dr["COMMENTS"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "LPMK") {
                    // LPMK has neither Debit_Credit nor GLType in its key. Example: a debit row
                    // with ShowDebit 100 and ShowCredit 0, and a credit row with ShowDebit 0 and
                    // ShowCredit 40, sharing GL code, cost centre and description, end as one row
                    // holding 100 and 40. That row carries the Debit_Credit of whichever was
                    // appended first.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                    + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                    + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                    + "'";
                } else if (glObj.CODE == "TLM") {
                    // TLM keys on Cost_Centre, DIV_MAPCODE, DESCRIPTION, SPLIT_TYPE and the
                    // quote-escaped LineDesc. The non-P TLM key is the same.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                       + "' AND DIV_MAPCODE='" + dr["DIV_MAPCODE"].ToString().Trim()
                       + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim()
                       + "' AND SPLIT_TYPE='" + dr["SPLIT_TYPE"].ToString().Trim()
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "SDIC") {
                    // SDIC quote-escapes every value after GLCode and Debit_Credit. Non-P SDIC
                    // keeps only ACC_CODE, TRANS_REF, TRANS_DES and ANALYSISL1 of these, so non-P
                    // lines merge across ANALYSISL2 to ANALYSISL5 and MISCDES1.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND ACC_CODE='" + dr["ACC_CODE"].ToString().Trim().Replace("'", "''")
                       + "' AND TRANS_REF='" + dr["TRANS_REF"].ToString().Trim().Replace("'", "''")
                       + "' AND TRANS_DES='" + dr["TRANS_DES"].ToString().Trim().Replace("'", "''")
                       + "' AND ANALYSISL1='" + dr["ANALYSISL1"].ToString().Trim().Replace("'", "''")
                       + "' AND ANALYSISL2='" + dr["ANALYSISL2"].ToString().Trim().Replace("'", "''")
                       + "' AND ANALYSISL3='" + dr["ANALYSISL3"].ToString().Trim().Replace("'", "''")
                       + "' AND ANALYSISL4='" + dr["ANALYSISL4"].ToString().Trim().Replace("'", "''")
                       + "' AND ANALYSISL5='" + dr["ANALYSISL5"].ToString().Trim().Replace("'", "''")
                       + "' AND MISCDES1='" + dr["MISCDES1"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "NBSG") {
                    // NBSG adds ACCOUNT and DESCRIPTION, both quote-escaped. Non-P NBSG is the
                    // same.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim().Replace("'", "''")
                       + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "PANDORA") {
                    // PANDORA adds ACCOUNT_TYPE, LEDGER_DIMENSION and TXT, all quote-escaped.
                    // Non-P rows build the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND ACCOUNT_TYPE='" + dr["ACCOUNT_TYPE"].ToString().Trim().Replace("'", "''")
                       + "' AND LEDGER_DIMENSION='" + dr["LEDGER_DIMENSION"].ToString().Trim().Replace("'", "''")
                       + "' AND TXT='" + dr["TXT"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "KDF") {
                    // KDF adds Cost_Centre, ACCOUNT_DESCRIPTION and CUSTOM_LINE_DESCRIPTION, all
                    // quote-escaped. Non-P rows build the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                       + "' AND ACCOUNT_DESCRIPTION='" + dr["ACCOUNT_DESCRIPTION"].ToString().Trim().Replace("'", "''")
                       + "' AND CUSTOM_LINE_DESCRIPTION='" + dr["CUSTOM_LINE_DESCRIPTION"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "UCT") {
                    // UCT adds COMPANY_CODE, Cost_Centre, PROFIT_CENTER, LineDesc and TEXT. Non-P
                    // rows build the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND COMPANY_CODE='" + dr["COMPANY_CODE"].ToString().Trim().Replace("'", "''")
                       + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                       + "' AND PROFIT_CENTER='" + dr["PROFIT_CENTER"].ToString().Trim().Replace("'", "''")
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "CYVEFEN") {
                    // CYVEFEN keys on both ORIGINAL_OUTLET and OUTLET, among others, so lines
                    // moved to another outlet stay apart from those still at their first one.
                    // Non-P rows build the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                       + "' AND DOCUMENT_NO='" + dr["DOCUMENT_NO"].ToString().Trim().Replace("'", "''")
                       + "' AND ACCOUNT_TYPE='" + dr["ACCOUNT_TYPE"].ToString().Trim().Replace("'", "''")
                       + "' AND ACCOUNT_NO='" + dr["ACCOUNT_NO"].ToString().Trim().Replace("'", "''")
                       + "' AND ACCOUNT_NAME='" + dr["ACCOUNT_NAME"].ToString().Trim().Replace("'", "''")
                       + "' AND ORIGINAL_OUTLET='" + dr["ORIGINAL_OUTLET"].ToString().Trim().Replace("'", "''")
                       + "' AND OUTLET='" + dr["OUTLET"].ToString().Trim().Replace("'", "''")
                       + "' AND ACTIVITY='" + dr["ACTIVITY"].ToString().Trim().Replace("'", "''")
                       + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "GEPL") {
                    // GEPL keys on both SUB_DEPARTMENT and SUB_DEPT, distinct columns that dt must
                    // both hold. NAME_ON_LINE is trimmed but not escaped. Non-P rows build the
                    // same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND NAME_ON_LINE='" + dr["NAME_ON_LINE"].ToString().Trim()
                       + "' AND SUB_DEPARTMENT='" + dr["SUB_DEPARTMENT"].ToString().Trim().Replace("'", "''")
                       + "' AND SUB_DEPT='" + dr["SUB_DEPT"].ToString().Trim().Replace("'", "''")
                       + "' AND NAME='" + dr["NAME"].ToString().Trim().Replace("'", "''")
                       + "' AND GL_CODE_INTERNAL_ID='" + dr["GL_CODE_INTERNAL_ID"].ToString().Trim().Replace("'", "''")
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "WLE") {
                    // WLE adds VAR_PROJ, AU, PROJECT, TEXT and TAX_CODE. Non-P rows build the same
                    // key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND VAR_PROJ='" + dr["VAR_PROJ"].ToString().Trim()
                       + "' AND AU='" + dr["AU"].ToString().Trim().Replace("'", "''")
                       + "' AND PROJECT='" + dr["PROJECT"].ToString().Trim().Replace("'", "''")
                       + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                       + "' AND TAX_CODE='" + dr["TAX_CODE"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "TUAS") {
                    // TUAS adds Cost_Centre and the quote-escaped FIELD. Non-P rows build the same
                    // key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                       + "' AND FIELD='" + dr["FIELD"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "DALNETO") {
                    // DALNETO adds DEPT and LineDesc. Non-P rows build the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND DEPT='" + dr["DEPT"].ToString().Trim()
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "RSS") {
                    // RSS adds header text, reference, company, department, COST_CENTER,
                    // GL_Account, TEXT and LineDesc, all quote-escaped. Non-P rows build the same
                    // key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND HEADER_TEXT='" + dr["HEADER_TEXT"].ToString().Trim().Replace("'", "''")
                       + "' AND REF='" + dr["REF"].ToString().Trim().Replace("'", "''")
                       + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim().Replace("'", "''")
                       + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim().Replace("'", "''")
                       + "' AND COST_CENTER='" + dr["COST_CENTER"].ToString().Trim().Replace("'", "''")
                       + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim().Replace("'", "''")
                       + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "AWAC") {
                    // AWAC adds business area, cost-centre and profit map codes, and
                    // LINE_ITEM_TEXT. Non-P rows build the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND BUSINESS_AREA='" + dr["BUSINESS_AREA"].ToString().Trim().Replace("'", "''")
                       + "' AND COST_CENTER_MAPCODE='" + dr["COST_CENTER_MAPCODE"].ToString().Trim().Replace("'", "''")
                       + "' AND PROFIT_MAPCODE='" + dr["PROFIT_MAPCODE"].ToString().Trim().Replace("'", "''")
                       + "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "TSA_SAP") {
                    // TSA_SAP adds Cost_Centre, Cost_Centre_Desc and DESCRIPTION. Non-P rows build
                    // the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                       + "' AND Cost_Centre_Desc='" + dr["Cost_Centre_Desc"].ToString().Trim().Replace("'", "''")
                       + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "TSA_DIS") {
                    // TSA_DIS splits on report type, and both keys leave out GLType. The non-P
                    // TSA_DIS branches are the same.
                    if (glObj.GLProcessReportType == "text") {
                        // The text key uses company code and map code, three cost-center parts C1
                        // to C3, and CUSTOM_DESCRIPTION.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND COMPANY_CODE='" + dr["COMPANY_CODE"].ToString().Trim().Replace("'", "''")
                            + "' AND COMPANY_MAPCODE='" + dr["COMPANY_MAPCODE"].ToString().Trim().Replace("'", "''")
                            + "' AND COST_CENTER_C1='" + dr["COST_CENTER_C1"].ToString().Trim().Replace("'", "''")
                            + "' AND COST_CENTER_C2='" + dr["COST_CENTER_C2"].ToString().Trim().Replace("'", "''")
                            + "' AND COST_CENTER_C3='" + dr["COST_CENTER_C3"].ToString().Trim().Replace("'", "''")
                            + "' AND CUSTOM_DESCRIPTION='" + dr["CUSTOM_DESCRIPTION"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // The other key merges per DEPARTMENT and Cost_Centre only, beside GL code
                        // and side.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim().Replace("'", "''")
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "GALLAVAN") {
                    // GALLAVAN's P key holds, among others, ORI_PAYCODE, AddDescription1 to
                    // AddDescription10, the original amount ORI_AMT and IS_CLAIM_GST. Lines with
                    // different original amounts therefore never merge. The non-P key drops
                    // ORI_PAYCODE and AddDescription2 to AddDescription10.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND Department='" + dr["Department"].ToString().Trim().Replace("'", "''")
                       + "' AND JournalType='" + dr["JournalType"].ToString().Trim().Replace("'", "''")
                       + "' AND TransactionRef='" + dr["TransactionRef"].ToString().Trim().Replace("'", "''")
                       + "' AND AccountingPeriod='" + dr["AccountingPeriod"].ToString().Trim().Replace("'", "''")
                       + "' AND TransDate='" + dr["TransDate"].ToString().Trim().Replace("'", "''")
                       + "' AND SalesCounter='" + dr["SalesCounter"].ToString().Trim().Replace("'", "''")
                       + "' AND TicketType='" + dr["TicketType"].ToString().Trim().Replace("'", "''")
                       + "' AND CustomerMix='" + dr["CustomerMix"].ToString().Trim().Replace("'", "''")
                       + "' AND RetailOutlet='" + dr["RetailOutlet"].ToString().Trim().Replace("'", "''")
                       + "' AND GST='" + dr["GST"].ToString().Trim().Replace("'", "''")
                       + "' AND EventType='" + dr["EventType"].ToString().Trim().Replace("'", "''")
                       + "' AND TransType='" + dr["TransType"].ToString().Trim().Replace("'", "''")
                       + "' AND Description='" + dr["Description"].ToString().Trim().Replace("'", "''")
                       + "' AND ORI_PAYCODE='" + dr["ORI_PAYCODE"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription1='" + dr["AddDescription1"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription2='" + dr["AddDescription2"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription3='" + dr["AddDescription3"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription4='" + dr["AddDescription4"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription5='" + dr["AddDescription5"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription6='" + dr["AddDescription6"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription7='" + dr["AddDescription7"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription8='" + dr["AddDescription8"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription9='" + dr["AddDescription9"].ToString().Trim().Replace("'", "''")
                       + "' AND AddDescription10='" + dr["AddDescription10"].ToString().Trim().Replace("'", "''")
                       + "' AND ORI_AMT='" + dr["ORI_AMT"].ToString().Trim().Replace("'", "''")
                       + "' AND IS_CLAIM_GST='" + dr["IS_CLAIM_GST"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "CALDAREN") {
                    // CALDAREN adds COST_CENTER, TAX_CODE, BUSINESS_AREA, PROFIT_CENTER and TEXT.
                    // Non-P rows build the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() 
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                       + "' AND COST_CENTER='" + dr["COST_CENTER"].ToString().Trim().Replace("'", "''")
                       + "' AND TAX_CODE='" + dr["TAX_CODE"].ToString().Trim().Replace("'", "''")
                       + "' AND BUSINESS_AREA='" + dr["BUSINESS_AREA"].ToString().Trim().Replace("'", "''")
                       + "' AND PROFIT_CENTER='" + dr["PROFIT_CENTER"].ToString().Trim().Replace("'", "''")
                       + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "TLL") {
                    // TLL names its cost centre column in lower case, cost_centre. Non-P TLL
                    // builds the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND cost_centre='" + dr["cost_centre"].ToString().Trim().Replace("'", "''")
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "WICA") {
                    // WICA adds the reverse-entry flag and date, so entries with different
                    // reversal settings stay apart. Non-P rows build the same key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND cost_centre='" + dr["cost_centre"].ToString().Trim().Replace("'", "''")
                       + "' AND ACCOUNT_TYPE='" + dr["ACCOUNT_TYPE"].ToString().Trim().Replace("'", "''")
                       + "' AND TRANSACTION_TEXT='" + dr["TRANSACTION_TEXT"].ToString().Trim().Replace("'", "''")
                       + "' AND REVERSE_ENTRY='" + dr["REVERSE_ENTRY"].ToString().Trim().Replace("'", "''")
                       + "' AND REVERSE_DATE='" + dr["REVERSE_DATE"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "WELRINEX") {
                    // WELRINEX text output uses a long posting key without GLType. Other output
                    // keys on GLType, COST_CENTRE and LineDesc.
                    if (glObj.GLProcessReportType == "text") {
                        // This key includes LOGIN_EMPLOYEE_NO and POSTING_KEY, so each posting key
                        // and each value of that column get their own line. The non-P WELRINEX
                        // text key is identical.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND NO='" + dr["NO"].ToString().Trim().Replace("'", "''")
                            + "' AND INDICATOR='" + dr["INDICATOR"].ToString().Trim().Replace("'", "''")
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim().Replace("'", "''")
                            + "' AND DOCUMENT_TYPE='" + dr["DOCUMENT_TYPE"].ToString().Trim().Replace("'", "''")
                            + "' AND REFERENCE_NO='" + dr["REFERENCE_NO"].ToString().Trim().Replace("'", "''")
                            + "' AND HEADER_TEXT='" + dr["HEADER_TEXT"].ToString().Trim().Replace("'", "''")
                            + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim().Replace("'", "''")
                            + "' AND PROFIT_CENTRE='" + dr["PROFIT_CENTRE"].ToString().Trim().Replace("'", "''")
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                            + "' AND LOGIN_EMPLOYEE_NO='" + dr["LOGIN_EMPLOYEE_NO"].ToString().Trim().Replace("'", "''")
                            + "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // The non-P WELRINEX non-text key leaves out COST_CENTRE.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "SAS") {
                    // SAS keys on MAPCODE and Category as well as LineDesc. Non-P SAS drops
                    // MAPCODE and Category.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                       + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND MAPCODE='" + dr["MAPCODE"].ToString().Trim()
                       + "' AND Category='" + dr["Category"].ToString().Trim()
                       + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else if (glObj.CODE == "AESEN") {
                    // AESEN P rows leave out GLType, while non-P AESEN rows include it. A non-P
                    // row can therefore find only another non-P row, but a P row can find either.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND REFERENCE='" + dr["REFERENCE"].ToString().Trim().Replace("'", "''")
                       + "' AND COST_CENTRE_MAPCODE='" + dr["COST_CENTRE_MAPCODE"].ToString().Trim().Replace("'", "''")
                       + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                       + "'";
                } else {
                    // The default branch covers codes named nowhere above. It also covers CHEERSC,
                    // CYVITRA, ACCOR and DRAVOVEX when IsCustomGLReport is false. The non-P
                    // default keys are identical.
                    if (glObj.GLProcessReportType == "text") {
                        // Text output merges per GLType, side and GL code. Example: three P debit
                        // rows of 50, 60 and 70 for GL 4000 become one line of 180.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                    } else {
                        // Other output also splits by PayCode and Category.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "'";
                    }
                }
            } else {
                // The chain for rows whose GLType is not "P" is matched the same way, by exact
                // CODE tests in order. Its keys often hold fewer columns than the P keys for the
                // same code, which makes non-P lines coarser.
                if (glObj.CODE == "GARVILIO") {
                    if (glObj.GLProcessReportType == "text") {
                        // Same six columns as the P GARVILIO text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim() + "'";
                    } else {
                        // Same seven columns as the P GARVILIO non-text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "ADCO") {
                    // The non-P ADCO key is GLType, Debit_Credit, GLCode and COMPANY, so non-P
                    // rows merge across cost centres and departments.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'";
                } else if (glObj.CODE == "STAD") {
                    // Identical to the P STAD key.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'";
                } else if (glObj.CODE == "BS") {
                    // Non-P BS keeps the report-type split.
                    if (glObj.GLProcessReportType == "text") {
                        // Text output merges non-P BS rows per GLType, side and GL code only.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                    } else {
                        // Identical to the P BS non-text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "COND") {
                    // The non-P COND keys drop Cost_Centre but keep LineDesc.
                    if (glObj.GLProcessReportType == "text") {
                        // The key is GLType, Debit_Credit, GLCode and the quote-escaped LineDesc.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Adds PayCode and Category to the non-P text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "PELVEZO") {
                    // Same keys as non-P COND.
                    if (glObj.GLProcessReportType == "text") {
                        // Amount is rewritten after a merge here as well, since the PELVEZO check
                        // at the end does not look at GLType.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // The non-text key adds PayCode and Category.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "DRANOZO") {
                    // Same keys as non-P COND and PELVEZO.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, side, GL code and description; cost centres merge.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Adds PayCode and Category.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "ROCKET") {
                    // Non-P ROCKET never reads CONTROL and uses LineDesc, not LineMemo.
                    if (glObj.GLProcessReportType == "text") {
                        // The text key is GLType, Debit_Credit, GLCode and the quote-escaped
                        // LineDesc.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Identical to the P ROCKET non-text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "BMWL") {
                    // Non-P BMWL has no TimeKeeper or PayItemDesc handling.
                    if (glObj.GLProcessReportType == "text") {
                        // Text rows merge per GLType, side and GL code, across cost centres.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                           + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                           + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                           + "'";
                    } else {
                        // Identical to the P BMWL non-text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                      + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                      + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                      + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                      + "'";
                    }
                } else if (glObj.CODE == "PSSB" || glObj.CODE == "BRAVIVIA") {
                    // Same as the P PSSB and BRAVIVIA key minus Cost_Centre.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                } else if (glObj.CODE == "CBM") {
                    // Keeps DEPARTMENT and LineDesc and drops Cost_Centre.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                } else if (glObj.CODE == "CHEERSC" && glObj.IsCustomGLReport) {
                    // Identical to the P CHEERSC key, and likewise applied only when
                    // IsCustomGLReport is set.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND DEPARTMENT ='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "'";
                }else if (glObj.CODE == "CYVITRA" && glObj.IsCustomGLReport) {
                    // A single non-P CYVITRA key serves with or without per-employee summing. It
                    // has no EMPCODE, so employees merge.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND CLASSIFICATION='" + dr["CLASSIFICATION"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND CONTRACT_CURRENCY='" + dr["CONTRACT_CURRENCY"].ToString().Trim().Replace("'", "''")
                            + "' ";
                } else if (glObj.CODE == "TGS") {
                    // Identical to the P TGS key.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                               + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                               + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                               + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                               + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                               + "' ";
                } else if (glObj.CODE == "JCD") {
                    // Non-P JCD keeps the report-type split.
                    if (glObj.GLProcessReportType == "text") {
                        // PROFIT_CTR replaces the Cost_Centre used by the P text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND PROFIT_CTR='" + dr["PROFIT_CTR"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Merges per company, side and GL code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "APE") {
                    // Non-P APE keys drop Cost_Centre.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, COMPANY, Debit_Credit, GLCode and SubCode; Category and
                        // DEPARTMENT are not used for non-P rows.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND SubCode='" + dr["SubCode"].ToString().Trim()
                            + "'";
                    } else {
                        // Per employee, pay code and cycle, without Cost_Centre.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND SubCode='" + dr["SubCode"].ToString().Trim()
                            + "' AND EMPCODE = '" + dr["Empcode"].ToString().Trim().Replace("'", "''")
                            + "' AND Paycode = '" + dr["Paycode"].ToString().Trim().Replace("'", "''")
                            + "' AND Cycle = '" + dr["Cycle"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "SOAP") {
                    // Non-P SOAP keys leave out SHIP_CODE and Cost_Centre.
                    if (glObj.GLProcessReportType == "text") {
                        // Ledger type and code remain, and LEDGER_TYPE_1 again goes in untrimmed.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND [LEDGER_TYPE_1]='" + dr["LEDGER_TYPE_1"].ToString()
                            + "' AND [LEDGER_CODE_1]='" + dr["LEDGER_CODE_1"].ToString().Trim() + "'";
                    } else {
                        // Merges per company, side and GL code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "ANH") {
                    // Non-P ANH keys drop Cost_Centre.
                    if (glObj.GLProcessReportType == "text") {
                        // PayCode stays in the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "'";
                    } else {
                        // GLType, COMPANY, Debit_Credit and GLCode only.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "SEA") {
                    // Non-P SEA keys match on ACCTID like the P ones.
                    if (glObj.GLProcessReportType == "text") {
                        // No COST_CENTRE in the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND ACCTID='" + dr["ACCTID"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "'";
                    } else {
                        // Identical to the P SEA non-text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() 
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() 
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND ACCTID='" + dr["ACCTID"].ToString().Trim()
                            + "' AND EMPCODE = '" + dr["Empcode"].ToString().Trim().Replace("'", "''")
                            + "' AND Paycode = '" + dr["Paycode"].ToString().Trim().Replace("'", "''")
                            + "' AND Cycle = '" + dr["Cycle"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "OMD") {
                    // The non-P OMD keys are identical to the P ones.
                    if (glObj.GLProcessReportType == "text") {
                        // Same six columns as the P OMD text key, NARRATION included.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND NARRATION='" + dr["NARRATION"].ToString().Trim() + "'";
                    } else {
                        // Per employee, pay code and cycle, as in P.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND EMPCODE = '" + dr["Empcode"].ToString().Trim().Replace("'", "''")
                            + "' AND Paycode = '" + dr["Paycode"].ToString().Trim().Replace("'", "''")
                            + "' AND Cycle = '" + dr["Cycle"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "SCS") {
                    // Non-P SCS drops Program_Code and Comm_Code in both report types.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, side, GL code, Centre_Code and LineDescription.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Centre_Code='" + dr["Centre_Code"].ToString().Trim()
                            + "'  AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Identical to the non-P text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Centre_Code='" + dr["Centre_Code"].ToString().Trim() + "'  AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CODE == "NCH") {
                    // Non-P NCH keys on GLType, side and GL code only, in both report types.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "YKGW") {
                    // Identical keys to P YKGW.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'  AND Item_Text='" + dr["Item_Text"].ToString().Trim().Replace("'", "''") + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'  AND Item_Text='" + dr["Item_Text"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CODE == "ITSO") {
                    // Identical keys to P ITSO.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND OU='" + dr["OU"].ToString().Trim()
                            + "' AND DEPT='" + dr["DEPT"].ToString().Trim()
                            + "'  AND PROD='" + dr["PROD"].ToString().Trim()
                            + "' AND CF2='" + dr["CF2"].ToString().Trim()
                            + "' AND CYCLE='" + dr["CYCLE"].ToString().Trim()
                            + "'  AND Journal_Line_Desc='" + dr["Journal_Line_Desc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND OU='" + dr["OU"].ToString().Trim()
                            + "' AND DEPT='" + dr["DEPT"].ToString().Trim()
                            + "'  AND PROD='" + dr["PROD"].ToString().Trim()
                            + "' AND CF2='" + dr["CF2"].ToString().Trim()
                            + "' AND CYCLE='" + dr["CYCLE"].ToString().Trim()
                            + "'  AND Journal_Line_Desc='" + dr["Journal_Line_Desc"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CODE == "ZALSAZO") {
                    // Non-P ZALSAZO drops Cost_Centre.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, Debit_Credit and GL_Code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GL_Code='" + dr["GL_Code"].ToString().Trim() + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GL_Code='" + dr["GL_Code"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "PAN") {
                    // Non-P PAN splits on report type rather than IsCustomGLReport, and both keys
                    // are the same.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, Debit_Credit, GLCode, POSTING_KEY and LINE_ITEM_TEXT. The quote
                        // runs straight into AND, which the parser accepts.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim() + "'AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim() + "'";
                    } else {
                        // Same key; no EMPCODE, SECTION or Cost_Centre.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim()
                        + "'AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim()
                        + "'";
                    }
                } else if (glObj.CODE == "PAN_CL") {
                    // Both non-P PAN_CL keys equal the non-P PAN key.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, side, GL code, POSTING_KEY and LINE_ITEM_TEXT.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim()
                            + "'AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim()
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim()
                            + "'AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "KAER") {
                    // Identical to the P KAER keys.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND SECTION='" + dr["SECTION"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND SECTION='" + dr["SECTION"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "TELTEBEX") {
                    // Identical to the P TELTEBEX keys, with the same FreeField test.
                    if (glObj.GLProcessReportType == "text") {
                        if (glObj.FreeField == "F2") {
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                                + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                                + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                                + "' AND ItemText='" + dr["ItemText"].ToString().Trim().Replace("'", "''")
                                + "'";
                        } else {
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                                + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                                + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                                + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                                + "' AND ItemText='" + dr["ItemText"].ToString().Trim().Replace("'", "''")
                                + "'";
                        }
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND ItemText='" + dr["ItemText"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CustomGLReportType == "AWS" && glObj.CODE == "BRAVARO") {
                    // Non-P AWS BRAVARO uses PayCode, GLCODE_BUSINESS_AREA and LINE_TEXT, and must
                    // stay ahead of the plain BRAVARO branch.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND GLCODE_BUSINESS_AREA='" + dr["GLCODE_BUSINESS_AREA"].ToString().Trim()
                            + "' AND LINE_TEXT='" + dr["LINE_TEXT"].ToString().Trim()
                            + "'";
                } else
                if (glObj.CODE == "BRAVARO") {
                    // Non-P BRAVARO keys on GLCODE_BUSINESS_AREA and LINE_TEXT in both report
                    // types.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, side, GL code, business area and line text.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND GLCODE_BUSINESS_AREA='" + dr["GLCODE_BUSINESS_AREA"].ToString().Trim()
                            + "' AND LINE_TEXT='" + dr["LINE_TEXT"].ToString().Trim()
                            + "'";
                    } else {
                        // Identical to the text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND GLCODE_BUSINESS_AREA='" + dr["GLCODE_BUSINESS_AREA"].ToString().Trim()
                            + "' AND LINE_TEXT='" + dr["LINE_TEXT"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "OBLAZA") {
                    // Non-P OBLAZA has a FUND type that P rows lack. The CLAIM keys match the P
                    // ones.
                    if (glObj.CustomGLReportType == "CLAIM") {
                        // Exact "T" test as for P rows.
                        if (dr["IS_LUMP_SUM"].ToString().Trim() == "T")
                        {
                            // Lump-sum claims merge by side, IS_LUMP_SUM and IS_CCC.
                            dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND IS_LUMP_SUM ='" + dr["IS_LUMP_SUM"].ToString().Trim()
                            + "' AND IS_CCC ='" + dr["IS_CCC"].ToString().Trim()
                            + "'";
                        }
                        else
                        {
                            // Per employee and individual claim ID.
                            dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND EMPCODE = '" + dr["EMPCODE"].ToString().Trim()
                            + "' AND ID_FOR_INDIVIDUAL_CLAIM = '" + dr["ID_FOR_INDIVIDUAL_CLAIM"].ToString().Trim()
                            + "'";
                        }
                    }else if (glObj.CustomGLReportType == "FUND")
                    {
                        // FUND rows key on GLType, Debit_Credit, quote-escaped DESCRIPTION and
                        // Cost_Centre, without GLCode or IS_LUMP_SUM, so lump-sum and other FUND
                        // rows follow one key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''")
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "'";
                    }
                    else {
                        // For other types, the IS_LUMP_SUM split applies again.
                        if (dr["IS_LUMP_SUM"].ToString().Trim() == "T")
                        {
                            // All lump-sum debits merge into one line, and all lump-sum credits
                            // into another.
                            dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND IS_LUMP_SUM ='" + dr["IS_LUMP_SUM"].ToString().Trim()
                            + "'";
                        }
                        else
                        {
                            // Itemised non-P rows key on PayCode and Category, whereas P rows use
                            // LineDesc and Cost_Centre.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND Category='" + dr["Category"].ToString().Trim()
                            + "'";
                        }
                    }
                } else if (glObj.CODE == "SMIT") {
                    // Same five SMIT keys as the P chain, with the same exact type tests.
                    if (glObj.CustomGLReportType == "SMITSMY")
                    {
                        // SMITSMY, as in P.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND FINANCIAL_COMPANY='" + dr["FINANCIAL_COMPANY"].ToString().Trim()
                            + "' AND TRANS_REF='" + dr["TRANS_REF"].ToString().Trim()
                            + "' AND BUSINESS_UNITS='" + dr["BUSINESS_UNITS"].ToString().Trim()
                            + "' AND ProfitAndCostCentre='" + dr["ProfitAndCostCentre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND LineOrder='" + dr["LineOrder"].ToString().Trim()
                            + "'";
                    }
                    else if (glObj.CustomGLReportType == "SMITSEC")
                    {
                        // SMITSEC, as in P.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Project='" + dr["Project"].ToString().Trim()
                            + "' AND Activity='" + dr["Activity"].ToString().Trim()
                            + "' AND SundryCost='" + dr["SundryCost"].ToString().Trim()
                            + "' AND INFORLN_NO='" + dr["INFORLN_NO"].ToString().Trim()
                            + "' AND FINANCIAL_COMPANY='" + dr["FINANCIAL_COMPANY"].ToString().Trim()
                            + "'";
                    }
                    else if (glObj.CustomGLReportType == "CostCentre")
                    {
                        // CostCentre, as in P.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND LineOrder='" + dr["LineOrder"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    }
                    else if (glObj.CustomGLReportType == "DIM2")
                    {
                        // DIM2, as in P.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND LineOrder='" + dr["LineOrder"].ToString().Trim()
                            + "' AND DIM2='" + dr["DIM2"].ToString().Trim()
                            + "'";
                    }
                    else
                    {
                        // Fallback SMIT key, as in P.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND LineOrder='" + dr["LineOrder"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "HIP") {
                    // Identical to the P HIP keys.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "RES") {
                    // Non-P RES leaves out EMPCODE, COST_CENTRE and Amount1.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, side, GL code, CATEGORY and LineDescription.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                            + "' AND LineDescription='" + dr["LineDescription"].ToString().Trim()
                            + "'";
                    } else {
                        // Identical to the non-P text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim() + "' AND LineDescription='" + dr["LineDescription"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "ST") {
                    // Identical to the P ST keys.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim()
                            + "' AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''")
                            + "' AND GLDescription='" + dr["GLDescription"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim()
                            + "' AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''")
                            + "' AND GLDescription='" + dr["GLDescription"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CODE == "NIPPON") {
                    // Non-P NIPPON drops COST_CENTRE.
                    if (glObj.GLProcessReportType == "text") {
                        // PK, BusA, Cost_Ctr and quote-escaped TEXT remain.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PK='" + dr["PK"].ToString().Trim()
                            + "' AND BusA='" + dr["BusA"].ToString().Trim()
                            + "' AND Cost_Ctr='" + dr["Cost_Ctr"].ToString().Trim() + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND PK='" + dr["PK"].ToString().Trim()
                            + "' AND BusA='" + dr["BusA"].ToString().Trim()
                            + "' AND Cost_Ctr='" + dr["Cost_Ctr"].ToString().Trim()
                            + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "GARVOVAN") {
                    // All four non-P GARVOVAN keys equal their P counterparts.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim()
                            + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                            + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                            + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                    } else if (glObj.GLProcessReportType == "splittext") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim()
                            + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                            + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                            + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                            + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                    } else if (glObj.GLProcessReportType == "customexcel") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim()
                            + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                            + "' AND LineSorting='" + dr["LineSorting"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim()
                            + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                            + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                            + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CODE == "HNF") {
                    // Non-P HNF keeps the CYCLE split for text output but drops the DIM columns.
                    if (glObj.GLProcessReportType == "text") {
                        // Exact "B" test as for P rows.
                        if (dr["CYCLE"].ToString().Trim() == "B")
                        {
                            // GLType, side, GL code, escaped LineDesc and untrimmed IS_FUNDING.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''").Replace("@", "@@")
                            + "' AND IS_FUNDING = '" + dr["IS_FUNDING"] + "'";
                        }
                        else
                        {
                            // Without IS_FUNDING.
                            dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''").Replace("@", "@@")
                            + "'";
                        }
                    } else {
                        // Identical to the P HNF non-text key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "APBS") {
                    // Non-P APBS keys are the P ones without KEY, in both report types.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim()
                            + "' AND Remark='" + dr["Remark"].ToString().Trim().Replace("'", "''")
                            + "' AND Subledger='" + dr["Subledger"].ToString().Trim()
                            + "' AND Subledger_Type='" + dr["Subledger_Type"].ToString().Trim()
                            + "' AND COType2B='" + dr["COType2B"].ToString().Trim()
                            + "' AND CO2BrandLineExtnPackTy='" + dr["CO2BrandLineExtnPackTy"].ToString().Trim()
                            + "' AND COType3T='" + dr["COType3T"].ToString().Trim()
                            + "' AND CO3TradingPartner='" + dr["CO3TradingPartner"].ToString().Trim()
                            + "' AND COType4M_C='" + dr["COType4M_C"].ToString().Trim()
                            + "' AND CO4MovementType_Channel='" + dr["CO4MovementType_Channel"].ToString().Trim() + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PayCode='" + dr["PayCode"].ToString().Trim()
                            + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim()
                            + "' AND Remark='" + dr["Remark"].ToString().Trim().Replace("'", "''")
                            + "' AND Subledger='" + dr["Subledger"].ToString().Trim()
                            + "' AND Subledger_Type='" + dr["Subledger_Type"].ToString().Trim()
                            + "' AND COType2B='" + dr["COType2B"].ToString().Trim()
                            + "' AND CO2BrandLineExtnPackTy='" + dr["CO2BrandLineExtnPackTy"].ToString().Trim()
                            + "' AND COType3T='" + dr["COType3T"].ToString().Trim()
                            + "' AND CO3TradingPartner='" + dr["CO3TradingPartner"].ToString().Trim()
                            + "' AND COType4M_C='" + dr["COType4M_C"].ToString().Trim()
                            + "' AND CO4MovementType_Channel='" + dr["CO4MovementType_Channel"].ToString().Trim() + "'";
                    }
                } else if (glObj.CODE == "UEMS") {
                    // Identical to the P UEMS key.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCODE='" + dr["GLCODE"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                } else if (glObj.CODE == "CBTL") {
                    // Identical to the P CBTL keys, neither holding GLType.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND DMALLOCATION='" + dr["DMALLOCATION"].ToString().Trim()
                            + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim()
                            + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim()
                            + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim()
                            + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim()
                            + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim()
                            + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim()
                            + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "'";
                    } else {
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim()
                            + "' AND DMALLOCATION='" + dr["DMALLOCATION"].ToString().Trim()
                            + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim()
                            + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim()
                            + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim()
                            + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim()
                            + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim()
                            + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim()
                            + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim()
                            + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                            + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                            + "'";
                    }
                } else if (glObj.CODE == "TALNONO") {
                    // The non-P TALNONO keys have no Debit_Credit.
                    if (glObj.GLProcessReportType == "text") {
                        // Text rows merge per GL code, CATEGORY and description.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Other output merges per GL code, Cost_Centre and description.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") {
                    // Non-P GHOTEL and YORK text uses LineDesc, not GLCODEDesc.
                    if (glObj.GLProcessReportType == "text") {
                        // GLCode, side, Cost_Centre and LineDesc.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else if (glObj.GLProcessReportType == "customexcel") {
                        // Identical to the P customexcel key.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND REPORT_GROUP='" + dr["REPORT_GROUP"].ToString().Trim().Replace("'", "''")
                            + "' AND REPORT_ORDER='" + dr["REPORT_ORDER"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Identical to the P fallback key.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "ACCOR" && glObj.IsCustomGLReport) {
                    // The non-P ACCOR keys drop Cost_Centre, and the PAYROLL one also drops
                    // PayCode. The null-type rule and the no-filter case are the same as for P
                    // rows.
                    if (glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                    {
                        // Twelve columns. BaseAmount is still summed on a match.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                             + "' AND CONTRACT_CURRENCY = '" + dr["CONTRACT_CURRENCY"].ToString().Trim()
                            + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''")
                            + "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim()
                            + "' AND DIVISION = '" + dr["DIVISION"].ToString().Trim()
                            + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim()
                            + "' AND T10 = '" + dr["T10"].ToString().Trim()
                            + "' AND CurrencyType = '" + dr["CurrencyType"].ToString().Trim()
                            + "' ";
                    }
                    else if (glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" || glObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU")
                    {
                        // The accrual key without Cost_Centre.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''")
                            + "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim()
                            + "' AND DIVISION = '" + dr["DIVISION"].ToString().Trim()
                            + "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim()
                            + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''")
                            + "' AND CONTRACT_CURRENCY = '" + dr["CONTRACT_CURRENCY"].ToString().Trim()
                            + "' AND CurrencyType = '" + dr["CurrencyType"].ToString().Trim()
                            + "' ";
                    }
                } else if (glObj.CODE == "DRAVOVEX" && glObj.IsCustomGLReport) {
                    // The non-P DRAVOVEX keys differ from the P ones column by column, not just by
                    // one.
                    if (glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                    {
                        // Keeps Cost_Centre and drops PayCode and GLAccIndicator.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''")
                            + "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim()
                            + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                    else if (glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" || glObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU")
                    {
                        // Drops Cost_Centre and CONTRACT_CURRENCY, and keeps GLAccIndicator and
                        // DIVISION.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''")
                            + "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim()
                            + "' AND DIVISION = '" + dr["DIVISION"].ToString().Trim()
                            + "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim()
                            + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''")
                            + "' ";
                    }
                } else if (glObj.CODE == "MELRARA") {
                    // Identical to the P MELRARA key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND COST_CENTRE_CODE='" + dr["COST_CENTRE_CODE"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "' AND ACC_NAME='" + dr["ACC_NAME"].ToString().Trim() + "'";
                } else if (glObj.CODE == "DMES") {
                    // Non-P DMES reads IS_SPLIT, which must be exactly "T" after trimming.
                    if (dr["IS_SPLIT"].ToString().Trim() == "T")
                    {
                        // Split rows add EMPCODE, so each employee stays apart within one account
                        // and remark.
                        dataView.RowFilter = "GLType = '" + dr["GLType"].ToString().Trim() 
                            + "' AND ACCOUNT_NUMBER = '" + dr["ACCOUNT_NUMBER"].ToString().Trim() 
                            + "' AND REMARK='" + dr["REMARK"].ToString().Trim().Replace("'", "''")
                            + "' AND Debit_Credit = '" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND EMPCODE = '" + dr["EMPCODE"].ToString().Trim() 
                            + "' AND ID_FOR_SPLIT='" + dr["ID_FOR_SPLIT"].ToString().Trim()
                            + "'";
                    }
                    else
                    {
                        // Unsplit rows use the P DMES key.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND ACCOUNT_NUMBER = '" + dr["ACCOUNT_NUMBER"].ToString().Trim()
                        + "' AND REMARK='" + dr["REMARK"].ToString().Trim().Replace("'", "''")
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND ID_FOR_SPLIT='" + dr["ID_FOR_SPLIT"].ToString().Trim()
                        + "'";
                    }
                } else if (glObj.CODE == "SABRE") {
                    // Identical to the P SABRE keys.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                            + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() 
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim() 
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() 
                            + "'";
                    }
                } else if (glObj.CODE == "SYLABEX") {
                    // Non-P SYLABEX adds EMPCODE only for split rows.
                    if (dr["IS_SPLIT"].ToString().Trim() == "T")
                    {
                        // Split: GL code, side, description, IS_SPLIT and EMPCODE.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                        + "' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim()
                        + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                        + "'";
                    }
                    else
                    {
                        // Unsplit rows merge across employees.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                        + "' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim()
                        + "'";
                    }
                } else if (glObj.CODE == "SCC") {
                    // Identical to the P SCC keys.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND CST_ACC='" + dr["CST_ACC"].ToString().Trim()
                            + "' AND REF='" + dr["REF"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                    } else {
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND CST_ACC='" + dr["CST_ACC"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                    }
                } else if (glObj.CODE == "SASS") {
                    // Non-P SASS first tests IS_NEGATIVE_NETTWAGE against "T", which takes
                    // precedence over IS_SPLIT.
                    if (dr["IS_NEGATIVE_NETTWAGE"].ToString().Trim() == "T")
                    {
                        // Negative-net-wage rows merge per side, GL code and IS_SPLIT, across
                        // employees and cost centres.
                        dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim()
                        + "' AND IS_NEGATIVE_NETTWAGE='" + dr["IS_NEGATIVE_NETTWAGE"].ToString().Trim()
                        + "'";
                    }
                    else
                    {
                        // For other rows, IS_SPLIT chooses the key.
                        if (dr["IS_SPLIT"].ToString().Trim() == "T")
                        {
                            // Split rows stay apart per employee and pay-code description.
                            // IS_NEGATIVE_NETTWAGE is not in this key.
                            dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim()
                            + "' AND EMPCODE='" + dr["EMPCODE"].ToString().Trim()
                            + "' AND PAYCODE_DESCRIPTION='" + dr["PAYCODE_DESCRIPTION"].ToString().Trim().Replace("'", "''")
                            + "'";
                        }
                        else
                        {
                            // Unsplit rows carry their IS_NEGATIVE_NETTWAGE value in the key and
                            // have no COST_CENTRE, unlike P SASS.
                            dataView.RowFilter = "Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim()
                            + "' AND IS_NEGATIVE_NETTWAGE='" + dr["IS_NEGATIVE_NETTWAGE"].ToString().Trim()
                            + "'";
                        }
                    }
                } else if (glObj.CODE == "BRH")
                {
                    // Non-P BRH has a custom type, matched exactly, that P BRH lacks.
                    if (glObj.CustomGLReportType == "ACCRUAL_OT_SHIFT_ALLOWANCE")
                    {
                        // ACCRUAL_OT_SHIFT_ALLOWANCE rows merge per GL code, side and COMMENTS,
                        // ignoring report sections.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                       + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                       + "' AND COMMENTS='" + dr["COMMENTS"].ToString().Trim().Replace("'", "''")
                       + "'";
                    }
                    else
                    {
                        // Identical to the P BRH key.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND REPORT_SECTION='" + dr["REPORT_SECTION"].ToString().Trim()
                        + "' AND REPORT_SECTION_ORDER='" + dr["REPORT_SECTION_ORDER"].ToString().Trim()
                        + "' AND COMMENTS='" + dr["COMMENTS"].ToString().Trim().Replace("'", "''")
                        + "'";
                    }
                } else if (glObj.CODE == "LPMK") {
                    // Identical to the P LPMK key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "TLM") {
                    // Identical to the P TLM key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() 
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "' AND DIV_MAPCODE='" + dr["DIV_MAPCODE"].ToString().Trim()
                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim()
                        + "' AND SPLIT_TYPE='" + dr["SPLIT_TYPE"].ToString().Trim()
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "SDIC") {
                    // Keeps ACC_CODE, TRANS_REF, TRANS_DES and ANALYSISL1 only.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() 
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND ACC_CODE='" + dr["ACC_CODE"].ToString().Trim().Replace("'", "''")
                        + "' AND TRANS_REF='" + dr["TRANS_REF"].ToString().Trim().Replace("'", "''") 
                        + "' AND TRANS_DES='" + dr["TRANS_DES"].ToString().Trim().Replace("'", "''")
                        + "' AND ANALYSISL1='" + dr["ANALYSISL1"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "NBSG") {
                    // Identical to the P NBSG key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() 
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim().Replace("'", "''")
                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "PANDORA") {
                    // Identical to the P PANDORA key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                        + "' AND ACCOUNT_TYPE='" + dr["ACCOUNT_TYPE"].ToString().Trim().Replace("'", "''")
                        + "' AND LEDGER_DIMENSION='" + dr["LEDGER_DIMENSION"].ToString().Trim().Replace("'", "''") 
                        + "' AND TXT='" + dr["TXT"].ToString().Trim().Replace("'", "''") 
                        + "'";
                } else if (glObj.CODE == "KDF") {
                    // Identical to the P KDF key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                        + "' AND ACCOUNT_DESCRIPTION='" + dr["ACCOUNT_DESCRIPTION"].ToString().Trim().Replace("'", "''")
                        + "' AND CUSTOM_LINE_DESCRIPTION='" + dr["CUSTOM_LINE_DESCRIPTION"].ToString().Trim().Replace("'", "''") 
                        + "'";
                } else if (glObj.CODE == "UCT") {
                    // Identical to the P UCT key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND COMPANY_CODE='" + dr["COMPANY_CODE"].ToString().Trim().Replace("'", "''")
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                        + "' AND PROFIT_CENTER='" + dr["PROFIT_CENTER"].ToString().Trim().Replace("'", "''") 
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") 
                        + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''") 
                        + "'";
                } else if (glObj.CODE == "CYVEFEN") {
                    // Identical to the P CYVEFEN key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim()
                        + "' AND DOCUMENT_NO='" + dr["DOCUMENT_NO"].ToString().Trim().Replace("'", "''") 
                        + "' AND ACCOUNT_TYPE='" + dr["ACCOUNT_TYPE"].ToString().Trim().Replace("'", "''") 
                        + "' AND ACCOUNT_NO='" + dr["ACCOUNT_NO"].ToString().Trim().Replace("'", "''") 
                        + "' AND ACCOUNT_NAME='" + dr["ACCOUNT_NAME"].ToString().Trim().Replace("'", "''") 
                        + "' AND ORIGINAL_OUTLET='" + dr["ORIGINAL_OUTLET"].ToString().Trim().Replace("'", "''") 
                        + "' AND OUTLET='" + dr["OUTLET"].ToString().Trim().Replace("'", "''") 
                        + "' AND ACTIVITY='" + dr["ACTIVITY"].ToString().Trim().Replace("'", "''") 
                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''") 
                        + "'";
                } else if (glObj.CODE == "GEPL") {
                    // Identical to the P GEPL key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() 
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND NAME_ON_LINE='" + dr["NAME_ON_LINE"].ToString().Trim() 
                        + "' AND SUB_DEPARTMENT='" + dr["SUB_DEPARTMENT"].ToString().Trim().Replace("'", "''") 
                        + "' AND SUB_DEPT='" + dr["SUB_DEPT"].ToString().Trim().Replace("'", "''") 
                        + "' AND NAME='" + dr["NAME"].ToString().Trim().Replace("'", "''") 
                        + "' AND GL_CODE_INTERNAL_ID='" + dr["GL_CODE_INTERNAL_ID"].ToString().Trim().Replace("'", "''") 
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") 
                        + "'";
                } else if (glObj.CODE == "WLE") {
                    // Identical to the P WLE key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND VAR_PROJ='" + dr["VAR_PROJ"].ToString().Trim()
                        + "' AND AU='" + dr["AU"].ToString().Trim().Replace("'", "''")
                        + "' AND PROJECT='" + dr["PROJECT"].ToString().Trim().Replace("'", "''")
                        + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                        + "' AND TAX_CODE='" + dr["TAX_CODE"].ToString().Trim().Replace("'", "''") 
                        + "'";
                } else if (glObj.CODE == "TUAS") {
                    // Identical to the P TUAS key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                        + "' AND FIELD='" + dr["FIELD"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "DALNETO") {
                    // Identical to the P DALNETO key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND DEPT='" + dr["DEPT"].ToString().Trim()
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "RSS") {
                    // Identical to the P RSS key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND HEADER_TEXT='" + dr["HEADER_TEXT"].ToString().Trim().Replace("'", "''")
                        + "' AND REF='" + dr["REF"].ToString().Trim().Replace("'", "''")
                        + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim().Replace("'", "''")
                        + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim().Replace("'", "''")
                        + "' AND COST_CENTER='" + dr["COST_CENTER"].ToString().Trim().Replace("'", "''")
                        + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim().Replace("'", "''")
                        + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "AWAC") {
                    // Identical to the P AWAC key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND BUSINESS_AREA='" + dr["BUSINESS_AREA"].ToString().Trim().Replace("'", "''")
                        + "' AND COST_CENTER_MAPCODE='" + dr["COST_CENTER_MAPCODE"].ToString().Trim().Replace("'", "''")
                        + "' AND PROFIT_MAPCODE='" + dr["PROFIT_MAPCODE"].ToString().Trim().Replace("'", "''")
                        + "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "TSA_SAP") {
                    // Identical to the P TSA_SAP key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                        + "' AND Cost_Centre_Desc='" + dr["Cost_Centre_Desc"].ToString().Trim().Replace("'", "''")
                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "TSA_DIS") {
                    // Identical to the P TSA_DIS keys.
                    if (glObj.GLProcessReportType == "text") {
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND COMPANY_CODE='" + dr["COMPANY_CODE"].ToString().Trim().Replace("'", "''") 
                            + "' AND COMPANY_MAPCODE='" + dr["COMPANY_MAPCODE"].ToString().Trim().Replace("'", "''")
                            + "' AND COST_CENTER_C1='" + dr["COST_CENTER_C1"].ToString().Trim().Replace("'", "''")
                            + "' AND COST_CENTER_C2='" + dr["COST_CENTER_C2"].ToString().Trim().Replace("'", "''")
                            + "' AND COST_CENTER_C3='" + dr["COST_CENTER_C3"].ToString().Trim().Replace("'", "''")
                            + "' AND CUSTOM_DESCRIPTION='" + dr["CUSTOM_DESCRIPTION"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim().Replace("'", "''")
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "GALLAVAN") {
                    // Drops ORI_PAYCODE and AddDescription2 to AddDescription10.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND Department='" + dr["Department"].ToString().Trim().Replace("'", "''")
                        + "' AND JournalType='" + dr["JournalType"].ToString().Trim().Replace("'", "''")
                        + "' AND TransactionRef='" + dr["TransactionRef"].ToString().Trim().Replace("'", "''")
                        + "' AND AccountingPeriod='" + dr["AccountingPeriod"].ToString().Trim().Replace("'", "''")
                        + "' AND TransDate='" + dr["TransDate"].ToString().Trim().Replace("'", "''")
                        + "' AND SalesCounter='" + dr["SalesCounter"].ToString().Trim().Replace("'", "''")
                        + "' AND TicketType='" + dr["TicketType"].ToString().Trim().Replace("'", "''")
                        + "' AND CustomerMix='" + dr["CustomerMix"].ToString().Trim().Replace("'", "''")
                        + "' AND RetailOutlet='" + dr["RetailOutlet"].ToString().Trim().Replace("'", "''")
                        + "' AND GST='" + dr["GST"].ToString().Trim().Replace("'", "''")
                        + "' AND EventType='" + dr["EventType"].ToString().Trim().Replace("'", "''")
                        + "' AND TransType='" + dr["TransType"].ToString().Trim().Replace("'", "''")
                        + "' AND Description='" + dr["Description"].ToString().Trim().Replace("'", "''")
                        + "' AND AddDescription1='" + dr["AddDescription1"].ToString().Trim().Replace("'", "''")
                        + "' AND ORI_AMT='" + dr["ORI_AMT"].ToString().Trim().Replace("'", "''")
                        + "' AND IS_CLAIM_GST='" + dr["IS_CLAIM_GST"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "CALDAREN") {
                    // Identical to the P CALDAREN key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND COST_CENTER='" + dr["COST_CENTER"].ToString().Trim().Replace("'", "''")
                        + "' AND TAX_CODE='" + dr["TAX_CODE"].ToString().Trim().Replace("'", "''")
                        + "' AND BUSINESS_AREA='" + dr["BUSINESS_AREA"].ToString().Trim().Replace("'", "''")
                        + "' AND PROFIT_CENTER='" + dr["PROFIT_CENTER"].ToString().Trim().Replace("'", "''")
                        + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "TLL") {
                    // Identical to the P TLL key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND cost_centre='" + dr["cost_centre"].ToString().Trim().Replace("'", "''") 
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "WICA") {
                    // Identical to the P WICA key.
                    dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() 
                        + "' AND cost_centre='" + dr["cost_centre"].ToString().Trim().Replace("'", "''") 
                        + "' AND ACCOUNT_TYPE='" + dr["ACCOUNT_TYPE"].ToString().Trim().Replace("'", "''")
                        + "' AND TRANSACTION_TEXT='" + dr["TRANSACTION_TEXT"].ToString().Trim().Replace("'", "''")
                        + "' AND REVERSE_ENTRY='" + dr["REVERSE_ENTRY"].ToString().Trim().Replace("'", "''") 
                        + "' AND REVERSE_DATE='" + dr["REVERSE_DATE"].ToString().Trim().Replace("'", "''") 
                        + "'";
                } else if (glObj.CODE == "WELRINEX") {
                    // Text key identical to the P WELRINEX one.
                    if (glObj.GLProcessReportType == "text") {
                        // Same thirteen columns as the P text key.
                        dataView.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND NO='" + dr["NO"].ToString().Trim().Replace("'", "''")
                            + "' AND INDICATOR='" + dr["INDICATOR"].ToString().Trim().Replace("'", "''")
                            + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim().Replace("'", "''")
                            + "' AND DOCUMENT_TYPE='" + dr["DOCUMENT_TYPE"].ToString().Trim().Replace("'", "''")
                            + "' AND REFERENCE_NO='" + dr["REFERENCE_NO"].ToString().Trim().Replace("'", "''")
                            + "' AND HEADER_TEXT='" + dr["HEADER_TEXT"].ToString().Trim().Replace("'", "''")
                            + "' AND POSTING_KEY='" + dr["POSTING_KEY"].ToString().Trim().Replace("'", "''")
                            + "' AND PROFIT_CENTRE='" + dr["PROFIT_CENTRE"].ToString().Trim().Replace("'", "''")
                            + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                            + "' AND LOGIN_EMPLOYEE_NO='" + dr["LOGIN_EMPLOYEE_NO"].ToString().Trim().Replace("'", "''")
                            + "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim().Replace("'", "''")
                            + "'";
                    } else {
                        // Without COST_CENTRE.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                            + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                            + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                            + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                            + "'";
                    }
                } else if (glObj.CODE == "SAS") {
                    // GLType, GL code, side and LineDesc; MAPCODE and Category are dropped.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else if (glObj.CODE == "AESEN") {
                    // Adds GLType, which the P AESEN key leaves out.
                    dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                        + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                        + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim()
                        + "' AND REFERENCE='" + dr["REFERENCE"].ToString().Trim().Replace("'", "''")
                        + "' AND COST_CENTRE_MAPCODE='" + dr["COST_CENTRE_MAPCODE"].ToString().Trim().Replace("'", "''")
                        + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                        + "'";
                } else {
                    // The same default keys as the P chain.
                    if (glObj.GLProcessReportType == "text") {
                        // GLType, side and GL code.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                    } else {
                        // Adds PayCode and Category.
                        dataView.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim() + "'";
                    }
                }
            }
            // Count is the number of rows of dt that pass the filter just set. dr is not among
            // them while it is detached. Only dataView[0], the first row in the view's order,
            // receives the amounts. A row is appended only when nothing matched, so when all rows
            // of a key come through here under the same settings, at most one row matches.
            if (dataView.Count > 0) {
                // The amounts are parsed from their text and added as decimals. Example: a kept
                // ShowDebit of 120.50 plus an incoming 30.25 gives 150.75. An empty value,
                // including DBNull whose ToString is empty, makes decimal.Parse throw
                // FormatException. Parsing follows the current culture's number format.
                dataView[0]["ShowDebit"] = decimal.Parse(dataView[0]["ShowDebit"].ToString()) + decimal.Parse(dr["ShowDebit"].ToString());
                // Credit is added the same way even for a debit line, so a ShowCredit of 0 on a
                // debit row leaves the kept credit total unchanged. Both columns must hold numbers
                // in every row this method touches.
                dataView[0]["ShowCredit"] = decimal.Parse(dataView[0]["ShowCredit"].ToString()) + decimal.Parse(dr["ShowCredit"].ToString());
                // The && chain checks the code and the custom flag before trimming
                // CustomGLReportType, so that property is read only for custom ACCOR and DRAVOVEX.
                if ((glObj.CODE == "ACCOR" || glObj.CODE == "DRAVOVEX") && glObj.IsCustomGLReport && glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL") {
                    // BaseAmount follows the same parse-and-add rule, and must hold a number in
                    // both the kept row and dr.
                    dataView[0]["BaseAmount"] = decimal.Parse(dataView[0]["BaseAmount"].ToString()) + decimal.Parse(dr["BaseAmount"].ToString());
                } else if (glObj.CODE == "AMORE" && glObj.IsCustomGLReport)
                {
                    // TRAN_AMOUNT is summed for AMORE only when IsCustomGLReport is set, although
                    // the AMORE filter does not look at that flag.
                    dataView[0]["TRAN_AMOUNT"] = decimal.Parse(dataView[0]["TRAN_AMOUNT"].ToString()) + decimal.Parse(dr["TRAN_AMOUNT"].ToString());
                }
                else if (glObj.CODE == "PELVEZO") {
                    // Amount is overwritten, not added to, with the running total for the row's
                    // side; it comes after the debit and credit update above. Example: kept debit
                    // ShowDebit 80 plus incoming 20 gives ShowDebit 100 and Amount 100. Every
                    // PELVEZO key holds Debit_Credit, so dr's side is the kept row's side.
                    if (dr["Debit_Credit"].ToString().Trim() == "D")
                        dataView[0]["Amount"] = decimal.Parse(dataView[0]["ShowDebit"].ToString());
                    else
                        dataView[0]["Amount"] = decimal.Parse(dataView[0]["ShowCredit"].ToString());
                }
            } else {
                // When nothing matched, dr is appended only if its GLCode text is not empty;
                // otherwise it is dropped. dt.Rows.Add needs a detached row of dt, such as one
                // from dt.NewRow(); a row owned by another table makes it throw ArgumentException.
                // Once added, dr can receive the amounts of later calls.
                if (!string.IsNullOrEmpty(dr["GLCode"].ToString())) dt.Rows.Add(dr);
            }
        }
    }
}
