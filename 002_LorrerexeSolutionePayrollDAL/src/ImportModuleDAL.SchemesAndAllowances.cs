/*
 * Writes and reads employee import data through a DbConnect that the caller supplies: addresses,
 * leave and benefit scheme rows, leave promotion rows, termination records and employee
 * allowances. Every method follows one pattern. It builds SQL with @ placeholders, swaps each @
 * for dbconn.ParamSyntax, fills the class's param dictionary with keys that use the same prefix,
 * and runs the statement on dbconn.dbTrans. A non-empty dbconn.ErrMsg becomes an exception, and
 * param is cleared in finally. A DateTime equal to default(DateTime) means no date: writes bind
 * DBNull, and lookups rewrite the predicate to an ISNULL test.
 */
using System;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
public partial class ImportModuleDAL
{
    #region INSERT
    #region ADDRESSES

    /// <summary>
    /// Inserts one Addresses row from obj inside the caller's transaction. PersonalEmail is the
    /// only column whose presence depends on the data.
    /// </summary>
    public void INSERT_ADDRESSES(ADDRESS_OBJ obj, DbConnect dbconn)
    {
        // The column list and the VALUES list below are built in separate pieces and match by
        // position, so a column added here needs its placeholder at the same position further
        // down.
        string sSQL = @"INSERT INTO Addresses
 ([SpouseName] 
 ,[EMP_NO] 
 ,[Country] 
 ,[Address1] 
 ,[Address2] 
 ,[Address3] 
 ,[City] 
 ,[Postal] 
 ,[EmergencyContact] 
 ,[ContactRelationship] 
 ,[AddressType] 
 ,[PhoneNumber] 
 ,[MobileNumber] 
 ,[FaxNumber] 
 ,[Email] 
 ,[COMPANYCODE] 
 ,[OFFICEEXT] ";
        // The PersonalEmail column is included only when PERSONALEMAIL differs from string.Empty.
        // This test must agree with the ones that add the placeholder and the parameter.
        if (obj.PERSONALEMAIL != string.Empty) sSQL += @"
 ,[PersonalEmail] ";
        sSQL += @"
  ,[ISDEFAULT]) 
 VALUES 
 (@SpouseName, 
 @EMP_NO, 
 @Country, 
 @Address1, 
 @Address2, 
 @Address3, 
 @City,  
 @Postal, 
 @EmergencyContact, 
 @ContactRelationship, 
 @AddressType, 
 @PhoneNumber, 
 @MobileNumber, 
 @FaxNumber, 
 @Email, 
 @COMPANYCODE, 
 @OFFICEEXT, ";
        // The placeholder pairs with the conditional column above. Both come before ISDEFAULT, so
        // the positions still line up whether or not the email is present.
        if (obj.PERSONALEMAIL != string.Empty) sSQL += @"
 @PersonalEmail, ";
        sSQL += @"
 @ISDEFAULT)";
        // Every @ in the SQL text becomes the connection's parameter prefix. For example, with a
        // ParamSyntax of ":" the placeholder @EMP_NO becomes :EMP_NO, which is why each dictionary
        // key below is built as ParamSyntax plus the bare name.
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        // Several columns take differently named properties: City comes from STATE,
        // EmergencyContact from PERSON_NAME, ContactRelationship from RELATIONSHIP, PhoneNumber
        // from HOMENO and COMPANYCODE from COMPANY.
        param = new System.Collections.Generic.Dictionary<string, object>()
                               { 
                                    { dbconn.ParamSyntax + "SpouseName", obj.SPOUSE_NAME },
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "Country", obj.COUNTRY }, 
                                    { dbconn.ParamSyntax + "Address1", obj.ADDRESS1 },
                                    { dbconn.ParamSyntax + "Address2", obj.ADDRESS2 },
                                    { dbconn.ParamSyntax + "Address3", obj.ADDRESS3 },
                                    { dbconn.ParamSyntax + "City", obj.STATE },
                                    { dbconn.ParamSyntax + "Postal", obj.POSTAL },
                                    { dbconn.ParamSyntax + "EmergencyContact", obj.PERSON_NAME },
                                    { dbconn.ParamSyntax + "ContactRelationship", obj.RELATIONSHIP },
                                    { dbconn.ParamSyntax + "AddressType", obj.ADDRESSTYPE },
                                    { dbconn.ParamSyntax + "PhoneNumber", obj.HOMENO },
                                    { dbconn.ParamSyntax + "MobileNumber", obj.MOBILENO },
                                    { dbconn.ParamSyntax + "FaxNumber", obj.FAXNUMBER },
                                    { dbconn.ParamSyntax + "Email", obj.EMAIL },
                                    { dbconn.ParamSyntax + "COMPANYCODE", obj.COMPANY },
                                    { dbconn.ParamSyntax + "OFFICEEXT", obj.OFFICEEX },
                                    { dbconn.ParamSyntax + "ISDEFAULT", obj.ISDEFAULT }
                                };
        // A null PERSONALEMAIL is not equal to string.Empty, so it passes all three tests: the
        // column and placeholder are emitted and the parameter is bound to null.
        if (obj.PERSONALEMAIL != string.Empty)
            param.Add(dbconn.ParamSyntax+"PersonalEmail", obj.PERSONALEMAIL);

        try
        {
            // The statement runs on dbconn.dbTrans, so committing or rolling back is left to
            // whoever opened that transaction.
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            // DbConnect reports a failure through ErrMsg, so a non-blank message is turned into an
            // exception carrying the trimmed text.
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            // param is a member shared by every method in this class and is rebuilt at the start
            // of each call. Calls on one instance therefore have to run one at a time.
            param = null;
        }
    }
    #endregion

    #region LEAVE_SCHEME

    /// <summary>
    /// Inserts a leave-scheme row into LEV_BEF_SCHEME and returns the identity value the database
    /// assigned to it.
    /// </summary>
    public int INSERT_LEAVE_SCHEME(LEV_BEF_SCHEME obj, DbConnect dbconn)
    {
        int ID = 0;
		// The INSERT and the SELECT of scope_identity() go in one batch, so the value read back is
		// the identity created by this insert in this scope, cast to int.
		string sSQL = @"INSERT INTO LEV_BEF_SCHEME
 ([EMP_NO],
 [LEAVE_SCHEME],
 [LV_EFF_DATE],
 [OLD_LV_SCHEME],
 [TYPE],
 [IS_DELETE],[ACTION_CODE])
 VALUES 
 (@EMP_NO,
 @LEAVE_SCHEME,
 @LV_EFF_DATE,
 @OLD_LV_SCHEME,
 @TYPE,
 @IS_DELETE,@ACTION_CODE) SELECT CAST(scope_identity() AS int)";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        // IS_DELETE is always written as the string "0" whatever obj holds, so every row inserted
        // here starts out not deleted.
        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "LEAVE_SCHEME", obj.LEAVE_SCHEME },
                                    { dbconn.ParamSyntax + "OLD_LV_SCHEME", obj.OLD_LV_SCHEME },
                                    { dbconn.ParamSyntax + "TYPE", obj.TYPE },
                                    { dbconn.ParamSyntax + "IS_DELETE", "0" },
                                    {dbconn.ParamSyntax+"ACTION_CODE",obj.ACTION_CODE}
                               };

        // default(DateTime), which is 0001-01-01, stands for no effective date and is stored as
        // DBNull instead of that date.
        if (obj.LV_EFF_DATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax+"LV_EFF_DATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", obj.LV_EFF_DATE);
        }

        try
        {
            // ExecuteScalar writes the batch's single result into ID through the ref argument. ID
            // was set to 0 beforehand, and that is the value returned if nothing is written.
            dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref ID, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }

        return ID;
    }

    #endregion
    #region BENEFIT_SCHEME

    /// <summary>
    /// Writes a benefit-scheme row into the same LEV_BEF_SCHEME table, filling the BENEFIT_SCHEME,
    /// BF_EFF_DATE and OLD_BF_SCHEME columns. Unlike the leave insert, it has no ACTION_CODE column
    /// and does not read back an identity.
    /// </summary>
    public void INSERT_BENEFIT_SCHEME(LEV_BEF_SCHEME obj, DbConnect dbconn)
    {
        string sSQL = @"INSERT INTO LEV_BEF_SCHEME
 ([EMP_NO],
  [BENEFIT_SCHEME],
  [BF_EFF_DATE],
  [OLD_BF_SCHEME],
  [TYPE],
  [IS_DELETE])
  VALUES (@EMP_NO,
  @BENEFIT_SCHEME,
  @BF_EFF_DATE,
  @OLD_BF_SCHEME,
  @TYPE,
  @IS_DELETE)";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "BENEFIT_SCHEME", obj.BENEFIT_SCHEME },
                                    { dbconn.ParamSyntax + "OLD_BF_SCHEME", obj.OLD_BF_SCHEME },
                                    { dbconn.ParamSyntax + "TYPE", obj.TYPE },
                                    { dbconn.ParamSyntax + "IS_DELETE", "0" }
                               };

        // As with the leave scheme, a default BF_EFF_DATE is stored as NULL.
        if (obj.BF_EFF_DATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", obj.BF_EFF_DATE);
        }

        try
        {
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }
    }
    #endregion

    #region LEAVE_PROMOTE

    /// <summary>
    /// Inserts an LV_PROMOTE row from a LEV_BEF_SCHEME object. EMP_NO goes into the EMPCODE column,
    /// and FK_LV is copied as given.
    /// </summary>
    public void INSERT_LEAVE_PROMOTE(LEV_BEF_SCHEME obj, DbConnect dbconn)
    {
        string sSQL = @"INSERT INTO LV_PROMOTE
(
[EMPCODE],
[LEAVE_SCHEME],
[EFFECTIVE_DATE],
[FK_LV]
)
Values( 
@EMPCODE,
@LEAVE_SCHEME,
@EFFECTIVE_DATE,
@FK_LV
)";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "LEAVE_SCHEME", obj.LEAVE_SCHEME },
                                    { dbconn.ParamSyntax + "FK_LV", obj.FK_LV }
                               };
        // EFFECTIVE_DATE comes from the object's LV_EFF_DATE, and a default value becomes NULL.
        if (obj.LV_EFF_DATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.LV_EFF_DATE);
        }

        try
        {
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }
    }
    #endregion

    #region TERMINATION

    /// <summary>
    /// Inserts a TERMINATION row and passes its new identity back through TerminationID.
    /// bSubReasonCode decides whether SUB_REASON_TERMINATE_CODE is part of the INSERT.
    /// </summary>
    public void INSERT_TERMINATION(TERMINATION_OBJ obj, ref int TerminationID, DbConnect dbconn, bool bSubReasonCode = false)
    {
        // TerminationID is reset first, so a caller reading it after an exception sees 0, not a
        // value left over from an earlier call.
        TerminationID = 0;
        // The sub-reason column and its placeholder are spliced in by the same flag, so the two
        // lists stay aligned. With bSubReasonCode false, both AGE lines run straight into EMP_NO.
        string sSQL = @"INSERT INTO TERMINATION
 ([NOTICE_PRD], 
 [REASON_TERMINATE_CODE], 
 [TERMINATION_DATE], 
 [LAST_PAYMENT_DATE],
 [SERVICE_YEAR], 
 [AGE], " + (bSubReasonCode ? "SUB_REASON_TERMINATE_CODE," : "") + @"
 [EMP_NO]) 
 VALUES  (@NOTICE_PRD, 
 @REASON_TERMINATE_CODE, 
 @TERMINATION_DATE, 
 @LAST_PAYMENT_DATE,
 @SERVICE_YEAR, 
 @AGE, " + (bSubReasonCode ? "@SUB_REASON_TERMINATE_CODE," : "") + @"
 @EMP_NO);SELECT CAST(scope_identity() AS int) ";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        // The sub-reason parameter is added whether or not the flag put its placeholder into the
        // SQL. Its value comes from SubReasonTerminationCode1.
        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "NOTICE_PRD", obj.NOTICE_PRD },
                                    { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.REASON_TERMINATE_CODE },
                                    { dbconn.ParamSyntax + "SERVICE_YEAR", obj.SERVICE_YEAR },
                                    { dbconn.ParamSyntax + "AGE", obj.AGE },
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "SUB_REASON_TERMINATE_CODE", obj.SubReasonTerminationCode1 }
                               };
        // Both termination dates follow the same rule: default(DateTime) becomes DBNull, and any
        // other value is bound as it is.
        if (obj.TERMINATION_DATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TERMINATION_DATE);
        }
        if (obj.LAST_PAYMENT_DATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LAST_PAYMENT_DATE);
        }

        try
        {
            // The trailing SELECT scope_identity() result is written into the caller's
            // TerminationID through the ref argument.
            dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref TerminationID, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }
    }
    #endregion

    #region TERMINATION

    /// <summary>
    /// Updates the notice period, reason, last payment date, service years and age of a termination
    /// record.
    /// </summary>
    public void UPDATE_TERMINATION(TERMINATION_OBJ obj, DbConnect dbconn)
    {
        // The row is found by EMP_NO together with TERMINATION_DATE. Because of that, this method
        // cannot change a row's termination date, and obj must carry the date already stored.
        string sSQL = @"UPDATE TERMINATION SET 
 [NOTICE_PRD]=@NOTICE_PRD, 
 [REASON_TERMINATE_CODE]=@REASON_TERMINATE_CODE, 
 [LAST_PAYMENT_DATE]=@LAST_PAYMENT_DATE,
 [SERVICE_YEAR]=@SERVICE_YEAR, 
 [AGE]=@AGE 
 WHERE [EMP_NO]=@EMP_NO AND TERMINATION_DATE=@TERMINATION_DATE";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "NOTICE_PRD", obj.NOTICE_PRD },
                                    { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.REASON_TERMINATE_CODE },
                                    { dbconn.ParamSyntax + "SERVICE_YEAR", obj.SERVICE_YEAR },
                                    { dbconn.ParamSyntax + "AGE", obj.AGE },
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
                               };
        // A default TERMINATION_DATE is bound as DBNull and used in the WHERE clause like any
        // other value.
        if (obj.TERMINATION_DATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TERMINATION_DATE);
        }
        if (obj.LAST_PAYMENT_DATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LAST_PAYMENT_DATE);
        }

        try
        {
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }
    }
    #endregion

    #region EMP_ALW

    /// <summary>
    /// Inserts one EMP_ALW allowance row. The money columns go into the SQL text through
    /// Query.Encrypt, while the other values are bound parameters.
    /// </summary>
    public void INSERT_EMPALW(EMP_ALW_OBJECT obj, DbConnect dbconn)
    {
        // AMT, TAMT and INCREMENTAL are converted with ToString and passed to Query.Encrypt along
        // with dbconn.IsEncrypt. The fragment it returns is spliced directly into the VALUES list,
        // so these three values have no entries in param.
        string sSQL = @"INSERT INTO EMP_ALW
 ([EMP_NO], 
 [ALLOW_CODE], 
 [IS_PCB], 
 [CURR_CODE], 
 [REPAYMENT_TIMES], 
 [AMT], 
 [EFFDATE], 
 [STARTDATE], 
 [ENDDATE], 
 [IS_PAY_MONTHLY], 
 [TAMT], 
 [INCREMENTAL], 
 [DESCRIPTION]) 
 VALUES      (@EMP_NO, 
 @ALLOW_CODE, 
 @IS_PCB, 
 @CURR_CODE, 
 @REPAYMENT_TIMES, 
" +
          Query.Encrypt(obj.AMT.ToString(), dbconn.IsEncrypt) + @",
 @EFFDATE, 
 @STARTDATE, 
 @ENDDATE, 
 @IS_PAY_MONTHLY, 
" +
          Query.Encrypt(obj.TAMT.ToString(), dbconn.IsEncrypt) + @",
" +
          Query.Encrypt(obj.INCREMENTAL.ToString(), dbconn.IsEncrypt) + @",
 @DESCRIPTION) ";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        // ALLOW_CODE is upper-cased and trimmed before it is stored. For example, " ab1 " is
        // written as "AB1".
        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE.ToUpper().Trim() },
                                    { dbconn.ParamSyntax + "IS_PCB", obj.IS_PCB },
                                    { dbconn.ParamSyntax + "CURR_CODE", obj.CURR_CODE },
                                    { dbconn.ParamSyntax + "REPAYMENT_TIMES", obj.REPAYMENT_TIMES },
                                    { dbconn.ParamSyntax + "IS_PAY_MONTHLY", obj.IS_PAY_MONTHLY },
                                    { dbconn.ParamSyntax + "DESCRIPTION", obj.DESCRIPTION }
                               };
        // Each of EFFDATE, STARTDATE and ENDDATE is stored as NULL when it equals
        // default(DateTime).
        if (obj.EFFDATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "EFFDATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "EFFDATE", obj.EFFDATE);
        }
        if (obj.STARTDATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "STARTDATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "STARTDATE", obj.STARTDATE);
        }
        if (obj.ENDDATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "ENDDATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "ENDDATE", obj.ENDDATE);
        }

        try
        {
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }
    }

    /// <summary>
    /// Rewrites every editable column of an existing allowance, chosen by ALLOWANCEID, which comes
    /// from obj.ID. EMP_NO is not changed.
    /// </summary>
    public void UPDATE_EMPALW(EMP_ALW_OBJECT obj, DbConnect dbconn)
    {
        // As in INSERT_EMPALW, AMT, TAMT and INCREMENTAL are inlined through Query.Encrypt instead
        // of being bound, so the update stores them in the same form the insert does.
        string sSQL = @" UPDATE EMP_ALW
 SET    [ALLOW_CODE] = @ALLOW_CODE,
 [DESCRIPTION] = @DESCRIPTION,
 [IS_PCB] = @IS_PCB,
 [CURR_CODE] = @CURR_CODE,
 [REPAYMENT_TIMES] = @REPAYMENT_TIMES,
 [AMT] = " +
        Query.Encrypt(obj.AMT.ToString(), dbconn.IsEncrypt) + @",
 [EFFDATE] = @EFFDATE,
 [STARTDATE] = @STARTDATE,
 [ENDDATE] = @ENDDATE,
 [IS_PAY_MONTHLY] = @IS_PAY_MONTHLY,
 [TAMT] = " +
        Query.Encrypt(obj.TAMT.ToString(), dbconn.IsEncrypt) + @",
 [INCREMENTAL] = " +
        Query.Encrypt(obj.INCREMENTAL.ToString(), dbconn.IsEncrypt) + @"
 WHERE  [ALLOWANCEID] = @ALLOWANCEID";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        // Unlike the insert, ALLOW_CODE is bound as given, without ToUpper or Trim.
        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE },
                                    { dbconn.ParamSyntax + "IS_PCB", obj.IS_PCB },
                                    { dbconn.ParamSyntax + "CURR_CODE", obj.CURR_CODE },
                                    { dbconn.ParamSyntax + "REPAYMENT_TIMES", obj.REPAYMENT_TIMES },
                                    { dbconn.ParamSyntax + "IS_PAY_MONTHLY", obj.IS_PAY_MONTHLY },
                                    { dbconn.ParamSyntax + "DESCRIPTION", obj.DESCRIPTION },
                                    { dbconn.ParamSyntax + "ALLOWANCEID", obj.ID }
                               };
        if (obj.EFFDATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "EFFDATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "EFFDATE", obj.EFFDATE);
        }
        if (obj.STARTDATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "STARTDATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "STARTDATE", obj.STARTDATE);
        }
        if (obj.ENDDATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "ENDDATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "ENDDATE", obj.ENDDATE);
        }

        try
        {
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }
    }

    /// <summary>
    /// Changes only the ENDDATE of the allowance whose ALLOWANCEID equals obj.ID.
    /// </summary>
    public void UPDATE_EMPALW2(EMP_ALW_OBJECT obj, DbConnect dbconn)
    {
        string sSQL = @" UPDATE EMP_ALW
 SET 
 [ENDDATE] = @ENDDATE 
 WHERE  [ALLOWANCEID] = @ALLOWANCEID";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "ALLOWANCEID", obj.ID }
                               };

        // A default ENDDATE writes NULL, which clears any end date already stored.
        if (obj.ENDDATE == default(DateTime))
        {
            param.Add(dbconn.ParamSyntax + "ENDDATE", DBNull.Value);
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "ENDDATE", obj.ENDDATE);
        }

        try
        {
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }
    }

    /// <summary>
    /// Deletes the single allowance row whose ALLOWANCEID equals obj.ID. Other fields of obj are
    /// ignored.
    /// </summary>
    public void DELETE_EMPALW2(EMP_ALW_OBJECT obj, DbConnect dbconn)
    {
        string sSQL = @" DELETE FROM EMP_ALW
 WHERE  [ALLOWANCEID] = @ALLOWANCEID";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "ALLOWANCEID", obj.ID }
                               };
        try
        {
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }
    }

    /// <summary>
    /// Looks up allowance rows matching employee, allowance code, effective date, start date and
    /// monthly flag, and returns them in a new DataTable.
    /// </summary>
    public DataTable LOAD_EMP_ALW_BY_KEY(EMP_ALW_OBJECT obj, DbConnect dbconn)
    {
        DataTable dt = new DataTable();
        string sSQL = @" SELECT * FROM EMP_ALW WHERE EMP_NO=@EMP_NO AND 
 ALLOW_CODE=@ALLOW_CODE AND EFFDATE=@EFFDATE AND STARTDATE=@STARTDATE AND IS_PAY_MONTHLY = @IS_PAY_MONTHLY";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        // An empty IS_PAY_MONTHLY is bound as null instead of as an empty string.
        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE },
                                    { dbconn.ParamSyntax + "IS_PAY_MONTHLY", obj.IS_PAY_MONTHLY == string.Empty ? null : obj.IS_PAY_MONTHLY }
                               };
        // With no effective date, the equality test is rewritten to ISNULL(EFFDATE,'') = '', so
        // rows whose EFFDATE is NULL satisfy it. No EFFDATE parameter is added in that case.
        if (obj.EFFDATE == default(DateTime))
        {
            // The search text is written with @, so it has to match the SQL exactly as it reads
            // after the ParamSyntax substitution above.
            sSQL = sSQL.Replace("EFFDATE=@EFFDATE", " ISNULL(EFFDATE,'') = ''");
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "EFFDATE", obj.EFFDATE);
        }
        // STARTDATE gets the same rewrite when it is default, and the parameter is bound only
        // otherwise.
        if (obj.STARTDATE == default(DateTime))
        {
            sSQL = sSQL.Replace("STARTDATE=@STARTDATE", " ISNULL(STARTDATE,'') = ''");
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "STARTDATE", obj.STARTDATE);
        }

        try
        {
            // FillTable loads the result into dt on the caller's transaction. A failure reported
            // through ErrMsg throws, so dt is not returned.
            dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }

        return dt;
    }
    /// <summary>
    /// Like LOAD_EMP_ALW_BY_KEY, but it filters on AMT instead of IS_PAY_MONTHLY. AMT is compared
    /// through Query.Decrypt, since INSERT_EMPALW writes it through Query.Encrypt, with obj.AMT
    /// bound as @AMT. The
    /// IS_PAY_MONTHLY parameter is bound although the SQL has no placeholder for it.
    /// </summary>
    public DataTable LOAD_EMP_ALW_BY_KEY4(EMP_ALW_OBJECT obj, DbConnect dbconn)
    {
        DataTable dt = new DataTable();
        string sSQL = @" SELECT * FROM EMP_ALW WHERE EMP_NO=@EMP_NO AND 
 ALLOW_CODE=@ALLOW_CODE AND EFFDATE=@EFFDATE AND STARTDATE=@STARTDATE AND " +
          Query.Decrypt("AMT", dbconn.IsEncrypt) + " = @AMT";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE },
                                    { dbconn.ParamSyntax + "AMT", obj.AMT },
                                    { dbconn.ParamSyntax + "IS_PAY_MONTHLY", obj.IS_PAY_MONTHLY == string.Empty ? null : obj.IS_PAY_MONTHLY }
                               };
        // The date predicates are rewritten exactly as in LOAD_EMP_ALW_BY_KEY. The decrypted AMT
        // comparison is left as it is.
        if (obj.EFFDATE == default(DateTime))
        {
            sSQL = sSQL.Replace("EFFDATE=@EFFDATE", " ISNULL(EFFDATE,'') = ''");
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "EFFDATE", obj.EFFDATE);
        }
        if (obj.STARTDATE == default(DateTime))
        {
            sSQL = sSQL.Replace("STARTDATE=@STARTDATE", " ISNULL(STARTDATE,'') = ''");
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "STARTDATE", obj.STARTDATE);
        }

        try
        {
            dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }

        return dt;
    }
    /// <summary>
    /// The broadest allowance lookup: every row for this employee and allowance code, whatever its
    /// dates or flags.
    /// </summary>
    public DataTable LOAD_EMP_ALW_BY_KEY2(EMP_ALW_OBJECT obj, DbConnect dbconn)
    {
        DataTable dt = new DataTable();
        string sSQL = @" SELECT * FROM EMP_ALW WHERE EMP_NO=@EMP_NO AND 
 ALLOW_CODE=@ALLOW_CODE";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE }
                               };

        try
        {
            dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }

        return dt;
    }

    /// <summary>
    /// Narrows the employee and allowance-code lookup to one effective date.
    /// </summary>
    public DataTable LOAD_EMP_ALW_BY_KEY3(EMP_ALW_OBJECT obj, DbConnect dbconn)
    {
        DataTable dt = new DataTable();
        string sSQL = @" SELECT * FROM EMP_ALW WHERE EMP_NO=@EMP_NO AND 
 ALLOW_CODE=@ALLOW_CODE  AND EFFDATE=@EFFDATE";
        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

        param = new System.Collections.Generic.Dictionary<string, object>()
                               {
                                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                                    { dbconn.ParamSyntax + "ALLOW_CODE", obj.ALLOW_CODE }
                               };
        // A default EFFDATE turns the date test into ISNULL(EFFDATE,'') = '', so rows whose
        // EFFDATE is NULL satisfy it. A real date is bound as EFFDATE.
        if (obj.EFFDATE == default(DateTime))
        {
            sSQL = sSQL.Replace("EFFDATE=@EFFDATE", " ISNULL(EFFDATE,'') = ''");
        }
        else
        {
            param.Add(dbconn.ParamSyntax + "EFFDATE", obj.EFFDATE);
        }

        try
        {
            dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            param = null;
        }

        return dt;
    }
    #endregion
    #endregion
}
}
