/*
 * Reads the family members recorded for the requested employees and returns them as FamilyModel
 * objects through IFamilyModel. The citizenship code is resolved to an IRAS nationality code and
 * the institute code to its description. The employee list is escaped once before the switch, so
 * both database branches use the same text, and both branches send identical SQL.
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
    public class FamilyHelper
    {
        /// <summary>
        /// The LEFT JOINs keep a family row even when its citizenship has no 'NAT' entry in CODE,
        /// or the description has no match in IRAS_NAT_2007; CITIZENSHIP is then NULL. INSTITUTE is
        /// a single-value lookup in CODE under category 'COU' and is NULL when nothing matches.
        /// </summary>
        public List<IFamilyModel> LoadDataFamily(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IEpayroll.Interface.IrasIr21.Models.ICommonClassModel itemModel)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string sql = string.Empty;
            List<IFamilyModel> listModelTemp = new List<IFamilyModel>();

            try
            {
                // Splits on quote-comma-quote, doubles single quotes inside each code and rejoins,
                // so a code O'N is sent as 'O''N' inside the IN list. A null list becomes an empty
                // string.
                string sEmployeeList = string.Join("','", (itemModel.sEmployeeList ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None).Select(s => s.Replace("'", "''")));
                switch (idbms.DBMSType)
                {
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.MSSQL:
                        {
                            sql =
                            @"SELECT EMP_CODE, [NAME], BIRTH_DATE, IC_PASSPORT_NUM, 
                            MARRIED_DATE, 
                            IRAS_NAT_CODE CITIZENSHIP, EMPLOYER_NAME, [ADDRESS], SEX, 
                            (SELECT [DESC] FROM CODE WHERE CATEGORY = 'COU' AND CODE = INSTITUTE) INSTITUTE,
                            RELATIONSHIP 
                            FROM FAMILY 
                            LEFT JOIN CODE ON CODE = CITIZENSHIP AND CATEGORY = 'NAT' 
                            LEFT JOIN IRAS_NAT_2007 ON IRAS_NAT_2007.NATIONALITY = CODE.[DESC]
                            WHERE EMP_CODE IN('" + sEmployeeList + @"') ";
                            break;
                        }
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.ADVANTAGE:
                        {
                            sql =
                            @"SELECT EMP_CODE, [NAME], BIRTH_DATE, IC_PASSPORT_NUM, 
                            MARRIED_DATE, 
                            IRAS_NAT_CODE CITIZENSHIP, EMPLOYER_NAME, [ADDRESS], SEX, 
                            (SELECT [DESC] FROM CODE WHERE CATEGORY = 'COU' AND CODE = INSTITUTE) INSTITUTE,
                            RELATIONSHIP 
                            FROM FAMILY 
                            LEFT JOIN CODE ON CODE = CITIZENSHIP AND CATEGORY = 'NAT' 
                            LEFT JOIN IRAS_NAT_2007 ON IRAS_NAT_2007.NATIONALITY = CODE.[DESC]
                            WHERE EMP_CODE IN('" + sEmployeeList + @"') ";
                            break;
                        }
                }

                dataTable = idbms.OpenTable(sql);
                var listData = dataTable.ToList<Models.IrasIr21.DB.FamilyModel>().Cast<IFamilyModel>().ToList();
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
