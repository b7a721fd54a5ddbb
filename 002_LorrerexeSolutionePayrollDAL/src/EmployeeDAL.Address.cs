/*
 * Writes an employee's address, contact, spouse, emergency-contact and bank fields to the EMPLOYEE
 * table, reads them back, and runs five cost-centre stored procedures. Each update builds an SQL
 * text with @ placeholders, rewrites them to the connection's ParamSyntax, fills the shared
 * this.param field, runs the statement on dbconn.dbTrans, and turns a non-empty dbconn.ErrMsg into
 * an exception. this.param is cleared in every finally block, so calls on one instance must not
 * overlap. The older methods take a BO.Employee and read obj.Address; the *New methods take a
 * BO.Address directly and key on its Emp_no.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Writes the home-address block from obj.Address into the row whose EMP_NO equals obj.No.
        /// The affected-row count is not examined, so an unknown employee number passes silently
        /// unless dbconn records an error.
        /// </summary>
        public void UpdateLocalAddress(BO.Employee obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET    [ADDR1] = @ADDR1,
 [ADDR2] = @ADDR2,
 [ADDR3] = @ADDR3,
 [TEL_NO_HOME] = @TEL_NO_HOME,
 [POSTAL_CODE] = @POSTAL_CODE,
 [EMAIL_AC_NO] = @EMAIL_AC_NO,
 [MOBILE_PHONE] = @MOBILE_PHONE,
 [TEL_EXT] = @TEL_EXT
 WHERE  EMP_NO = @EMP_NO ";

            // Every @ in the text is rewritten, so each placeholder takes the provider's prefix;
            // the dictionary keys below are built with the same ParamSyntax so names on both sides
            // match. For example, with a ParamSyntax of ":" the text holds :ADDR1 and the key is
            // ":ADDR1". Any literal @ added to this SQL would be rewritten too.
            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            // Keys are matched by name, so their order need not follow the SET list, but each
            // placeholder in sqlCmd needs exactly one key here.
            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "ADDR1", obj.Address.Address1 },
                { dbconn.ParamSyntax + "ADDR2", obj.Address.Address2 },
                { dbconn.ParamSyntax + "ADDR3", obj.Address.Address3 },
                { dbconn.ParamSyntax + "TEL_NO_HOME", obj.Address.HomeNo },
                { dbconn.ParamSyntax + "POSTAL_CODE", obj.Address.Postal },
                { dbconn.ParamSyntax + "EMAIL_AC_NO", obj.Address.Email }, 
                { dbconn.ParamSyntax + "MOBILE_PHONE", obj.Address.MobileNumber }, 
                { dbconn.ParamSyntax + "TEL_EXT", obj.Address.OfficeExt }, 
                { dbconn.ParamSyntax + "EMP_NO", obj.No}
            };

            try
            {
                // The statement joins whatever transaction is open on dbconn; commit and rollback
                // are the caller's job. Errors are read from dbconn.ErrMsg after the call rather
                // than relied on as thrown exceptions, so the check below must stay after every
                // ExecuteNonQuery.
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Releases the shared field whether the update succeeded or threw, so a later
                // method starts with no leftover parameters.
                this.param = null;
            }
        }

        /// <summary>
        /// Writes obj.Address.Address1–3 into the overseas columns ADDRO1–3, so the caller must
        /// load the overseas lines into obj.Address before calling. Postal code, phones and email
        /// are left unchanged here.
        /// </summary>
        public void UpdateOverSeaAddress(BO.Employee obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [ADDRO1] = @ADDRO1,
      [ADDRO2] = @ADDRO2,
      [ADDRO3] = @ADDRO3
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "ADDRO1", obj.Address.Address1 },
                { dbconn.ParamSyntax + "ADDRO2", obj.Address.Address2 },
                { dbconn.ParamSyntax + "ADDRO3", obj.Address.Address3 },
                { dbconn.ParamSyntax + "EMP_NO", obj.No}
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Writes the spouse columns from obj.Address, reusing the same Address1–3, Postal,
        /// MobileNumber and PhoneNumber properties that the local-address update uses, so
        /// obj.Address must hold spouse data for this call.
        /// </summary>
        public void UpdateSpouseAddress(BO.Employee obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [SPOUSE_ADDRESS1] = @SPOUSE_ADDRESS1,
      [SPOUSE_ADDRESS2] = @SPOUSE_ADDRESS2,
      [SPOUSE_ADDRESS3] = @SPOUSE_ADDRESS3,
      [SPOUSE_EMAIL] = @SPOUSE_EMAIL,
      [SPOUSE_FAX] = @SPOUSE_FAX,
      [SPOUSE_NAME] = @SPOUSE_NAME,
      [SPOUSE_MPHONE] = @SPOUSE_MPHONE,
      [SPOUSE_PHONE] = @SPOUSE_PHONE,
      [SPOUSE_POSTAL] = @SPOUSE_POSTAL
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "SPOUSE_ADDRESS1", obj.Address.Address1 },
                { dbconn.ParamSyntax + "SPOUSE_ADDRESS2", obj.Address.Address2 },
                { dbconn.ParamSyntax + "SPOUSE_ADDRESS3", obj.Address.Address3 },
                { dbconn.ParamSyntax + "SPOUSE_EMAIL", obj.Address.Email },
                { dbconn.ParamSyntax + "SPOUSE_FAX", obj.Address.FaxNumber },
                { dbconn.ParamSyntax + "SPOUSE_NAME", obj.Address.SpouseName },
                { dbconn.ParamSyntax + "SPOUSE_MPHONE", obj.Address.MobileNumber },
                { dbconn.ParamSyntax + "SPOUSE_PHONE", obj.Address.PhoneNumber },
                { dbconn.ParamSyntax + "SPOUSE_POSTAL", obj.Address.Postal }, 
                { dbconn.ParamSyntax + "EMP_NO", obj.No}
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Fills the first emergency-contact columns from obj.Address; the emergency phone EMG_TEL
        /// takes HomeNo and the mobile takes MobileNumber.
        /// </summary>
        public void UpdateEmergency1(BO.Employee obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [EMG_ADDRESS1] = @EMG_ADDRESS1,
      [EMG_ADDRESS2] = @EMG_ADDRESS2,
      [EMG_ADDRESS3] = @EMG_ADDRESS3,
      [EMG_POSTAL] = @EMG_POSTAL,
      [EMG_CONTACT_RELATION] = @EMG_CONTACT_RELATION,
      [EMERGENCY_CONTACT] = @EMERGENCY_CONTACT,
      [EMG_MOBILE1]=@EMG_MOBILE1,
      [EMG_TEL] = @EMG_TEL
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "EMG_ADDRESS1", obj.Address.Address1 },
                { dbconn.ParamSyntax + "EMG_ADDRESS2", obj.Address.Address2 },
                { dbconn.ParamSyntax + "EMG_ADDRESS3", obj.Address.Address3 },
                { dbconn.ParamSyntax + "EMG_POSTAL", obj.Address.Postal },
                { dbconn.ParamSyntax + "EMG_CONTACT_RELATION", obj.Address.ContactRelationship },
                { dbconn.ParamSyntax + "EMERGENCY_CONTACT", obj.Address.EmergencyContact },
                { dbconn.ParamSyntax + "EMG_TEL", obj.Address.HomeNo },
                { dbconn.ParamSyntax + "EMG_MOBILE1", obj.Address.MobileNumber }, 
                { dbconn.ParamSyntax + "EMP_NO", obj.No} 
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Second emergency contact, same source properties as UpdateEmergency1 but written to the
        /// *2 columns; EMG_ALIAS receives ContactRelationship.
        /// </summary>
        public void UpdateEmergency2(BO.Employee obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [EMG_ADDR21] = @EMG_ADDR21,
      [EMG_ADDR22] = @EMG_ADDR22,
      [EMG_ADDR23] = @EMG_ADDR23,
      [EMG_POSTAL2] = @EMG_POSTAL2,
      [EMG_ALIAS] = @EMG_ALIAS,
      [EMERGENCY_CONTACT2] = @EMERGENCY_CONTACT2,
      [EMG_MOBILE2]=@EMG_MOBILE2,
      [EMG_TEL2] = @EMG_TEL2
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);
            
            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "EMG_ADDR21", obj.Address.Address1 },
                { dbconn.ParamSyntax + "EMG_ADDR22", obj.Address.Address2 },
                { dbconn.ParamSyntax + "EMG_ADDR23", obj.Address.Address3 },
                { dbconn.ParamSyntax + "EMG_POSTAL2", obj.Address.Postal },
                { dbconn.ParamSyntax + "EMG_ALIAS", obj.Address.ContactRelationship },
                { dbconn.ParamSyntax + "EMERGENCY_CONTACT2", obj.Address.EmergencyContact },
                { dbconn.ParamSyntax + "EMG_TEL2", obj.Address.HomeNo },
                { dbconn.ParamSyntax + "EMG_MOBILE2", obj.Address.MobileNumber },
                { dbconn.ParamSyntax + "EMP_NO", obj.No}
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Runs the named stored procedure with the caller's para dictionary passed through
        /// unchanged, so its keys must already be in the form ExecuteStoredProcedure expects. On a
        /// false status it returns null, and the caller should read dbconn.ErrMsg for the reason;
        /// otherwise it returns the filled table.
        /// </summary>
        public DataTable GetCostCentreDetailGroupBy_New(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // dt is passed by ref, so the procedure call may replace the instance created above;
            // the returned table is whatever dt holds afterwards.
            bool blnStatus = dbconn.ExecuteStoredProcedure("CostCentreDetailGroupBy_New", ref dt, para);

            if (!blnStatus)
            {
                dbconn.ErrMsg = dbconn.ErrMsg;
                return null;
            }

            return dt;
        }

        /// <summary>
        /// Same pattern as GetCostCentreDetailGroupBy_New for the summary procedure: null on
        /// failure, filled table on success.
        /// </summary>
        public DataTable GetCostCentreSummaryGroupBy_New(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            bool blnStatus = dbconn.ExecuteStoredProcedure("CostCentreSummaryGroupBy_New", ref dt, para);

            if (!blnStatus)
            {
                dbconn.ErrMsg = dbconn.ErrMsg;
                return null;
            }

            return dt;
        }

        /// <summary>
        /// Same null-on-failure pattern, running the AD detail procedure.
        /// </summary>
        public DataTable GetCostCentreADDetailGroupBy_New(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            bool blnStatus = dbconn.ExecuteStoredProcedure("CostCentreADDetailGroupBy_New", ref dt, para);

            if (!blnStatus)
            {
                dbconn.ErrMsg = dbconn.ErrMsg;
                return null;
            }

            return dt;
        }

        /// <summary>
        /// Same null-on-failure pattern for the company-total detail procedure.
        /// </summary>
        public DataTable GetCostCentreCompanyTotalDetail_New(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            bool blnStatus = dbconn.ExecuteStoredProcedure("CostCentreCompanyTotalDetail_New", ref dt, para);

            if (!blnStatus)
            {
                dbconn.ErrMsg = dbconn.ErrMsg;
                return null;
            }
            return dt;
        }

        /// <summary>
        /// Same null-on-failure pattern for the company-total AD procedure.
        /// </summary>
        public DataTable GetCostCentreCompanyTotalAD_New(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            bool blnStatus = dbconn.ExecuteStoredProcedure("CostCentreCompanyTotalAD_New", ref dt, para);

            if (!blnStatus)
            {
                dbconn.ErrMsg = dbconn.ErrMsg;
                return null;
            }

            return dt;
        }

        /// <summary>
        /// Local-address update keyed on obj.Emp_no. Unlike UpdateLocalAddress it leaves
        /// EMAIL_AC_NO alone (see UpdateEmailAddress), writes TEL_NO from OfficePhone, takes
        /// TEL_NO_HOME from PhoneNumber, and adds STATE for one country code. obj.Country must be
        /// set, since Code is read twice.
        /// </summary>
        public void UpdateLocalAddressNew(BO.Address obj, DbConnect dbconn)
        {
            string country = string.Empty;
            // The comparison is exact and case-sensitive, so only a Code equal to "MALAYSIA" adds
            // the STATE assignment. Any other value, including "Malaysia", leaves STATE unchanged.
            if (obj.Country.Code == "MALAYSIA")
            {
                country = @",
 [STATE] = @STATE";
            }

            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET    [ADDR1] = @ADDR1,
 [ADDR2] = @ADDR2,
 [ADDR3] = @ADDR3,
 [TEL_NO_HOME] = @TEL_NO_HOME,
 [POSTAL_CODE] = @POSTAL_CODE,
 [MOBILE_PHONE] = @MOBILE_PHONE,
 [TEL_EXT] = @TEL_EXT,
 [TEL_NO] =@TEL_NO" + country + @"
 WHERE  EMP_NO = @EMP_NO ";

            // The country fragment is concatenated before this Replace, so its @STATE is rewritten
            // along with the rest; appending it after this line would leave a raw @ in the SQL.
            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "ADDR1", obj.Address1 },
                { dbconn.ParamSyntax + "ADDR2", obj.Address2 },
                { dbconn.ParamSyntax + "ADDR3", obj.Address3 },
                { dbconn.ParamSyntax + "TEL_NO_HOME", obj.PhoneNumber },
                { dbconn.ParamSyntax + "POSTAL_CODE", obj.Postal },
                { dbconn.ParamSyntax + "MOBILE_PHONE", obj.MobileNumber }, 
                { dbconn.ParamSyntax + "TEL_EXT", obj.OfficeExt }, 
                { dbconn.ParamSyntax + "TEL_NO", obj.OfficePhone }, 
                { dbconn.ParamSyntax + "EMP_NO", obj.Emp_no}
            };

            // Must use the same test as the fragment above: a @STATE placeholder with no matching
            // key, or a key with no placeholder, would give the provider a mismatched command.
            if (obj.Country.Code == "MALAYSIA")
            {
                param.Add(dbconn.ParamSyntax + "STATE", obj.State);
            }

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Overseas-address update keyed on obj.Emp_no; unlike UpdateOverSeaAddress it also writes
        /// OPOSTAL_CODE from obj.Postal.
        /// </summary>
        public void UpdateOverSeaAddressNew(BO.Address obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [ADDRO1] = @ADDRO1,
      [ADDRO2] = @ADDRO2,
      [ADDRO3] = @ADDRO3,
      [OPOSTAL_CODE] = @OPOSTAL_CODE
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "ADDRO1", obj.Address1 },
                { dbconn.ParamSyntax + "ADDRO2", obj.Address2 },
                { dbconn.ParamSyntax + "ADDRO3", obj.Address3 },
                { dbconn.ParamSyntax + "OPOSTAL_CODE", obj.Postal }, 
                { dbconn.ParamSyntax + "EMP_NO", obj.Emp_no}
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Spouse update keyed on obj.Emp_no, with SPOUSE_EMAIL from SpouseEmail. When Country.Code
        /// is "MALAYSIA" it also sets date of birth, marriage date, IC and tax number on EMPLOYEE,
        /// then copies the IC and tax number into EMP_PAYITEM_MY. Both statements run in
        /// dbconn.dbTrans.
        /// </summary>
        public void UpdateSpouseAddressNew(BO.Address obj, DbConnect dbconn)
        {
            string country = string.Empty;

            if (obj.Country.Code.ToString() == "MALAYSIA")
            {
                // Four extra SET clauses, each starting with a comma so it can follow
                // SPOUSE_POSTAL directly; each needs a matching key added in the Malaysia block
                // further down.
                country = @",
      [SPOUSE_DOB] = @SPOUSE_DOB";
                country += @",
     [SPOUSE_INCOME_TAX] = @SPOUSE_INCOME_TAX";
                country += @",
     [SPOUSE_MARRIED_DATE] = @SPOUSE_MARRIED_DATE";
                country += @",
     [SPOUSE_NEW_IC] = @SPOUSE_NEW_IC";
            }
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [SPOUSE_ADDRESS1] = @SPOUSE_ADDRESS1,
      [SPOUSE_ADDRESS2] = @SPOUSE_ADDRESS2,
      [SPOUSE_ADDRESS3] = @SPOUSE_ADDRESS3,
      [SPOUSE_EMAIL] = @SPOUSE_EMAIL,
      [SPOUSE_FAX] = @SPOUSE_FAX,
      [SPOUSE_NAME] = @SPOUSE_NAME,
      [SPOUSE_MPHONE] = @SPOUSE_MPHONE,
      [SPOUSE_PHONE] = @SPOUSE_PHONE,
      [SPOUSE_POSTAL] = @SPOUSE_POSTAL" + country + @"
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            // Second statement for the EMP_PAYITEM_MY table; it is prepared in every case but
            // executed only for the Malaysia code.
            string sqlCmd2 = @"
 UPDATE EMP_PAYITEM_MY 
 SET  [SPOUSE_INCOME_TAX_AC_NO] = @SPOUSE_INCOME_TAX_AC_NO,
      [SPOUSE_NRIC] = @SPOUSE_NRIC
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd2 = sqlCmd2.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "SPOUSE_ADDRESS1", obj.Address1 },
                { dbconn.ParamSyntax + "SPOUSE_ADDRESS2", obj.Address2 },
                { dbconn.ParamSyntax + "SPOUSE_ADDRESS3", obj.Address3 },
                { dbconn.ParamSyntax + "SPOUSE_EMAIL", obj.SpouseEmail },
                { dbconn.ParamSyntax + "SPOUSE_FAX", obj.FaxNumber },
                { dbconn.ParamSyntax + "SPOUSE_NAME", obj.SpouseName },
                { dbconn.ParamSyntax + "SPOUSE_MPHONE", obj.MobileNumber },
                { dbconn.ParamSyntax + "SPOUSE_PHONE", obj.PhoneNumber },
                { dbconn.ParamSyntax + "SPOUSE_POSTAL", obj.Postal }, 
                { dbconn.ParamSyntax + "EMP_NO", obj.Emp_no}
            };

            if (obj.Country.Code.ToString() == "MALAYSIA")
            {
                
                // new DateTime() is DateTime.MinValue (year 1, January 1), which serves as "not
                // entered"; it is sent as DBNull so the column becomes NULL. Any other date, e.g.
                // 1985-03-12, is sent as is.
                if (obj.SpouseDOB == new DateTime())
                {
                    param.Add(dbconn.ParamSyntax + "SPOUSE_DOB", DBNull.Value);
                }else{
                    param.Add(dbconn.ParamSyntax + "SPOUSE_DOB", obj.SpouseDOB);
                }

                if (obj.SpouseMarriedDate == new DateTime())
                {
                    param.Add(dbconn.ParamSyntax + "SPOUSE_MARRIED_DATE", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "SPOUSE_MARRIED_DATE", obj.SpouseMarriedDate);
                }
                // SpouseNRIC and SpouseIncomeTaxNo feed both tables: SPOUSE_NEW_IC and
                // SPOUSE_INCOME_TAX here, SPOUSE_NRIC and SPOUSE_INCOME_TAX_AC_NO in param2.
                param.Add(dbconn.ParamSyntax + "SPOUSE_NEW_IC", obj.SpouseNRIC);
                param.Add(dbconn.ParamSyntax + "SPOUSE_INCOME_TAX", obj.SpouseIncomeTaxNo);
              
            }

            // A local dictionary rather than this.param, so it is not cleared in finally and needs
            // no reset; it is built even when it goes unused.
            Dictionary<string, Object> param2 = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "EMP_NO", obj.Emp_no}, 
                { dbconn.ParamSyntax + "SPOUSE_INCOME_TAX_AC_NO", obj.SpouseIncomeTaxNo }, 
                { dbconn.ParamSyntax + "SPOUSE_NRIC", obj.SpouseNRIC }, 
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                // The EMPLOYEE update runs first. ErrMsg is read once, after both statements, so a
                // message left by the first does not stop the second from being issued.
                if (obj.Country.Code.ToString() == "MALAYSIA")
                    dbconn.ExecuteNonQuery(sqlCmd2, dbconn.dbTrans, param2);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// First emergency contact from a BO.Address keyed on obj.Emp_no; compared with
        /// UpdateEmergency1, EMG_TEL comes from PhoneNumber and EMG_EMAIL1 is added from
        /// PersonalEmail.
        /// </summary>
        public void UpdateEmergency1New(BO.Address obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [EMG_ADDRESS1] = @EMG_ADDRESS1,
      [EMG_ADDRESS2] = @EMG_ADDRESS2,
      [EMG_ADDRESS3] = @EMG_ADDRESS3,
      [EMG_POSTAL] = @EMG_POSTAL,
      [EMG_CONTACT_RELATION] = @EMG_CONTACT_RELATION,
      [EMERGENCY_CONTACT] = @EMERGENCY_CONTACT,
      [EMG_MOBILE1]=@EMG_MOBILE1,
      [EMG_TEL] = @EMG_TEL,
      [EMG_EMAIL1] = @EMG_EMAIL1
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "EMG_ADDRESS1", obj.Address1 },
                { dbconn.ParamSyntax + "EMG_ADDRESS2", obj.Address2 },
                { dbconn.ParamSyntax + "EMG_ADDRESS3", obj.Address3 },
                { dbconn.ParamSyntax + "EMG_POSTAL", obj.Postal },
                { dbconn.ParamSyntax + "EMG_CONTACT_RELATION", obj.ContactRelationship },
                { dbconn.ParamSyntax + "EMERGENCY_CONTACT", obj.EmergencyContact },
                { dbconn.ParamSyntax + "EMG_MOBILE1", obj.MobileNumber }, 
                { dbconn.ParamSyntax + "EMG_TEL", obj.PhoneNumber }, 
                { dbconn.ParamSyntax + "EMG_EMAIL1", obj.PersonalEmail }, 
                { dbconn.ParamSyntax + "EMP_NO", obj.Emp_no} 
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Second emergency contact, mirroring UpdateEmergency1New in the *2 columns, with
        /// EMG_EMAIL2 from PersonalEmail and EMG_ALIAS from ContactRelationship.
        /// </summary>
        public void UpdateEmergency2New(BO.Address obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [EMG_ADDR21] = @EMG_ADDR21,
      [EMG_ADDR22] = @EMG_ADDR22,
      [EMG_ADDR23] = @EMG_ADDR23,
      [EMG_POSTAL2] = @EMG_POSTAL2,
      [EMG_ALIAS] = @EMG_ALIAS,
      [EMERGENCY_CONTACT2] = @EMERGENCY_CONTACT2,
      [EMG_MOBILE2]=@EMG_MOBILE2,
      [EMG_TEL2] = @EMG_TEL2,
      [EMG_EMAIL2] = @EMG_EMAIL2
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "EMG_ADDR21", obj.Address1 },
                { dbconn.ParamSyntax + "EMG_ADDR22", obj.Address2 },
                { dbconn.ParamSyntax + "EMG_ADDR23", obj.Address3 },
                { dbconn.ParamSyntax + "EMG_POSTAL2", obj.Postal },
                { dbconn.ParamSyntax + "EMG_ALIAS", obj.ContactRelationship },
                { dbconn.ParamSyntax + "EMERGENCY_CONTACT2", obj.EmergencyContact },
                { dbconn.ParamSyntax + "EMG_MOBILE2", obj.MobileNumber },
                { dbconn.ParamSyntax + "EMG_TEL2", obj.PhoneNumber },
                { dbconn.ParamSyntax + "EMG_EMAIL2", obj.PersonalEmail },
                { dbconn.ParamSyntax + "EMP_NO", obj.Emp_no}
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Sets only EMAIL_AC_NO for the given employee number; the *New local-address update
        /// relies on this method for the email column.
        /// </summary>
        public void UpdateEmailAddress(string EmpNo, string Email, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET
 [EMAIL_AC_NO] = @EMAIL_AC_NO
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "EMAIL_AC_NO", Email },
                { dbconn.ParamSyntax + "EMP_NO", EmpNo} 
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }


        /// <summary>
        /// Writes the IsEAOld string as given into IS_EA_OLD for one employee, with no check on its
        /// value.
        /// </summary>
        public void UpdateIsEAOld(string EmpNo, string IsEAOld, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET
 [IS_EA_OLD] = @IS_EA_OLD
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "IS_EA_OLD", IsEAOld },
                { dbconn.ParamSyntax + "EMP_NO", EmpNo} 
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Reads the address, spouse and emergency columns for obj.Emp_no into a new DataTable. An
        /// employee number with no row yields an empty table, not null; database errors surface as
        /// an exception built from dbconn.ErrMsg.
        /// </summary>
        public System.Data.DataTable LoadAddressByEmpNo(BO.Address obj, DbConnect dbconn)
            {
                System.Data.DataTable _dt = new DataTable();
                string strFields = string.Empty;

                // OPOSTAL_CODE, TEL_NO, STATE, EMG_EMAIL1/2 and the spouse IC and tax columns
                // written by the *New methods are not in this list, so readers of the returned
                // table won't find them.
                string sqlCmd = @"SELECT ADDR1,ADDR2,ADDR3,TEL_NO_HOME,POSTAL_CODE,EMAIL_AC_NO,MOBILE_PHONE,TEL_EXT, 
 ADDRO1,ADDRO2,ADDRO3, 
 SPOUSE_ADDRESS1,SPOUSE_ADDRESS2,SPOUSE_ADDRESS3,SPOUSE_EMAIL,SPOUSE_FAX,SPOUSE_NAME,SPOUSE_MPHONE,SPOUSE_PHONE,SPOUSE_POSTAL,SPOUSE_DOB,SPOUSE_MARRIED_DATE,
 EMG_ADDRESS1,EMG_ADDRESS2,EMG_ADDRESS3,EMG_POSTAL,EMG_CONTACT_RELATION,EMERGENCY_CONTACT,EMG_TEL, 
 EMG_ADDR21,EMG_ADDR22,EMG_ADDR23,EMG_POSTAL2,EMG_ALIAS,EMERGENCY_CONTACT2,EMG_TEL2,EMG_MOBILE1,EMG_MOBILE2 
 FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";

                this.param = new Dictionary<string, object>
                { 
                    { dbconn.ParamSyntax + "EMP_NO", obj.Emp_no} 
                };

                sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

                try
                {
                    // FillTable loads rows into the _dt instance passed in, within dbconn.dbTrans,
                    // so a read inside an open transaction sees that transaction's uncommitted
                    // updates.
                    dbconn.FillTable(sqlCmd, dbconn.dbTrans, _dt, this.param);

                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        throw new Exception(dbconn.ErrMsg.Trim());
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    this.param = null;
                }

                // Returned after the finally block has cleared this.param.
                return _dt;
            }
            
        /// <summary>
        /// Writes bank details for obj.No using only obj.Bank[0]. Bank must hold at least one entry
        /// or indexing fails, and any further entries are ignored.
        /// </summary>
        public void UpdateEmpBank(BO.Employee obj, DbConnect dbconn)
        {
            string sqlCmd = @"
 UPDATE EMPLOYEE
 SET  [BANK_ID] = @BANK_ID,
      [BANK_BRANCH_CODE] = @BANK_BRANCH_CODE,
      [BANK_AC_NO] = @BANK_AC_NO,
      [PARTICULARS] =@PARTICULARS,
      [REFERENCE_NO]=@REFERENCE_NO
 WHERE  EMP_NO = @EMP_NO ";

            sqlCmd = sqlCmd.Replace("@", dbconn.ParamSyntax);

            // All five values come from the same first bank entry, so BANK_ID, branch, account
            // number, particulars and reference always describe one record.
            this.param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "BANK_ID", obj.Bank[0].Bank_ID },
                { dbconn.ParamSyntax + "BANK_BRANCH_CODE", obj.Bank[0].Bank_Branch },
                { dbconn.ParamSyntax + "BANK_AC_NO", obj.Bank[0].Bank_Ac_No },
                { dbconn.ParamSyntax + "PARTICULARS", obj.Bank[0].Particular },
                { dbconn.ParamSyntax + "REFERENCE_NO", obj.Bank[0].Reference_no },  
                { dbconn.ParamSyntax + "EMP_NO", obj.No}
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlCmd, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }
    }
}
