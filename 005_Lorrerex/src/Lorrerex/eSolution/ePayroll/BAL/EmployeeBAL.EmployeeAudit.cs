/*
 * Records employee changes as audit rows and saves edits to an employee record inside one database
 * transaction. Most methods share the class's zo connection. When zo is null, a method opens its
 * own connection, begins a transaction, and commits, rolls back and closes it itself. When zo is
 * already set, it writes through the caller's transaction and leaves commit and close to the
 * caller. UpdateEmployee opens zo first, so the UpdateAuditEmployee call it makes joins that
 * transaction, and the audit rows commit or roll back with the employee update. Insert, delete and
 * employee-number changes write fixed rows, while UpdateAuditEmployee and UpdateAuditImportAPI
 * compare incoming values with stored ones and write a row per changed field; for the LORREVEX
 * client, rows are linked to a pending header through TransID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.Class;
using System.Linq;
using Lorrerex.PayrollCore;
using System.Web.Script.Serialization;
using Lorrerex.WebUtil;

using System.ServiceModel;
using System.ServiceModel.Description;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        #region AUDIT

        /// <summary>
        /// Writes the audit rows for a newly created employee, or a single career row when
        /// obj.Remark is "Activate". Without a caller connection in zo it runs in its own
        /// transaction; otherwise its rows join the caller's transaction.
        /// </summary>
        public void InsertAuditEmployee(Employee obj, AccessToken accesstoken, DbToken dbtoken)
        {
            // bMS marks that this call opened zo itself, so only then does it commit, roll back
            // and close; a caller's connection is left for the caller to finish.
            bool bMS = false;

            try
            {
                if (zo == null)
                {
                    bMS = true;
                    OpenDB(dbtoken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // Covers the case where a caller already opened zo, so the encryption flag from
                // this access token applies either way.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL routineDAL = new AuditDAL();
                // A single Audit instance serves every row written here, so any field not set
                // again keeps the value it had for the previous row.
                Audit routine = new Audit();

                // Stays 0 for every other client, so their rows carry TransID 0 wherever it is
                // copied in.
                int iRowsAffect = 0;

                #region "EMS Audit Work"

                // The LORREVEX client first gets a pending header row. iRowsAffect receives its id
                // through the ref argument, and the EMPLOYEE detail row below and the activation
                // row link to it through TransID.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader objauditheader = new AuditMainHeader();

                    objauditheader.EMP_NO = obj.No;
                    objauditheader.STATUS = 'P';
                    objauditheader.DATECREATED = DateTime.Now;

                    // For LORREVEX, Remark only chooses the header text here; the same value then
                    // chooses the path below.
                    if (obj.Remark == "Activate")
                        objauditheader.REMARKS = "Activate Resigned Staff";
                    else
                        objauditheader.REMARKS = "Create New Employee";

                    routineDAL.InsertAudit_LORREVEX(objauditheader, ref iRowsAffect, zo);
                }

                // Any Remark other than "Activate" writes the full set of insert rows; "Activate"
                // writes the single ACTIVATE row in the else branch.
                if (obj.Remark != "Activate")
                {
                    // One pass per table and key column touched by a new employee: eight passes
                    // write eight rows, two of them for EMP_PROS (EMP_NO and CODE). Each pass sets
                    // every field it needs before the insert.
                    for (int i = 0; i < 8; i++)
                    {
                        routine.NewValue = obj.No;
                        routine.Operation = "INSERT";
                        routine.Description = "INSERT EMS-DETAILS";
                        routine.TranStamp = DateTime.Now;
                        routine.User.UserID = accesstoken.User.UserID;
                        routine.Empno = obj.No;
                        routine.Period.Value = obj.Period.Value;
                        routine.Cycle.Code = obj.Cycle.Code;


                        // Reset on every pass, so only the LORREVEX EMPLOYEE row carries the header id
                        // and the other tables get 0.
                        routine.TransID = 0;

                        if (i == 0)
                        {
                            routine.TableName = "EMPLOYEE";
                            routine.FieldName = "EMP_NO";
                        }
                        else if (i == 1)
                        {
                            routine.TableName = "EMP_PROS";
                            routine.FieldName = "EMP_NO";
                        }
                        else if (i == 2)
                        {
                            routine.TableName = "EMP_PROS";
                            routine.FieldName = "CODE";
                        }
                        else if (i == 3)
                        {
                            routine.TableName = "EMPMISC";
                            routine.FieldName = "EMP_NO";
                        }
                        else if (i == 4)
                        {
                            routine.TableName = "EMP_BNK";
                            routine.FieldName = "EMP_NO";
                        }
                        else if (i == 5)
                        {
                            routine.TableName = "EMPLOYMT";
                            routine.FieldName = "EMP_NO";
                        }
                        else if (i == 6)
                        {
                            routine.TableName = "COSTCTR";
                            routine.FieldName = "EMPCODE";
                        }
                        else if (i == 7)
                        {
                            routine.TableName = "EMPSERV";
                            routine.FieldName = "EMP_NO";
                        }

                        // For LORREVEX, only the first pass, the EMPLOYEE row, is relabelled
                        // "Detail" and tied to the header id.
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            if (routine.TableName == "EMPLOYEE")
                            {
                                routine.Description = "Detail";
                                routine.TransID = iRowsAffect;
                            }
                        }

                        routineDAL.InsertWithEmpNo(routine, zo, false);
                    }

                    // routine still holds the values of the last pass (EMPSERV, TransID 0, "INSERT
                    // EMS-DETAILS"), and only table, field and value change here. These two
                    // EMPLOYEE rows therefore keep TransID 0 and that description even for
                    // LORREVEX.
                    routine.TableName = "EMPLOYEE";
                    routine.FieldName = "WIN_ID";
                    routine.NewValue = obj.Win_Id;

                    routineDAL.InsertWithEmpNo(routine, zo, false);

                    routine.TableName = "EMPLOYEE";
                    routine.FieldName = "FUND_AC_NO";
                    routine.NewValue = obj.Fund_ac_no;

                    routineDAL.InsertWithEmpNo(routine, zo, false);
                }
                else
                {
                    // Reactivation writes one row. Its cycle comes from Cycle.sCycle, not
                    // Cycle.Code as in the insert path. TransID is the header id for LORREVEX or 0
                    // otherwise.
                    routine.NewValue = obj.No;
                    routine.Operation = "ACTIVATE";
                    routine.Description = "INSERT EMS-CAREER";
                    routine.TranStamp = DateTime.Now;
                    routine.User.UserID = accesstoken.User.UserID;
                    routine.Empno = obj.No;
                    routine.Period.Value = obj.Period.Value;
                    routine.Cycle.Code = obj.Cycle.sCycle;
                    routine.TransID = iRowsAffect;

                    routine.TableName = "EMP_PROS";
                    routine.FieldName = "EMP_NO";

                    routineDAL.InsertWithEmpNo(routine, zo, false);
                }

                #endregion "EMS Audit Work

                // Commits only when this call began the transaction; a caller's transaction stays
                // open.
                if (bMS)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception e)
            {
                // Rolls back only a transaction this call opened; with a caller's connection the
                // exception goes up and the caller decides.
                if (bMS)
                {
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {
                // Closing only what was opened here keeps a caller's shared zo usable after this
                // returns.
                if (bMS)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Compares one imported row dr against the stored record of tableName and writes an UPDATE
        /// audit row for each column whose value differs. dtHeader lists the imported columns in
        /// TDColumnName, with their types in TDColumnType. All work goes through the passed dbconn
        /// and its current transaction, and nothing is committed, rolled back or closed here.
        /// </summary>
        public void UpdateAuditImportAPI(DataRow dr, string tableName, DataTable dtHeader, AccessToken accesstoken, DbToken dbtoken, DbConnect dbconn)
        {

            Audit audit = new Audit();
            AuditDAL auditDAL = new AuditDAL();
            DataTable dtData = new DataTable();
            // Never changed here, so every row written by this method has TransID 0.
            int TransID = 0;
            Dictionary<string, object> oDBParam = new Dictionary<string, object>();

            string sColumnName = string.Empty;



            // Builds "A,B,C," from the header rows, and the trailing comma is removed next. An
            // empty dtHeader leaves an empty string, and Remove(-1, 1) then throws
            // ArgumentOutOfRangeException.
            foreach (DataRow row in dtHeader.Rows)
            {
                string TDColumnName = row["TDColumnName"].ToString();
                sColumnName = sColumnName + TDColumnName + ",";

            }
            sColumnName = sColumnName.Remove(sColumnName.Length - 1, 1);

            // These EMPLOYEE columns are removed from the SELECT and skipped again in the
            // comparison loop. Both lists must stay the same, or the loop reads a column the query
            // did not return. The pattern includes the leading comma, so a column listed first in
            // dtHeader is not removed. EMG_COUNTRY2 goes before EMG_COUNTRY, whose pattern would
            // otherwise leave its "2" behind.
            if (tableName == "EMPLOYEE")
            {
                sColumnName = sColumnName.Replace(",TENURE_SERV", "");
                sColumnName = sColumnName.Replace(",EXPIRY_DATE", "");
                sColumnName = sColumnName.Replace(",ADDR_COUNTRY", "");
                sColumnName = sColumnName.Replace(",SHIFT_WORKER", "");
                sColumnName = sColumnName.Replace(",EMG_COUNTRY2", "");
                sColumnName = sColumnName.Replace(",EMG_COUNTRY", "");
                sColumnName = sColumnName.Replace(",OVERSEA_COUNTRY", "");
                sColumnName = sColumnName.Replace(",SPOUSE_COUNTRY", "");
                sColumnName = sColumnName.Replace(",PERSONAL_EMAIL", "");
            }

            string sql = "SELECT " + sColumnName;

            // The allowance id is read only to build the field name of EMP_ALW audit rows.
            if (tableName == "EMP_ALW") sql = sql + ",ALLOWANCEID";

            sql = sql + " FROM " + tableName;

            // Only EMPLOYEE and EMP_ALW get a WHERE clause. For any other table name the query has
            // no filter, and the comparison below uses whichever row comes first.
            if (tableName == "EMPLOYEE")
            {
                sql = sql + " WHERE EMP_NO = @EmpNo";

                oDBParam.Add(dbconn.ParamSyntax + "EmpNo", dr["EMP_NO"].ToString());
            }
            else if (tableName == "EMP_ALW")
            {
                // Allowance rows are matched on employee and allowance code plus both dates, so
                // the lookup narrows to the one allowance entry the imported row describes.
                sql = sql + @"
 WHERE EMP_NO=@keyvalue0 AND ALLOW_CODE=@keyvalue1  ";
                oDBParam.Add(dbconn.ParamSyntax + "keyvalue0", dr["EMP_NO"].ToString());
                oDBParam.Add(dbconn.ParamSyntax + "keyvalue1", dr["ALLOW_CODE"].ToString());



                // A missing date, or one before 1900 such as DateTime.MinValue, is matched with IS
                // NULL instead of being bound as a parameter. Such an import value therefore finds
                // a stored row that has no date.
                if (dr["EFFDATE"] != null && dr["EFFDATE"] != DBNull.Value)
                {
                    DateTime dtValue = Convert.ToDateTime(dr["EFFDATE"]);

                    if (dtValue.Year < 1900)
                        sql = sql + @"
 AND EFFDATE IS NULL ";
                    else
                    {
                        sql = sql + @"
 AND EFFDATE = @keyvalue2";
                        // The date is bound as its ToString text, so the database receives it in
                        // the current culture's date format.
                        oDBParam.Add(dbconn.ParamSyntax + "keyvalue2", dr["EFFDATE"].ToString());
                    }
                }
                else
                    sql = sql + @"
 AND EFFDATE IS NULL ";

                if (dr["STARTDATE"] != null && dr["STARTDATE"] != DBNull.Value)
                {
                    DateTime dtValue = Convert.ToDateTime(dr["STARTDATE"]);

                    if (dtValue.Year < 1900)
                        sql = sql + @"
 AND STARTDATE IS NULL ";
                    else
                    {
                        sql = sql + @"
 AND STARTDATE = @keyvalue3";
                        oDBParam.Add(dbconn.ParamSyntax + "keyvalue3", dr["STARTDATE"].ToString());
                    }
                }
                else
                    sql = sql + @"
 AND STARTDATE IS NULL ";
            }

            // Runs on dbconn's open transaction, so it sees rows that the same transaction has
            // already written.
            dbconn.FillTable(sql, dbconn.dbTrans, dtData, oDBParam);

            // A non-empty ErrMsg is treated as failure and raised as an exception, so the caller's
            // transaction handling sees it.
            if (!string.IsNullOrEmpty(dbconn.ErrMsg))
            {
                throw new Exception(dbconn.ErrMsg);
            }
            // With no stored row nothing is audited, so importing a record that does not exist yet
            // writes no rows.
            if (dtData.Rows.Count > 0)
            {
                object excelData = null;
                object currentData = null;

                foreach (DataRow row in dtHeader.Rows)
                {
                    string TDColumnName = row["TDColumnName"].ToString();
                    string TDColumnType = row["TDColumnType"].ToString();

                    // This skip applies to every table, not only EMPLOYEE, so a column with one of
                    // these names is never compared for EMP_ALW either.
                    if (TDColumnName == "TENURE_SERV" ||
                        TDColumnName == "EXPIRY_DATE" ||
                        TDColumnName == "ADDR_COUNTRY" ||
                        TDColumnName == "SHIFT_WORKER" ||
                        TDColumnName == "EMG_COUNTRY" ||
                        TDColumnName == "OVERSEA_COUNTRY" ||
                        TDColumnName == "SPOUSE_COUNTRY" ||
                        TDColumnName == "EMG_COUNTRY2" ||
                        TDColumnName == "PERSONAL_EMAIL"
                        )
                        continue;

                    // The import row must contain every header column; a missing one makes the
                    // DataRow indexer throw ArgumentException.
                    excelData = dr[TDColumnName];

                    if (excelData == null || excelData == DBNull.Value)
                        excelData = "";

                    // Dates are kept as objects for the formatting below, while other values are
                    // compared as trimmed text on both sides.
                    if (TDColumnType.ToUpper().Trim() == "DATETIME")
                        currentData = dtData.Rows[0][TDColumnName];
                    else
                    {
                        currentData = dtData.Rows[0][TDColumnName].ToString().Trim();
                        excelData = Extensions.ToTrim(excelData);
                    }

                    // Both sides are reduced to dd/MM/yyyy, with DateTime.MinValue and blanks as
                    // "". A time part or a different input format therefore does not count as a
                    // change: a spreadsheet date and a stored date on the same day give the same
                    // text and write no row.
                    if (TDColumnType.ToUpper().Trim() == "DATETIME")
                    {
                        if (excelData != null && excelData != DBNull.Value && excelData != string.Empty)
                        {
                            if (Convert.ToDateTime(excelData) != DateTime.MinValue)
                            {
                                excelData = Convert.ToDateTime(excelData).ToString("dd/MM/yyyy");
                            }
                            else
                                excelData = "";
                        }
                        else
                            excelData = "";

                        if (currentData != null && currentData != DBNull.Value && currentData != string.Empty)
                        {
                            if (Convert.ToDateTime(currentData) != DateTime.MinValue)
                            {
                                currentData = Convert.ToDateTime(currentData).ToString("dd/MM/yyyy");
                            }
                            else
                                currentData = "";
                        }
                        else
                            currentData = "";
                    }

                    if (currentData == null || currentData == DBNull.Value)
                        currentData = "";

                    // Uses culture-sensitive string comparison, and any nonzero result means the
                    // column changed. NewValue is the imported value and OldValue the stored one.
                    if (excelData.ToString().CompareTo(currentData.ToString()) != 0)
                    {
                        audit = new Audit();
                        audit.TransID = TransID;
                        audit.NewValue = excelData.ToString().Trim();
                        audit.OldValue = currentData.ToString().Trim();
                        audit.Operation = "UPDATE";
                        audit.TranStamp = DateTime.Now;
                        audit.User.UserID = accesstoken.User.UserID;
                        audit.TableName = tableName;
                        audit.TransID = TransID;


                        if (tableName == "EMPLOYEE")
                        {
                            audit.FieldName = TDColumnName;
                            audit.Description = "Detail";
                        }
                        else if (tableName == "EMP_ALW")
                        {
                            // EMP_ALW field names carry the allowance code and id, so rows for
                            // different allowances can be told apart. For example, column X of
                            // code C with id N is logged as "X(C,N)".
                            audit.FieldName = TDColumnName + "(" + dtData.Rows[0]["ALLOW_CODE"].ToString().Trim() + "," + dtData.Rows[0]["ALLOWANCEID"]?.ToString() + ")";
                            audit.Description = "Allowance";
                        }

                        audit.Empno = dr["EMP_NO"].ToString();

                        auditDAL.InsertWithEmpNo(audit, dbconn, false);
                    }
                }
            }

        }

        /// <summary>
        /// Compares an edited Employee with the copy stored under the same number and writes one
        /// EMPLOYEE audit row per listed field whose value differs, taking the new value from obj
        /// and the old one from the stored copy. Only fields named in ListOfField are compared.
        /// Names with a dot, such as "Sex.Value", compare a property of a nested object, and the
        /// row is logged under the part before the dot.
        /// </summary>
        public void UpdateAuditEmployee(Employee obj, AccessToken accesstoken, DbToken dbtoken)
        {
            // Names are matched upper-cased against upper-cased property names, so "SurName"
            // matches a property of any casing.
            List<String> ListOfField = new List<string>();

            ListOfField.Add("NO");
            ListOfField.Add("EMPNAME");
            ListOfField.Add("DATEOFBIRTH");

            ListOfField.Add("SurName");
            ListOfField.Add("MiddleName");
            ListOfField.Add("FirstName");
            ListOfField.Add("EmpAlias");
            ListOfField.Add("EmpNativeName");
            ListOfField.Add("BatchNo");
            ListOfField.Add("IsSupervisor");
            ListOfField.Add("Sex.Value");
            ListOfField.Add("SexTitle.Value");
            ListOfField.Add("MaritalStatus.Value");

            ListOfField.Add("CountryOfBirth.Value");
            ListOfField.Add("Education.Value");
            ListOfField.Add("BloodType.Value");

            ListOfField.Add("RaceCode.Value");
            ListOfField.Add("Religion.Value");
            ListOfField.Add("Citizen.Value");
            ListOfField.Add("Nationality.Value");
            ListOfField.Add("Nric");

            ListOfField.Add("PassportNumber");
            ListOfField.Add("PassportPlaceIssue");
            ListOfField.Add("Hireddate");
            ListOfField.Add("OriginalHireddate");

            ListOfField.Add("PassportIssueDate");
            ListOfField.Add("PassportExpiredDate");
            ListOfField.Add("Spoken1.Value");
            ListOfField.Add("Spoken2.Value");
            ListOfField.Add("Spoken3.Value");
            ListOfField.Add("Written1.Value");
            ListOfField.Add("Written2.Value");
            ListOfField.Add("Written3.Value");
            ListOfField.Add("Hobby1.Value");
            ListOfField.Add("Hobby2.Value");
            ListOfField.Add("Hobby3.Value");
            ListOfField.Add("Win_Id");
            ListOfField.Add("Is_epf_old");
            ListOfField.Add("Fund_ac_no");
            ListOfField.Add("Income_tax_ac_no");

            // Country-specific fields are compared only for the login country set on obj.Esetup0.
            if (obj.Esetup0.LoginCountry == "MALAYSIA")
            {
                ListOfField.Add("LocalForeigner");
                ListOfField.Add("Old_IC");
            }
            else if (obj.Esetup0.LoginCountry == "SINGAPORE")
            {
                ListOfField.Add("PERFORMING_HR");
            }

            bool bMS = false;

            try
            {
                if (zo == null)
                {
                    bMS = true;
                    OpenDB(dbtoken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                Audit audit = new Audit();
                AuditDAL auditDal = new AuditDAL();

                // obj2 holds the stored values. It is loaded with the token's country and must be
                // filled before any comparison.
                Employee obj2 = new Employee();
                obj2.Esetup0.LoginCountry = accesstoken.Country;
                obj2.No = obj.No;
                LoadEmployeeByEmpNo(ref obj2, accesstoken);

                // Stays 0 unless LORREVEX creates a header, so all rows from one save share one header
                // id.
                int TransID = 0;

                if (obj != null)
                {
                    System.Type type = obj.GetType();
                    PropertyInfo[] properties = type.GetProperties();
                    object value1 = null, value2 = null;
                    // Every property is scanned for each listed field. value1 and value2 are reset
                    // for each property and become "" when the property does not match, so
                    // non-matching properties compare equal and write nothing; only the matching
                    // property can produce a row.
                    for (int iCnt = 0; iCnt < ListOfField.Count; iCnt++)
                    {
                        for (int i = 0; i < properties.Length; i++)
                        {
                            value1 = null;
                            value2 = null;

                            // A dotted name first matches its part before the dot against a
                            // top-level property, then its part after the dot against that
                            // property's type.
                            if (ListOfField[iCnt].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (ListOfField[iCnt].ToString().Trim().ToUpper().Split('.')[0] == properties[i].Name.Trim().ToUpper())
                                {
                                    if (properties[i].GetType().IsClass)
                                    {
                                        System.Type typeInside = properties[i].PropertyType;
                                        PropertyInfo[] propertiesInside = typeInside.GetProperties();

                                        for (int k = 0; k < propertiesInside.Length; k++)
                                        {
                                            if (ListOfField[iCnt].ToString().Trim().ToUpper().Split('.')[1] == propertiesInside[k].Name.Trim().ToUpper())
                                            {
                                                // value1 is the nested value on obj. The same
                                                // indexes i and k are then applied to obj2's
                                                // property arrays, which relies on obj2 listing its
                                                // properties in the same order as obj.
                                                value1 = propertiesInside[k].GetValue(properties[i].GetValue(obj, null), null);

                                                System.Type typeInside2 = obj2.GetType();
                                                PropertyInfo[] propertiesInside2 = typeInside2.GetProperties();

                                                Type propInside2 = propertiesInside2[i].PropertyType;
                                                PropertyInfo[] propertiesInside3 = propInside2.GetProperties();

                                                value2 = propertiesInside3[k].GetValue(propertiesInside2[i].GetValue(obj2, null), null);

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        value1 = properties[i].GetValue(obj, null);

                                        System.Type typeInside2 = obj2.GetType();
                                        PropertyInfo[] propertiesInside2 = typeInside2.GetProperties();

                                        value2 = propertiesInside2[i].GetValue(obj2, null);
                                    }
                                }
                            }
                            else
                            {
                                if (ListOfField[iCnt].ToString().Trim().ToUpper() == properties[i].Name.Trim().ToUpper())
                                {
                                    value1 = properties[i].GetValue(obj, null);
                                    // The same index reuse as above, for a plain field.
                                    value2 = obj2.GetType().GetProperties()[i].GetValue(obj2, null);
                                }
                            }

                            if (value1 == null) value1 = "";
                            if (value2 == null) value2 = "";

                            // Values are compared as ToString text, so a bool true and the string
                            // "True" count as equal.
                            if (value1.ToString().CompareTo(value2.ToString()) != 0)
                            {
                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    // The LORREVEX header is created lazily, only on the first real
                                    // difference. A save with no changes leaves no empty header.
                                    if (TransID == 0)
                                    {
                                        AuditMainHeader AuditMaster = new AuditMainHeader();
                                        AuditMaster.EMP_NO = obj.No;
                                        AuditMaster.STATUS = 'P';
                                        // UpdateAndReturnID returns the header id through the ref
                                        // argument; only EMP_NO and STATUS are set on the header
                                        // here.
                                        auditDal.UpdateAndReturnID(AuditMaster, ref TransID, zo);
                                    }
                                }

                                audit = new Audit();
                                audit.TransID = TransID;

                                // Reads the top-level property's type, so only plain DateTime
                                // fields such as Hireddate become dd/MM/yyyy, with
                                // DateTime.MinValue shown as "". This runs after the difference
                                // test, so it changes how values are logged, not whether a row is
                                // written.
                                if (properties[i].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (value1 != null)
                                    {
                                        if (Convert.ToDateTime(value1) != DateTime.MinValue)
                                        {
                                            value1 = Convert.ToDateTime(value1).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            value1 = "";
                                    }
                                    if (value2 != null)
                                    {
                                        if (Convert.ToDateTime(value2) != DateTime.MinValue)
                                        {
                                            value2 = Convert.ToDateTime(value2).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            value2 = "";
                                    }

                                }

                                audit.Empno = obj.No;

                                audit.NewValue = value1.ToString().Trim();
                                audit.OldValue = value2.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "Detail";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Empno = obj.No;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                audit.TableName = "EMPLOYEE";
                                audit.TransID = TransID;

                                // "SEX.VALUE" is logged as field "SEX", and plain names are logged
                                // upper-cased, for example "Win_Id" as "WIN_ID".
                                if (ListOfField[iCnt].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = ListOfField[iCnt].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = ListOfField[iCnt].ToString().Trim().ToUpper();
                                }

                                auditDal.InsertWithEmpNo(audit, zo, false);
                            }
                        }
                    }
                }

                // Commits only when this call opened zo; otherwise the rows wait for the caller's
                // commit.
                if (bMS)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception e)
            {
                // The rollback is skipped on a caller's connection, so the caller's own catch
                // decides.
                if (bMS)
                {
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {
                if (bMS)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes one DELETE row for the employee's EMPLOYEE record; no old value, period or cycle
        /// is set on it.
        /// </summary>
        public void DeleteAuditEmployee(Employee obj, AccessToken accesstoken, DbToken dbtoken)
        {
            bool bMS = false;

            try
            {
                if (zo == null)
                {
                    bMS = true;
                    OpenDB(dbtoken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL routineDAL = new AuditDAL();
                Audit routine = new Audit();

                routine.NewValue = obj.No;
                routine.Operation = "DELETE";
                routine.Description = "DELETE EMS-DETAILS";
                // Tax_status is read as a marker: only the exact text "Batch Delete" is copied
                // into Otherdesciption, and any other value leaves it empty.
                routine.Otherdesciption = (obj.Tax_status == "Batch Delete" ? obj.Tax_status : "");
                routine.TranStamp = DateTime.Now;
                routine.User.UserID = accesstoken.User.UserID;
                routine.Empno = obj.No;


                routine.FieldName = "EMP_NO";
                routine.TableName = "EMPLOYEE";


                routineDAL.InsertWithEmpNo(routine, zo, false);


                if (bMS)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception e)
            {
                if (bMS)
                {
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {
                if (bMS)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes one CHANGE row for an employee-number change, with the new number as NewValue and
        /// Empno and the old number as OldValue. Period and Cycle are stored as the strings given.
        /// </summary>
        public void InsertAuditChangeEmpNo(string NewEmpNo, string OldEmpNo, string Period, string Cycle, AccessToken accesstoken, DbToken dbtoken)
        {
            bool bMS = false;

            try
            {
                if (zo == null)
                {
                    bMS = true;
                    OpenDB(dbtoken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL routineDAL = new AuditDAL();
                Audit routine = new Audit();

                routine.NewValue = NewEmpNo;
                routine.OldValue = OldEmpNo;
                routine.Operation = "CHANGE";
                routine.Description = "CHANGE EMPLOYEE ID";
                routine.TranStamp = DateTime.Now;
                routine.User.UserID = accesstoken.User.UserID;
                routine.Empno = NewEmpNo;
                routine.Period.Value = Period;
                routine.Cycle.Code = Cycle;
                routine.TableName = "EMPLOYEE";
                routine.FieldName = "EMP_NO";

                routineDAL.InsertWithEmpNo(routine, zo, false);

                if (bMS)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception e)
            {
                if (bMS)
                {
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {
                // Closes zo directly and sets it to null, so the next call that finds zo null
                // opens a fresh connection.
                if (bMS)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Copies the caller's audit values into a fresh Audit and writes it through dbconn,
        /// without opening, committing or closing anything. Only the listed fields are copied, and
        /// TranStamp is replaced by the current time. TransID and Otherdesciption from obj are not
        /// carried over.
        /// </summary>
        public void InsertAudit(Audit obj, DbConnect dbconn)
        {
            try
            {
                AuditDAL routineDAL = new AuditDAL();
                Audit routine = new Audit();

                routine.NewValue = obj.NewValue;
                routine.OldValue = obj.OldValue;
                routine.Operation = obj.Operation;
                routine.Description = obj.Description;
                routine.TranStamp = DateTime.Now;
                routine.User.UserID = obj.User.UserID;
                routine.Empno = obj.Empno;
                routine.Period.Value = obj.Period.Value;
                routine.Cycle.Code = obj.Cycle.Code;
                routine.TableName = obj.TableName;
                routine.FieldName = obj.FieldName;

                routineDAL.InsertWithEmpNo(routine, dbconn, false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        /// <summary>
        /// Saves an edited employee and its related records in one transaction and writes the audit
        /// rows that go with the change. The approval snapshot, client-specific audit data and
        /// stored values used by the audit steps are read before employeeDAL.UpdateEmployee, and
        /// the post-write comparisons use them afterwards. Returns 0 on success; on failure a
        /// transaction opened here is rolled back and the exception is rethrown.
        /// </summary>
        public int UpdateEmployee(Employee employee, AccessToken accesstoken)
        {
            int iReturn = 0;

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeDAL employeeDAL = new EmployeeDAL();
            ESETUP0DAL objDALESETUP0 = new ESETUP0DAL();

            DataTable dt = new DataTable();

            EmploymentDAL objDAL = new EmploymentDAL();

            bool bMS = false;

            try
            {
                #region EMS Workflow

                // When zo is null this call owns the transaction, and every helper below that
                // checks zo joins it instead of opening its own.
                if (zo == null)
                {
                    bMS = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }

                //To Check whether the Employee had to go through the approval process or not
                string strApprovalReq = accesstoken.EmsApproval;

                // EMS Start
                DataSet dsInfo = new DataSet();
                SearchBy searchby = new SearchBy();
                List<SearchBy> objListOfSearch = new List<SearchBy>();
                DataTable dtDetails = new DataTable();

                bool bNew = false;

                // With approval required, the current EMPLOYEE row is read before the update, and
                // ProcessAuditForApprovalStandard uses this snapshot, dtDetails and bNew after the
                // writes.
                if (strApprovalReq == "Y")
                {
                    searchby.ColumnName = "EMP_NO";
                    searchby.ColumnValue = employee.No;
                    searchby.TableName = "EMPLOYEE";
                    objListOfSearch.Add(searchby);

                    dsInfo = GetExistingDataByAuditSetting(employee.No, "Detail", accesstoken.User.Role, objListOfSearch, ref dtDetails, ref bNew, zo);
                }

                // EMS End


                //To check duplicate AD ID is existing
                if (employee.Win_Id.Trim() != string.Empty && employee.IsCheckAd == "T")
                {
                    // The duplicate check runs only when Win_Id is not blank, IsCheckAd is "T" and
                    // the ad_id_duplicate_type setting is "1" or "2"; that setting is passed on to
                    // CheckAdId. A match throws with the first conflicting employee's number and
                    // name, and the catch rolls back before anything is written.
                    string Selected = objDALESETUP0.GetValueByParameterAndCategory("ePayroll", "ad_id_duplicate_type", zo);

                    if (Selected == "1" || Selected == "2")
                    {
                        dt = employeeDAL.CheckAdId(employee.Win_Id, employee.Nric, employee.PassportNumber, Selected, zo);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            throw new Exception("Duplicate AD Id found in Employee No / Name :\r\n" + dt.Rows[0]["EMP_NO"].ToString().Trim() + " - " + dt.Rows[0]["EMP_NAME"].ToString().Trim() + "\r\nPlease checked AD Id. [" + employee.Win_Id + "]");
                        }

                        dt = new DataTable();
                    }
                }

                // Read now and used after the update: any value other than "1" makes
                // UpdateEmployeeChineseName run for this employee.
                String ChineseName = objDALESETUP0.GetValueByParameterAndCategory("ePayroll", "disabled_name_zh", zo);

                dt = new DataTable();
                // RES and LAP read their audit data into dt before the write and process it
                // afterwards, so these reads must stay before employeeDAL.UpdateEmployee.
                if (accesstoken.Customize_Company == "RES")
                {
                    dt = GetDataforAuditCheckingForKnow(employee.No, "EMPLOYEE", zo);
                }
                else if (accesstoken.Customize_Company == "LAP")
                {
                    dt = employeeDAL.GetEmployeeDataforAuditCheckingForLap(employee.No, zo);
                }

                // Placed before employeeDAL.UpdateEmployee, so the stored copy it loads for
                // OldValue is read before this save writes. Because zo is already open, it joins
                // this transaction.
                UpdateAuditEmployee(employee, accesstoken, dbtoken);
                employeeDAL.UpdateEmployee(employee, zo);

                // Each optional write runs only when its flag on employee is set.
                if (employee.bIsChangefund)
                {
                    employeeDAL.UpdateEmployeeFund(employee, zo);
                }
                if (employee.bIsHasPhoto)
                {
                    employeeDAL.UpdatePhoto(employee, zo);
                }
                if (employee.bIsLocal)
                {
                    employeeDAL.UpdateEmployeeIC(employee, zo);
                }

                if (employee.bIsChangeDOB)
                {
                    UpdateEmployeeAge(employee, accesstoken);
                }

                UpdateSetupTable(employee, accesstoken);

                if (ChineseName.Trim() != "1")
                    employeeDAL.UpdateEmployeeChineseName(employee.No, zo);

                //Password Fix Do not Change
                if (!isNewPasswordSetting)
                {
                    // Runs only when the new password setting is off and the NRIC changed: the
                    // stored EPass is read, encrypted according to the settings, and written back.
                    if (employee.IsChangeNric)
                    {
                        employee.EPass = GetEpassByEmpNo(employee.No, accesstoken.Country, zo);
                        string OldEPass = employee.EPass;

                        // Mode "1" encrypts with RijndaelEncrypt, and EncryptEpayslip or mode "2"
                        // use AesEncrypt. Any other combination writes the value back as read.
                        if (employee.PwdEncrypt == "1") //Do Not Change
                        {
                            Lorrerex.WebUtil.RijndaelEncrypt objRijndael = new Lorrerex.WebUtil.RijndaelEncrypt();
                            employee.EPass = objRijndael.Encrypting(employee.EPass);
                        }
                        else if (employee.EncryptEpayslip || employee.PwdEncrypt == "2")
                        {
                            employee.EPass = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(employee.EPass);
                        }

                        // A non-empty result shorter than 15 characters is replaced by the value
                        // read at the start; for example, a 10-character result is discarded.
                        if (employee.EPass != string.Empty)
                        {
                            if (employee.EPass.Length < 15)
                                employee.EPass = OldEPass;
                        }

                        employeeDAL.UpdateEpassbyCode(employee, zo);
                    }
                }

                // Processes the dt captured before the update, now that the new values are
                // written.
                if (accesstoken.Customize_Company == "RES")
                {
                    ProcessAuditForKnow(employee.No, accesstoken.User.UserID, "EMPLOYEE", dt, zo);
                }
                else if (accesstoken.Customize_Company == "LAP")
                {
                    ProcessAuditForLap(employee.No, accesstoken.User.UserID, "EMPLOYEE", "U", dt, zo);
                }

                // EMS Start
                if (strApprovalReq == "Y")
                {
                    // Runs after all writes, so the saved record can be compared with the snapshot
                    // taken at the start.
                    ProcessAuditForApprovalStandard(dsInfo, dtDetails, objListOfSearch, employee.No, "Detail", false, accesstoken.User.UserID, bNew, accesstoken.IsEmsApprovalAdmin, zo);
                }
                // EMS End

                DataTable dtLandRefresh = objDAL.GetWrittenAndSpokent(employee.No, zo);
                // AuditBAL is built on zo, so its rows go into the same transaction.
                AuditBAL objAuditBAL = new AuditBAL(zo);
                // Stored languages are compared trimmed and case-insensitively, so "English"
                // against "english " writes nothing, while a real change writes a "U" row. With no
                // stored row, both values are logged as "I" rows with empty old values.
                if (dtLandRefresh != null && dtLandRefresh.Rows.Count > 0)
                {
                    string OldSpoken = dtLandRefresh.Rows[0]["SPOKEN"].ToString().Trim();
                    string OldWritten = dtLandRefresh.Rows[0]["WRITTEN"].ToString().Trim();

                    if (OldSpoken.ToLower() != employee.Employment.LangaugeSpoken.Trim().ToLower())
                    {
                        objAuditBAL.AddToAudit("EMPLOYMT", "SPOKEN", OldSpoken, employee.Employment.LangaugeSpoken, "U", "UPDATE", "0", employee.No, accesstoken.User.UserID);
                    }

                    if (OldWritten.ToLower() != (employee.Employment.LanguageWritten ?? "").Trim().ToLower())
                    {
                        objAuditBAL.AddToAudit("EMPLOYMT", "WRITTEN", OldWritten, employee.Employment.LanguageWritten, "U", "UPDATE", "0", employee.No, accesstoken.User.UserID);
                    }
                }
                else
                {
                    objAuditBAL.AddToAudit("EMPLOYMT", "SPOKEN", "", employee.Employment.LangaugeSpoken, "I", "INSERT", "0", employee.No, accesstoken.User.UserID);
                    objAuditBAL.AddToAudit("EMPLOYMT", "WRITTEN", "", employee.Employment.LanguageWritten, "I", "INSERT", "0", employee.No, accesstoken.User.UserID);
                }

                // Written after the audit rows, so the read above still saw the old languages.
                objDAL.UpdateWrittenAndSpokent(employee.Employment, zo);

                // The commit makes the employee update and all of its audit rows durable together.
                if (bMS)
                {
                    zo.TransCommit();
                }

                #endregion EMS Workflow
            }
            catch (Exception e)
            {
                // The rollback also discards every audit row written during this save.
                if (bMS)
                {
                    zo.TransRollback();
                }
                iReturn = 1;
                throw e;
            }
            finally
            {
                employeeDAL = null;

                if (bMS)
                {
                    CloseDB();
                }
            }

            return (iReturn);
        }   // UpdateEmployee
    }
}
