/*
 * Reads OUTDSK_UI settings for an OutDisk code. One method copies a single component's value onto
 * the given OutDisk. The other turns every row for the code into its own OutDisk carrying a label,
 * a component and a combo entry. Both return whether any row matched and raise DbConnect's ErrMsg
 * as an exception.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class OutDiskUiDAL
    {
        public const string Tablename = "OUTDSK_UI";
        private Dictionary<string, object> _param;

        /// <summary>
        /// Load OUTDSK_UI to get Component Value
        /// </summary>
        /// <param name="outDisk"></param>
        public bool LoadComponentValuebyCodeandComponent(ref OutDisk outDisk, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            var sql = @"SELECT COMPONENTVALUE FROM OUTDSK_UI WHERE CODE=@Code AND COMPONENT=@Component";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // outDisk.Component must already be set, because its CODE is read here to build the
            // parameters.
            _param = new Dictionary<string, object>() {
                                                    {dbconn.ParamSyntax + "Code", outDisk.Code},
                                                    {dbconn.ParamSyntax + "Component", outDisk.Component.CODE}
                                                    };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, _param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                {
                    // If the code and component pair matches several rows, only the first is used;
                    // its COMPONENTVALUE goes into Component.Description and the rest of outDisk
                    // is left as it was.
                    outDisk.Component.Description = dt.Rows[0][0].ToString();

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Load OUTDSK_UI to get Component Value with ComboList
        /// </summary>
        /// <param name="outDisk"></param>
        /// <param name="outDisks"></param>
        public bool LoadbyCode(OutDisk outDisk, out List<OutDisk> outDisks, DbConnect dbconn)
        {
            var dt = new DataTable();

            var sql = @"SELECT Component, LABELTEXT, COMPONENTVALUE, COMBOLIST, COMBOVALUE FROM OUTDSK_UI WHERE CODE=@Code ORDER BY COMPONENT";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            _param = new Dictionary<string, object>() {
                                                    {dbconn.ParamSyntax + "Code", outDisk.Code}
                                                    };
            try
            {
                // The list is created fresh on each call; when the code has no rows, it stays
                // empty and the method returns false.
                outDisks = new List<OutDisk>();
                dbconn.FillTable(sql, dbconn.dbTrans, dt, _param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                {
                    // Builds one OutDisk per row in COMPONENT order, each taking Code from the
                    // input. COMBOVALUE and COMBOLIST become Combo's CODE and Description,
                    // Component and COMPONENTVALUE become Component's CODE and Description, and
                    // LABELTEXT fills LabelText. The names "Component" and "LabelText" differ in
                    // case from the selected columns, but DataRow name lookup falls back to a
                    // case-insensitive match, so they still resolve.
                    outDisks.AddRange(dt.Rows.Cast<DataRow>().Select(rows => new OutDisk
                    {
                        Code = outDisk.Code,
                        Combo = new Code
                        {
                            CODE = rows["COMBOVALUE"].ToString(),
                            Description = rows["COMBOLIST"].ToString()
                        },
                        Component = new Code
                        {
                            CODE = rows["Component"].ToString(),
                            Description = rows["COMPONENTVALUE"].ToString()
                        },
                        LabelText = rows["LabelText"].ToString(),
                    }));

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
