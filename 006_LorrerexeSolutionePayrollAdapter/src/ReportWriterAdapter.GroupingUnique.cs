/*
 * Checks a report's result table for blank values in its selected grouping columns, and maps a
 * fund levy code to a class label. IsGroupingColsUnique reads the table named tableName from
 * dbConn's DataSet. On the first row with a blank value in a selected grouping column, it appends
 * a message to dbConn.ErrMsg and returns true; otherwise it returns false. GetClassType returns
 * each levy code as given except "PR", which it splits into three bands by the value
 * Library.CalcAge returns for the approval date and period.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// True means a problem was found and reported, not that the columns are unique. Column GBn
        /// is read only when sGroupByn is non-empty, so every grouping argument that is set needs
        /// its matching GB column in the table, or the DataRow indexer throws. Only blank values
        /// are detected; duplicate values are not counted.
        /// </summary>
        private Boolean IsGroupingColsUnique(ref DbConnect dbConn, string tableName, string sGroupBy1, string sGroupBy2, string sGroupBy3, string sGroupBy4,
                                           string sFirstColumn, string sFirstTable, string sSecondColumn, string sSecondTable, string sThirdColumn, string sThirdTable, string sForthColumn, string sForthTable)
        {
            // A null connection, a missing table or a table with no rows all skip to return false,
            // so nothing is reported.
            if (dbConn != null && dbConn.dbDataSet.Tables.Contains(tableName) && dbConn.dbDataSet.Tables[tableName] != null && dbConn.dbDataSet.Tables[tableName].Rows.Count > 0)
            {
                // With no grouping selected there is nothing to validate.
                if (string.IsNullOrEmpty(sGroupBy1) && string.IsNullOrEmpty(sGroupBy2) && string.IsNullOrEmpty(sGroupBy3) && string.IsNullOrEmpty(sGroupBy4))
                    return false;

                // The flags and searchGB sit outside the row loop, but the loop returns as soon as
                // either flag is set, so they never carry over into a later row.
                Boolean xEMPSERVErr = false, xGBErr = false;
                // A DBNull cell gives an empty string from ToString, so null cells fail the same
                // blank test as whitespace-only ones.
                string searchGB = string.Empty;

                //CHECK IF THERE IS A NULL/EMPTY VALUE IN THE SELECTED GROUPING COLUMNS
                foreach (DataRow dtRow in dbConn.dbDataSet.Tables[tableName].Rows)
                {
                    //PRIORITIZE CHAINING OF IF STATEMENTS TO FIND AND LOCATE THE FIRST ERROR IN THE GROUPING COLUMN!!
                    if (!string.IsNullOrEmpty(sGroupBy1) && string.IsNullOrEmpty(dtRow["GB1"].ToString().Trim()))
                    {
                        //FOUND NULL/EMPTY INVALID VALUE! FALG OUT FOR THE 1ST GROUPING
                        if (sGroupBy1.Contains("EMPSERV"))
                            xEMPSERVErr = true;
                        else
                        {
                            // For each row, only the first blank slot in 1-to-4 order is flagged.
                            // For example, if GB1 and GB3 are both blank, searchGB gets sGroupBy1.
                            xGBErr = true;
                            // searchGB keeps the grouping argument's own value. Only the exact
                            // values "1ST" to "4TH" pick sFirstColumn to sForthColumn for the
                            // message, so sGroupBy2 = "2ND" names sSecondColumn. Any other value
                            // goes into the generic message.
                            searchGB = sGroupBy1;
                        }
                    }
                    else if (!string.IsNullOrEmpty(sGroupBy2) && string.IsNullOrEmpty(dtRow["GB2"].ToString().Trim()))
                    {
                        //FOUND NULL/EMPTY INVALID VALUE! FALG OUT FOR THE 2ND GROUPING
                        if (sGroupBy2.Contains("EMPSERV"))
                            xEMPSERVErr = true;
                        else
                        {
                            xGBErr = true;
                            searchGB = sGroupBy2;
                        }

                    }
                    else if (!string.IsNullOrEmpty(sGroupBy3) && string.IsNullOrEmpty(dtRow["GB3"].ToString().Trim()))
                    {
                        ////FOUND NULL/EMPTY INVALID VALUE! FALG OUT FOR THE 3RD GROUPING
                        if (sGroupBy3.Contains("EMPSERV"))
                            xEMPSERVErr = true;
                        else
                        {
                            xGBErr = true;
                            searchGB = sGroupBy3;
                        }
                    }
                    else if (!string.IsNullOrEmpty(sGroupBy4) && string.IsNullOrEmpty(dtRow["GB4"].ToString().Trim()))
                    {
                        ////FOUND NULL/EMPTY INVALID VALUE! FALG OUT FOR THE 4TH GROUPING
                        if (sGroupBy4.Contains("EMPSERV"))
                            xEMPSERVErr = true;
                        else
                        {
                            xGBErr = true;
                            searchGB = sGroupBy4;
                        }
                    }

                    //CHECK THE ERROR BASED ON WHETHER ITS EMPSERV or GB ERROR
                    if (xEMPSERVErr)
                    {
                        //REPORTS EMPSERV ERROR MSG TO DBCONN
                        dbConn.ErrMsg += "EMPSERV Data having incomplete or missing data. It might be due to having GROUP BY fields selected AND PAST YEAR RESIGNED STAFF included OR could be either one selected from the PREVIEW REPORT pop-up screen. Kindly contact system administrator for further assistance.";
                        // A grouping whose value contains "EMPSERV" gets a fixed message that
                        // names no column.
                        return true;
                    }
                    else if (xGBErr)
                    {
                        //REPORTS GROUPBY ERROR MSG TO DBCONN FOR A PARTICULAR COLUMN
                        if (!string.IsNullOrEmpty(searchGB) && searchGB == "1ST")
                            dbConn.ErrMsg += "Report cannot be GROUPED BY " + searchGB + " Column[" + sFirstColumn + "] since the field contains non-unique or having NULL/EMPTY values.";
                        else if (!string.IsNullOrEmpty(searchGB) && searchGB == "2ND")
                            dbConn.ErrMsg += "Report cannot be GROUPED BY " + searchGB + " Column[" + sSecondColumn + "] since the field contains non-unique or having NULL/EMPTY values.";
                        else if (!string.IsNullOrEmpty(searchGB) && searchGB == "3RD")
                            dbConn.ErrMsg += "Report cannot be GROUPED BY " + searchGB + " Column[" + sThirdColumn + "] since the field contains non-unique or having NULL/EMPTY values.";
                        else if (!string.IsNullOrEmpty(searchGB) && searchGB == "4TH")
                            dbConn.ErrMsg += "Report cannot be GROUPED BY " + searchGB + " Column[" + sForthColumn + "] since the field contains non-unique or having NULL/EMPTY values.";
                        else
                            dbConn.ErrMsg += "Report cannot be GROUPED BY" + searchGB + " Column since it containes non-unique or having NULL/EMPTY records.";

                        // The message is appended, not assigned, so any text already in
                        // dbConn.ErrMsg is kept.
                        return true;
                    }
                }
            }

            // Reached when the guard fails, or when every row has values in all selected grouping
            // columns.
            return false;
        }


        /// <summary>
        /// The "CLASS1" and "NONE" branches return the same string as the final else. Only "PR"
        /// changes the input, and a null FUND_LEVY comes back as null. PR_APPROVE_DATE and PERIOD
        /// are used only for "PR".
        /// </summary>
        protected string GetClassType(string FUND_LEVY, DateTime PR_APPROVE_DATE, string PERIOD)
        {
            var retVal = "";
            var age = 0.0;
            var library = new Library();

            if (FUND_LEVY == "CLASS1")
                retVal = "CLASS1";
            else if (FUND_LEVY == "PR")
            {
                // Bands by CalcAge's result: 1 or less (including negatives) gives PR1, 1.5 or
                // exactly 2 gives PR2, and 2.01 gives PR3.
                age = library.CalcAge(PR_APPROVE_DATE, PERIOD);

                if (age <= 1)
                    retVal = "PR1";
                else if (age > 1 && age <= 2)
                    retVal = "PR2";
                else
                    retVal = "PR3";
            }
            else if (FUND_LEVY == "NONE")
                retVal = "NONE";
            else
                retVal = FUND_LEVY;

            // Clearing the local only drops this method's reference; the result is unaffected.
            library = null;

            return retVal;
        }
    }
}
