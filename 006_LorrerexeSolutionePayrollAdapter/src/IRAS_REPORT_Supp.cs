/*
 * Builds the in-memory data for the IR8A supplementary report of one company and year, using the
 * caller's DbConn and leaving the results in DbConn.dbDataSet. It first reads the year's IR8A
 * parameters and stops if the supplementary setting is not enabled. It then loads one row per
 * listed employee into "dt_IR8E_MAIN_Supp", overlays occupation and hire or termination dates from
 * service history, and fills address columns, copying the company address in when that option is
 * set. Bonus totals go into "dt_IR8E_INCOME_Supp", after which merged employee numbers from
 * EMPMERGE are folded away and, unless zero rows are wanted, zero-bonus employees are dropped from
 * both tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
	{
        /// <summary>
        /// Returns false with sErrMsg set when a query fails, or with CustomMessage set when the
        /// supplementary parameter is not enabled; otherwise returns true with the two result
        /// tables in DbConn.dbDataSet.
        /// </summary>
        public bool GetIR8ASUPPParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
	        // Set on the instance before any query runs, so it holds this company's code even when
	        // the method returns early.
	        sCompanyCode = item.sCompanyCode;
	        
	        string PAID_1997_1998 = "";
	        string BONUS_PERIOD = "";
	        DateTime _1997_BONUS_DECLARED = new DateTime();
            PayrollIRAdapter pyAdp = new PayrollIRAdapter();
            DataTable dt = new DataTable();
            DataTable dt_IR8AS_MAIN_SUPP = new DataTable();
		bool IsCopyAddress = false;

		string sRound = "";
		string sSQL = "";
		
		// E-submission forces fund rounding on the passed item, and the flag stays set after this
		// method returns.
		if(item.IsESubmission)
		{
		item.bIsFundRound =true;
		}
		// sRound is placed in front of the bonus SUM expression below, so with rounding on the
		// total is wrapped in FLOOR, e.g. 1234.56 becomes 1234; otherwise the bare parentheses
		// leave it unchanged.
		if(item.bIsRound)
		{
			sRound = "FLOOR";
		}
            
		// The FROMDATE/TODATE branches below test this flag. It is cleared again only on the
		// success path at the end, so an early return leaves it set.
		item.ISSUPP = true;
		
			  // With the MCO flag "1", years before 2017 also filter on company code and later
			  // years on CO_REG (item.sRCBNo); otherwise only the year filters. The same filter is
			  // repeated in every IR8APARA subquery in this method.
			  sSQL = " SELECT [PAID_1997_1998],[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,COMM_PERIOD1,COMM_PERIOD2,1998_BONUS_DECLARED,AUTHORISED_PERSON,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,COPY_COMPANY_ADDRESS "
			       + " FROM IR8APARA "
			       + " WHERE [YEAR]='" +EscapeSqlLiteral(item.sYear) +"'" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + EscapeSqlLiteral(item.sCompanyCode) + "'" : " AND CO_REG = '" + EscapeSqlLiteral(item.sRCBNo) + "'") : "");
		   
		   // Loads into "dt_Param" in the shared data set; only the first row is read below.
		   bResult = DbConn.OpenTable(sSQL, true, "dt_Param");
		   if (!bResult)
		   {
			   sErrMsg = DbConn.ErrMsg;
			   return bResult;
		   }

           if (DbConn.dbDataSet.Tables["dt_Param"] != null && DbConn.dbDataSet.Tables["dt_Param"].Rows.Count > 0)
           {
               ///// IR8A PARAMETERS
               PAID_1997_1998 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["PAID_1997_1998"].ToString().Trim();
               // BONUS_PERIOD becomes the upper period bound of the bonus query at the end.
               BONUS_PERIOD = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD"].ToString();
               // An empty value keeps the default DateTime rather than calling Convert.ToDateTime
               // on it.
               _1997_BONUS_DECLARED = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["1997_BONUS_DECLARED"].ToString() == "" ? _1997_BONUS_DECLARED : Convert.ToDateTime(DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["1997_BONUS_DECLARED"]);
               // Only the exact trimmed value "T" turns on copying the company address into
               // employee address data.
               IsCopyAddress = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COPY_COMPANY_ADDRESS"].ToString().Trim() == "T" ? true : false;
           }
			
			// PAID_1997_1998 stays empty when no parameter row exists, so a missing row also ends
			// here; this path sets CustomMessage rather than sErrMsg.
			if(PAID_1997_1998!="T")
		{		
			CustomMessage = "IR8A Supplementary Form parameter setting not found. Please go to IRAS Setting.";
			return false;
		}
			

		
		// EMPMERGE rows pair a kept EMP_NO with a merged EMP_NO2; they are applied to the result
		// tables at the end.
		sSQL="SELECT * FROM EMPMERGE WHERE COMPANYCODE = '"+ EscapeSqlLiteral(item.sCompanyCode)+ "' AND [YEAR]='"+ EscapeSqlLiteral(item.sYear) + "'";
		
		bResult = DbConn.OpenTable(sSQL,true,"dt_Merge");
		// The table reference is taken before bResult is checked, but the method returns on
		// failure before using it.
		DataTable dtMerge = DbConn.dbDataSet.Tables["dt_Merge"];
				
		if (!bResult)
        {
            sErrMsg = DbConn.ErrMsg;
            return bResult;
        }
		// The two query shapes differ only in a few columns. Filter "0" maps SEX to MALE, FEMALE
		// or empty and sets FUNDCHECK to CPF when NEW_IC starts with S or T (DPF otherwise). The
		// other shape maps any non-M sex to FEMALE, leaves FUNDCHECK empty and also matches
		// BATCH_IND in the ID_NOS lookup.
		if (item.sFilterValue == "0")
        {
				// The EMPNO column is decided in C#: the literal compares 'T' with 'T' or 'F', so
				// the "Employee No: " text appears only when bIsPrintEmpNo is set. IC is NRIC when
				// NEW_IC starts with S or T, else FIN.
				sSQL = " SELECT EMP_NO,EMP_NAME,NEW_IC,PASSPORT_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,DOB,HIRED_DATE,TERMINATION_DATE, " +
								" CASE  WHEN EMPLOYEE.SEX='M' THEN 'MALE' " + 
								"              WHEN EMPLOYEE.SEX='F' THEN 'FEMALE' " +
								"         ELSE '' END SEX, CASE WHEN 'T'='" + (item.bIsPrintEmpNo ? 'T' : 'F') + "' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO," +
						"\r\n CASE" +
						"\r\n WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'" +
						"\r\n WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'" +
						"\r\n ELSE 'FIN' END IC," +
		"\r\n CASE WHEN (SUBSTRING(NEW_IC,1,1)  = 'S' OR SUBSTRING(NEW_IC,1,1)  = 'T')  THEN 'CPF' ELSE 'DPF' END FUNDCHECK," +
					"\r\n (SELECT COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]='" +EscapeSqlLiteral(item.sYear) +"'" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + EscapeSqlLiteral(item.sCompanyCode) + "'" : " AND CO_REG = '" + EscapeSqlLiteral(item.sRCBNo) + "'") : "") +  ")[COMMISSION_FROM]," +
					"\r\n (SELECT COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]='" +EscapeSqlLiteral(item.sYear) +"'" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + EscapeSqlLiteral(item.sCompanyCode) + "'" : " AND CO_REG = '" + EscapeSqlLiteral(item.sRCBNo) + "'") : "") +  ")[COMMISSION_TO]," +
		            "\r\n (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS," + 
								"\r\n (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE," + 
								"\r\n RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE," +
								"\r\n (SELECT RTRIM(BANKNAME) FROM BANKMASTER WHERE BANKMASTER.BANK_ID = EMPLOYEE.BANK_ID AND BANKMASTER.BANK_BRANCH = EMPLOYEE.BANK_BRANCH_CODE)BANK_NAME,";
			
				// E-submission adds empty address placeholder columns (ADDRESSTYPE 0) that the
				// address overlay further down writes into. IRAS_NAL_CODE is looked up in
				// IR8ACODE, with nationality SPR or PR rewritten as 'SPR - ' plus the citizen
				// code.
				if(item.IsESubmission)
				{
		sSQL = sSQL +
		
		"\r\n 0ADDRESSTYPE," +
		"''ADDRESS_COUNTRY," +
		"'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,"+
		"\r\n " +
		"(SELECT CODE FROM IR8ACODE WHERE "+
		"\r\n " +
		"IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE "+
		"\r\n " +
		"WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE "+
		"\r\n " +
		"ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, "+
		"\r\n " + "SEX GENDER,EMP_PASS_AC_NO," + "\r\n " +
	"(SELECT COMM_PAYMENT FROM IR8APARA WHERE [YEAR]='" +EscapeSqlLiteral(item.sYear)+"'" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + EscapeSqlLiteral(item.sCompanyCode) + "'" : " AND CO_REG = '" + EscapeSqlLiteral(item.sRCBNo) + "'") : "") + ")" +  "COMM_PAYMENT,";
				// In supplementary mode FROMDATE is the hire date when the employee was hired in
				// sYear, else 1 January of the previous year. For example, with sYear "2020" and a
				// hire in 2015, it is '20190101'.
				if(item.ISSUPP == true)
				{
					sSQL = sSQL + "\r\n" +
		"CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + EscapeSqlLiteral(item.sYear) + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "0101'  END FROMDATE,";
		
					// For EINCOMEPAT, TODATE is the last payment date when its year is before
					// iIrasYear, else 31 December of sYear. Other formats use a fixed 31 December
					// of sYear minus one. Convert.ToInt16 throws if sYear is not numeric.
					if(item.FORMAT.ToUpper() == "EINCOMEPAT")
					sSQL=sSQL + "\r\n" +
					"CASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + EscapeSqlLiteral(item.sYear) + "1231' END TODATE,";
					else
					sSQL = sSQL + "\r\n" +
					" CONVERT(DATETIME, '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "1231',203) TODATE,";
				}
				else
				{
					// Outside supplementary mode, the default start is 1 January of sYear itself
					// instead of the previous year.
					sSQL =sSQL + "\r\n" +
					"CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + EscapeSqlLiteral(item.sYear) + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + EscapeSqlLiteral(item.sYear) + "0101'  END FROMDATE,";
		
					if(item.FORMAT.ToUpper() == "EINCOMEPAT")
						sSQL =sSQL + "\r\n" +
					"CASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + EscapeSqlLiteral(item.sYear) + "1231' END TODATE,";
					else
										sSQL += "\r\n" +
					"CONVERT(DATETIME, '" + EscapeSqlLiteral(item.sYear) + "1231',203) TODATE,";
				}
		// ID_NOS comes from IRDX8A for the year and employee, with REC_ID equal to the batch
		// indicator. The CASE translates BANK_ID codes to one-character values, and any unlisted
		// code becomes '4'.
		sSQL = sSQL + "\r\n " +
		"(SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + EscapeSqlLiteral(item.sYear) + "' AND EMPCODE = EMPLOYEE.EMP_NO  AND REC_ID = '" + EscapeSqlLiteral(item.sBatchIndicator) + "')ID_NOS, "+
		"\r\n "+
		"CASE BANK_ID " +
		"\r\n "+
		"WHEN '7047' THEN 'C' " +
		"\r\n WHEN '7065' THEN 'D' " +
		"\r\n WHEN '7083' THEN 'E' " +
		"\r\n WHEN '7092' THEN 'F' " +
		"\r\n WHEN '7108' THEN 'G' " +
		"\r\n WHEN '7126' THEN 'H' " +
		"\r\n WHEN '7418' THEN 'I' " +
		"\r\n WHEN '7287' THEN 'K' " +
		"\r\n WHEN '7241' THEN 'M' " +
		"\r\n WHEN '7250' THEN 'N' " +
		"\r\n WHEN '7153' THEN 'P' " +
		"\r\n WHEN '7171' THEN '1' " +
		"\r\n WHEN '9812' THEN '1' " +
		"\r\n WHEN '7375' THEN '2' " +
		"\r\n WHEN '7339' THEN '3' " +
		"\r\n WHEN '7986' THEN '5' " +
		"\r\n WHEN '7214' THEN '6' " +
		"\r\n WHEN '7232' THEN '7' " +
		"\r\n WHEN '7302' THEN '8' " +
		"\r\n WHEN '7144' THEN '9' " +
		"\r\n WHEN '7621' THEN 'Q' " +
		"\r\n WHEN '7056' THEN 'R' " +
		"\r\n WHEN '7366' THEN 'S' " +
		"\r\n WHEN '9548' THEN '7' " +
		"\r\n WHEN '9636' THEN '8' " +
		"\r\n WHEN '9201' THEN '6' " +
		"\r\n WHEN '9496' THEN '9' " +
		"\r\n WHEN '7199' THEN 'A' " +
		"\r\n WHEN '7931' THEN 'B' " +
		"\r\n WHEN '9186' THEN 'L' " +
		"\r\n WHEN '7791' THEN 'T' " +
		"\r\n WHEN '7472' THEN 'U' " +
		"\r\n WHEN '7357' THEN 'V' " +
		"\r\n ELSE '4' " +
		"\r\n END BANK_ID,";
				}
		// This shared tail adds empty OCCUPATION columns that the service-history overlay fills.
		// HIRED_DATE is kept only for hires in sYear, and TERMINATION_DATE only when its year is
		// before iIrasYear; otherwise both are NULL. Rows come from EMPLOYEE joined to COMPANIES
		// on company code and are ordered by EMP_NO.
		sSQL = sSQL +
                            "\r\n ''OCCUPATION_CODE,''OCCUPATION," +
                            "\r\n CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))='" + EscapeSqlLiteral(item.sYear) + "' THEN HIRED_DATE ELSE NULL END HIRED_DATE," +
                            "\r\n CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))<" + item.iIrasYear.ToString() + " THEN TERMINATION_DATE ELSE NULL END TERMINATION_DATE\r\n , RTRIM(EMPLOYEE.E_PASS)E_PASS " +
                            "\r\n FROM EMPLOYEE,COMPANIES C" +
                            "\r\n WHERE EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "')" +
                            "\r\n AND COMPANY_CODE = C.CompanyCode " +
                            "\r\n ORDER BY EMP_NO";

								}
								else
								{
									// This is the non-"0" filter shape; apart from the differences
									// noted above, its columns match the first query so later code
									// can address them by name either way.
									sSQL=
									" SELECT EMP_NO,NEW_IC,PASSPORT_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,EMP_NAME,DOB,HIRED_DATE,TERMINATION_DATE, "+
"\r\n CASE  WHEN EMPLOYEE.SEX='M' THEN 'MALE' ELSE 'FEMALE' END SEX,"+
"\r\n CASE WHEN 'T'='" + (item.bIsPrintEmpNo ? 'T' : 'F') + "' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO,"+
"\r\n CASE" +
"\r\n WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'" +
"\r\n WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'" +
"\r\n ELSE 'FIN' END IC," +
"\r\n ''FUNDCHECK,"+
"\r\n (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,"+
"\r\n (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,"+
"\r\n (SELECT COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]='" + EscapeSqlLiteral(item.sYear) + "'" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + EscapeSqlLiteral(item.sCompanyCode) + "'" : " AND CO_REG = '" + EscapeSqlLiteral(item.sRCBNo) + "'") : "") + ")[COMMISSION_FROM]," +
"\r\n (SELECT COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]='" + EscapeSqlLiteral(item.sYear) + "'" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + EscapeSqlLiteral(item.sCompanyCode) + "'" : " AND CO_REG = '" + EscapeSqlLiteral(item.sRCBNo) + "'") : "") + ")[COMMISSION_TO]," +
"\r\n RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE," +
"\r\n (SELECT RTRIM(BANKNAME) FROM BANKMASTER WHERE BANKMASTER.BANK_ID = EMPLOYEE.BANK_ID AND BANKMASTER.BANK_BRANCH = EMPLOYEE.BANK_BRANCH_CODE)BANK_NAME,";
				// This block mirrors the e-submission block of the first query.
				if(item.IsESubmission)
				{
		sSQL = sSQL +
		
		"\r\n 0ADDRESSTYPE,"+
		"''ADDRESS_COUNTRY,"+
		"'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,"+
		"\r\n "+
		"(SELECT CODE FROM IR8ACODE WHERE "+
		"\r\n "+
		"IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE "+
		"\r\n "+
		"WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE "+
		"\r\n "+
		"ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, "+
		"\r\n " +
		"SEX GENDER,EMP_PASS_AC_NO,"+
        "\r\n " +
		"(SELECT COMM_PAYMENT FROM IR8APARA WHERE [YEAR]='" + EscapeSqlLiteral(item.sYear) + "'" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + EscapeSqlLiteral(item.sCompanyCode) + "'" : " AND CO_REG = '" + EscapeSqlLiteral(item.sRCBNo) + "'") : "") + ")" + "COMM_PAYMENT,";
				// The same date rules apply as in the first query.
				if(item.ISSUPP == true)
				{
					sSQL = sSQL + "\r\n" +
		"CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + EscapeSqlLiteral(item.sYear) + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "0101'  END FROMDATE,";
		
					if(item.FORMAT.ToUpper() == "EINCOMEPAT")
					sSQL=sSQL + "\r\n" +
					"CASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + EscapeSqlLiteral(item.sYear) + "1231' END TODATE,";
					else
					sSQL = sSQL + "\r\n" +
					" CONVERT(DATETIME, '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "1231',203) TODATE,";
				}
				else
				{
					// The same non-supplementary dates apply as in the first query.
					sSQL =sSQL + "\r\n" +
					"CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + EscapeSqlLiteral(item.sYear) + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + EscapeSqlLiteral(item.sYear) + "0101'  END FROMDATE,";
		
					if(item.FORMAT.ToUpper() == "EINCOMEPAT")
						sSQL =sSQL + "\r\n" +
					"CASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + EscapeSqlLiteral(item.sYear) + "1231' END TODATE,";
					else
										sSQL += "\r\n" +
					"CONVERT(DATETIME, '" + EscapeSqlLiteral(item.sYear) + "1231',203) TODATE,";
				}
		// Unlike the first query, the ID_NOS lookup here also requires BATCH_IND to equal the
		// batch indicator.
		sSQL = sSQL + "\r\n " +
		"(SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + EscapeSqlLiteral(item.sYear) + "' AND EMPCODE = EMPLOYEE.EMP_NO  AND REC_ID = '" + EscapeSqlLiteral(item.sBatchIndicator) + "'  AND BATCH_IND ='"+EscapeSqlLiteral(item.sBatchIndicator) + "')ID_NOS, "+
		"\r\n "+
		"CASE BANK_ID " +
		"\r\n "+
		"WHEN '7047' THEN 'C' " +
		"\r\n WHEN '7065' THEN 'D' " +
		"\r\n WHEN '7083' THEN 'E' " +
		"\r\n WHEN '7092' THEN 'F' " +
		"\r\n WHEN '7108' THEN 'G' " +
		"\r\n WHEN '7126' THEN 'H' " +
		"\r\n WHEN '7418' THEN 'I' " +
		"\r\n WHEN '7287' THEN 'K' " +
		"\r\n WHEN '7241' THEN 'M' " +
		"\r\n WHEN '7250' THEN 'N' " +
		"\r\n WHEN '7153' THEN 'P' " +
		"\r\n WHEN '7171' THEN '1' " +
		"\r\n WHEN '9812' THEN '1' " +
		"\r\n WHEN '7375' THEN '2' " +
		"\r\n WHEN '7339' THEN '3' " +
		"\r\n WHEN '7986' THEN '5' " +
		"\r\n WHEN '7214' THEN '6' " +
		"\r\n WHEN '7232' THEN '7' " +
		"\r\n WHEN '7302' THEN '8' " +
		"\r\n WHEN '7144' THEN '9' " +
		"\r\n WHEN '7621' THEN 'Q' " +
		"\r\n WHEN '7056' THEN 'R' " +
		"\r\n WHEN '7366' THEN 'S' " +
		"\r\n WHEN '9548' THEN '7' " +
		"\r\n WHEN '9636' THEN '8' " +
		"\r\n WHEN '9201' THEN '6' " +
		"\r\n WHEN '9496' THEN '9' " +
		"\r\n WHEN '7199' THEN 'A' " +
		"\r\n WHEN '7931' THEN 'B' " +
		"\r\n WHEN '9186' THEN 'L' " +
		"\r\n WHEN '7791' THEN 'T' " +
		"\r\n WHEN '7472' THEN 'U' " +
		"\r\n WHEN '7357' THEN 'V' " +
		"\r\n ELSE '4' " +
		"\r\n END BANK_ID,";
				}
                            
							// This shared tail matches the one in the first query.
							sSQL = sSQL +
						"\r\n ''OCCUPATION_CODE,''OCCUPATION,"+
						"\r\n CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))='" + EscapeSqlLiteral(item.sYear) + "' THEN HIRED_DATE ELSE NULL END HIRED_DATE,"+
						"\r\n CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))<"+ item.iIrasYear.ToString()  +" THEN TERMINATION_DATE ELSE NULL END TERMINATION_DATE" + 
											"\r\n , RTRIM(EMPLOYEE.E_PASS)E_PASS " +
						"\r\n FROM EMPLOYEE,COMPANIES C"+
						"\r\n WHERE EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList)+"')"+
						"\r\n AND COMPANY_CODE = C.CompanyCode "+
		
						"\r\n ORDER BY EMP_NO";
								}
		
            // Unlike the parameter and merge queries, this load honours bWithTrans.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_MAIN_Supp");

		if (!bResult)
        {
            sErrMsg = DbConn.ErrMsg;
            return bResult;
		}

		// dtMandatory is the DataTable held in the data set, so every edit below changes
		// "dt_IR8E_MAIN_Supp" itself.
		DataTable dtMandatory = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
		DataTable dtEmpPros = new DataTable();

		// The loops below read EMP_NO and OCCUPATION from the returned history, and in the MCO
		// case also CODE and PAY_EFFECTIVE_DATE.
		if (item.IsMcoVersion)
			dtEmpPros = GetEmpProsForCompanyCodeChangeRange(item, bWithTrans, DbConn);
		else
			dtEmpPros = GetOneEmpservFromYear(item, bWithTrans, DbConn);

		if(item.IsMcoVersion)
		{
			if (dtEmpPros != null && dtEmpPros.Rows.Count > 0 && dtMandatory != null && dtMandatory.Rows.Count > 0)
			{
				// For each report row, the matching history rows are walked in the order returned.
				// The first row supplies the occupation, and the walk stops at the first rejoin or
				// rehire (new HIRED_DATE) or the first resignation, termination or purge (new
				// TERMINATION_DATE). For example, [PROMOTION, RESIGNED, REHIRED] sets the
				// occupation from PROMOTION and TERMINATION_DATE from RESIGNED, and never reaches
				// REHIRED.
				foreach (DataRow dr in dtMandatory.Rows)
				{
					// The employee number is quoted for DataTable.Select, whose filter syntax also
					// uses single-quoted strings.
					DataRow[] drr = dtEmpPros.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
					if (drr.Count() > 0)
					{
						for (int i = 0; i < drr.Count(); i++)
						{
							if (i == 0)
							{
								dr["OCCUPATION"] = drr[i]["OCCUPATION"];
								dr["OCCUPATION_CODE"] = drr[i]["OCCUPATION"];
							}
							string sCode = drr[i]["CODE"].ToString().Trim().ToUpper();
							if (sCode == "REJOIN" || sCode == "REHIRED")
							{
								dr["HIRED_DATE"] = drr[i]["PAY_EFFECTIVE_DATE"];
								break;
							}
							else if (sCode == "RESIGNED" || sCode == "TERMINATED" || sCode == "PURGE")
							{
								dr["TERMINATION_DATE"] = drr[i]["PAY_EFFECTIVE_DATE"];
								break;
							}
						}
					}
				}
			}
		}
		else
		{
			if (dtEmpPros != null && dtEmpPros.Rows.Count > 0 && dtMandatory != null && dtMandatory.Rows.Count > 0)
			{
				// Here the outer loop runs over history rows, so when an employee has several, the
				// last one returned sets the occupation.
				foreach (DataRow dr in dtEmpPros.Rows)
				{
					DataRow[] drr = dtMandatory.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
					if (drr.Count() > 0)
					{
						drr[0]["OCCUPATION"] = dr["OCCUPATION"];
						drr[0]["OCCUPATION_CODE"] = dr["OCCUPATION"];
					}
				}
			}
		}

		DataTable dtAddr = new DataTable();
		
		// Only the first company address row ('C' type) is used below.
		if(IsCopyAddress)
		{
			sSQL = "SELECT * FROM ADDRESSES WHERE ADDRESSTYPE = 'C' AND COMPANYCODE = '" + EscapeSqlLiteral(item.sCompanyCode) + "' ";
			
			bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtAddr);

	        if (!bResult)
	        {
	            sErrMsg = DbConn.ErrMsg;
	            return bResult;
	        }
		}    
			
			
			// This query gets each employee's default address, mapped to an IRAS country and code,
			// excluding national code '300'. Employees without a matching default address get no
			// row here.
			sSQL =
			"\r\n \t SELECT EMP_NO,ADDRESSTYPE,IA.IrasCountry AS COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,"+
			"\r\n \t LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE  "+
			"\r\n \t FROM Addresses AS A"+
			"\r\n \t INNER JOIN IRAS_ADDRESS_COUNTRY AS IA"+
			"\r\n \t ON A.Country = IA.EmpAddressCountry "+
			"\r\n \t INNER JOIN IRAS_NAT_2007 AS INAT"+
			"\r\n \t ON INAT.COUNTRY = IA.IrasCountry"+
			"\r\n \t WHERE EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) +"') "+
			"\r\n \t  AND ISDEFAULT = 'T' "+
			"\r\n \t AND INAT.IRAS_NAT_CODE <> '300' "
			;
			// Loaded into the shared data set as "dt_AddressIRAS"; it is emptied once addresses
			// have been copied onto the report rows.
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS");
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			DataTable dtAddressIRAS = DbConn.dbDataSet.Tables["dt_AddressIRAS"];
			
			// Only when copying is enabled and a company address exists: an employee with no
			// address row gets a new row from the company address with type "6", country SINGAPORE
			// and code "301". An existing row whose ADDRESS1 and BLOCKNO are both blank has its
			// lines and postal code filled in, keeping its own country.
			if(IsCopyAddress && dtAddr.Rows.Count > 0)
			{	if (dtMandatory != null && dtMandatory.Rows.Count > 0)
				{
					foreach (DataRow dr in dtMandatory.Rows)
					{
						DataRow[] drAdd = dtAddressIRAS.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
						
						if(drAdd == null || drAdd.Length == 0)
						{
							DataRow dr1 = dtAddressIRAS.NewRow();
							
							dr1["EMP_NO"] = dr["EMP_NO"];
							dr1["ADDRESS1"] = dtAddr.Rows[0]["ADDRESS1"];
							dr1["ADDRESS2"] = dtAddr.Rows[0]["ADDRESS2"];
							dr1["ADDRESS3"] = dtAddr.Rows[0]["ADDRESS3"];
							dr1["POSTAL"] = dtAddr.Rows[0]["POSTAL"];
							dr1["ADDRESSTYPE"] = "6";
							dr1["COUNTRY"] = "SINGAPORE";
							dr1["IRAS_COUNTRY_CODE"] = "301";
							dtAddressIRAS.Rows.Add(dr1);
						}
						else
						{	
							if(drAdd[0]["ADDRESS1"].ToString().Trim() == string.Empty && drAdd[0]["BLOCKNO"].ToString().Trim() == string.Empty)
							{
								drAdd[0]["ADDRESS1"] = dtAddr.Rows[0]["ADDRESS1"];
								drAdd[0]["ADDRESS2"] = dtAddr.Rows[0]["ADDRESS2"];
								drAdd[0]["ADDRESS3"] = dtAddr.Rows[0]["ADDRESS3"];
								drAdd[0]["POSTAL"] = dtAddr.Rows[0]["POSTAL"];
							}
						}
						
					}
				}
			}
			
			// This marks the added and edited address rows as unchanged in memory; nothing is
			// written to the database.
			dtAddressIRAS.AcceptChanges();
			
			// For e-submission the structured address fields fill the placeholder columns;
			// employees with no address row keep the empty defaults.
			if(item.IsESubmission)
			{
				if (dtMandatory != null && dtMandatory.Rows.Count > 0)
				{
					foreach (DataRow dr in dtMandatory.Rows)
					{
						DataRow[] drAdd = dtAddressIRAS.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
						
						if(drAdd.Length > 0)
						{
							dr["ADDRESSTYPE"] = drAdd[0]["ADDRESSTYPE"];
							dr["ADDRESS_COUNTRY"] = drAdd[0]["COUNTRY"];
							dr["ADDRESS1"] = drAdd[0]["ADDRESS1"];
							dr["ADDRESS2"] = drAdd[0]["ADDRESS2"];
							dr["ADDRESS3"] = drAdd[0]["ADDRESS3"];
							dr["POSTAL"] = drAdd[0]["POSTAL"];
							dr["BLOCKNO"] = drAdd[0]["BLOCKNO"];
							dr["STREETNAME"] = drAdd[0]["STREETNAME"];
							dr["LEVEL"] = drAdd[0]["LEVEL"];
							dr["UNIT"] = drAdd[0]["UNIT"];
							dr["IRAS_COUNTRY_CODE"] = drAdd[0]["IRAS_COUNTRY_CODE"];
							
						}
						
					}
				
					dtMandatory.AcceptChanges();
				}
			}
			else
			{
				// For the printed form, address lines go into ADDR1 to ADDR3 and POSTAL_CODE.
				if (dtMandatory != null && dtMandatory.Rows.Count > 0)
				{
					foreach (DataRow dr in dtMandatory.Rows)
					{
						if (!item.IsESubmission)
						{
							// The SQL already nulls hire dates outside sYear, but the MCO history
							// overlay can write an earlier rejoin date; this clears any such date.
							// A DBNull value gives an empty string, so it is skipped.
							if (dr["HIRED_DATE"] != null && dr["HIRED_DATE"].ToString() != string.Empty)
							{
							if (Convert.ToDateTime(dr["HIRED_DATE"]).Year < Convert.ToInt32(item.sYear))
								dr["HIRED_DATE"] = DBNull.Value;
							}
						}
						
						DataRow[] drAdd = dtAddressIRAS.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
						
						if(drAdd.Length > 0)
						{
							// ADDR3 joins the third line with the country. It is the country alone
							// when the line is empty or equals the country ignoring case;
							// otherwise, for example, "Jurong" and "SINGAPORE" give "Jurong,
							// SINGAPORE".
							dr["ADDR1"] = drAdd[0]["ADDRESS1"].ToString().Trim();
							dr["ADDR2"] = drAdd[0]["ADDRESS2"].ToString().Trim();
							if(drAdd[0]["ADDRESS3"].ToString().Trim() == string.Empty)
								dr["ADDR3"] = drAdd[0]["COUNTRY"].ToString().Trim();
							else if(drAdd[0]["ADDRESS3"].ToString().Trim().ToUpper() == drAdd[0]["COUNTRY"].ToString().Trim().ToUpper())
								dr["ADDR3"] = drAdd[0]["COUNTRY"].ToString().Trim();
							else
								dr["ADDR3"] = drAdd[0]["ADDRESS3"].ToString().Trim() + ", " + drAdd[0]["COUNTRY"].ToString().Trim();
								
							dr["POSTAL_CODE"] = drAdd[0]["POSTAL"];
							
							
						}
						
					}
				
					dtMandatory.AcceptChanges();
				}
			}
			// Empties the rows but leaves the table in the data set.
			dtAddressIRAS.Clear();
			//Bonus details
				sSQL = "SELECT EMP_NO,EMP_NAME,\r\n "+
		            sRound+"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)BONUS" + "\r\n" +
		            "FROM P_HTRX P \r\n" +
		            "WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
					"AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"+
		            "AND P.PERIOD BETWEEN '"+ item.sFromPeriod +"' AND '"+ BONUS_PERIOD +"'\r\n" +
		            "AND P.TRANSTYPE IN('ALLOW')\r\n" +
		            "AND P.PAYCODE IN ('"+ item.sPayCodeBonus +"')\r\n" +
		            "AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BONUS, \r\n" +
		            "(SELECT [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]= '"+ EscapeSqlLiteral(item.sYear) + "'" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + EscapeSqlLiteral(item.sCompanyCode) + "'" : " AND CO_REG = '" + EscapeSqlLiteral(item.sRCBNo) + "'") : "")  + ")[BONUS_APPROVAL]\r\n" +
		            "FROM EMPLOYEE\r\n" +
		            "WHERE EMP_NO IN ('"+ EscapeSqlLiteralList(item.sEmployeeList)+ "')" ;

			
				
			// Loaded as "dt_IR8E_INCOME_Supp" in the shared data set.
			bResult = DbConn.OpenTable(sSQL,true, "dt_IR8E_INCOME_Supp");

			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			DataTable dtIncomeMandatory = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];
			List<DataRow> li = new List<DataRow>();

			// For each merge pair, when the merged EMP_NO2 has a bonus row and the kept EMP_NO
			// also has one, both are passed to SumDataRowGrossSUPP. The EMP_NO2 bonus rows are
			// then removed even if EMP_NO has none.
			if (dtMerge != null && dtMerge.Rows.Count > 0)
			{
				foreach (DataRow dr in dtMerge.Rows)
				{
					DataRow[] drrub = null;
					DataRow[] drrs = null;

					drrub = dtIncomeMandatory.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
					if (drrub.Length > 0)
					{
						drrs = dtIncomeMandatory.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
						if (drrs.Length > 0)
						{
                            SumDataRowGrossSUPP(drrub, drrs);
                        }
						RemoveDataRowSUPP(dtIncomeMandatory, drrub);
					}

					drrub = null; drrs = null;
					// The merged number's main-table rows are removed whether or not it had a
					// bonus row.
					drrub = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"].Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
					if (drrub.Length > 0)
					{
						RemoveDataRowSUPP(DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"], drrub);
					}
				}
			}

			// Rows are collected first and removed afterwards, because removing rows from a
			// DataRowCollection during its foreach enumeration throws InvalidOperationException.
			if (!item.bShowZeroSalary)
			{
				DataTable dtMandatoryY = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];

				List<DataRow> drow = new List<DataRow>();
				List<DataRow> drIN = new List<DataRow>();

				foreach (DataRow dr in dtIncomeMandatory.Rows)
				{
					if (Convert.ToDouble(dr["BONUS"]) == 0 )
					{
						drIN.Add(dr);
						DataRow[] drrA = dtMandatoryY.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
						if (drrA.Length > 0)
						{
							for (int i = 0; i < drrA.Length; i++)
							{
								drow.Add(drrA[i]);
							}
						}
					
					}
				}

				
				if (drIN.Count > 0)
				{
					foreach (var item1 in drIN)
					{
						dtIncomeMandatory.Rows.Remove(item1);
					}
				}

				if(drow.Count>0)
				{
					foreach (var item1 in drow)
					{
						dtMandatoryY.Rows.Remove(item1);
					}
				}
			}

			// This runs only on the success path; every early return above leaves ISSUPP set to
			// true.
			item.ISSUPP = false;

			// bResult is true here, since each failed query has already returned.
			return bResult;
		}
	}
}
