/*
 * Reads and updates benefit-in-kind rows in the IRDX8A table, and the REVISION column of matching
 * IR8A_ADJ rows, through a caller-supplied DbConnect and its dbTrans. Every method follows one
 * pattern. It writes SQL with @ placeholders and swaps each @ for dbconn.ParamSyntax. It builds a
 * dictionary whose keys use the same prefix, runs the statement, and raises a non-blank
 * dbconn.ErrMsg as an exception. The Load methods filter by employee code, year, batch indicator
 * and company code. UpdateIRDX8A targets one row by ID, and UpdateIR8AADJ uses the same key as
 * LoadIr8AAdjustment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ValueInKindDAL
    {
        public const string tablename = "IRDX8A";
        public const string tablenameAdj = "IR8A_ADJ";
        /// <summary>
        /// Shared by the two Update methods, which rebuild it on each call and set it to null in
        /// finally; the Load methods declare a local of the same name instead.
        /// </summary>
        private Dictionary<String, Object> param;

        public ValueInKindDAL()
        {
        }

        /// <summary>
        /// Returns the IRDX8A rows matching all five key values of obj, including REC_ID; the table
        /// is created here, so a caller gets a DataTable, possibly with no rows, unless an
        /// exception is thrown.
        /// </summary>
        public DataTable LoadIrdx8AByEmpNoAndYear(IRDX8A_OBJ obj, DbConnect dbconn)
        {
            // This local hides the param field, so this method leaves the shared dictionary alone.
            Dictionary<String, Object> param = new Dictionary<string, object>();
            DataTable tbl = new DataTable();
            try
            {
                String sql =
                    @"SELECT EMPCODE, 
 YEAR, 
 REC_ID, 
 OCCP_FROM, 
 OCCP_TO, 
 NO_OF_DAY, 
 ADDR1, 
 ADDR2, 
 ADDR3, 
 POSTAL, 
 FURNITURE_INDICATOR, 
 NO_OF_EMP_SHARE, 
 VALUE_OF_FURNITURE, 
 AV_RENT_EMPLOYER, 
 FURNITURE_VALUE, 
 FURNITURE_RENT, 
 AV_RENT_EMPLOYEE, 
 RESIDENCE_VALUE, 
 PUBLICUTILITIES, 
 PAGER, 
 GOLFBAG, 
 SERVANT, 
 UPKEEP, 
 TEL, 
 SUITCASE, 
 CAMERA, 
 DRIVER, 
 OTHER_CPFER, 
 RECORD_INDICATOR, 
 OTHER_CPFEE, 
 ID_TYPE, 
 REVISION, 
 ID FROM IRDX8A WHERE EMPCODE = @EMPCODE AND [YEAR]=@YEAR
 AND REC_ID=@REC_ID AND BATCH_IND=@BATCH_IND AND COMPANYCODE=@COMPANYCODE";

                // Rewrites every @ in the text with the provider's parameter prefix so the
                // placeholders match the dictionary keys built next; with a prefix of ':' for
                // example, [YEAR]=@YEAR becomes [YEAR]=:YEAR and is bound from the key ':YEAR'.
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<String, Object>
                {
                    {dbconn.ParamSyntax + "EMPCODE", obj.EMPCODE},
                    {dbconn.ParamSyntax + "YEAR", obj.YEAR},
                    {dbconn.ParamSyntax + "REC_ID", obj.REC_ID},
                    {dbconn.ParamSyntax + "BATCH_IND", obj.BATCH_IND},
                    {dbconn.ParamSyntax + "COMPANYCODE", obj.COMPANYCODE}
                };
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                // DbConnect reports failure through ErrMsg rather than by throwing, so a message
                // that is still non-blank after trimming is raised here as an exception carrying
                // that text.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return tbl;
        }

        /// <summary>
        /// Overwrites the row whose ID equals obj.ID, and REC_ID is among the columns set; columns
        /// left out of the SET list, such as EMPCODE and YEAR, keep their stored values, and an
        /// unmatched ID changes nothing.
        /// </summary>
        public void UpdateIRDX8A(IRDX8A_OBJ obj, DbConnect dbconn)
        {
            string sql = @"UPDATE IRDX8A SET REC_ID=@REC_ID,
 OCCP_FROM=@OCCP_FROM,
 OCCP_TO=@OCCP_TO,
 NO_OF_DAY=@NO_OF_DAY,
 ADDR1=@ADDR1,
 ADDR2=@ADDR2,
 ADDR3=@ADDR3,
 POSTAL=@POSTAL,
 FURNITURE_INDICATOR=@FURNITURE_INDICATOR,
 NO_OF_EMP_SHARE=@NO_OF_EMP_SHARE,
 VALUE_OF_FURNITURE=@VALUE_OF_FURNITURE,
 AV_RENT_EMPLOYER=@AV_RENT_EMPLOYER,
 FURNITURE_VALUE=@FURNITURE_VALUE,
 FURNITURE_RENT=@FURNITURE_RENT,
 AV_RENT_EMPLOYEE=@AV_RENT_EMPLOYEE,
 RESIDENCE_VALUE=@RESIDENCE_VALUE,
 PUBLICUTILITIES=@PUBLICUTILITIES,
 PAGER=@PAGER,
 GOLFBAG=@GOLFBAG,
 SERVANT=@SERVANT,
 UPKEEP=@UPKEEP,
 TEL=@TEL,
 SUITCASE=@SUITCASE,
 CAMERA=@CAMERA,
 RECORD_INDICATOR=@RECORD_INDICATOR,
 ID_TYPE=@ID_TYPE,
 REVISION=@REVISION,
 DRIVER=@DRIVER WHERE ID=@ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Each key has to match a placeholder after the prefix swap; the two occupancy dates
            // are added separately below because they need null handling.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID", obj.ID},
                {dbconn.ParamSyntax + "REC_ID", obj.REC_ID},
                {dbconn.ParamSyntax + "NO_OF_DAY", obj.NO_OF_DAY},
                {dbconn.ParamSyntax + "ADDR1", obj.ADDR1},
                {dbconn.ParamSyntax + "ADDR2", obj.ADDR2},
                {dbconn.ParamSyntax + "ADDR3", obj.ADDR3},
                {dbconn.ParamSyntax + "POSTAL", obj.POSTAL},
                {dbconn.ParamSyntax + "FURNITURE_INDICATOR", obj.FURNITURE_INDICATOR},
                {dbconn.ParamSyntax + "NO_OF_EMP_SHARE", obj.NO_OF_EMP_SHARE},
                {dbconn.ParamSyntax + "VALUE_OF_FURNITURE", obj.VALUE_OF_FURNITURE},
                {dbconn.ParamSyntax + "AV_RENT_EMPLOYER", obj.AV_RENT_EMPLOYER},
                {dbconn.ParamSyntax + "FURNITURE_VALUE", obj.FURNITURE_VALUE},
                {dbconn.ParamSyntax + "FURNITURE_RENT", obj.FURNITURE_RENT},
                {dbconn.ParamSyntax + "AV_RENT_EMPLOYEE", obj.AV_RENT_EMPLOYEE},
                {dbconn.ParamSyntax + "RESIDENCE_VALUE", obj.RESIDENCE_VALUE},
                {dbconn.ParamSyntax + "PUBLICUTILITIES", obj.PUBLICUTILITIES},
                {dbconn.ParamSyntax + "PAGER", obj.PAGER},
                {dbconn.ParamSyntax + "GOLFBAG", obj.GOLFBAG},
                {dbconn.ParamSyntax + "SERVANT", obj.SERVANT},
                {dbconn.ParamSyntax + "UPKEEP", obj.UPKEEP},
                {dbconn.ParamSyntax + "TEL", obj.TEL},
                {dbconn.ParamSyntax + "SUITCASE", obj.SUITCASE},
                {dbconn.ParamSyntax + "CAMERA", obj.CAMERA},
                {dbconn.ParamSyntax + "RECORD_INDICATOR", obj.RECORD_INDICATOR},
                {dbconn.ParamSyntax + "ID_TYPE", obj.ID_TYPE},
                {dbconn.ParamSyntax + "DRIVER", obj.DRIVER},
                {dbconn.ParamSyntax + "REVISION", obj.REVISION}
            };

            // DateTime.MinValue, the default of an unassigned DateTime, marks an unset date, so it
            // is written as database NULL; an object whose OCCP_TO was never set stores NULL in
            // OCCP_TO.
            if (obj.OCCP_FROM == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "OCCP_FROM", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "OCCP_FROM", obj.OCCP_FROM);

            if (obj.OCCP_TO == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "OCCP_TO", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "OCCP_TO", obj.OCCP_TO);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                // Clears the shared dictionary so the next call builds a fresh one.
                param = null;
            }

        }

        /// <summary>
        /// Sets REVISION on every IR8A_ADJ row matching employee, IRYEAR, TYPE, batch indicator and
        /// company code; the filter does not use ID, so all matching rows change, and zero matches
        /// change nothing without an error.
        /// </summary>
        public void UpdateIR8AADJ(IR8A_ADJ_OBJ obj, DbConnect dbconn)
        {
            string sql = @"UPDATE IR8A_ADJ SET REVISION=@REVISION 
 WHERE EMPCODE = @EMPCODE AND [IRYEAR]=@IRYEAR
 AND TYPE=@TYPE AND BATCH_IND=@BATCH_IND AND COMPANYCODE=@COMPANYCODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE", obj.EMPCODE},
                {dbconn.ParamSyntax + "IRYEAR", obj.IRYEAR},
                {dbconn.ParamSyntax + "TYPE", obj.TYPE},
                {dbconn.ParamSyntax + "BATCH_IND", obj.BATCH_IND},
                {dbconn.ParamSyntax + "COMPANYCODE", obj.COMPANYCODE},
                {dbconn.ParamSyntax + "REVISION", obj.REVISION}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Returns every column of the IR8A_ADJ rows matching the same five-value key that
        /// UpdateIR8AADJ filters on.
        /// </summary>
        public DataTable LoadIr8AAdjustment(IR8A_ADJ_OBJ obj, DbConnect dbconn)
        {
            Dictionary<String, Object> param = new Dictionary<string, object>();
            DataTable tbl = new DataTable();
            try
            {
                String sql =
                    @"SELECT * FROM IR8A_ADJ WHERE EMPCODE = @EMPCODE AND [IRYEAR]=@IRYEAR
 AND TYPE=@TYPE AND BATCH_IND=@BATCH_IND AND COMPANYCODE=@COMPANYCODE";

                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<String, Object>
                {
                    {dbconn.ParamSyntax + "EMPCODE", obj.EMPCODE},
                    {dbconn.ParamSyntax + "IRYEAR", obj.IRYEAR},
                    {dbconn.ParamSyntax + "TYPE", obj.TYPE},
                    {dbconn.ParamSyntax + "BATCH_IND", obj.BATCH_IND},
                    {dbconn.ParamSyntax + "COMPANYCODE", obj.COMPANYCODE}
                };
                // The table starts empty with no columns, so its schema comes from the query
                // result.
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

            return tbl;
        }

    }
}
