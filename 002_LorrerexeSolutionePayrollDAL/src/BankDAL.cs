/*
 * Persists and queries bank master records, and the settlement accounts linked to them, through a
 * DbConnect passed in on every call. The methods follow one pattern. Each builds SQL text with '@'
 * placeholders, then swaps every '@' for the connection's ParamSyntax. It fills the shared param
 * dictionary with keys built from that same prefix and runs the statement on dbconn.dbTrans.
 * Errors are found by reading dbconn.ErrMsg afterwards, and a non-blank message is rethrown as an
 * exception. The caller owns the connection and any transaction; nothing here opens, commits or
 * closes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for the BANKMASTER and SETTLEMENT tables. An instance keeps no data between
    /// calls except the param field, which each method rebuilds before use.
    /// </summary>
    public class BankDAL
    {
        /// <summary>
        /// Parameter set for the current statement. Most methods assign it just before executing
        /// and set it to null in their finally block. LoadSettlement and Delete(int) leave it
        /// assigned, and GetEmpByEmployerBank uses its own argument of the same name instead.
        /// </summary>
        Dictionary<string, object> param;

        /// <summary>
        /// Name of the bank master table that most queries in this class read or write.
        /// </summary>
        public const string tablename = "BANKMASTER";
        /// <summary>
        /// Name of the settlement table used by LoadSettlement, InsertSettlement and Delete(int).
        /// </summary>
        public const string SettlementTable = "SETTLEMENT";

        public BankDAL()
        {
        }

         #region "CRUD Methods"

        /// <summary>
        /// Inserts one BANKMASTER row from bank. The IBG_BANKCODE column and its placeholder are
        /// spliced into both lists only when bank.Country.Name is "MALAYSIA", so the column and
        /// value lists always stay the same length.
        /// </summary>
        public void Insert(Bank bank, DbConnect dbconn)
        {
            // The column choice is keyed on bank.Country, while the stored COUNTRY value comes
            // from bank.Address.Country. The two must agree for a Malaysian bank to get its IBG
            // code written.
            string query1 = @"INSERT INTO BANKMASTER
 (
[BANK_ID],
[BANKNAME],
[BANK_BRANCH],
[BK_OFFICER],
[PHONENUMBER],
[FAXNUMBER],
[COUNTRY],
[ADDRESS1],
[ADDRESS2],
[ADDRESS3],
[ADDRESS4]," + (bank.Country.Name == "MALAYSIA" ? @"
[IBG_BANKCODE], " : @"") + @"
[POSTALCODE])
 Values
(
@BankID,
@BankName,
@BankBranch,
@BankOfficer,
@PhoneNumber,
@FaxNumber,
@Country,
@Address1,
@Address2,
@Address3,
@Address4," + (bank.Country.Name == "MALAYSIA" ? @"
@IBGBankCode, " : @"") + @"
@PostalCode
)";

            // Rewrites every '@' to the provider's prefix. The dictionary keys below are built
            // with the same prefix, so "@BankID" in the SQL and the key ParamSyntax + "BankID" end
            // up naming the same parameter.
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            // IBGBankCode is always added to the dictionary, but only the Malaysian form of the
            // SQL refers to it.
            param = new Dictionary<string, object>() { 
            {dbconn.ParamSyntax +"BankID", bank.ID},
            {dbconn.ParamSyntax +"BankName", bank.BankName},
            {dbconn.ParamSyntax +"BankBranch", bank.Bank_Branch},
            {dbconn.ParamSyntax +"BankOfficer",bank.Officer},
            {dbconn.ParamSyntax +"PhoneNumber", bank.Address.PhoneNumber},
            {dbconn.ParamSyntax +"FaxNumber", bank.Address.OfficeFax},
            {dbconn.ParamSyntax +"Country", bank.Address.Country.Name},
            {dbconn.ParamSyntax +"Address1", bank.Address.Address1},
            {dbconn.ParamSyntax +"Address2", bank.Address.Address2},
            {dbconn.ParamSyntax +"Address3", bank.Address.Address3},
            {dbconn.ParamSyntax +"Address4", bank.Address4},
            {dbconn.ParamSyntax +"PostalCode", bank.Address.Postal},
            {dbconn.ParamSyntax +"IBGBankCode", bank.IBG_BANKCODE}
            };
            try
            {
                dbconn.ExecuteNonQuery(query1, dbconn.dbTrans, param);
                // DbConnect reports failure through ErrMsg, so this check turns a non-blank
                // message into an exception the caller sees.
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

        }
        /// <summary>
        /// Updates the BANKMASTER row whose ID equals bank.AutoID, rewriting every column including
        /// BANK_ID. IBG_BANKCODE is set only when bank.Country.Name is "MALAYSIA"; otherwise the
        /// stored value is left as it is.
        /// </summary>
        public void Update(Bank bank, DbConnect dbconn)
        {
            string query2 = @"
UPDATE BANKMASTER
SET
[BANK_ID] = @Bankid,
[BANKNAME] = @Bankname,
[BANK_BRANCH] = @Bankbranch,
[BK_OFFICER] = @Bankofficer,
[PHONENUMBER] = @Phonenumber,
[FAXNUMBER] = @Faxnumber,
[COUNTRY] = @Country,
[ADDRESS1] = @Address1,
[ADDRESS2] = @Address2,
[ADDRESS3] = @Address3,
[ADDRESS4] = @Address4,
[POSTALCODE] = @Postalcode" + (bank.Country.Name == "MALAYSIA" ? @"
,[IBG_BANKCODE] = @IBGBankCode " : @"") + @"
WHERE
[ID] = @Id ";
            query2 = query2.Replace("@", dbconn.ParamSyntax);

            // The ID key feeds the WHERE clause and selects the row by its AutoID, while BankID is
            // the value written into the BANK_ID column.
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"BankID", bank.ID},
                {dbconn.ParamSyntax +"BankName", bank.BankName},
                {dbconn.ParamSyntax +"BankBranch",bank.Bank_Branch},
                {dbconn.ParamSyntax +"BankOfficer",bank.Officer},
                {dbconn.ParamSyntax +"PhoneNumber", bank.Address.PhoneNumber},
                {dbconn.ParamSyntax +"FaxNumber", bank.Address.OfficeFax},
                {dbconn.ParamSyntax +"Country", bank.Address.Country.Name},
                {dbconn.ParamSyntax +"Address1", bank.Address.Address1},
                {dbconn.ParamSyntax +"Address2", bank.Address.Address2},
                {dbconn.ParamSyntax +"Address3", bank.Address.Address3},
                {dbconn.ParamSyntax +"Address4", bank.Address4},
                {dbconn.ParamSyntax +"PostalCode", bank.Address.Postal},
                {dbconn.ParamSyntax +"ID", bank.AutoID},
                {dbconn.ParamSyntax +"IBGBankCode", bank.IBG_BANKCODE}
            };
            try
            {
                dbconn.ExecuteNonQuery(query2, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

        }
        /// <summary>
        /// Removes the BANKMASTER row identified by bank.AutoID. No other field of bank is read.
        /// </summary>
        public void Delete(Bank bank, DbConnect dbconn)
        {
            string query3 = @"DELETE
FROM BANKMASTER
WHERE
[ID] = @ID";
            query3 = query3.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"ID",bank.AutoID}

            };
            try
            {
                dbconn.ExecuteNonQuery(query3, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

        }
        #endregion

        #region "Retrieval Methods"

        /// <summary>
        /// Returns how many banks in the bank's address country have a BANK_ID matching bank.ID
        /// under LIKE. The value goes in unchanged, so the caller decides the wildcards: "12%"
        /// counts every ID starting with 12, and a value without % works like an exact match.
        /// </summary>
        public int GetRowCountByBankID(Bank bank, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            int recordCount = 0;

            string query1 = @"SELECT
COUNT(*)
FROM BANKMASTER
WHERE
[COUNTRY] = @Country
AND
[BANK_ID] LIKE @BankID";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"Country",bank.Address.Country.Name},
            {dbconn.ParamSyntax +"BankID",bank.ID}
            };
            try
            {
                // ExecuteScalar writes the COUNT(*) result into recordCount through the ref
                // argument. The starting value of 0 is what the method returns if nothing is
                // written.
                dbconn.ExecuteScalar(query1, dbconn.dbTrans, ref recordCount, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return recordCount;
        }
        /// <summary>
        /// Same count as GetRowCountByBankID, but matches bank.Bank_Branch against BANK_BRANCH with
        /// LIKE, within the bank's address country.
        /// </summary>
        public int GetRowCountByBankBranch(Bank bank, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string query1 = @"SELECT
COUNT(*)
FROM BANKMASTER
WHERE
[COUNTRY] = @Country
AND
[BANK_BRANCH] LIKE @BankBranch";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            int recordCount = 0;
            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"Country",bank.Address.Country.Name},
            {dbconn.ParamSyntax +"BankBranch",bank.Bank_Branch}
            };
            try
            {
                dbconn.ExecuteScalar(query1, dbconn.dbTrans, ref recordCount, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return recordCount;
        }
        /// <summary>
        /// Same count as GetRowCountByBankID, but matches bank.BankName against BANKNAME with LIKE,
        /// within the bank's address country.
        /// </summary>
        public int GetRowCountByBankName(Bank bank, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string query1 = @"SELECT
COUNT(*)
FROM BANKMASTER
WHERE
[COUNTRY] = @Country
AND
[BANKNAME] LIKE @BankName";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            int recordCount = 0;
            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"Country",bank.Address.Country.Name},
            {dbconn.ParamSyntax +"BankName",bank.BankName}
            };
            try
            {
                dbconn.ExecuteScalar(query1, dbconn.dbTrans, ref recordCount, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return recordCount;
        }
        /// <summary>
        /// Loads the full BANKMASTER row whose ID equals bank.AutoID. The returned table has one
        /// row when the ID exists and none otherwise.
        /// </summary>
        public DataTable LoadByAutoID(Bank bank, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string query1 = @"SELECT
*
FROM BANKMASTER
WHERE
[ID]=@ID";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"ID",bank.AutoID}
            };
            try
            {
                dbconn.FillTable(query1, dbconn.dbTrans, dt, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Returns the ID, branch and right-trimmed name, phone and fax for every BANKMASTER row
        /// whose BANK_ID equals the ID of any bank in the list.
        /// </summary>
        public DataTable LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs(List<Bank> banks, DbConnect dbconn)
        {
            string query1 = @"SELECT
BANK_ID,
BANK_BRANCH,
RTRIM(BANKNAME) as BANKNAME,
RTRIM(PHONENUMBER) as PHONENUMBER,
RTRIM(FAXNUMBER) as FAXNUMBER
from BANKMASTER
where
{Condition} ";
            // Each list entry gets its own numbered parameter joined by OR. For three banks the
            // condition reads "[BANK_ID]=@Bank0 OR [BANK_ID]=@Bank1 OR [BANK_ID]=@Bank2", with
            // keys Bank0 to Bank2 holding banks[0..2].ID. The list needs at least one bank for the
            // WHERE clause to have a condition.
            DataTable dt1 = new DataTable();
            string condition = "";
            param = new Dictionary<string, object>();

            try
            {
                for (int i = 0; i < banks.Count; i++)
                {
                    condition += @"
[BANK_ID]=@Bank" + i.ToString();
                    // Adds " OR " after every term except the last, found by comparing i + 1 with
                    // the list count.
                    if (banks.Count != (i + 1)) { condition += @"
 OR "; }
                    param.Add(dbconn.ParamSyntax + "Bank" + i.ToString(), banks[i].ID);
                }
                // The condition is inserted before '@' is rewritten, so the new @BankN
                // placeholders are converted to the provider prefix along with the rest of the
                // query.
                query1 = query1.Replace("{Condition}", condition);
                query1 = query1.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(query1, dbconn.dbTrans, dt1, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

            return dt1;
        }
        /// <summary>
        /// Loads every BANKMASTER column for all banks whose COUNTRY equals country.Name, in no set
        /// order.
        /// </summary>
        public DataTable LoadByCountry(Country country, DbConnect dbconn)
        {
            DataTable dt1 = new DataTable();
            string query1 = @"SELECT
*
FROM BANKMASTER
WHERE
[COUNTRY] = @Country";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"Country",country.Name}
            };
            try
            {
                dbconn.FillTable(query1, dbconn.dbTrans, dt1, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return dt1;
        }
        /// <summary>
        /// Returns one page of banks in the bank's address country whose BANK_ID matches bank.ID
        /// under LIKE. The rows are numbered by BANK_ID through ROW_NUMBER, which starts at 1, and
        /// the page keeps those whose number lies between rowrange.Start and rowrange.End, both
        /// ends included. For example, Start 11 and End 20 returns the 11th to 20th matches, ten
        /// rows, each with an extra RANK column.
        /// </summary>
        public DataTable LoadByBankIDandCountryNameandRowRange(Bank bank, RowRange rowrange, DbConnect dbconn)
        {
            DataTable dt1 = new DataTable();
            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"ID",bank.ID},
            {dbconn.ParamSyntax +"Country",bank.Address.Country.Name},
            {dbconn.ParamSyntax +"Start",rowrange.Start},
            {dbconn.ParamSyntax +"End",rowrange.End}
            };

            string query1 = @"SELECT
*
FROM
(
SELECT
*,
ROW_NUMBER() OVER (ORDER BY [BANK_ID]) AS RANK
FROM BANKMASTER
WHERE
[COUNTRY] = @Country
AND
[BANK_ID] LIKE @ID
) AS BANKMASTER
WHERE
RANK BETWEEN @Start AND @End";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(query1, dbconn.dbTrans, dt1, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }


            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return dt1;
        }
        /// <summary>
        /// Paging query like LoadByBankIDandCountryNameandRowRange, but filters with BANK_BRANCH
        /// LIKE bank.Bank_Branch. Rows are still numbered in BANK_ID order.
        /// </summary>
        public DataTable LoadByBankBranchandCountryNameandRowRange(Bank bank, RowRange rowrange, DbConnect dbconn)
        {
            DataTable dt1 = new DataTable();
            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"Branch",bank.Bank_Branch},
            {dbconn.ParamSyntax +"Country",bank.Address.Country.Name},
            {dbconn.ParamSyntax +"Start",rowrange.Start},
            {dbconn.ParamSyntax +"End",rowrange.End}
            };

            string query1 = @"SELECT
*

FROM
(
SELECT
*,
ROW_NUMBER() OVER (ORDER BY [BANK_ID]) AS RANK
FROM BANKMASTER
WHERE
[COUNTRY] = @Country
AND
BANK_BRANCH LIKE @Branch
) AS BANKMASTER
WHERE
RANK BETWEEN @Start AND @End";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(query1, dbconn.dbTrans, dt1, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }


            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return dt1;
        }
        /// <summary>
        /// Paging query like LoadByBankIDandCountryNameandRowRange, but filters with BANKNAME LIKE
        /// bank.BankName. Rows are still numbered in BANK_ID order.
        /// </summary>
        public DataTable LoadByBankNameandCountryNameandRowRange(Bank bank, RowRange rowrange, DbConnect dbconn)
        {
            DataTable dt1 = new DataTable();
            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"BankName",bank.BankName},
            {dbconn.ParamSyntax +"Country",bank.Address.Country.Name},
            {dbconn.ParamSyntax +"Start",rowrange.Start},
            {dbconn.ParamSyntax +"End",rowrange.End}
            };

            string query1 = @"SELECT
*
FROM
(
SELECT
*,
ROW_NUMBER() OVER (ORDER BY [BANK_ID]) AS RANK
FROM BANKMASTER
WHERE
[COUNTRY] = @Country
AND
BANKNAME LIKE @BankName
) AS BANKMASTER
WHERE
RANK BETWEEN @Start AND @End";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(query1, dbconn.dbTrans, dt1, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }


            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return dt1;
        }
        /// <summary>
        /// Counts BANKMASTER rows that match bank.Bank_ID, bank.Bank_Branch and the currency code
        /// exactly, with no LIKE. The GetRowCount methods match bank.ID instead. A count above zero
        /// shows the bank, branch and currency combination already exists.
        /// </summary>
        public int BankIDAndBankBranchCount(Bank bank, DbConnect dbconn)
        {
            DataTable dt1 = new DataTable();
            int BankCount = 0;

            string query1 = @"SELECT
Count(*)
FROM BANKMASTER
WHERE
[BANK_ID] = @BankID
AND
[BANK_BRANCH] = @BankBranch
AND
[CurrencyCode] = @CurrencyCode";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            // bank.CurrencyCode.Value is read directly, so CurrencyCode must be set before this
            // call.
            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"BankID",bank.Bank_ID},
            {dbconn.ParamSyntax +"BankBranch",bank.Bank_Branch},
            {dbconn.ParamSyntax +"CurrencyCode",bank.CurrencyCode.Value}

            };

            try
            {
                dbconn.ExecuteScalar(query1, dbconn.dbTrans, ref BankCount, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return BankCount;
        }
        /// <summary>
        /// Same exact match on Bank_ID and Bank_Branch as BankIDAndBankBranchCount, but without the
        /// currency condition. Rows with any currency code are counted.
        /// </summary>
        public int BankIDAndBankBranchCountNoMultiCurrency(Bank bank, DbConnect dbconn)
        {
            DataTable dt1 = new DataTable();
            int BankCount = 0;

            string query1 = @"SELECT
Count(*)
FROM BANKMASTER
WHERE
[BANK_ID] = @BankID
AND
[BANK_BRANCH] = @BankBranch";
            query1 = query1.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"BankID",bank.Bank_ID},
            {dbconn.ParamSyntax +"BankBranch",bank.Bank_Branch}
            };

            try
            {
                dbconn.ExecuteScalar(query1, dbconn.dbTrans, ref BankCount, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return BankCount;
        }
        /// <summary>
        /// Lists each distinct BANK_ID and BankName pair across all countries. The statement takes
        /// no parameters, so no '@' rewrite is done.
        /// </summary>
        public DataTable LoadUniqueBankIDandBankName(DbConnect dbconn)
        {
            DataTable dt1 = new DataTable();
            string query1 = @"Select
Distinct
[BANK_ID],
[BankName]
from BANKMASTER";

            try
            {
                dbconn.FillTable(query1, dbconn.dbTrans, dt1);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

            return dt1;
        }        

        #endregion
    

         #region "Ver 3.0"

        /// <summary>
        /// Returns ID, BANK_ID, BANK_BRANCH and BANKNAME for every bank in obj.COUNTRY, sorted by
        /// name. The IBG_BANKCODE column is added only when obj.COUNTRY is "MALAYSIA", so callers
        /// must check whether that column is present.
        /// </summary>
        public DataTable GetAllBankByCountryForBankSetup(BO.BankMasterSetup obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql = @"SELECT ID, BANK_ID,BANK_BRANCH,BANKNAME" + (obj.COUNTRY == "MALAYSIA" ? @",IBG_BANKCODE" : @"") + " FROM BANKMASTER WHERE COUNTRY = @COUNTRY ORDER BY BANKNAME";
            param = new Dictionary<string, object>() 
             { 
               {dbconn.ParamSyntax +"COUNTRY",obj.COUNTRY} 
             };
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Looks up the right-trimmed bank name for an exact bank ID, branch and country. When
        /// several rows match, the first returned row wins; when none match, or the table is null,
        /// the result is an empty string.
        /// </summary>
        public string GetBankNameByIdAndBranch(BO.EmployerBankSetup obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string bankName = string.Empty;
            string strSql = @"SELECT RTRIM(BANKNAME)BANKNAME FROM BANKMASTER WHERE BANK_ID = @BANK_ID AND BANK_BRANCH=@BANK_BRANCH AND COUNTRY=@COUNTRY";              

            param = new Dictionary<string, object>() 
            {
              {dbconn.ParamSyntax +"COUNTRY",obj.COUNTRY},
              {dbconn.ParamSyntax +"BANK_ID",obj.BANK_ID},
              {dbconn.ParamSyntax +"BANK_BRANCH",obj.BANK_BRANCH}
            };
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
                     

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
                    throw new Exception(dbconn.ErrMsg.Trim());

                if (dt != null && dt.Rows.Count > 0)
                {
                    bankName = dt.Rows[0]["BANKNAME"].ToString();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

            return bankName;
        }

        // Settlement
        public DataTable LoadSettlement(DbConnect dbconn, string SelectedBank, Period periodObj, string SelectedCountry)
        {
            DataTable dt = new DataTable();
            string strSql = @"";
            string[] splitBank = new string[2];

            // Splitting "B01-Name" gives BRANCHCODE "B01" and BANKNAME "Name". If SelectedBank has
            // no '-', BANKNAME becomes an empty string. If the name itself holds a '-', only the
            // text between the first and second dash is used.
            splitBank = SelectedBank.Split('-');

            if (SelectedBank != "0")
            {                
                    // The NETT subquery looks up BANKTRX by account number, employee and PERIOD.
                    // The EMP_NAME and COUNTRYCODE subqueries look up EMPLOYEE and Countries, and
                    // each yields NULL when nothing matches.
                    strSql = @"SELECT S.ID, S.BANKCODE, S.BRANCHCODE, S.SETTLEMENT_AC_NO, S.CURR_CODE, S.BANKNAME, S.ADDR, S.COMPANYNAME, S.SWIFTCODE, S.COMPANYNAME, EB.EMP_NO, 
                             (SELECT EMP_NAME FROM EMPLOYEE E WHERE EB.EMP_NO = E.EMP_NO) AS EMP_NAME, EB.BEN_BANK_AC_NAME,EB.B_BANK_SWIFTCODE,EB.RECEIVER_BANK_NAME,
                             EB.B_BANK_ADDR1, EB.B_BANK_ADDR2, EB.B_BANK_ADDR3, EB.B_COUNTRY, EB.BANK_ID,EB.BANK_BRANCH, EB.BANK_AC_NO, EB.CURR_CODE, 
                             (select CountryCode from Countries where Country = EB.B_COUNTRY) AS COUNTRYCODE,
							 (select Tran_Amt from BANKTRX A WHERE A.BANK_AC_NO=EB.BANK_AC_NO AND A.EMP_NO=EB.EMP_NO AND A.BANK_AC_NO>'0' AND PERIOD=@PERIOD) AS NETT
                             FROM SETTLEMENT S, EMP_BNK EB WHERE S.BRANCHCODE = EB.BANK_BRANCH AND S.BANKCODE=EB.BANK_ID AND S.BANKNAME=@BANKNAME
                             AND BRANCHCODE=@BRANCHCODE AND COUNTRY=@COUNTRY ORDER BY S.BANKCODE 
                             ";
               
            }
            else
                strSql = @"SELECT ID, BANKCODE, BRANCHCODE, SETTLEMENT_AC_NO, CURR_CODE, BANKNAME, ADDR, COMPANYNAME, SWIFTCODE FROM SETTLEMENT WHERE COUNTRY=@COUNTRY  ORDER BY BANKCODE ";

            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            // All four parameters are supplied for both query forms, although the "0" form only
            // refers to COUNTRY.
            param = new Dictionary<string, object>() 
            {                 
             {dbconn.ParamSyntax +"PERIOD",periodObj.Value},
             {dbconn.ParamSyntax +"BANKNAME",splitBank.Length > 1 ? splitBank[1] : string.Empty},
             {dbconn.ParamSyntax +"BRANCHCODE",splitBank[0]},
             {dbconn.ParamSyntax +"COUNTRY",SelectedCountry}
            };

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return dt;
        }

        /// <summary>
        /// Adds one SETTLEMENT row. The columns come from obj under different names: CURR_CODE from
        /// CURRENCYCODE, ADDR from BANK_ADDRESS, BANKCODE from BANK_CODE and BRANCHCODE from
        /// BANK_BRANCH.
        /// </summary>
        public void InsertSettlement(BO.BankMasterSetup obj, DbConnect dbconn)
        {
            string query1 = @"INSERT INTO
SETTLEMENT
(
[CURR_CODE],
[SETTLEMENT_AC_NO],
[BANKNAME],
[ADDR],
[SWIFTCODE],
[BANKCODE],
[BRANCHCODE], 
[COUNTRY],
[COMPANYNAME] 
)
Values
(
@CURR_CODE,
@SETTLEMENT_AC_NO,
@BANKNAME,
@ADDR,
@SWIFTCODE,
@BANKCODE,
@BRANCHCODE, 
@COUNTRY,
@COMPANYNAME 
)";

            query1 = query1.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() 
             { 
               {dbconn.ParamSyntax +"CURR_CODE",obj.CURRENCYCODE},
               {dbconn.ParamSyntax +"SETTLEMENT_AC_NO",obj.SETTLEMENT_AC_NO},
               {dbconn.ParamSyntax +"BANKNAME",obj.BANKNAME},
               {dbconn.ParamSyntax +"ADDR",obj.BANK_ADDRESS},
               {dbconn.ParamSyntax +"SWIFTCODE",obj.SWIFTCODE},
               {dbconn.ParamSyntax +"BANKCODE",obj.BANK_CODE},
               {dbconn.ParamSyntax +"BRANCHCODE",obj.BANK_BRANCH},
               {dbconn.ParamSyntax +"COUNTRY",obj.COUNTRY},
               {dbconn.ParamSyntax +"COMPANYNAME",obj.COMPANYNAME}
             };
            try
            {
                dbconn.ExecuteNonQuery(query1, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Unlike Delete(Bank), which removes a BANKMASTER row, this overload deletes the
        /// SETTLEMENT row with the given ID.
        /// </summary>
        public void Delete(int id, DbConnect dbconn)
        {
            string query3 = @"DELETE FROM SETTLEMENT WHERE ID =@ID";
            query3 = query3.Replace("@", dbconn.ParamSyntax);
             param = new Dictionary<string, object>(){
            {dbconn.ParamSyntax +"ID",id}
            };
            try
            {
                dbconn.ExecuteNonQuery(query3, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        public DataTable GetEmpByEmployerBank(DbConnect dbconn, Dictionary<string, object> param)
        {
            // SET NOCOUNT ON suppresses the row-count messages SQL Server would otherwise send
            // back with the result; it is switched off again at the end of the batch.
            string query1 = @"SET NOCOUNT ON;

SELECT DISTINCT
    ISNULL(RTRIM(P_HTRX.COMPANY), '') AS COMPANY
FROM
    EMPLOYEE
    INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE
WHERE
    P_HTRX.PERIOD = @Period AND
    EMPLOYEE.ER_BANK_CODE = @EmployerBank;

SET NOCOUNT OFF;";

            DataTable rowCountDt = new DataTable();
            // This call uses a different FillTable overload from the rest of the class. It passes
            // false instead of dbconn.dbTrans and fills the table by ref. No ErrMsg check follows.
            dbconn.FillTable(query1, false, ref rowCountDt, param);
            return rowCountDt;
        }


        #endregion


        /// <summary>
        /// Same insert as Insert, plus CHK_AC_NO_LEN from bank.AccountNoLengh and CHKACC_NO from
        /// bank.CheckAccountNo. IBG_BANKCODE is again included only when bank.Country.Name is
        /// "MALAYSIA".
        /// </summary>
        public void InsertLORREVEX(Bank bank, DbConnect dbconn)
        {
            string query1 = @"INSERT INTO BANKMASTER
 (
[BANK_ID],
[BANKNAME],
[BANK_BRANCH],
[BK_OFFICER],
[PHONENUMBER],
[FAXNUMBER],
[COUNTRY],
[ADDRESS1],
[ADDRESS2],
[ADDRESS3],
[ADDRESS4],
[CHK_AC_NO_LEN],[CHKACC_NO]," + (bank.Country.Name == "MALAYSIA" ? @"
[IBG_BANKCODE], " : @"") + @"
[POSTALCODE])
 Values
(
@BankID,
@BankName,
@BankBranch,
@BankOfficer,
@PhoneNumber,
@FaxNumber,
@Country,
@Address1,
@Address2,
@Address3,
@Address4,
@AccountLenght,@CheckAccountNo," + (bank.Country.Name == "MALAYSIA" ? @"
@IBGBankCode, " : @"") + @"
@PostalCode
)";

            query1 = query1.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { 
            {dbconn.ParamSyntax +"BankID", bank.ID},
            {dbconn.ParamSyntax +"BankName", bank.BankName},
            {dbconn.ParamSyntax +"BankBranch", bank.Bank_Branch},
            {dbconn.ParamSyntax +"BankOfficer",bank.Officer},
            {dbconn.ParamSyntax +"PhoneNumber", bank.Address.PhoneNumber},
            {dbconn.ParamSyntax +"FaxNumber", bank.Address.OfficeFax},
            {dbconn.ParamSyntax +"Country", bank.Address.Country.Name},
            {dbconn.ParamSyntax +"Address1", bank.Address.Address1},
            {dbconn.ParamSyntax +"Address2", bank.Address.Address2},
            {dbconn.ParamSyntax +"Address3", bank.Address.Address3},
            {dbconn.ParamSyntax +"Address4", bank.Address4},
            {dbconn.ParamSyntax +"PostalCode", bank.Address.Postal},
            {dbconn.ParamSyntax +"IBGBankCode", bank.IBG_BANKCODE},
            {dbconn.ParamSyntax +"AccountLenght", bank.AccountNoLengh},
            {dbconn.ParamSyntax +"CheckAccountNo", bank.CheckAccountNo}
            };
            try
            {
                dbconn.ExecuteNonQuery(query1, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

        }
        /// <summary>
        /// Same update as Update, keyed on bank.AutoID, that also rewrites CHK_AC_NO_LEN and
        /// CHKACC_NO. IBG_BANKCODE is set only for "MALAYSIA".
        /// </summary>
        public void UpdateLORREVEX(Bank bank, DbConnect dbconn)
        {
            string query2 = @"
UPDATE BANKMASTER
SET
[BANK_ID] = @Bankid,
[BANKNAME] = @Bankname,
[BANK_BRANCH] = @Bankbranch,
[BK_OFFICER] = @Bankofficer,
[PHONENUMBER] = @Phonenumber,
[FAXNUMBER] = @Faxnumber,
[COUNTRY] = @Country,
[ADDRESS1] = @Address1,
[ADDRESS2] = @Address2,
[ADDRESS3] = @Address3,
[ADDRESS4] = @Address4,
[CHK_AC_NO_LEN]=@CHK_AC_NO_LEN,CHKACC_NO =@CheckAccountNo,
[POSTALCODE] = @Postalcode" + (bank.Country.Name == "MALAYSIA" ? @"
,[IBG_BANKCODE] = @IBGBankCode " : @"") + @"
WHERE
[ID] = @Id ";
            query2 = query2.Replace("@", dbconn.ParamSyntax);

            // The CHK_AC_NO_LEN key matches the placeholder of the same name in the SET clause,
            // and CheckAccountNo feeds CHKACC_NO.
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"BankID", bank.ID},
                {dbconn.ParamSyntax +"BankName", bank.BankName},
                {dbconn.ParamSyntax +"BankBranch",bank.Bank_Branch},
                {dbconn.ParamSyntax +"BankOfficer",bank.Officer},
                {dbconn.ParamSyntax +"PhoneNumber", bank.Address.PhoneNumber},
                {dbconn.ParamSyntax +"FaxNumber", bank.Address.OfficeFax},
                {dbconn.ParamSyntax +"Country", bank.Address.Country.Name},
                {dbconn.ParamSyntax +"Address1", bank.Address.Address1},
                {dbconn.ParamSyntax +"Address2", bank.Address.Address2},
                {dbconn.ParamSyntax +"Address3", bank.Address.Address3},
                {dbconn.ParamSyntax +"Address4", bank.Address4},
                {dbconn.ParamSyntax +"PostalCode", bank.Address.Postal},
                {dbconn.ParamSyntax +"ID", bank.AutoID},
                {dbconn.ParamSyntax +"IBGBankCode", bank.IBG_BANKCODE},
                {dbconn.ParamSyntax +"CHK_AC_NO_LEN", bank.AccountNoLengh},
                {dbconn.ParamSyntax +"CheckAccountNo", bank.CheckAccountNo}
            };
            try
            {
                dbconn.ExecuteNonQuery(query2, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != String.Empty) { throw new System.Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Returns CHK_AC_NO_LEN and BANKNAME for an exact bank ID, branch and country. The table
        /// is empty when no bank matches, and may hold several rows if duplicates exist.
        /// </summary>
        public DataTable GetAccountLenghtByBankIDAndBranch(BO.BankMasterSetup obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql = @"SELECT CHK_AC_NO_LEN,BANKNAME FROM BANKMASTER WHERE BANK_ID=@BANK_ID AND BANK_BRANCH = @BANK_BRANCH AND COUNTRY = @COUNTRY";
            
            param = new Dictionary<string, object>() 
            {
              {dbconn.ParamSyntax +"COUNTRY",obj.COUNTRY},
              {dbconn.ParamSyntax +"BANK_ID",obj.BANK_ID},
              {dbconn.ParamSyntax +"BANK_BRANCH",obj.BANK_BRANCH}
            };

            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
                    throw new Exception(dbconn.ErrMsg.Trim());              
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Finds candidate BANK_BRANCH values for obj.BANK_ID by matching a prefix of
        /// obj.SETTLEMENT_AC_NO, using a rule chosen by bank ID. The prefix is cut in SQL with
        /// Left() on the parameter. The returned table can hold zero, one or several branches.
        /// </summary>
        public DataTable GetBranchCodeByAccNo(BO.BankMasterSetup obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql = string.Empty;

            // For these two IDs the prefix is searched within CHKACC_NO rather than BANK_BRANCH.
            // SETTLEMENT_AC_NO must have at least three characters here, because Substring(0, 3)
            // runs before the ID test and throws on a shorter value for either ID.
            if (obj.BANK_ID == "7375" || obj.BANK_ID == "7199")
            {
                // For ID 7375 with an account starting "301", the first four characters are used,
                // so "3012..." searches for '%3012%'. Every other account under these two IDs uses
                // the first three characters.
                if (obj.SETTLEMENT_AC_NO.Substring(0, 3) == "301" && obj.BANK_ID == "7375")
                    strSql = @"SELECT BANK_BRANCH FROM BankMaster WHERE BANK_ID=@BANKID AND CHKACC_NO LIKE '%'+Left(@ACC_NO,4)+'%'";
                else
                    strSql = @"SELECT BANK_BRANCH FROM BankMaster WHERE BANK_ID=@BANKID AND CHKACC_NO LIKE '%'+Left(@ACC_NO,3)+'%'";
            }
            else if (obj.BANK_ID == "9496")
                strSql = @"SELECT BANK_BRANCH FROM BankMaster WHERE BANK_ID=@BANKID AND BANK_BRANCH LIKE '%0'+Left(@ACC_NO,2)+'%'";
            else if (obj.BANK_ID == "7366")
                strSql = @"SELECT BANK_BRANCH FROM BankMaster WHERE BANK_ID=@BANKID AND BANK_BRANCH LIKE '%00'+Left(@ACC_NO,1)+'%'";
            else if (obj.BANK_ID == "CASH" || obj.BANK_ID == "CHEQ")
                strSql = @"SELECT BANK_BRANCH FROM BankMaster WHERE BANK_ID=@BANKID";
            else
                strSql = @"SELECT BANK_BRANCH FROM BankMaster WHERE BANK_ID=@BANKID AND BANK_BRANCH LIKE '%'+Left(@ACC_NO,3)+'%'";

            // ACC_NO is supplied for every rule, although the CASH and CHEQ query does not refer
            // to it.
            param = new Dictionary<string, object>() 
            {
             {dbconn.ParamSyntax +"BANKID",obj.BANK_ID},
             {dbconn.ParamSyntax +"ACC_NO",obj.SETTLEMENT_AC_NO}
            };

            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
    }
}
