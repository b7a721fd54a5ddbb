/*
 * Reads setup data used for IR21 processing: ePayroll parameters from E_SETUP0, the payer ID for a
 * year, a company's registration number and name, and the IR21 contact fields. Each method builds
 * its SELECT for the UnKnown repository type and passes it to the IDBMS instance's OpenTable,
 * returning the resulting DataTable. The year and company code come from the ICommonClassModel and
 * are quoted through SqlText before being placed in the statement.
 */
using System;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.IrasIr21.Models;

namespace IEpayroll.Helpers.IrasIr21
{
    public class SetupHelper
    {
        public System.Data.DataTable LoadESetup(IDBMS idbms)
        {
            string tableSql = string.Empty;
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.UnKnown:
                        // The square brackets quote VALUE as a column name, since VALUE is also an
                        // SQL keyword.
                        tableSql = "SELECT PARAM, [VALUE], MEMO, DESCR, SUB_CATEGORY FROM E_SETUP0 WHERE CATEGORY='ePayroll'";
                        break;
                    case RepositoryType.Advantage:
                        break;
                }

                table = idbms.OpenTable(tableSql, null,null);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return table;
        }

        /// <summary>
        /// Returns PAYER_ID rows for the year in itemModel.sYear. The year is placed inside quotes
        /// as a text literal after SqlText doubles any quotes it contains.
        /// </summary>
        public System.Data.DataTable LoadIr8aPara(IDBMS idbms, ICommonClassModel itemModel)
        {
            string tableSql = string.Empty;
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.UnKnown:
                        tableSql = "SELECT PAYER_ID FROM IR8APARA WHERE [Year] = '" + SqlText(itemModel.sYear) + "'";
                        break;
                    case RepositoryType.Advantage:
                        break;
                }

                table = idbms.OpenTable(tableSql, null, null);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return table;
        }

        /// <summary>
        /// Looks up the company named by itemModel.sCompanyCode. A code with no matching row yields
        /// an empty table.
        /// </summary>
        public System.Data.DataTable LoadCompanies(IDBMS idbms, ICommonClassModel itemModel)
        {
            string tableSql = string.Empty;
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.UnKnown:
                        tableSql = "SELECT RegistrationNumber, CompanyName FROM Companies WHERE [CompanyCode] = '" + SqlText(itemModel.sCompanyCode) + "'";
                        break;
                    case RepositoryType.Advantage:
                        break;
                }

                table = idbms.OpenTable(tableSql, null, null);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return table;
        }

        /// <summary>
        /// Reads TELEPHONE, AUTHORISED_PERSON and EMAIL from every IR21PARAM row with no filter, so
        /// callers choose which row to use when there is more than one.
        /// </summary>
        public System.Data.DataTable LoadIr21Param(IDBMS idbms)
        {
            string tableSql = string.Empty;
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.UnKnown:
                        tableSql = "SELECT TELEPHONE, AUTHORISED_PERSON, EMAIL FROM IR21PARAM ";
                        break;
                    case RepositoryType.Advantage:
                        break;
                }

                table = idbms.OpenTable(tableSql, null, null);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return table;
        }

        /// <summary>
        /// Uses the same quoting as the bonus helper: each single quote becomes two and null
        /// becomes an empty string. For example, company code A'B becomes A''B inside the literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

    }
}
