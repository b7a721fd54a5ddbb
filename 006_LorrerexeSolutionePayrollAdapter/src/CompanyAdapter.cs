/*
 * Reads and writes the company, payroll-profile, statutory and company-bank tables through a
 * caller-supplied DbConnect. Every method follows the same path: it builds SQL with named
 * placeholders made from DbConn.ParamSyntax plus a column name, hands the SQL and a parameter
 * dictionary to DbConn, and returns the bool result. On failure it copies DbConn.ErrMsg into this
 * adapter's ErrMsg. Readers leave their rows in DbConn.dbDataSet under the table name passed in,
 * or in a DataTable passed by ref. Writers let DbConn prepare INSERT, UPDATE and DELETE text from
 * column dictionaries. A few methods return a single value or write the chosen company code into
 * the web session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CompanyAdapter
    {
        /// <summary>
        /// Holds the message of the most recent failed call. It is only written on failure and
        /// never cleared on success, so read it only right after a method has returned false.
        /// </summary>
        protected string sErrMsg;
        /// <summary>
        /// Exposes sErrMsg. Methods here set it either through this property or straight through
        /// the field; both give the same result.
        /// </summary>
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Loads every row and column of COMPANIES into the DbConn data set under sTable. It takes
        /// no filter, so the table holds one row per company.
        /// </summary>
        public bool OpenTableGlobalCompanies(ref DbConnect DbConn, string sTable)
        {
            string sSql = "SELECT * FROM COMPANIES";
            bool fResult = DbConn.OpenTable(sSql, sTable);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads the whole COUNTRIES table under sTblName. The method only reads and changes
        /// nothing in the database.
        /// </summary>
        public bool OpenTableCountry(ref DbConnect DbConn, string sTblName)
        {
            string sSql = "SELECT * FROM COUNTRIES";
            bool fResult = DbConn.OpenTable(sSql, sTblName);
            if (!fResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads one company joined to its address, bank and country rows. Because all four joins
        /// are INNER, a company lacking any one of these rows returns no rows at all. A company
        /// with several addresses, banks or countries returns one row for each combination.
        /// </summary>
        public bool OpenTableOneCompany(ref DbConnect DbConn, string sTblName, string compCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The dictionary key carries the ParamSyntax prefix so it matches the placeholder
            // written at the end of the WHERE clause.
            param.Add(DbConn.ParamSyntax + "COMPANYCODE", compCode);
            string sSql = "SELECT C.CompanyCode, C.CompanyName, C.RegistrationNumber, C.WebsiteAddress, " +
                " C.Description, C.Photograph, CB.BANK_ID, CB.BANK_BRANCH,CB.AccountNumber,CC.Country, A.EmergencyContact, A.PhoneNumber AS ContactPhoneNo, A.FaxNumber AS ContactFaxNo," +
                "A.Email, A.DESIGNATION" +
                " FROM  Addresses AS A INNER JOIN " +
                " dbo.Companies AS C ON A.COMPANYCODE = C.CompanyCode INNER JOIN " +
                 " dbo.Companies_Banks AS CB ON C.CompanyCode = CB.CompanyCode INNER JOIN " +
                " dbo.Companies_Countries AS CC ON C.CompanyCode = CC.CompanyCode" +
                " WHERE C.CompanyCode =" + DbConn.ParamSyntax + "COMPANYCODE";
            bool fResult = DbConn.OpenTable(sSql, sTblName, param);
            if (!fResult)
                this.ErrMsg = DbConn.ErrMsg;
            return (fResult);
        }

        /// <summary>
        /// Loads one company with its address fields and the PROFILECODE from Companies_Countries.
        /// The address side is a nested join of Addresses and Companies_Countries on the company
        /// code. The WHERE clause keeps only address rows whose AddressType is 'C'.
        /// </summary>
        public bool OpenTableGetOneCompanyAndAddress(ref DbConnect DbConn, string sTblName, string sComCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "COMPANYCODE", sComCode);
            string sSql = "SELECT C.CompanyCode, C.CompanyName, C.RegistrationNumber, C.WebsiteAddress," +
             "C.Description, C.Photograph, A.Address1, A.Country, A.Address2,A.Address3, A.Postal, " +
             "A.EmergencyContact, A.PhoneNumber, A.FaxNumber, A.Email,A.DESIGNATION, A.OFFICEPHONE, " +
             "A.OFFICEEXT, A.OFFICEMAIL, A.OFFICEFAX, cc.PROFILECODE " +
             "FROM  Companies AS C LEFT JOIN Addresses AS A INNER JOIN Companies_Countries AS cc ON A.COMPANYCODE = cc.CompanyCode ON " +
             "A.COMPANYCODE = C.CompanyCode WHERE C.CompanyCode = " + DbConn.ParamSyntax + "COMPANYCODE AND A.AddressType= 'C'";
            bool fResult = DbConn.OpenTable(sSql, sTblName, param);
            if (!fResult)
                this.ErrMsg = DbConn.ErrMsg;
            return (fResult);
        }

        /// <summary>
        /// Returns the PHOTOGRAPH bytes of the first row read. An empty array comes back when the
        /// query fails or finds no row. If the column holds DBNull, the "as byte[]" cast yields
        /// null rather than an empty array.
        /// </summary>
        public byte[] getCompanyLogo(ref DbConnect DbConn, string sCompCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            byte[] retbyte = new byte[0];
            string sSql = "SELECT PHOTOGRAPH FROM COMPANIES";
            // With a null or empty code there is no WHERE clause. The first company row the
            // database returns is used in that case.
            if(!string.IsNullOrEmpty(sCompCode))
            {
                sSql = sSql + " WHERE COMPANYCODE=" + DbConn.GetParamSyntax() + "COMPANYCODE";
                param.Add(DbConn.GetParamSyntax() + "COMPANYCODE", sCompCode);
            }
            // The table name "tblTemp" is fixed, so each call overwrites the result left by an
            // earlier call that used the same name.
            bool bIsExecutedQuery = DbConn.OpenTable(sSql, "tblTemp", param);
            if (bIsExecutedQuery && DbConn.dbDataSet.Tables["tblTemp"] != null &&
                DbConn.dbDataSet.Tables["tblTemp"].Rows.Count > 0)
            {
                return DbConn.dbDataSet.Tables["tblTemp"].Rows[0]["PHOTOGRAPH"] as byte[];
            }
            else
                return retbyte;
        }

          /// <summary>
          /// Runs the same steps as getCompanyLogo. It has the same results for empty, missing and
          /// DBNull photographs.
          /// </summary>
          public byte[] getSCompanyLogo(ref DbConnect DbConn, string sCompCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            byte[] retbyte = new byte[0];
            string sSql = "SELECT PHOTOGRAPH FROM COMPANIES";      
            if (!string.IsNullOrEmpty(sCompCode))
            {
                sSql = sSql + " WHERE COMPANYCODE=" + DbConn.GetParamSyntax() + "COMPANYCODE";
                param.Add(DbConn.GetParamSyntax() + "COMPANYCODE", sCompCode);
            }
            bool bIsExecutedQuery = DbConn.OpenTable(sSql, "tblTemp", param);
            if (bIsExecutedQuery && DbConn.dbDataSet.Tables["tblTemp"] != null &&
                DbConn.dbDataSet.Tables["tblTemp"].Rows.Count > 0)
            {
                return DbConn.dbDataSet.Tables["tblTemp"].Rows[0]["PHOTOGRAPH"] as byte[];
            }
            else
                return retbyte;
        }

        /// <summary>
        /// Inserts one COMPANIES row whose column names and values come from the keys and values of
        /// param. The same dictionary drives both the statement text and the parameter set.
        /// </summary>
        public bool InsertCompany(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("COMPANIES", param);
            // Turns the column dictionary into the parameter dictionary that ExecuteNonQuery binds
            // to the prepared statement.
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, true, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Inserts one COMPANIES_COUNTRIES row. This is the link between a company, a country and a
        /// payroll profile that other queries here join on.
        /// </summary>
        public bool InsertCompanyCountry(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("COMPANIES_COUNTRIES", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, true, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates COMPANIES, setting the columns in param on the rows selected by condition.
        /// </summary>
        public bool UpdateCompany(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("COMPANIES", param, condition);
            // DbConn.ConditionText is read after PrepareUpdateStatement has run. The parameter set
            // therefore sees whatever state that call leaves on the connection.
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, true, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates COMPANIES_COUNTRIES rows matched by condition. It uses the same
        /// prepare-then-collect order as UpdateCompany.
        /// </summary>
        public bool UpdateCompanyCountry(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("COMPANIES_COUNTRIES", param, condition);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, true, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes COMPANIES rows matched by the columns in param. Rows in Companies_Countries,
        /// Companies_Banks or STATUTORY are not touched here; each has its own delete method.
        /// </summary>
        public bool DeleteCompanies(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("COMPANIES", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param,DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, true, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes Companies_Countries rows matched by param. It builds its parameters from param
        /// and ConditionText the same way the other deletes do.
        /// </summary>
        public bool DeleteCompanies_Countries(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param) 
        {
            string sSql = DbConn.PrepareDeleteStatement("Companies_Countries", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param,DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, true, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes Companies_Statutory rows matched by param. It follows the same pattern as the
        /// other delete methods.
        /// </summary>
        public bool DeleteCompanies_Statutory(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param) 
        {
            string sSql = DbConn.PrepareDeleteStatement("Companies_Statutory", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param,DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, true, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads the PPARA_DR rows of one payroll profile under sTblName. bWithTrans is passed on
        /// to OpenTable, so the read can take part in the connection's open transaction.
        /// </summary>
        public bool OpenTableHoursDay(ref DbConnect DbConn, bool bWithTrans, string sTblName, string sProfileCode)
        {
            Dictionary<string, object> param = new Dictionary<string,object>();
            param.Add(DbConn.ParamSyntax + "PROFILECODE", sProfileCode);
            string sSql = "SELECT * FROM PPARA_DR WHERE PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE";
                bool fResult = DbConn.OpenTable(sSql, bWithTrans, sTblName, param);
                if (!fResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return (fResult);
                }
                return (fResult);
        }

        /// <summary>
        /// Loads the PPARA_OT rows of one profile. The profile code is bound as a parameter, and
        /// bWithTrans is passed on.
        /// </summary>
        public bool OpenTableOTRate(ref DbConnect DbConn, bool bWithTrans, string sTblName, string sProfileCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "PROFILECODE", sProfileCode);
            string sSql = "SELECT * FROM PPARA_OT WHERE PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE";
            bool fResult = DbConn.OpenTable(sSql, bWithTrans, sTblName,param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads the PPARA_SF rows of one profile. It follows the same pattern as
        /// OpenTableHoursDay.
        /// </summary>
        public bool OpenTableSFSetup(ref DbConnect DbConn, bool bWithTrans, string sTblName, string sProfileCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "PROFILECODE", sProfileCode);
            string sSql = "SELECT * FROM PPARA_SF WHERE PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE";
           bool fResult = DbConn.OpenTable(sSql, bWithTrans, sTblName,param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Reads five rest-day and premium columns from PAYPARA1 for one profile. It usually
        /// returns a single row when PROFILECODE identifies one profile.
        /// </summary>
        public bool OpenTableRestDay(ref DbConnect DbConn, string sTblName,string profileCode)
        {
            Dictionary<string, object> param = new Dictionary<string,object>();
            param.Add(DbConn.ParamSyntax + "PROFILECODE", profileCode);
            string sSql = "SELECT RESTDAY_FUND,RESTDAY_OT,RESTDAY_NPL,IS_PREMIUM_GRP,RESTDAY_TAX FROM PAYPARA1 WHERE PROFILECODE="
                + DbConn.ParamSyntax + "PROFILECODE";
            bool fResult = DbConn.OpenTable(sSql, sTblName,param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates PPARA_DR rows matched by condition. Unlike the company writers, it passes the
        /// caller's bWithTrans to ExecuteNonQuery.
        /// </summary>
        public bool UpdateHoursDay(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("PPARA_DR", param, condition);
            Dictionary<string, object> paramSno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramSno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates PPARA_OT rows matched by condition, with the caller's bWithTrans.
        /// </summary>
        public bool UpdateOTRate(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("PPARA_OT", param, condition);
            Dictionary<string, object> paramSno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramSno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates PPARA_SF rows matched by condition, with the caller's bWithTrans.
        /// </summary>
        public bool UpdateSFSetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("PPARA_SF", param, condition);
            Dictionary<string, object> paramSno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramSno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }
 
        /// <summary>
        /// Loads PAYPARA filtered by an equality test on each key of param. With isTakeOne it asks
        /// for TOP 1, so at most one row comes back. A null or empty param gives an unfiltered
        /// read.
        /// </summary>
        public bool OpenTablePaypara(ref DbConnect DbConn, string sTblName, Dictionary<string, object> param, bool isTakeOne = false)
        {
            string sSql = isTakeOne ? "SELECT TOP 1 * FROM PAYPARA " : "SELECT * FROM PAYPARA ";
            if (param != null && param.Count > 0)
            {
                foreach (KeyValuePair<string, object> entry in param)
                {
                    // The first key opens the WHERE clause and each later key adds an AND term.
                    // This relies on the base SELECT containing no "WHERE" text. For example, keys
                    // COUNTRY and PROFILECODE give " WHERE COUNTRY=<syntax>COUNTRY AND PROFILECODE
                    // = <syntax>PROFILECODE". Keys are used as column names and as placeholder
                    // names, so each key must be a bare column name.
                    sSql += !sSql.Contains("WHERE") ? " WHERE " + entry.Key + "=" + DbConn.ParamSyntax + entry.Key.ToString()
                              :" AND " + entry.Key + " = " + DbConn.ParamSyntax + entry.Key;
                }
            }
            // The same param dictionary, keyed by plain column names, is passed as the parameter
            // set for the placeholders built above.
            bool fResult = DbConn.OpenTable(sSql, sTblName, param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Inserts one PAYPARA row built from param, with the caller's bWithTrans.
        /// </summary>
        public bool InsertPaypara(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("PAYPARA", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates PAYPARA rows matched by condition, with the caller's bWithTrans.
        /// </summary>
        public bool UpdatePaypara(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("PAYPARA", param, condition);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads every PAYPARA1 profile row, ordered by ID so callers see rows in insertion-key
        /// order.
        /// </summary>
        public bool OpenTablePaypara1(ref DbConnect Dbconn, string sTblName)
        {
            string sSql = "SELECT * FROM PAYPARA1 ORDER BY ID";
            bool fResult = Dbconn.OpenTable(sSql, sTblName);
            if (!fResult)
            {
                ErrMsg = Dbconn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Lists each profile that at least one company-country link uses, with its description.
        /// DISTINCT collapses profiles shared by several companies into one row.
        /// </summary>
        public bool OpenTableProfileCodeByCountry(ref DbConnect DbConn, string sTblName)
        {
            string sSql = "SELECT DISTINCT pp.PROFILECODE,pp.PROFILEDESC FROM Companies_Countries AS cc INNER JOIN";
            sSql += " PAYPARA1 AS pp ON cc.PROFILECODE = pp.PROFILECODE";
            bool fResult = DbConn.OpenTable(sSql, sTblName);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads the PAYPARA1 row or rows for one profile code under sTblName.
        /// </summary>
        public bool GetOnePaypara1ByProfileCode(ref DbConnect DbConn, string sTblName, string sProfileCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The key here is the bare column name, without the ParamSyntax prefix that some other
            // methods add.
            param.Add("PROFILECODE", sProfileCode);
            string sSql = "SELECT * FROM PAYPARA1 WHERE PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE";
            bool fResult = DbConn.OpenTable(sSql, sTblName, param);
            if (!fResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return (fResult);
                }
            return (fResult);
        }

        /// <summary>
        /// Inserts one PAYPARA1 profile row from param.
        /// </summary>
        public bool InsertPaypara1(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("PAYPARA1", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates PAYPARA1 rows matched by condition.
        /// </summary>
        public bool UpdatePaypara1(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("PAYPARA1", param, condition);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes PAYPARA1 rows matched by param. Rows in PPARA_DR, PPARA_OT, PPARA_SF or
        /// Companies_Countries that refer to the same profile are removed only by their own
        /// methods.
        /// </summary>
        public bool DeletePaypara1(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("PAYPARA1", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Inserts one PPARA_DR row. The matching reader is OpenTableHoursDay and the matching
        /// writer is UpdateHoursDay.
        /// </summary>
        public bool InsertPParaDr(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("PPARA_DR", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Inserts one PPARA_OT row. It pairs with OpenTableOTRate and UpdateOTRate.
        /// </summary>
        public bool InsertPParaOT(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("PPARA_OT", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Inserts one PPARA_SF row. It pairs with OpenTableSFSetup and UpdateSFSetup.
        /// </summary>
        public bool InsertPParaSF(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("PPARA_SF", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes PPARA_SF rows matched by param.
        /// </summary>
        public bool DeletePParaSF(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("PPARA_SF", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes PPARA_DR rows matched by param.
        /// </summary>
        public bool DeletePParaDR(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("PPARA_DR", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes PPARA_OT rows matched by param.
        /// </summary>
        public bool DeletePParaOT(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("PPARA_OT", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Inserts one STATUTORY row. These rows are keyed by company, country and TRANSTYPE in the
        /// readers below.
        /// </summary>
        public bool InsertStatutory(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("STATUTORY", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates STATUTORY rows matched by condition.
        /// </summary>
        public bool UpdateStatutory(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("STATUTORY", param, condition);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes STATUTORY rows matched by param.
        /// </summary>
        public bool DeleteStatutory(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("STATUTORY", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Lists each country that has at least one company linked to it, with duplicates removed
        /// by DISTINCT.
        /// </summary>
        public bool OpenTableCountryCompanies(ref DbConnect DbConn, string sTblName)
        {
            string sSql = "SELECT DISTINCT COUNTRY FROM COMPANIES_COUNTRIES";
            bool fResult = DbConn.OpenTable(sSql, sTblName);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Lists the companies linked to one country, with a display column. For instance,
        /// CompanyName "North  " and code "N1 " become COMPANYNAME "North    [ N1 ]", because both
        /// parts are right-trimmed first. The join to Countries drops links whose country is not in
        /// the Countries table.
        /// </summary>
        public bool GetCompanyByCountry(ref DbConnect DbConn, string sTblName, string sCountry)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", sCountry);
            string sSql = "SELECT RTRIM(dbo.Companies_Countries.CompanyCode) CompanyCode,RTRIM(dbo.Companies.CompanyName) +'    [ '+ RTRIM(dbo.Companies_Countries.CompanyCode) +' ]' AS COMPANYNAME  ";
            sSql += " FROM dbo.Companies_Countries INNER JOIN dbo.Countries AS c ON dbo.Companies_Countries.Country = c.Country";
            sSql += " INNER JOIN  dbo.Companies ON dbo.Companies_Countries.CompanyCode = dbo.Companies.CompanyCode";
            sSql = sSql + " WHERE Companies_Countries.COUNTRY=" + DbConn.ParamSyntax + "COUNTRY";
            bool fResult = DbConn.OpenTable(sSql, sTblName,param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Works like the one-country overload, but also keeps only links whose PROFILECODE equals
        /// sProfileCode.
        /// </summary>
        public bool GetCompanyByCountry(ref DbConnect DbConn, string sTblName, string sCountry,string sProfileCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", sCountry);
            param.Add("PROFILECODE", sProfileCode);
            string sSql = "SELECT RTRIM(dbo.Companies_Countries.CompanyCode) CompanyCode,RTRIM(dbo.Companies.CompanyName) +'    [ '+ RTRIM(dbo.Companies_Countries.CompanyCode) +' ]' AS COMPANYNAME  ";
            sSql += " FROM dbo.Companies_Countries INNER JOIN dbo.Countries AS c ON dbo.Companies_Countries.Country = c.Country";
            sSql += " INNER JOIN  dbo.Companies ON dbo.Companies_Countries.CompanyCode = dbo.Companies.CompanyCode";
            sSql = sSql + " WHERE Companies_Countries.COUNTRY=" + DbConn.ParamSyntax + "COUNTRY AND Companies_Countries.PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE";
            bool fResult = DbConn.OpenTable(sSql, sTblName, param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Fills dtEmpFilter with the distinct company codes of employees that have a non-empty
        /// EMP_NO. uQuery and then xQUery are appended as raw text after the base condition, so
        /// each must be empty or begin with a connector such as AND.
        /// </summary>
        public bool GetCompanyByAccessQuery(ref DbConnect DbConn,bool bWithTrans, string xQUery, string uQuery, ref DataTable dtEmpFilter)
        {
            bool fResult = DbConn.FillTable("SELECT DISTINCT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO<>'' " + uQuery + xQUery, bWithTrans, ref dtEmpFilter);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Fills dtEmpFilter with the distinct EMPSERV.COMPANY values, aliased COMPANYCODE, of
        /// employees joined to their service rows. Empty company values are excluded. uQuery and
        /// xQUery are appended as raw SQL in that order, as in GetCompanyByAccessQuery.
        /// </summary>
        public bool GetCompanyByUXQuery(ref DbConnect DbConn, bool bWithTrans, string xQUery, string uQuery, ref DataTable dtEmpFilter)
        {
            bool fResult = DbConn.FillTable("SELECT DISTINCT EMPSERV.COMPANY AS COMPANYCODE FROM EMPLOYEE INNER JOIN EMPSERV  ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO WHERE EMPLOYEE.EMP_NO<>'' AND EMPSERV.COMPANY<>'' " + uQuery + xQUery, bWithTrans, ref dtEmpFilter);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads every STATUTORY row of one company, across all countries.
        /// </summary>
        public bool GetSatutoryByCompany(ref DbConnect DbConn, string sTblName, string sCompany)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COMPANYCODE", sCompany);
            string sSql = "SELECT * FROM STATUTORY WHERE COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE";
            bool fResult = DbConn.OpenTable(sSql, sTblName,param);
            if (!fResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads STATUTORY rows for one company within one country, passing bWithTrans to
        /// OpenTable.
        /// </summary>
        public bool GetSatutoryByCountryCompany(ref DbConnect DbConn,bool bWithTrans, string sTblName, string sCountry, string sCompany)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", sCountry);
            param.Add("COMPANYCODE", sCompany);
            string sSql = "SELECT * FROM STATUTORY WHERE COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE AND COUNTRY=" + DbConn.ParamSyntax + "COUNTRY";
            bool fResult = DbConn.OpenTable(sSql, bWithTrans, sTblName, param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult); 
        }

        /// <summary>
        /// Returns a new DataTable of one company's STATUTORY rows in one country, ordered by ID.
        /// It has no bool result, and ErrMsg is not set here; when nothing matches, the table comes
        /// back with no rows.
        /// </summary>
        public DataTable LoadStatutory(ref DbConnect DbConn, string sCountry, string sCompany)
        {
            DataTable dtStatutory = new DataTable();
            Dictionary<string, object> param = new Dictionary<string,object>();
            param.Add("COUNTRY", sCountry);
            // The placeholder is named COMPANY while the column is COMPANYCODE; the SQL below uses
            // the same COMPANY name, so they bind together.
            param.Add("COMPANY", sCompany);
            DbConn.FillTable("SELECT * FROM STATUTORY WHERE COUNTRY=" + DbConn.GetParamSyntax() + "COUNTRY AND COMPANYCODE=" + DbConn.GetParamSyntax()
                 + "COMPANY ORDER BY ID;", false, ref dtStatutory,param);

            return dtStatutory;
        }

        /// <summary>
        /// Returns the trimmed PROFILECODE for a company-country pair. An empty string comes back
        /// both when the query fails and when no link exists, so callers can tell these cases apart
        /// only through ErrMsg.
        /// </summary>
        public string GetProfileByCompanyCountry(ref DbConnect DbConn, bool bWithTrans,string companycode, string country)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "COMPANYCODE", companycode);
            param.Add(DbConn.ParamSyntax + "COUNTRY", country);
            string sql = "SELECT p.PROFILECODE FROM dbo.PAYPARA1 AS p INNER JOIN dbo.Companies_Countries AS cc ON p.PROFILECODE = cc.PROFILECODE";
            sql += " WHERE cc.COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE AND cc.Country = " + DbConn.ParamSyntax + "COUNTRY";
            // Rows land in the fixed table "TEMPEMP", replacing any earlier contents under that
            // name.
            bool fResult = DbConn.OpenTable(sql, bWithTrans, "TEMPEMP", param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return ("");
            }
            if (DbConn.dbDataSet.Tables["TEMPEMP"].Rows.Count > 0)
            {
                // Only the first row is used. If several links match, the others are ignored.
                DataRow r = DbConn.dbDataSet.Tables["TEMPEMP"].Rows[0];
                return (r[0].ToString().Trim());
            }
            else
                return ("");
        }

        /// <summary>
        /// Inserts one STATUTORY_CODES row, a per-country code definition that is separate from the
        /// per-company STATUTORY values.
        /// </summary>
        public bool InsertStatutoryCodeSetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("STATUTORY_CODES", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates STATUTORY_CODES rows matched by condition.
        /// </summary>
        public bool UpdateStatutoryCodeSetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("STATUTORY_CODES", param, condition);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Deletes STATUTORY_CODES rows matched by param.
        /// </summary>
        public bool DeleteStatutoryCodeSetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("STATUTORY_CODES", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads every STATUTORY_CODES row for one country.
        /// </summary>
        public bool OpenTableStatutoryCodeByCountry(ref DbConnect DbConn, string sTblName, string sCountry)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", sCountry);
            string sSql = "SELECT * FROM STATUTORY_CODES WHERE COUNTRY=" + DbConn.ParamSyntax + "COUNTRY";
            bool fResult = DbConn.OpenTable(sSql, sTblName,param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads the STATUTORY_CODES row with the given numeric ID; the int is bound as a
        /// parameter.
        /// </summary>
        public bool GetOneStatutoryCodeByID(ref DbConnect DbConn, string sTblName, int Id)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("ID", Id);
            string sSql = "SELECT * FROM STATUTORY_CODES WHERE ID=" + DbConn.ParamSyntax + "ID";
            bool fResult = DbConn.OpenTable(sSql, sTblName,param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads the STATUTORY rows of a country and TRANSTYPE across all companies. The bool only
        /// reports query success; whether the pair exists must be read from the row count of
        /// sTblName.
        /// </summary>
        public bool CheckStatutoryCodeAndCountry(ref DbConnect DbConn, string sTblName, string sCountry, string sTransType)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", sCountry);
            param.Add("TRANSTYPE", sTransType);
            string sSql = "SELECT * FROM STATUTORY WHERE COUNTRY=" + DbConn.ParamSyntax + "COUNTRY AND TRANSTYPE=" + DbConn.ParamSyntax + "TRANSTYPE";
            bool fResult = DbConn.OpenTable(sSql, sTblName,param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads one company's bank accounts in one country, each with its BankName. The join
        /// matches BankMaster on both BANK_ID and BANK_BRANCH, so an account whose branch is
        /// missing from BankMaster is left out.
        /// </summary>
        public bool OpenTableCompaniesBank(ref DbConnect Dbconn, string sTblName, string sCountry,string sCompanyCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", sCountry);
            param.Add("COMPANYCODE", sCompanyCode);
            string sSql = "SELECT CB.* ,BM.BankName FROM Companies_Banks CB INNER JOIN  BankMaster BM ON";
            sSql += " CB.BANK_ID = BM.BANK_ID AND CB.BANK_BRANCH = BM.BANK_BRANCH";
            sSql = sSql + " WHERE CB.COUNTRY=" + Dbconn.ParamSyntax + "COUNTRY AND CB.COMPANYCODE=" + Dbconn.ParamSyntax + "COMPANYCODE";
            bool fResult = Dbconn.OpenTable(sSql, sTblName, param);
            if (!fResult)
            {
                ErrMsg = Dbconn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads company bank rows by bank code and branch. This overload joins BankMaster on
        /// BANK_ID alone, while the ID overload also matches BANK_BRANCH. A bank id with several
        /// BankMaster branches can therefore repeat each account row.
        /// </summary>
        public bool GetOneCompanyBank(ref DbConnect Dbconn, string sTblName, string sBankCode,string sBankBranch)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("BANK_ID", sBankCode);
            param.Add("BANK_BRANCH", sBankBranch);
            string sSql = "SELECT CB.* ,BM.BankName FROM Companies_Banks CB INNER JOIN  BankMaster BM ON";
            sSql = sSql + " CB.BANK_ID = BM.BANK_ID WHERE CB.BANK_ID=" + Dbconn.ParamSyntax + "BANK_ID AND CB.BANK_BRANCH=" + Dbconn.ParamSyntax + "BANK_BRANCH";
            bool fResult = Dbconn.OpenTable(sSql, sTblName, param);
            if (!fResult)
            {
                ErrMsg = Dbconn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Loads the single Companies_Banks row with the given ID, joined to BankMaster on both
        /// bank id and branch.
        /// </summary>
        public bool GetOneCompanyBank(ref DbConnect Dbconn, string sTblName,int id)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("ID", id);
            string sSql = "SELECT CB.* ,BM.BankName FROM Companies_Banks CB INNER JOIN  BankMaster BM ON";
            sSql += " CB.BANK_ID = BM.BANK_ID AND CB.BANK_BRANCH = BM.BANK_BRANCH WHERE CB.ID=" + Dbconn.ParamSyntax + "ID";
            bool fResult = Dbconn.OpenTable(sSql, sTblName, param);
            if (!fResult)
            {
                ErrMsg = Dbconn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Inserts one Companies_Banks row from param, with the caller's bWithTrans.
        /// </summary>
        public bool InsertCompanyBank(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("Companies_Banks", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Updates Companies_Banks rows matched by condition.
        /// </summary>
        public bool UpdateCompanyBank(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("Companies_Banks", param, condition);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }
        /// <summary>
        /// Deletes Companies_Banks rows matched by param.
        /// </summary>
        public bool DeleteCompanyBank(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("Companies_Banks", param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            return (fResult);
        }

        /// <summary>
        /// Sets SCompanyCode on the EPayrollToken held in the current web session. It uses the
        /// employee's own company when EMPLOYEE has a row for sEmpNo, and otherwise the first
        /// company in CompanyCode order. It needs an HTTP context with an EPayrollToken already
        /// stored under that session key.
        /// </summary>
        public bool CompanyAccessRightSetup(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sSql = "select EMP_NO,COMPANYCODE from EMPLOYEE where EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            bool fResult = DbConn.OpenTable(sSql, bWithTrans, "EMPTEMP", param);
            // Falls back to the company list when the employee query fails or finds no row. A
            // failed employee lookup therefore still leads to a company being chosen.
            if (!fResult || DbConn.dbDataSet.Tables["EMPTEMP"].Rows.Count == 0)
            {
                sSql = "select COMPANYCODE,COMPANYNAME as COMPANYDESC from Companies order by CompanyCode";
                fResult = DbConn.OpenTable(sSql, false, "CMPTEMP");
                // Returns false without setting ErrMsg when the company list cannot be read.
                if (!fResult)
                    return (false);
                else
                {
                    DataRow r = DbConn.dbDataSet.Tables["CMPTEMP"].Rows[0];
                    ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode = r["COMPANYCODE"].ToString().Trim();
                    return (true);
                }
            }
            else
            {
                ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode = DbConn.dbDataSet.Tables["EMPTEMP"].Rows[0]["COMPANYCODE"].ToString().Trim();
                return (true);
            }
        }

        /// <summary>
        /// Finds, for each employee, the EMP_PROS rows whose CAREERID equals the career of that
        /// employee's latest PAY_EFFECTIVE_DATE row. It keeps those whose company is linked to the
        /// given country and profile. dtEmpMVC is reset to null first and is set only when rows are
        /// found, so a true result can still leave it null.
        /// </summary>
        public bool GetEmpByCountryProfileForMVC(ref DbConnect DbConn, ref DataTable dtEmpMVC, string profilecode, string country)
        {
            string sql = string.Empty;
            dtEmpMVC = null;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PROFILECODE", profilecode);
            param.Add("COUNTRY", country);
            sql = " SELECT EMP_NO, CAREERID, CATEGORY, OLD_SALARY, NEW_SALARY, NVCPERCENT, NVC, NVCMAX, NVCACCUM,AIPERCENT,ANNUALINC FROM (SELECT E.EMP_NO, P.CAREERID, P.CATEGORY, P.OLD_SALARY, P.NEW_SALARY, P.NVCPERCENT, P.NVC, P.NVCMAX, P.NVCACCUM,P.AIPERCENT,P.ANNUALINC, P.COMPANYCODE,";
            // Picks the TENURE_SERV of the employee's most recent EMPLOYMT row by EFFECTIVE_DATE,
            // with one value per employee row.
            sql += "(SELECT TOP 1 M.TENURE_SERV FROM EMPLOYMT M WHERE M.EMP_NO=E.EMP_NO ORDER BY M.EFFECTIVE_DATE DESC) AS TENURE_SERVICE";
            sql += " FROM EMPLOYEE E INNER JOIN EMP_PROS P ON P.EMP_NO = E.EMP_NO WHERE P.CAREERID IN";
            sql += " (SELECT (SELECT TOP 1 CAREERID FROM EMP_PROS Y WHERE X.EMP_NO=Y.EMP_NO ORDER BY Y.PAY_EFFECTIVE_DATE DESC) AS CAREERID FROM EMPLOYEE X WHERE X.EMP_NO=E.EMP_NO))";
            // The inner join to the filtered Companies_Countries rows is what applies the country
            // and profile parameters. Both are bound under plain key names.
            sql += " AS J INNER JOIN (SELECT CompanyCode,PROFILECODE FROM Companies_Countries WHERE COUNTRY =" + DbConn.ParamSyntax + "COUNTRY AND PROFILECODE =" + DbConn.ParamSyntax + "PROFILECODE)AS K ON J.COMPANYCODE = K.COMPANYCODE";
            bool fResult = DbConn.OpenTable(sql, "tempEmpMVC", param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempEmpMVC"] != null && DbConn.dbDataSet.Tables["tempEmpMVC"].Rows.Count > 0)
                {
                    // The returned reference is the table inside DbConn.dbDataSet. A later read
                    // into "tempEmpMVC" on the same connection affects what the caller holds.
                    dtEmpMVC = DbConn.dbDataSet.Tables["tempEmpMVC"];
                }
                return (fResult);
            }
        }

        /// <summary>
        /// Counts PPARA_PR rows of one profile that also pass searchparam. The count is written to
        /// rowcount, which starts at 0 and stays 0 on failure or on an empty result.
        /// </summary>
        public bool GetRowCountProrate(ref DbConnect DbConn, string sProfileCode, string searchparam, ref int rowcount)
        {
            rowcount = 0;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "PROFILECODE", sProfileCode);
            // searchparam is appended right after the PROFILECODE test inside the subquery, so it
            // must be empty or begin with a connector like AND. Wrapping the filtered rows as A
            // lets COUNT(*) run over the joined and filtered set.
            string sSql = "SELECT COUNT(*) AS PCOUNT FROM (SELECT p.*,pp.PROFILEDESC " +
            " FROM PPARA_PR p INNER JOIN PAYPARA1 pp ON p.PROFILECODE = pp.PROFILECODE WHERE p.PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE "
                  + searchparam + ") A"; 
            bool fResult = DbConn.OpenTable(sSql, "tblTempPcount", param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tblTempPcount"] != null && DbConn.dbDataSet.Tables["tblTempPcount"].Rows.Count > 0)
                {
                    // Reads PCOUNT from the single aggregate row through the ToInt extension.
                    rowcount = DbConn.dbDataSet.Tables["tblTempPcount"].Rows[0]["PCOUNT"].ToInt();
                }

                return (fResult);
            }
        }

        /// <summary>
        /// Checks whether a company already exists under a country and profile. The return value
        /// reports whether the query ran, and IsDuplicate reports whether any row matched.
        /// IsDuplicate is reset to false first, so it stays false on failure.
        /// </summary>
        public bool bIsCompanyCodeDuplicate(ref DbConnect DbConn, bool bWithTrans, string sProfile, string sCountry, string sCompany, bool bIsComCode, ref bool IsDuplicate)
        {
            bool fResult = false;
            IsDuplicate = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "COUNTRY", sCountry);
            param.Add(DbConn.ParamSyntax + "COMPANY", sCompany);
            param.Add(DbConn.ParamSyntax + "PROFILECODE", sProfile);
            string sSql = "";
            // bIsComCode picks the column that sCompany is compared with. When true it matches
            // CompanyCode, and when false it matches CompanyName. For example, ("SG", "N1", true)
            // looks for code N1 linked to country SG under the given profile.
            if (bIsComCode)
            {
                sSql = "SELECT C.COMPANYCODE FROM COMPANIES C,COMPANIES_COUNTRIES CC  WHERE C.CompanyCode = CC.CompanyCode AND CC.Country = " + DbConn.ParamSyntax + "COUNTRY AND C.CompanyCode = " + DbConn.ParamSyntax + "COMPANY AND CC.PROFILECODE = " + DbConn.ParamSyntax + "PROFILECODE";
            }
            else
            {
                sSql = "SELECT C.COMPANYCODE FROM COMPANIES C,COMPANIES_COUNTRIES CC  WHERE C.CompanyCode = CC.CompanyCode AND CC.Country = " + DbConn.ParamSyntax + "COUNTRY AND C.CompanyName = " + DbConn.ParamSyntax + "COMPANY AND CC.PROFILECODE = " + DbConn.ParamSyntax + "PROFILECODE";
            }
            // The query passes true for the transaction flag, not bWithTrans, and reads into the
            // fixed table "tempcomp".
            fResult = DbConn.OpenTable(sSql, true, "tempcomp", param);
            if (!fResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempcomp"] != null && DbConn.dbDataSet.Tables["tempcomp"].Rows.Count > 0)
                {
                    IsDuplicate = true;
                }
                return (fResult);
            }
        }

        /// <summary>
        /// Performs the same duplicate check without the country and profile filter, looking at
        /// COMPANIES alone. bIsComCode again chooses between the code and the name column. Only the
        /// one matching parameter is added to the dictionary.
        /// </summary>
        public bool bIsCompanyCodeDuplicate(ref DbConnect DbConn, bool bWithTrans, string sCompany, bool bIsComCode, ref bool IsDuplicate)
        {
            bool fResult = false;
            IsDuplicate = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sSql = "";
            if (bIsComCode)
            {
                param.Add(DbConn.ParamSyntax + "COMPANYCODE", sCompany);
                sSql = "SELECT COMPANYCODE FROM COMPANIES WHERE COMPANYCODE =" + DbConn.ParamSyntax + "COMPANYCODE";
            }
            else
            {
                param.Add(DbConn.ParamSyntax + "COMPANYNAME", sCompany);
                sSql = "SELECT COMPANYCODE FROM COMPANIES WHERE COMPANYNAME =" + DbConn.ParamSyntax + "COMPANYNAME";
            }
            fResult = DbConn.OpenTable(sSql, true, "tempcomp", param);
            if (!fResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return (fResult);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempcomp"] != null && DbConn.dbDataSet.Tables["tempcomp"].Rows.Count > 0)
                {
                    IsDuplicate = true;
                }
                return (fResult);
            }
        }

        /// <summary>
        /// To Load Employer CPF Account No Details by Country.
        /// </summary>
        /// <param name="dbconn">ref parameter  - database connection </param>
        /// <param name="dt">ref parameter </param>
        /// <param name="sCountry">Country </param>
        /// <returns>Returns true on success,false on failure</returns>
        public bool LoadEmployerCPFAccountNo(ref DbConnect dbconn, ref DataTable dt, string sCountry)
        {
            dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", sCountry);
            // Only CPFACCNO transaction values are read, and rows with the company code 'ALL' are
            // left out, so each row maps one real company to its account number.
            string Sql = "SELECT COMPANYCODE,TRANSVALUE FROM STATUTORY WHERE  COUNTRY=" + dbconn.GetParamSyntax() + "COUNTRY AND TRANSTYPE = 'CPFACCNO' AND COMPANYCODE <> 'ALL'";
            // dt was replaced with a new table above. The caller therefore always receives a fresh
            // table, which holds no rows when the fill fails.
            bool bResult = dbconn.FillTable(Sql, false, ref dt, param);
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
    }
}
