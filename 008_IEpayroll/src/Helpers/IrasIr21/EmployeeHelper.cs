/*
 * Loads the master records of the requested employees for the IR21 data. Each record holds
 * personal details, national code, recoded marital status, hire and termination dates, the latest
 * tender date, and a translated bank code and bank name. The employee list from the shared
 * itemModel is escaped inline and written into an IN list; no parameters are bound. The rows are
 * then converted to EmployeesModel objects and returned through the IEmployeesModel interface.
 */
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using Lorrerex.Helper.Utilities;
using IEpayroll.Models.IrasIr21.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IEpayroll.Helpers.IrasIr21
{
    public class EmployeeHelper
    {
        /// <summary>
        /// Splits sEmployeeList on quote-comma-quote, doubles any single quote inside each piece
        /// and rejoins the pieces. For example, the input A1','O'N splits into A1 and O'N, and the
        /// query ends with IN ('A1','O''N'). A null list becomes IN ('').
        /// </summary>
        public List<IEmployeesModel> LoadDataEmployee(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IEpayroll.Interface.IrasIr21.Models.ICommonClassModel itemModel)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string sql = string.Empty;
            List<IEmployeesModel> listModelTemp = new List<IEmployeesModel>();

            try
            {
                switch (idbms.DBMSType)
                {
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.MSSQL:
                        {
                            sql = "";
                            break;
                        }
                    // Marital status becomes a digit string, and the first matching WHEN decides:
                    // S gives '1', M '2', D '4', W '5', and any other value gives NULL.
                    // TENDER_DATE comes from the employee's TERMINATION row with the latest
                    // TERMINATION_DATE, or is NULL when there is none.
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.ADVANTAGE:
                        {
                            // BANK_ID is translated through a fixed table to a short code, and
                            // several source codes share an output, as 7171 and 9812 both give
                            // '1'. CHEQ and CASH pass through unchanged, and any unlisted code
                            // becomes '4'. BANK_NAME takes the name paired with the code. For
                            // unlisted codes it falls back to the first BANKMASTER row matching
                            // both the bank id and the employee's branch code, or NULL if none
                            // matches.
                            sql =
                            @"SELECT EMP_NO, NEW_IC, EMP_NAME, DOB, SEX, CODE NATIONAL_CODE, 
                            CASE WHEN MARITAL_STATUS = 'S' THEN '1' WHEN MARITAL_STATUS = 'M' THEN '2' 
                            WHEN MARITAL_STATUS = 'S' THEN '3' WHEN MARITAL_STATUS = 'D' THEN '4' 
                            WHEN MARITAL_STATUS = 'W' THEN '5' END MARITAL_STATUS, HIRED_DATE, TERMINATION_DATE, 
                            (SELECT TOP 1 TENDER_DATE FROM TERMINATION WHERE EMPLOYEE.EMP_NO = TERMINATION.EMP_NO ORDER BY TERMINATION_DATE DESC) TENDER_DATE, 
                            CASE BANK_ID 
                            WHEN '7047' THEN 'C' WHEN '7065' THEN 'D' WHEN '7083' THEN 'E'
                            WHEN '7092' THEN 'F' WHEN '7108' THEN 'G' WHEN '7126' THEN 'H'
                            WHEN '7418' THEN 'I' WHEN '7287' THEN 'K' WHEN '7241' THEN 'M'
                            WHEN '7250' THEN 'N' WHEN '7153' THEN 'P' WHEN '7171' THEN '1'
                            WHEN '9812' THEN '1' WHEN '7375' THEN '2' WHEN '7339' THEN '3'
                            WHEN '7986' THEN '5' 
                            WHEN '7214' THEN '6' WHEN '7232' THEN '7' WHEN '7302' THEN '8'
                            WHEN '7144' THEN '9' WHEN '7621' THEN 'Q' WHEN '7056' THEN 'R'
                            WHEN '7366' THEN 'S' WHEN '9548' THEN '7' WHEN '9636' THEN '8'
                            WHEN '9201' THEN '6' WHEN '9496' THEN '9' WHEN 'CHEQ' THEN 'CHEQ'
                            WHEN 'CASH' THEN 'CASH' ELSE '4' END BANK_ID, 
                            CASE BANK_ID 
                            WHEN '7047' THEN 'BANGKOK BANK' WHEN '7065' THEN 'BANK OF AMERICA' 
                            WHEN '7083' THEN 'BANK OF CHINA' WHEN '7092' THEN 'BANK OF EAST ASIA LTD'
                            WHEN '7108' THEN 'BANK OF INDIA' WHEN '7126' THEN 'BANK OF TOKYO' 
                            WHEN '7418' THEN 'BNP PARIBAS' WHEN '7287' THEN 'HL BANK' 
                            WHEN '7241' THEN 'INDIAN BANK' WHEN '7250' THEN 'INDIAN OVERSEAS BANK' 
                            WHEN '7153' THEN 'JPMORGAN CHASE BANK' WHEN '7171' THEN 'DBS/POSB BANK' 
                            WHEN '9812' THEN 'POSB BANK' WHEN '7375' THEN 'UOB BANK' 
                            WHEN '7339' THEN 'OCBC BANK' WHEN '7986' THEN 'CIMB BANK BHD' 
                            WHEN '7214' THEN 'CITIBANK SINGAPORE LIMITED' WHEN '7232' THEN 'HSBC BANK' 
                            WHEN '7302' THEN 'MAYBANK SINGAPORE LIMITED' WHEN '7144' THEN 'STANDARD CHARTERED BANK'
                            WHEN '7621' THEN 'MIZUHO BANK' WHEN '7056' THEN 'PT BANK' 
                            WHEN '7366' THEN 'RHB BANK BERHAD' WHEN '9548' THEN 'HSBC BANK'
                            WHEN '9636' THEN 'MALAYAN BANKING BERHAD' WHEN '9201' THEN 'CITIBANK SINGAPORE LIMITED'
                            WHEN '9496' THEN 'STANDARD CHARTERED BANK' WHEN 'CHEQ' THEN 'CHEQ' WHEN 'CASH' THEN 'CASH'
                            ELSE(SELECT TOP 1 BankName FROM BANKMASTER WHERE BANKMASTER.BANK_ID = EMPLOYEE.BANK_ID AND BANKMASTER.BANK_BRANCH = EMPLOYEE.BANK_BRANCH_CODE) END BANK_NAME
                             FROM EMPLOYEE 
                             LEFT JOIN IR8ACODE ON EMPLOYEE.NATIONAL_CODE = IR8ACODE.NATIONAL_CODE 
                             WHERE EMPLOYEE.EMP_NO IN ('" + string.Join("','", (itemModel.sEmployeeList ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None).Select(s => s.Replace("'", "''"))) + @"')";
                            break;
                        }
                }

                dataTable = idbms.OpenTable(sql);
                // Each result row becomes an EmployeesModel, and the list is handed back typed as
                // IEmployeesModel.
                var listData = dataTable.ToList<Models.IrasIr21.DB.EmployeesModel>().Cast<IEmployeesModel>().ToList();
                listModelTemp = listData.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return listModelTemp;
        }
    }
}
