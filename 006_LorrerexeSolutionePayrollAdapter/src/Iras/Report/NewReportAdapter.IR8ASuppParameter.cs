/*
 * Builds the data set for the IR8A supplementary form: it loads the year's parameters for the
 * registration number, selects the listed employees, corrects their occupation and dates from
 * company-change history, fills addresses, and sums each employee's bonus for the bonus period.
 * GetIR8ASUPPParameter runs these steps in sequence against one DbConnect and stops at the first
 * failed query, returning false with the reason in sErrMsg or CustomMessage. On success the caller
 * reads the tables "dt_IR8E_MAIN_Supp" and "dt_IR8E_INCOME_Supp" from DbConn.dbDataSet. Merged
 * employees are folded into their new number, and zero-bonus employees can be dropped from both
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Common;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    public partial class NewReportAdapter : AbstractAdapter
    {
        /// <summary>
        /// Returns true when both result tables are built; false means a query failed (sErrMsg) or
        /// the supplementary parameter is not set (CustomMessage). The queries that read IR8APARA,
        /// EMPMERGE and the income always open their tables with true, while the employee,
        /// company-address and IRAS-address queries pass bWithTrans through.
        /// </summary>
        public bool GetIR8ASUPPParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Copied into the adapter's shared field so the rest of the partial class sees the
            // company being reported.
            sCompanyCode = item.sCompanyCode;

            string SupplementaryFlag ="",BonusCommaPeriod="";
            DateTime Bonus1997Dec = new DateTime();
            PayrollIRAdapter PayrollIRAdapter = new PayrollIRAdapter();
            bool bCopyHomeAddressIfNoLocalAddressFlag = false;
            string strRound = "";
            // E-submission always forces item.bIsFundRound on, whatever the caller passed; nothing
            // later in this method reads it.
            if (item.IsESubmission)
            {
                item.bIsFundRound = true;
            }

            // strRound is pasted in front of the bonus sum in the income query, so "FLOOR" rounds
            // each bonus down and an empty string leaves the sum unrounded.
            if (item.bIsRound)
            {
                strRound = "FLOOR";
            }
            

            // Set before the employee query is built, so the supplementary FROMDATE/TODATE branch
            // is the one that runs. It is cleared again just before the method returns true.
            item.ISSUPP = true;

            // One IR8APARA row per year and registration number (sRCBNo) holds the supplementary
            // settings; only the first returned row is read below.
            sSQL = @" SELECT [PAID_1997_1998],[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,COMM_PERIOD1,COMM_PERIOD2,1998_BONUS_DECLARED,AUTHORISED_PERSON,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,COPY_COMPANY_ADDRESS   FROM IR8APARA  WHERE [YEAR]='" + SqlText(item.sYear) + "' AND CO_REG = '" + SqlText(item.sRCBNo) + "'";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Param");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // When no parameter row exists, SupplementaryFlag stays "" and the check below rejects
            // the run.
            if (DbConn.dbDataSet.Tables["dt_Param"] != null)
            {
                if (DbConn.dbDataSet.Tables["dt_Param"].Rows.Count > 0)
                {
                    SupplementaryFlag = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["PAID_1997_1998"].ToString().Trim();
                    BonusCommaPeriod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD"].ToString();
                    // An empty declared date leaves Bonus1997Dec at DateTime's default instead of
                    // calling Convert on a blank value.
                    Bonus1997Dec = (DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["1997_BONUS_DECLARED"].ToString() == "") ? Bonus1997Dec : Convert.ToDateTime(DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["1997_BONUS_DECLARED"]);
                    // Only an exact "T" after trimming turns on copying the company address to
                    // employees without a usable address.
                    bCopyHomeAddressIfNoLocalAddressFlag = (DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COPY_COMPANY_ADDRESS"].ToString().Trim() == "T") ? true : false;
                }
            }
            
            // The run goes ahead only when PAID_1997_1998 is "T". This is a settings problem
            // rather than a database error, so the text goes into CustomMessage and sErrMsg is
            // left unchanged.
            if(SupplementaryFlag != "T")
            {
                CustomMessage = "IR8A Supplementary Form parameter setting not found. Please go to IRAS Setting.";
                return false;
            }

            //Get employer information
            sSQL = " SELECT * FROM EMPMERGE WHERE COMPANYCODE = '" + SqlText(item.sCompanyCode) + "' AND [YEAR]='" + SqlText(item.sYear) + "'";
            
            // EMPMERGE rows pair an old employee number (EMP_NO2) with a new one (EMP_NO) for this
            // company and year; they are used after the income query to merge the two.
            bResult = DbConn.OpenTable(sSQL, true, "dt_Merge");
            DataTable dtMergeData = DbConn.dbDataSet.Tables["dt_Merge"]; //Get Multiple employer

            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Two near-identical employee queries. With sFilterValue "0", FUNDCHECK is derived
            // from NEW_IC and an unknown SEX gives ''. Otherwise FUNDCHECK is blank, any SEX other
            // than 'M' becomes 'FEMALE', and ID_NOS is also filtered by BATCH_IND =
            // sBatchIndicator.
            if (item.sFilterValue == "0")
            {
                // EMPNO holds "Employee No: " plus EMP_NO only when bIsPrintEmpNo is set; the
                // choice is made in SQL by comparing 'T' with the 'T'/'F' literal. IC is 'NRIC'
                // for an NEW_IC starting with S or T, else 'FIN', and the same letters give
                // FUNDCHECK 'CPF' instead of 'DPF'.
                sSQL = @" SELECT EMP_NO,EMP_NAME,NEW_IC,PASSPORT_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,DOB,
                        HIRED_DATE,TERMINATION_DATE,  
                        CASE  WHEN EMPLOYEE.SEX='M' THEN 'MALE'               WHEN EMPLOYEE.SEX='F' THEN 'FEMALE'         ELSE '' END SEX,
                         CASE WHEN 'T'='" + (item.bIsPrintEmpNo ? 'T' : 'F').ToString() + "' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO,\r\n " + @"
                             CASE
                             WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'
                             WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'
                             ELSE 'FIN' END IC,
                             CASE WHEN (SUBSTRING(NEW_IC,1,1)  = 'S' OR SUBSTRING(NEW_IC,1,1)  = 'T')  THEN 'CPF' ELSE 'DPF' END FUNDCHECK,
                            (SELECT COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]='" + SqlText(item.sYear) + "' AND CO_REG = '" + SqlText(item.sRCBNo) + "')[COMMISSION_FROM],\r\n" + @"
                            (SELECT COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]='" + SqlText(item.sYear) + "' AND CO_REG = '" + SqlText(item.sRCBNo) + "')[COMMISSION_TO],\r\n" + @"
                            (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,\r\n" + @"
                            (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,\r\n" + @"
                            RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,\r\n" + @"
                            (SELECT RTRIM(BANKNAME) FROM BANKMASTER WHERE BANKMASTER.BANK_ID = EMPLOYEE.BANK_ID AND BANKMASTER.BANK_BRANCH = EMPLOYEE.BANK_BRANCH_CODE)BANK_NAME,";
                // E-submission adds empty ADDRESSTYPE, ADDRESS1–3, POSTAL, BLOCKNO, STREETNAME,
                // LEVEL, UNIT and country columns so the address step can fill them later. For
                // IRAS_NAL_CODE, a NATIONAL_CODE of 'SPR' or 'PR' is looked up as 'SPR - ' plus
                // CITIZEN_CODE; for example, PR with citizen code X becomes 'SPR - X'.
                if (item.IsESubmission)
                {
                    sSQL += @" 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,
                     (SELECT CODE FROM IR8ACODE WHERE 
                    IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE 
                                                  WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE 
                                                  ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, 
                    SEX GENDER,EMP_PASS_AC_NO,
                    (SELECT COMM_PAYMENT FROM IR8APARA WHERE [YEAR]='" + SqlText(item.sYear) + "' AND CO_REG = '" + SqlText(item.sRCBNo) + "')COMM_PAYMENT,";
                    if (item.ISSUPP)
                    {
                        // For year "2015", an employee hired in 2015 starts at HIRED_DATE;
                        // everyone else starts at the string '20140101', which is year minus one,
                        // 1 January.
                        sSQL += "\r\nCASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + SqlText(item.sYear) + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "0101'  END FROMDATE,";
                        // For EINCOMEPAT, TODATE is LAST_PAYMENT_DATE when that year is before
                        // iIrasYear, else sYear plus "1231". In other formats it is fixed at year
                        // minus one, "1231" (for 2015, '20141231').
                        if (item.FORMAT.ToUpper() == "EINCOMEPAT")
                            sSQL += "\r\nCASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + SqlText(item.sYear) + "1231' END TODATE,";
                        else
                            sSQL += "\r\n CONVERT(DATETIME, '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "1231',203) TODATE,";
                    }
                    else
                    {
                        sSQL += "\r\nCASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + SqlText(item.sYear) + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + SqlText(item.sYear) + "0101'  END FROMDATE,";
                        if (item.FORMAT.ToUpper() == "EINCOMEPAT")
                            sSQL += "\r\nCASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + SqlText(item.sYear) + "1231' END TODATE,";
                        else
                            sSQL += "\r\nCONVERT(DATETIME, '" + SqlText(item.sYear) + "1231',203) TODATE,";

                    }

                    // ID_NOS comes from the REC_ID '1' row in IRDX8A for the employee and year.
                    // The CASE replaces the raw bank id with a one-character code; any id not
                    // listed becomes '4'. BANK_NAME above still uses EMPLOYEE.BANK_ID.
                    sSQL += "\r\n (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + SqlText(item.sYear) + "' AND EMPCODE = EMPLOYEE.EMP_NO  AND REC_ID = '1'" +
                             @") ID_NOS,
                     CASE BANK_ID 
                         WHEN '7047' THEN 'C' 
                         WHEN '7065' THEN 'D' 
                         WHEN '7083' THEN 'E' 
                         WHEN '7092' THEN 'F' 
                         WHEN '7108' THEN 'G' 
                         WHEN '7126' THEN 'H' 
                         WHEN '7418' THEN 'I' 
                         WHEN '7287' THEN 'K' 
                         WHEN '7241' THEN 'M' 
                         WHEN '7250' THEN 'N' 
                         WHEN '7153' THEN 'P' 
                         WHEN '7171' THEN '1' 
                         WHEN '9812' THEN '1' 
                         WHEN '7375' THEN '2' 
                         WHEN '7339' THEN '3' 
                         WHEN '7986' THEN '5' 
                         WHEN '7214' THEN '6' 
                         WHEN '7232' THEN '7' 
                         WHEN '7302' THEN '8' 
                         WHEN '7144' THEN '9' 
                         WHEN '7621' THEN 'Q' 
                         WHEN '7056' THEN 'R' 
                         WHEN '7366' THEN 'S' 
                         WHEN '9548' THEN '7' 
                         WHEN '9636' THEN '8' 
                         WHEN '9201' THEN '6' 
                         WHEN '9496' THEN '9' 
                         WHEN '7199' THEN 'A' 
                         WHEN '7931' THEN 'B' 
                         WHEN '9186' THEN 'L' 
                         WHEN '7791' THEN 'T' 
                         WHEN '7472' THEN 'U' 
                         WHEN '7357' THEN 'V' 
                         ELSE '4' 
                     END BANK_ID,";
                }
                // OCCUPATION fields start empty and are filled from company-change history.
                // HIRED_DATE is kept only when the hire year equals sYear, and TERMINATION_DATE
                // only when its year is before iIrasYear; otherwise each is NULL.
                sSQL += @" ''OCCUPATION_CODE,''OCCUPATION,
                CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))='" + SqlText(item.sYear) + "' THEN HIRED_DATE ELSE NULL END HIRED_DATE,\r\n " +
                 "CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))<" + item.iIrasYear.ToString() + " THEN TERMINATION_DATE ELSE NULL END TERMINATION_DATE\r\n" +
                        @" , RTRIM(EMPLOYEE.E_PASS)E_PASS 
                 FROM EMPLOYEE,COMPANIES C
                 WHERE EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + @"')
                 AND COMPANY_CODE = C.CompanyCode 
                 ORDER BY EMP_NO";
            }
            else
            {
                // Same column set as the branch above, apart from SEX, FUNDCHECK and the batch
                // filter on ID_NOS, so later code can treat both results alike.
                sSQL = @" SELECT EMP_NO,NEW_IC,PASSPORT_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,EMP_NAME,DOB,HIRED_DATE,TERMINATION_DATE, 
                CASE  WHEN EMPLOYEE.SEX='M' THEN 'MALE' ELSE 'FEMALE' END SEX,
                CASE WHEN 'T'='" + (item.bIsPrintEmpNo ? 'T' : 'F').ToString() + "' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO,\r\n " + @"
                        CASE
                        WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'
                        WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'
                        ELSE 'FIN' END IC,
                        ''FUNDCHECK,
                        (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,
                        (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,
                        (SELECT COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]='" + SqlText(item.sYear) + "' AND CO_REG = '" + SqlText(item.sRCBNo) + "')[COMMISSION_FROM],\r\n" + @"
                        (SELECT COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]='" + SqlText(item.sYear) + "' AND CO_REG = '" + SqlText(item.sRCBNo) + "')[COMMISSION_TO],\r\n" + @"
                        RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,\r\n" + @"
                        (SELECT RTRIM(BANKNAME) FROM BANKMASTER WHERE BANKMASTER.BANK_ID = EMPLOYEE.BANK_ID AND BANKMASTER.BANK_BRANCH = EMPLOYEE.BANK_BRANCH_CODE)BANK_NAME,";
                if (item.IsESubmission)
                {
                    sSQL += @" 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,
                     (SELECT CODE FROM IR8ACODE WHERE 
                    IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE 
                                                  WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE 
                                                  ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, 
                    SEX GENDER,EMP_PASS_AC_NO,
                    (SELECT COMM_PAYMENT FROM IR8APARA WHERE [YEAR]='" + SqlText(item.sYear) + "' AND CO_REG = '" + SqlText(item.sRCBNo) + "')COMM_PAYMENT,";
                    if (item.ISSUPP)
                    {
                        sSQL += "\r\nCASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + SqlText(item.sYear) + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "0101'  END FROMDATE,";
                        if (item.FORMAT.ToUpper() == "EINCOMEPAT")
                            sSQL += "\r\nCASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + SqlText(item.sYear) + "1231' END TODATE,";
                        else
                            sSQL += "\r\n CONVERT(DATETIME, '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "1231',203) TODATE,";
                    }
                    else
                    {
                        sSQL += "\r\nCASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + SqlText(item.sYear) + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + SqlText(item.sYear) + "0101'  END FROMDATE,";
                        if (item.FORMAT.ToUpper() == "EINCOMEPAT")
                            sSQL += "\r\nCASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + SqlText(item.sYear) + "1231' END TODATE,";
                        else
                            sSQL += "\r\nCONVERT(DATETIME, '" + SqlText(item.sYear) + "1231',203) TODATE,";
                    }

                    // Unlike the other branch, ID_NOS is also restricted to the batch indicator
                    // given on item.
                    sSQL += "\r\n (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + SqlText(item.sYear) + "' AND EMPCODE = EMPLOYEE.EMP_NO  AND REC_ID = '1'" +
                            @"  AND BATCH_IND ='" + SqlText(item.sBatchIndicator) + @"')ID_NOS,
                     CASE BANK_ID 
                         WHEN '7047' THEN 'C' 
                         WHEN '7065' THEN 'D' 
                         WHEN '7083' THEN 'E' 
                         WHEN '7092' THEN 'F' 
                         WHEN '7108' THEN 'G' 
                         WHEN '7126' THEN 'H' 
                         WHEN '7418' THEN 'I' 
                         WHEN '7287' THEN 'K' 
                         WHEN '7241' THEN 'M' 
                         WHEN '7250' THEN 'N' 
                         WHEN '7153' THEN 'P' 
                         WHEN '7171' THEN '1' 
                         WHEN '9812' THEN '1' 
                         WHEN '7375' THEN '2' 
                         WHEN '7339' THEN '3' 
                         WHEN '7986' THEN '5' 
                         WHEN '7214' THEN '6' 
                         WHEN '7232' THEN '7' 
                         WHEN '7302' THEN '8' 
                         WHEN '7144' THEN '9' 
                         WHEN '7621' THEN 'Q' 
                         WHEN '7056' THEN 'R' 
                         WHEN '7366' THEN 'S' 
                         WHEN '9548' THEN '7' 
                         WHEN '9636' THEN '8' 
                         WHEN '9201' THEN '6' 
                         WHEN '9496' THEN '9' 
                         WHEN '7199' THEN 'A' 
                         WHEN '7931' THEN 'B' 
                         WHEN '9186' THEN 'L' 
                         WHEN '7791' THEN 'T' 
                         WHEN '7472' THEN 'U' 
                         WHEN '7357' THEN 'V' 
                         ELSE '4' 
                     END BANK_ID,";
                }
                sSQL +=  @"''OCCUPATION_CODE,''OCCUPATION,
                CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))='" + SqlText(item.sYear) + "' THEN HIRED_DATE ELSE NULL END HIRED_DATE,\r\n " +
                 "CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))<" + item.iIrasYear.ToString() + " THEN TERMINATION_DATE ELSE NULL END TERMINATION_DATE\r\n" +
                        @" , RTRIM(EMPLOYEE.E_PASS)E_PASS 
                 FROM EMPLOYEE,COMPANIES C
                 WHERE EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + @"')
                 AND COMPANY_CODE = C.CompanyCode 
                 ORDER BY EMP_NO";
            }


			// The result stays in DbConn.dbDataSet under this name; the merge and zero-bonus steps
			// below remove rows from it by that name.
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_MAIN_Supp");
			if (bResult == false)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

            DataTable dtEMPLOYEE = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];

            // GetEmpProsForCompanyCodeChangeRange returns rows with EMP_NO, OCCUPATION, CODE and
            // PAY_EFFECTIVE_DATE that are applied to each employee below.
            DataTable dtEmpProsOcc = new DataTable();
            //handle change of OCCUPATION_CODE or code transfer Termination or Rehired

            dtEmpProsOcc = GetEmpProsForCompanyCodeChangeRange(item, bWithTrans, DbConn);       
            
            // Skipped entirely when either table is null or empty, leaving the query's occupation
            // and dates untouched.
            if( dtEmpProsOcc != null && dtEmpProsOcc.Rows.Count > 0
                    && dtEMPLOYEE != null && dtEMPLOYEE.Rows.Count > 0 )    
            {
                foreach (DataRow drN in dtEMPLOYEE.Rows)
                {
                    // The rows are taken in the order the history table returns them.
                    DataRow[] drCOMPANY = dtEmpProsOcc.Select("EMP_NO='" + SqlText(drN["EMP_NO"].ToString().Trim()) + "'");
                    if (drCOMPANY.Count() > 0)
                    {
                        for (int i = 0; i < drCOMPANY.Count(); i++)
                        {
                            // The first matching history row supplies OCCUPATION, and the same
                            // value also goes into OCCUPATION_CODE.
                            if (i == 0 )
                            {
                                drN["OCCUPATION"] = drCOMPANY[i]["OCCUPATION"];
                                drN["OCCUPATION_CODE"] = drCOMPANY[i]["OCCUPATION"];
                            }

                            string CODE = drCOMPANY[i]["CODE"].ToString().Trim().ToUpper();
                            // CODE is compared trimmed and upper-cased. The first REJOIN/REHIRED
                            // row replaces HIRED_DATE, or the first RESIGNED/TERMINATED/PURGE row
                            // replaces TERMINATION_DATE, and the loop stops. At most one of the
                            // two dates changes per employee.
                            if (CODE == "REJOIN" || CODE == "REHIRED")
                            {
                                drN["HIRED_DATE"] = drCOMPANY[i]["PAY_EFFECTIVE_DATE"];
                                break;
                            }
                            else if (CODE == "RESIGNED" || CODE == "TERMINATED" || CODE == "PURGE")
                            {
                                drN["TERMINATION_DATE"] = drCOMPANY[i]["PAY_EFFECTIVE_DATE"];
                                break;
                            }
                        }
                    }
                }

            }

            // get company address 
            DataTable dtCompanyAddress = new DataTable();
            // The company's 'C' address rows are loaded only when the copy flag is on; otherwise
            // dtCompanyAddress stays an empty table.
            if (bCopyHomeAddressIfNoLocalAddressFlag)
            {
                sSQL = "SELECT * FROM ADDRESSES WHERE ADDRESSTYPE = 'C' AND COMPANYCODE = '" + SqlText(item.sCompanyCode) + "' ";

                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtCompanyAddress);
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }

            // Only default addresses (ISDEFAULT 'T') are read. A row is returned only when the
            // address country maps through IRAS_ADDRESS_COUNTRY to an IRAS_NAT_2007 entry whose
            // code is not '300'. An employee without such a row gets no address here.
            sSQL = @"
		SELECT EMP_NO,ADDRESSTYPE,IA.IrasCountry AS COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,	
		LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE  	
		FROM Addresses AS A	
		INNER JOIN IRAS_ADDRESS_COUNTRY AS IA	
		ON A.Country = IA.EmpAddressCountry 
		INNER JOIN IRAS_NAT_2007 AS INAT	
		ON INAT.COUNTRY = IA.IrasCountry	
		WHERE EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + @"') 	
		  AND ISDEFAULT = 'T' 	
		 AND INAT.IRAS_NAT_CODE <> '300' 	";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS");

            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            
            DataTable dtAddress = DbConn.dbDataSet.Tables["dt_AddressIRAS"];
            // Company-address fallback: the first company address row fills gaps for any listed
            // employee, but only when the flag is on and the company has an address.
            if (bCopyHomeAddressIfNoLocalAddressFlag && dtCompanyAddress.Rows.Count > 0)
            {
                if (dtEMPLOYEE != null && dtEMPLOYEE.Rows.Count > 0)
                {
                    foreach (DataRow drE in dtEMPLOYEE.Rows)
                    {
                        DataRow[] drAddress = dtAddress.Select("EMP_NO='" + SqlText(drE["EMP_NO"].ToString()) + "'");
                        if (drAddress == null || drAddress.Length == 0)
                        {
                            // An employee with no qualifying address gets a new row built from the
                            // company address.
                            DataRow drAddressNew = dtAddress.NewRow();
                            drAddressNew["EMP_NO"] = drE["EMP_NO"];
                            drAddressNew["ADDRESS1"] = dtCompanyAddress.Rows[0]["ADDRESS1"];
                            drAddressNew["ADDRESS2"] = dtCompanyAddress.Rows[0]["ADDRESS2"];
                            drAddressNew["ADDRESS3"] = dtCompanyAddress.Rows[0]["ADDRESS3"];
                            drAddressNew["POSTAL"] = dtCompanyAddress.Rows[0]["POSTAL"];

                            // The new row's type, country and IRAS country code are fixed values,
                            // not taken from the company row.
                            drAddressNew["ADDRESSTYPE"] = "6";
                            drAddressNew["COUNTRY"] = "SINGAPORE";
                            drAddressNew["IRAS_COUNTRY_CODE"] = "301";

                            dtAddress.Rows.Add(drAddressNew);
                        }
                        else
                        {
                            // An existing row counts as blank only when both ADDRESS1 and BLOCKNO
                            // are empty. Its type, country and code are kept; only ADDRESS1–3 and
                            // POSTAL are replaced.
                            if (drAddress[0]["ADDRESS1"].ToString().Trim() == String.Empty && drAddress[0]["BLOCKNO"].ToString().Trim() == String.Empty)
                            {
                                drAddress[0]["ADDRESS1"] = dtCompanyAddress.Rows[0]["ADDRESS1"];
                                drAddress[0]["ADDRESS2"] = dtCompanyAddress.Rows[0]["ADDRESS2"];
                                drAddress[0]["ADDRESS3"] = dtCompanyAddress.Rows[0]["ADDRESS3"];
                                drAddress[0]["POSTAL"] = dtCompanyAddress.Rows[0]["POSTAL"];
                            }
                        }
                    }
                }
            }
            // Commits the added and changed fallback rows so the table reads as unmodified before
            // it is copied into employee rows.
            dtAddress.AcceptChanges();
            // Only e-submission rows have the placeholder address columns from the query, so they
            // get the full structured address. Paper output instead overwrites ADDR1–3 and
            // POSTAL_CODE.
            if (item.IsESubmission)
            {
                if (dtEMPLOYEE != null && dtEMPLOYEE.Rows.Count > 0)
                {
                    foreach (DataRow drE in dtEMPLOYEE.Rows)
                    {
                        DataRow[] drAddress = dtAddress.Select("EMP_NO='" + SqlText(drE["EMP_NO"].ToString()) + "'");
                        if (drAddress.Length != 0)
                        {
                            // Only the first address row per employee is used; employees without
                            // one keep the empty placeholders.
                            drE["ADDRESSTYPE"] = drAddress[0]["ADDRESSTYPE"];
                            drE["ADDRESS_COUNTRY"] = drAddress[0]["COUNTRY"];
                            drE["ADDRESS1"] = drAddress[0]["ADDRESS1"];
                            drE["ADDRESS2"] = drAddress[0]["ADDRESS2"];
                            drE["ADDRESS3"] = drAddress[0]["ADDRESS3"];
                            drE["POSTAL"] = drAddress[0]["POSTAL"];
                            drE["BLOCKNO"] = drAddress[0]["BLOCKNO"];
                            drE["STREETNAME"] = drAddress[0]["STREETNAME"];
                            drE["LEVEL"] = drAddress[0]["LEVEL"];
                            drE["UNIT"] = drAddress[0]["UNIT"];
                            drE["IRAS_COUNTRY_CODE"] = drAddress[0]["IRAS_COUNTRY_CODE"];
                        }
                    }
                    dtEMPLOYEE.AcceptChanges();
                }
            }
            else
            {
                // Paper branch: clears pre-year hire dates and formats the address into three
                // lines.
                if (dtEMPLOYEE != null && dtEMPLOYEE.Rows.Count > 0)
                {
                    foreach (DataRow drE in dtEMPLOYEE.Rows)
                    {

                        //2013 For Paper 2012 IR8A - Dates of commencement or cessation of employment outside the Year of Assessment shown as blank
                        if (!item.IsESubmission)
                        {                            
                            // The query already nulls a hire date outside sYear, but the history
                            // step may have put back an earlier PAY_EFFECTIVE_DATE. A hire year
                            // before sYear is cleared again; later years are not touched.
                            if (drE["HIRED_DATE"] != null && drE["HIRED_DATE"].ToString() != string.Empty)
                            {
                                if (Convert.ToDateTime(drE["HIRED_DATE"]).Year < Convert.ToInt32(item.sYear))
                                    drE["HIRED_DATE"] = DBNull.Value;
                            }
                        }

                        // Employees with no address row keep the ADDR1–3 and POSTAL_CODE values
                        // read from EMPLOYEE.
                        DataRow[] drAddress = dtAddress.Select("EMP_NO='" + SqlText(drE["EMP_NO"].ToString()) + "'");
                        if (drAddress.Length != 0)
                        {                        
                            drE["ADDR1"] = drAddress[0]["ADDRESS1"].ToString().Trim();
                            drE["ADDR2"] = drAddress[0]["ADDRESS2"].ToString().Trim();

                            // ADDR3 ends with the country. If ADDRESS3 is empty or equals COUNTRY
                            // (ignoring case), ADDR3 is just COUNTRY. Otherwise the two are
                            // joined: for example, "Block 2" and "SINGAPORE" give "Block 2,
                            // SINGAPORE".
                            if (drAddress[0]["ADDRESS3"].ToString().Trim() == String.Empty)
                                drE["ADDR3"] = drAddress[0]["COUNTRY"].ToString().Trim();
                            else if (drAddress[0]["ADDRESS3"].ToString().Trim().ToUpper() == drAddress[0]["COUNTRY"].ToString().Trim().ToUpper())
                                drE["ADDR3"] = drAddress[0]["COUNTRY"].ToString().Trim();
                            else
                                drE["ADDR3"] = drAddress[0]["ADDRESS3"].ToString().Trim() + ", " + drAddress[0]["COUNTRY"].ToString().Trim();

                            // POSTAL is copied as the raw value, without the trimming applied to
                            // the address lines.
                            drE["POSTAL_CODE"] = drAddress[0]["POSTAL"];
                        }
                    }
                    dtEMPLOYEE.AcceptChanges();
                }
            }        
            // Empties the shared "dt_AddressIRAS" table after its rows have been copied into the
            // employee table.
            dtAddress.Clear();

            
            // GET INCOME ------------------------------------------------------------------------------------------------------------------
            
            sSQL = @"SELECT EMP_NO,EMP_NAME,
 " + strRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)BONUS
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '" + SqlText(item.sFromPeriod) + "' AND '" + SqlText(BonusCommaPeriod) + @"'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeBonus + @"')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BONUS, 

 (SELECT [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]= '"+SqlText(item.sYear)+"' AND CO_REG = '"+SqlText(item.sRCBNo)+@"')[BONUS_APPROVAL]
 FROM EMPLOYEE
 WHERE EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "')";

            // BONUS is the decrypted AMT_EE summed over non-trial ALLOW transactions with a pay
            // code in sPayCodeBonus, for periods from sFromPeriod to the BONUS_PERIOD parameter;
            // no transactions gives 0. sPayCodeBonus is placed inside IN ('…') as given, so
            // several codes must already be joined with "','". BONUS_APPROVAL repeats the declared
            // date from IR8APARA on every row.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR8E_INCOME_Supp");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            DataTable dtIncomeSupp = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];

            // For each merge pair, the old number's bonus is added into the new number's row, and
            // the old number is removed from both result tables.
            if (dtMergeData!=null && dtMergeData.Rows.Count>0)
            {
                foreach(DataRow drMerge in dtMergeData.Rows)
                {
                     DataRow[] drOldEMP = null;
                     DataRow[] drNewEMP = null;

                     // Nothing happens to the income rows when the old number has no income row.
                     drOldEMP = dtIncomeSupp.Select("EMP_NO='" + SqlText(drMerge["EMP_NO2"].ToString().Trim()) + "'");
                     if (drOldEMP.Length != 0)
                     {
                         drNewEMP = dtIncomeSupp.Select("EMP_NO='" + SqlText(drMerge["EMP_NO"].ToString().Trim()) + "'");
                         if (drNewEMP.Length != 0)
                         {
                             // Example: old BONUS 500 and new BONUS 300 leave the new row at 800.
                             // If the new number has no income row, no addition is made, but the
                             // old row is still removed below.
                             SumDataRowGrossSUPP(drOldEMP, drNewEMP);
                         }

                         // Rows must come from the table they are removed from; both arrays here
                         // are selected from that same table.
                         RemoveDataRowSUPP(dtIncomeSupp, drOldEMP);
                     }
                     
                    drOldEMP=null;
                    drNewEMP = null;
                    // Removes the old number from the employee table too, whether or not it had an
                    // income row.
                    drOldEMP = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"].Select("EMP_NO='" + SqlText(drMerge["EMP_NO2"].ToString().Trim()) + "'");
                    if (drOldEMP.Length != 0)
                    {
                        RemoveDataRowSUPP(DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"], drOldEMP);
                    }
                }
            }

            // Unless zero-salary rows are requested, an employee whose total BONUS is exactly 0 is
            // dropped from both the income and the employee table.
            if (!item.bShowZeroSalary)
            {
                DataTable dtEmpSupp = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
                List<DataRow> drListRowEmp = new List<DataRow>();
                List<DataRow> drListRow = new List<DataRow>();
                // Matches are gathered into lists first, because removing rows from a DataTable
                // while a foreach walks its Rows makes the enumeration throw.
                foreach (DataRow drEMP in dtIncomeSupp.Rows)
                {
                    if (Convert.ToDouble(drEMP["BONUS"]) == 0)
                    {
                        drListRow.Add(drEMP);
                    
                        DataRow[] drr = dtEmpSupp.Select("EMP_NO='" + SqlText(drEMP["EMP_NO"].ToString().Trim()) + "'");
                        if (drr.Length != 0)
                        {
                            for (int i = 0; i < drr.Length; i++)
                            {
                                drListRowEmp.Add(drr[i]);
                            }
                        }

                    }
                }

                // Removal happens after the scan, once the lists are complete.
                if (drListRow.Count > 0)
                {
                    foreach (DataRow dr in drListRow)
                    {
                        dtIncomeSupp.Rows.Remove(dr);
                    }
                }

                if (drListRowEmp.Count > 0)
                {
                    foreach (DataRow dr in drListRowEmp)
                    {
                        dtEmpSupp.Rows.Remove(dr);
                    }
                }
            }

            // Cleared before the successful return; the early failure returns above leave it set
            // to true.
            item.ISSUPP = false;
           
            return true;
        }

        /// <summary>
        /// Removes each given row from dt; an empty array does nothing. The rows must belong to dt.
        /// </summary>
        protected void RemoveDataRowSUPP(DataTable dt, DataRow[] dr)
        {
            if (dr.Length != 0)
            {
                foreach (DataRow drRemove in dr)
                {
                    dt.Rows.Remove(drRemove);
                }
            }
        }

        /// <summary>
        /// Adds the first old row's BONUS into the first new row, as decimals; any other rows in
        /// either array are ignored. Both arrays must hold at least one row, and the caller checks
        /// this before the call.
        /// </summary>
        protected void SumDataRowGrossSUPP(DataRow[] drold, DataRow[] drnew)
        {
            drnew[0]["BONUS"] = Convert.ToDecimal(drold[0]["BONUS"]) + Convert.ToDecimal(drnew[0]["BONUS"]);
        }
    }
    
}
