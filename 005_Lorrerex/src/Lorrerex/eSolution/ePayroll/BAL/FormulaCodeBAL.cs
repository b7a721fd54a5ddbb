/*
 * Reads formula codes and updates them with an audit trail. When no connection is injected, Update
 * opens a connection and transaction, writes audit rows through UpdateAudit, then writes the new
 * values through AllowanceDAL, and commits or rolls back the whole unit. UpdateAudit finds the
 * connection Update already set, so it neither opens nor commits its own, and its audit rows join
 * Update's transaction. Called alone, UpdateAudit manages its own connection and transaction the
 * same way. Auditing must run before the data update, because it reads the stored values to
 * compare against.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class FormulaCodeBAL : BaseBAL, EpayrollServiceLibrary.IFormulaCodeBAL 
    {
        public FormulaCodeBAL()
        {
        }
        public FormulaCodeBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
        }
        /// <summary>
        /// Returns all formula codes as a one-table DataSet, opening a connection only if none was
        /// injected and closing only one it opened.
        /// </summary>
        public DataSet LoadFormulaCode(AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool flag = false;
            FormulaCodeDAL formulacodedal = new FormulaCodeDAL();
            DataSet result = new DataSet();
            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                }
                result.Tables.Add(formulacodedal.LoadFormulaCode(this.dbConnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns 0 when the update completes; on failure the exception is rethrown, so no other
        /// value reaches the caller.
        /// </summary>
        public int Update(FormulaCode formulacode, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL allowancedal = new AllowanceDAL();
            bool flag = false;
            int count = 0;
            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(token);
                    // The transaction starts only on a connection this call opened; with an
                    // injected connection the caller owns begin, commit and rollback.
                    this.dbConnect.TransBegin();
                }
                // Auditing comes first because it loads the current stored values; run after the
                // update, it would see the new ones.
                UpdateAudit(formulacode, accesstoken);
                allowancedal.UpdateFormulaCodeIsFormulabyAllowCodeandYear(formulacode, this.dbConnect);
                if (flag)
                {
                    this.dbConnect.TransCommit();
                }


            }
            catch (Exception ex)
            {
                count = 1;
                if (flag)
                {
                    // Rolls back both the audit rows and the update when this call owns the
                    // transaction.
                    this.dbConnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                allowancedal = null;
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }
            return count;
        }
        /// <summary>
        /// Writes one audit row for each listed property whose new value differs from the stored
        /// one. The stored record is loaded into objold, and both objects are read by reflection at
        /// the same property index j, which lines up because they are the same type.
        /// </summary>
        public void UpdateAudit(FormulaCode obj, AccessToken accesstoken)
        {
            List<string> fieldNameList = new List<string>();

            fieldNameList.Add("FormulaCodeValue");
            fieldNameList.Add("Formula");

            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool flag = false;
            try
            {
                // An injected connection takes the token's encryption setting before any query, as
                // a newly opened one does below.
                if (this.dbConnect != null) this.dbConnect.IsEncrypt = accesstoken.IsEncrypt;
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.IsEncrypt = accesstoken.IsEncrypt;
                    this.dbConnect.OpenConnection(token);
                    this.dbConnect.TransBegin();
                }

                Audit audit = new Audit();
                AuditDAL auditdal = new AuditDAL();

                AllowanceDAL allowancedal = new AllowanceDAL();
                FormulaCode objold = new FormulaCode();

                // Only the key fields are copied; LoadFormulCodeByFormulaCodeAndYear fills the
                // rest of objold by reference with the stored values.
                objold.Allowance.Code = obj.Allowance.Code;
                objold.Allowance.Period.Year = obj.Allowance.Period.Year;

                allowancedal.LoadFormulCodeByFormulaCodeAndYear(ref objold, dbConnect);

                if (obj != null)
                {
                    Type objType = obj.GetType();
                    System.Reflection.PropertyInfo[] properties = objType.GetProperties();

                    object tmpvalue = null;
                    object tmpvalue1 = null;

                    // Every listed name is tested against every property. For properties whose
                    // name does not match, both values stay empty, compare equal and write
                    // nothing.
                    for (int i = 0; i < fieldNameList.Count; i++)
                    {
                        for (int j = 0; j < properties.Length; j++)
                        {
                            tmpvalue = null;
                            tmpvalue1 = null;

                            // A name with a dot addresses a property of a nested object. Neither
                            // name in this list has a dot, so for it only the plain-name branch
                            // below is used.
                            if (fieldNameList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                //SubFields
                                if (fieldNameList[i].ToString().Trim().ToUpper().Split('.')[0] == properties[j].Name.Trim().ToUpper())
                                {
                                    if (properties[j].GetType().IsClass)
                                    {
                                        System.Type type = properties[j].PropertyType;
                                        System.Reflection.PropertyInfo[] subproperties = type.GetProperties();

                                        for (int k = 0; k < subproperties.Length; k++)
                                        {
                                            // The part after the dot picks the nested property,
                                            // and the stored value is read from objold at the same
                                            // indexes j and k.
                                            if (fieldNameList[i].ToString().Trim().ToUpper().Split('.')[1] == subproperties[k].Name.Trim().ToUpper())
                                            {
                                                tmpvalue = subproperties[k].GetValue(properties[j].GetValue(obj, null), null);

                                                Type type1 = objold.GetType();
                                                System.Reflection.PropertyInfo[] properties1 = type1.GetProperties();

                                                System.Type type3 = properties1[j].PropertyType;
                                                System.Reflection.PropertyInfo[] subproperties1 = type3.GetProperties();

                                                if (subproperties1.Length == 0)
                                                {
                                                    tmpvalue = "";
                                                    break;
                                                }

                                                tmpvalue1 = subproperties1[k].GetValue(properties1[j].GetValue(objold, null), null);

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        tmpvalue = properties[j].GetValue(obj, null);
                                        Type type1 = objold.GetType();
                                        System.Reflection.PropertyInfo[] properties1 = type1.GetProperties();
                                        tmpvalue1 = properties1[j].GetValue(objold, null);
                                    }
                                }
                            }
                            else
                            {
                                //NoSubFields
                                if (fieldNameList[i].ToString().Trim().ToUpper() == properties[j].Name.Trim().ToUpper())
                                {
                                    tmpvalue = properties[j].GetValue(obj, null);
                                    tmpvalue1 = objold.GetType().GetProperties()[j].GetValue(objold, null);
                                }
                            }
                            // Nulls become empty strings, so a change between null and empty text
                            // produces no audit row.
                            if (tmpvalue == null) tmpvalue = "";
                            if (tmpvalue1 == null) tmpvalue1 = "";

                            // The comparison uses the string forms, before any date formatting.
                            // For example, a stored Formula of A+B and a new one of A+C produce
                            // one row with OldValue A+B and NewValue A+C.
                            if (tmpvalue.ToString().CompareTo(tmpvalue1.ToString()) != 0)
                            {
                                audit = new Audit();
                                // Dates are recorded as dd/MM/yyyy, and default(DateTime) is
                                // recorded as an empty string.
                                if (properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (tmpvalue != null)
                                    {
                                        if (Convert.ToDateTime(tmpvalue) != default(DateTime))
                                        {
                                            tmpvalue = Convert.ToDateTime(tmpvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            tmpvalue = "";
                                        }
                                    }
                                    if (tmpvalue1 != null)
                                    {
                                        if (Convert.ToDateTime(tmpvalue1) != default(DateTime))
                                        {
                                            tmpvalue1 = Convert.ToDateTime(tmpvalue1).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            tmpvalue1 = "";
                                        }
                                    }
                                }
                                // Trimming happens after the comparison, so a difference in
                                // surrounding spaces alone still yields a row.
                                audit.NewValue = tmpvalue.ToString().Trim();
                                audit.OldValue = tmpvalue1.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "UPDATE CODE";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Allowance.Period.Value;
                                audit.Cycle.Code = obj.Allowance.Cycle.Code;
                                audit.TableName = "ALLOWNCE".ToUpper();
                                audit.Otherdesciption = "";
                                // The recorded field name is the upper-cased property name
                                // followed by the allowance code, for example FORMULA (X1 ) for
                                // code X1.
                                if (fieldNameList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = fieldNameList[i].ToString().Trim().ToUpper().Split('.')[1] + " (" + obj.Allowance.Code + " ) ";
                                }
                                else
                                {
                                    audit.FieldName = fieldNameList[i].ToString().Trim().ToUpper() + " (" + obj.Allowance.Code + " ) ";
                                }
                                // The insert uses this connection, and so any open transaction on
                                // it.
                                auditdal.Insert(audit, this.dbConnect);

                            }
                        }
                    }


                }
                // Commits only a transaction this call began; when called from Update, the outer
                // call commits.
                if (flag)
                {
                    this.dbConnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (flag)
                {
                    this.dbConnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    this.dbConnect.CloseConnection();
                    this.dbConnect = null;
                }
            }




        }
    }
}
