/*
 * Reads and writes the COSTCTR rows that split an employee's cost across cost centres and
 * departments per period, always through a DbConnect passed in by the caller. Most methods write
 * SQL with '@' placeholders, rewrite every '@' to dbconn.ParamSyntax, build a dictionary whose
 * keys carry the same prefix, and run the statement on dbconn.dbTrans so the work joins the
 * caller's open transaction. After a call the wrapper's ErrMsg is trimmed and, when not blank,
 * raised as an exception. Many methods share the private param field, rebuilding it per call and
 * clearing it in finally. A few methods use a local dictionary with bare keys instead, and
 * AddEmpNoParameters expands a quote-comma-quote list of employee numbers into numbered
 * parameters.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{

    /// <summary>
    /// This class provides the means to access the underlying table instance of tablename.
    /// </summary>
    public class EmployeeCostCentreDAL
    {
        /// <summary>
        /// Parameter set of the call in progress; most methods assign a new dictionary here and set
        /// it back to null in finally, while UpdateCostCenterFromGlobalChange declares a local of
        /// the same name that hides this field.
        /// </summary>
        private Dictionary<string, object> param;

        /// <summary>
        /// Every query in this class names COSTCTR literally rather than reading this constant, so
        /// editing the constant alone retargets none of them.
        /// </summary>
        public const string tablename = "COSTCTR";

        #region Constructors

        public EmployeeCostCentreDAL()
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// Insert EmpCostCentre.
        /// </summary>
        /// <param name="empcost">The <see cref="EmployeeCostCentre" /> data to insert.</param>
        /// <param name="dbconn">Database Connection</param>
        public void Insert(EmployeeCostCentre empcost, DbConnect dbconn)
        {
            // Classification is the one switch for all six grouping columns: when its Value is not
            // null, classification, division, category, section, occupation and company are all
            // written; when it is null, none of them are listed and the table's column defaults
            // apply.
            bool PresetCost = false;
            if (empcost.Classification.Value != null)
            {
                PresetCost = true;
            }

            // The optional columns and their placeholders are spliced in by the same flag, so
            // names and values stay in matching order; with PresetCost false the statement has
            // five columns and five placeholders, with it true eleven of each.
            string insert = @"INSERT INTO COSTCTR
(
[EMPCODE],
[PERIOD],
[COST_CENTRE],
[DEPARTMENT]," + (PresetCost ? "[CLASSIFICATION],[DIVISION],[CATEGORY],[SECTION],[OCCUPATION],[COMPANY]," : "") + @"
[D_PERCENT]
)
Values
( 
@EMPCODE,
@PERIOD,
@COST_CENTRE,
@DEPARTMENT," + (PresetCost ? "@CLASSIFICATION,@DIVISION,@CATEGORY,@SECTION,@OCCUPATION,@COMPANY," : "") + @"
@D_PERCENT
)";

            // Replacing every '@' with the provider prefix, and building each key from that same
            // prefix, keeps placeholder and key identical whatever ParamSyntax is; any literal '@'
            // in the SQL text would be rewritten too.
            insert = insert.Replace("@", dbconn.ParamSyntax);

            // Base values present in both statement shapes; D_PERCENT holds the row's share, which
            // CheckAllocate compares against 100.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No},
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value},
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre.Value},
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value},
                { dbconn.ParamSyntax + "D_PERCENT", empcost.percent},
            };
            // The six extra keys are added only when the statement contains their placeholders, so
            // the parameter set and the SQL always agree.
            if (PresetCost)
            {
                param.Add(dbconn.ParamSyntax + "CLASSIFICATION", empcost.Classification.Value);
                param.Add(dbconn.ParamSyntax + "DIVISION", empcost.Division.Value);
                param.Add(dbconn.ParamSyntax + "CATEGORY", empcost.Category.Value);
                param.Add(dbconn.ParamSyntax + "SECTION", empcost.Section.Value);
                param.Add(dbconn.ParamSyntax + "OCCUPATION", empcost.Occupation.Value);
                param.Add(dbconn.ParamSyntax + "COMPANY", empcost.Company.Value);
            }

            try
            {
                // Running on dbconn.dbTrans makes the insert commit or roll back with the caller's
                // transaction.
                dbconn.ExecuteNonQuery(insert, dbconn.dbTrans, param);
                // ErrMsg is trimmed before the check, so it must not be null here or Trim throws
                // NullReferenceException; a message made only of spaces counts as success.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
                }
            }
            catch (Exception ex)
            {
                // No rollback happens in this class; the exception goes to the caller, who owns
                // dbTrans and decides what to undo.
                throw ex;
            }
            finally
            {
                // The finally block clears the field on success and on failure alike.
                param = null;
            }
        }

        //update to take care of null category issue for bulk select of categories
        public void Insert_AllCategories(EmployeeCostCentre empcost, DbConnect dbconn)
        {

            // Unlike Insert, this always lists all six grouping columns, so a null Category or any
            // other null Value is handed to DbConnect as a parameter value instead of the column
            // being left out of the statement.
            string insert = @"INSERT INTO COSTCTR
(
[EMPCODE],
[PERIOD],
[COST_CENTRE],
[DEPARTMENT],
CLASSIFICATION, CATEGORY, DIVISION, SECTION, OCCUPATION, COMPANY, 
[D_PERCENT]
)
Values
( 
@EMPCODE,
@PERIOD,
@COST_CENTRE,
@DEPARTMENT,
@CLASSIFICATION, @CATEGORY, @DIVISION, @SECTION, @OCCUPATION, @COMPANY, 
@D_PERCENT
)";

            insert = insert.Replace("@", dbconn.ParamSyntax);

            // Eleven keys, one for each placeholder in the statement above.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No},
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value},
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre.Value},
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value},
                { dbconn.ParamSyntax + "CLASSIFICATION", empcost.Classification.Value},
                { dbconn.ParamSyntax + "CATEGORY", empcost.Category.Value},
                { dbconn.ParamSyntax + "DIVISION", empcost.Division.Value},
                { dbconn.ParamSyntax + "SECTION", empcost.Section.Value},
                { dbconn.ParamSyntax + "OCCUPATION", empcost.Occupation.Value},
                { dbconn.ParamSyntax + "COMPANY", empcost.Company.Value},
                { dbconn.ParamSyntax + "D_PERCENT", empcost.percent},
            };
            try
            {
                dbconn.ExecuteNonQuery(insert, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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
        /// update EmpCostCentre.
        /// </summary>
        /// <param name="empcost">The <see cref="EmployeeCostCentre" /> data to update.</param>
        /// <param name="dbconn">Database Connection</param>
        public void UpdateCostCtrl(EmployeeCostCentre empcost, DbConnect dbconn)
        {
            // Same switch as Insert: with a null Classification the six grouping columns keep
            // their stored values rather than being overwritten.
            bool PresetCost = false;
            if (empcost.Classification.Value != null)
            {
                PresetCost = true;
            }

            // Rows are matched on period, employee and percent together, so D_PERCENT acts as part
            // of the key and cannot be changed here; if an employee has two rows at 50 in one
            // period, both receive the new cost centre and department.
            string update = @"UPDATE COSTCTR SET 
COST_CENTRE = @COST_CENTRE, 
DEPARTMENT = @DEPARTMENT " + (PresetCost ? @"
,[CLASSIFICATION]=@CLASSIFICATION,[DIVISION]=@DIVISION,[CATEGORY]=@CATEGORY,[SECTION]=@SECTION,[OCCUPATION]=@OCCUPATION,[COMPANY]=@COMPANY" : "") + @"
WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE AND D_PERCENT=@D_PERCENT";

            update = update.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No},
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value},
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre.Value},
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value},
                { dbconn.ParamSyntax + "D_PERCENT", empcost.percent}
            };
            if (PresetCost)
            {
                param.Add(dbconn.ParamSyntax + "CLASSIFICATION", empcost.Classification.Value);
                param.Add(dbconn.ParamSyntax + "DIVISION", empcost.Division.Value);
                param.Add(dbconn.ParamSyntax + "CATEGORY", empcost.Category.Value);
                param.Add(dbconn.ParamSyntax + "SECTION", empcost.Section.Value);
                param.Add(dbconn.ParamSyntax + "OCCUPATION", empcost.Occupation.Value);
                param.Add(dbconn.ParamSyntax + "COMPANY", empcost.Company.Value);
            }

            try
            {
                dbconn.ExecuteNonQuery(update, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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
        /// update EmpCostCentre.
        /// </summary>
        /// <param name="empcost">The <see cref="EmployeeCostCentre" /> data to update.</param>
        /// <param name="dbconn">Database Connection</param>
        public void UpdateCostCtrlByID(EmployeeCostCentre empcost, int ID, DbConnect dbconn)
        {
            // Targets a single row by its ID column, which lets D_PERCENT be rewritten as well;
            // the employee and period inside empcost are not read.
            bool PresetCost = false;
            if (empcost.Classification.Value != null)
            {
                PresetCost = true;
            }

            string update = @"UPDATE COSTCTR SET 
COST_CENTRE = @COST_CENTRE, 
DEPARTMENT = @DEPARTMENT,D_PERCENT=@D_PERCENT " + (PresetCost ? @"
,[CLASSIFICATION]=@CLASSIFICATION,[DIVISION]=@DIVISION,[CATEGORY]=@CATEGORY,[SECTION]=@SECTION,[OCCUPATION]=@OCCUPATION,[COMPANY]=@COMPANY" : "") + @"
WHERE ID=@ID";

            update = update.Replace("@", dbconn.ParamSyntax);

            // EMPCODE and PERIOD are absent because this statement neither sets nor filters on
            // them.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "ID", ID},
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre.Value},
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value},
                { dbconn.ParamSyntax + "D_PERCENT", empcost.percent}
            };
            if (PresetCost)
            {
                param.Add(dbconn.ParamSyntax + "CLASSIFICATION", empcost.Classification.Value);
                param.Add(dbconn.ParamSyntax + "DIVISION", empcost.Division.Value);
                param.Add(dbconn.ParamSyntax + "CATEGORY", empcost.Category.Value);
                param.Add(dbconn.ParamSyntax + "SECTION", empcost.Section.Value);
                param.Add(dbconn.ParamSyntax + "OCCUPATION", empcost.Occupation.Value);
                param.Add(dbconn.ParamSyntax + "COMPANY", empcost.Company.Value);
            }

            try
            {
                dbconn.ExecuteNonQuery(update, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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
        /// update EmpCostCentre.
        /// </summary>
        /// <param name="allowance">The <see cref="Allowance" /> data to update.</param>
        /// <param name="dbconn">Database Connection</param>
        public void Update(Allowance allowance, DbConnect dbconn)
        {
            // Placeholder names differ from column names (for example @PptCode fills RPTCODE), so
            // the dictionary below has to be matched to the placeholders, not to the columns.
            string update = @"UPDATE COSTCTR
 SET
[ALLOW_CODE] = @AllowCode,
[DESC] = @Desc,
[IS_TAX] = @Tax,
[GL_IDENTIFIER] = @Identifier,
[GROUPCODE] = @GroupCode,
[RPTCODE] = @PptCode,
[BACKALLOW] = @BackAllow,
[IS_FUND] = @Fund,
[BFIELD] = @BField,
[IS_GROSS_RATEPAY] = @GrossRatepay,
[IS_GROSS] = @Gross,
[CROSS_RATE] = @CrossRate,
[RATE] = @Rate,
[IS_DEDUCTION] = @IsDeduction,
[DAYRATE_FMLR_CODE] = @DayrateFmlCode,
[CALC_TYPE] = @CalcType,
[RATE_TYPE] = @RateType,
[FACTOR_UNIT] = @FactorUnit,
[MULTI_CURR] = @MultiCurr,
[IS_HOURLY_WAGE] = @IsHourlyWage,
[IS_CUSTOM] = @Custom,
[IS_RECURRING] = @Recurring,
[IS_GRP] = @Grp,
[IS_MSO] = @Mso,
[IS_NPITEM] = @Npitem,
[IS_NPL] = @Npl,
[IS_NSP] = @Nsp,
[IS_SHIFT] = @Shift,
[IS_OT] = @Ot,
[IS_UNION] = @Union,
[IS_VOL] = @Vol,
[IS_PRORATE] = @Prorate
WHERE  ID = @Id ";

            update = update.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "AllowCode", allowance.Code},
                { dbconn.ParamSyntax + "Desc", allowance.Desc},
                { dbconn.ParamSyntax + "Tax", allowance.Tax},
                { dbconn.ParamSyntax + "Identifier", allowance.GLIdentifier},
                { dbconn.ParamSyntax + "GroupCode", allowance.GroupCode},
                { dbconn.ParamSyntax + "PptCode", allowance.RptCode},
                { dbconn.ParamSyntax + "BackAllow", allowance.BankAllow},
                { dbconn.ParamSyntax + "Fund", allowance.Fund},
                { dbconn.ParamSyntax + "BField", allowance.BField.Value},
                { dbconn.ParamSyntax + "GrossRatepay", allowance.GrossRatePay.Value},
                { dbconn.ParamSyntax + "Gross", allowance.Gross},
                { dbconn.ParamSyntax + "CrossRate", allowance.CrossRate.Value},
                { dbconn.ParamSyntax + "Rate", allowance.Rate},
                { dbconn.ParamSyntax + "IsDeduction", allowance.Deduction},
                { dbconn.ParamSyntax + "DayrateFmlCode", allowance.DayrateFmlyCode.Value},
                { dbconn.ParamSyntax + "CalcType", allowance.CalcType},
                { dbconn.ParamSyntax + "RateType", allowance.RateType},
                { dbconn.ParamSyntax + "FactorUnit", allowance.FactorUnit},
                { dbconn.ParamSyntax + "MultiCurr", allowance.MultiCurrency.Value},
                { dbconn.ParamSyntax + "IsHourlyWage", allowance.HourlyWage},
                { dbconn.ParamSyntax + "Custom", allowance.Custom},
                { dbconn.ParamSyntax + "Recurring", allowance.Recurring},
                { dbconn.ParamSyntax + "Grp", allowance.GRP},
                { dbconn.ParamSyntax + "Mso", allowance.MSO},
                { dbconn.ParamSyntax + "Npitem", allowance.NPItem},
                { dbconn.ParamSyntax + "Npl", allowance.NPL},
                { dbconn.ParamSyntax + "Nsp", allowance.NSP},
                { dbconn.ParamSyntax + "Shift", allowance.Shift},
                { dbconn.ParamSyntax + "Ot", allowance.OT},
                { dbconn.ParamSyntax + "Union", allowance.Union},
                { dbconn.ParamSyntax + "Vol", allowance.VOL},
                { dbconn.ParamSyntax + "Prorate", allowance.Prorate},
                { dbconn.ParamSyntax + "ID", allowance.AutoID},
            };

            try
            {
                dbconn.ExecuteNonQuery(update, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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
        /// Delete EmpCostCentre.
        /// </summary>
        /// <param name="empcost">The <see cref="EmployeeCostCentre" /> data to delete.</param>
        /// <param name="dbconn">Database Connection</param>
        public void Delete(EmployeeCostCentre empcost, DbConnect dbconn)
        {
            // Removes all rows of the employee in that period, every split at once, not a single
            // allocation.
            string delete = @"DELETE
FROM COSTCTR
WHERE
EMPCODE=@EMPCODE
AND
PERIOD=@PERIOD";

            delete = delete.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No},
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value},
            };

            try
            {
                dbconn.ExecuteNonQuery(delete, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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
        /// To Load DataTable by EmpNo and Period.
        /// </summary>
        /// <param name="empcost">The <see cref="EmployeeCostCentre" /> data to select.</param>
        /// <param name="dbconn">Database Connection</param>
        public DataTable LoadByEmpNoAndPeriod(EmployeeCostCentre empcost, DbConnect dbconn)
        {
            // COSTCTR is inner-joined to CODE rows of category 'CST', so an allocation whose cost
            // centre has no such CODE entry is left out and [DESC] comes from CODE. Callers read
            // D_PERCENT under the alias PERCENT and COST_CENTRE under the alias COSTCENTRE.
            // CATEGORY is qualified with COSTCTR because CODE has its own CATEGORY column used in
            // the filter.
            string select = @"SELECT
EMPCODE,
PERIOD,
COST_CENTRE COSTCENTRE,
[DESC],
D_PERCENT
[PERCENT],
COSTCTR.DEPARTMENT,
CLASSIFICATION, COSTCTR.CATEGORY, DIVISION, SECTION, OCCUPATION, COMPANY, 
MAN_DAYS,COSTCTR.ID 
FROM COSTCTR,
CODE
WHERE
COST_CENTRE=CODE
AND
CODE.CATEGORY='CST'
AND
EMPCODE=@EMPCODE
AND
PERIOD=@PERIOD";

            select = select.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No},
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value},
            };


            // FillTable loads its rows into this table in place, and the same table is returned.
            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(select, dbconn.dbTrans, dtbl, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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

            return dtbl;
        }

        public DataTable LoadCostCentreByFilter(EmployeeCostCentre empcost, DbConnect dbconn)
        {
            // Each code column becomes the text "CODE (DESC)", both parts right-trimmed, through a
            // correlated subquery on CODE for that column's category. Cost centre and department
            // are not wrapped in ISNULL, so they come back NULL when no CODE entry matches, while
            // the other six fall back to an empty string. DISTINCT merges rows that render
            // identically.
            string sql = @"SELECT DISTINCT
E.EMP_NAME, C.PERIOD, C.EMPCODE,
(
SELECT
RTRIM(CODE) + ' (' + RTRIM([DESC]) + ')'
FROM CODE
WHERE
CODE.CODE = C.COST_CENTRE
AND
CODE.CATEGORY = 'CST'
) as COST_CENTRE,
(
SELECT
RTRIM(CODE) + ' (' + RTRIM([DESC]) + ')'
FROM CODE
WHERE
CODE.CODE = C.DEPARTMENT
AND
CODE.CATEGORY = 'DEP') as DEPARTMENT,
ISNULL((
SELECT
RTRIM(CODE) + ' (' + RTRIM([DESC]) + ')'
FROM CODE
WHERE
CODE.CODE = C.CLASSIFICATION
AND
CODE.CATEGORY = 'CLS'), '') as CLASSIFICATION,
ISNULL((
SELECT
RTRIM(CODE) + ' (' + RTRIM([DESC]) + ')'
FROM CODE
WHERE
CODE.CODE = C.CATEGORY
AND
CODE.CATEGORY = 'CAT'), '') as CATEGORY,
ISNULL((
SELECT
RTRIM(CODE) + ' (' + RTRIM([DESC]) + ')'
FROM CODE
WHERE
CODE.CODE = C.DIVISION
AND
CODE.CATEGORY = 'DIV'), '') as DIVISION,
ISNULL((
SELECT
RTRIM(CODE) + ' (' + RTRIM([DESC]) + ')'
FROM CODE
WHERE
CODE.CODE = C.SECTION
AND
CODE.CATEGORY = 'SEC'), '') as SECTION,
ISNULL((
SELECT
RTRIM(CODE) + ' (' + RTRIM([DESC]) + ')'
FROM CODE
WHERE
CODE.CODE = C.OCCUPATION
AND
CODE.CATEGORY = 'OCU'), '') as OCCUPATION,
ISNULL((
SELECT
RTRIM(CODE) + ' (' + RTRIM([DESC]) + ')'
FROM CODE
WHERE
CODE.CODE = C.COMPANY
AND
CODE.CATEGORY = 'COM'), '') as COMPANY,
C.D_PERCENT
FROM EMPLOYEE E,
COSTCTR C
WHERE
E.EMP_NO = C.EMPCODE
AND
C.EMPCODE IN
(
{EmpNoList}
)
AND
C.PERIOD IN
(
{Period}
)
ORDER BY 
" + empcost.ReportUtility.GroupBy1;

            sql = sql.Replace("{EmpNoList}", empcost.Employee.No);
            sql = sql.Replace("{Period}", empcost.periodstring);

            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dtbl);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }

            return dtbl;
        }

        /// <summary>
        /// Load Cost Centre DataTable by EmpNo and Period.
        /// </summary>
        /// <param name="empcost">The <see cref="EmployeeCostCentre" /> data to select.</param>
        /// <param name="dbconn">Database Connection</param>
        public DataTable LoadCostCentreByEmpNoAndPeriod(EmployeeCostCentre empcost, DbConnect dbconn)
        {
            // Same employee and period filter as LoadByEmpNoAndPeriod, but with no CODE join: it
            // returns every COSTCTR column, including rows whose cost centre has no CODE entry.
            string sql = @"SELECT * FROM COSTCTR WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No},
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value},
            };

            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dtbl, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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

            return dtbl;
        }

        public DataTable CheckAllocate(EmployeeCostCentre empcost, DbConnect dbconn)
        {
            // Returns each period in the inclusive range in which the employee has at least one
            // row whose D_PERCENT is not exactly 100. A period split 60 and 40 is returned because
            // neither row equals 100. An empty table means every row in the range is at 100, or
            // there are no rows.
            string sql = @"SELECT PERIOD FROM COSTCTR WHERE D_PERCENT <> 100 AND EMPCODE = @EMPCODE AND PERIOD BETWEEN @STARTPERIOD AND @ENDPERIOD GROUP BY PERIOD";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "STARTPERIOD", empcost.Periodstart},
                { dbconn.ParamSyntax + "ENDPERIOD", empcost.Periodend},
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No},
            };

            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dtbl, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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

            return dtbl;
        }

        /// <summary>
        /// To Load DataTable by EmpNo and Period. Take all Cost Center from Cost Control Table.
        /// </summary>
        /// <param name="period">The <see cref="Period" /> data to select.</param>
        /// <param name="dbconn">Database Connection</param>
        public DataTable GetCostCenterByEndPeriod(Period period, DbConnect dbconn)
        {
            // Keeps rows of TOPERIOD for employees whose last payment year is greater than
            // ENDYEAR, or whose LAST_PAYMENT_DATE is null or equals the literal in the query. An
            // employee last paid within ENDYEAR itself is excluded, because the comparison is
            // strict. The WHERE clause repeats the join condition, so cost rows with no matching
            // employee are dropped as in an inner join.
            string select = @" SELECT COSTCTR.EMPCODE, COSTCTR.PERIOD, COSTCTR.COST_CENTRE, COSTCTR.DEPARTMENT, COSTCTR.D_PERCENT, COSTCTR.MAN_DAYS
 FROM COSTCTR LEFT OUTER JOIN EMPLOYEE ON  COSTCTR.EMPCODE = EMPLOYEE.EMP_NO WHERE PERIOD = @TOPERIOD
 AND  COSTCTR.EMPCODE = EMPLOYEE.EMP_NO 
 AND (@ENDYEAR < YEAR(LAST_PAYMENT_DATE) 
 OR  (EMPLOYEE.LAST_PAYMENT_DATE IS NULL 
 OR   EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900'))";

            select = select.Replace("@", dbconn.ParamSyntax);

            // A single Period object supplies both the period text and its year.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "TOPERIOD", period.sPeriod},
                { dbconn.ParamSyntax + "ENDYEAR", period.Year},
            };


            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(select, dbconn.dbTrans, dtbl, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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

            return dtbl;
        }

        /// <summary>
        /// Delete EmpCostCentre.
        /// </summary>
        /// <param name="period">The <see cref="Period" /> data to filter.</param>
        /// <param name="dbconn">Database Connection</param>
        public void DeleteByPeriod(List<Period> period, DbConnect dbconn)
        {
            // Only the first two list items are read, as the inclusive start and end of the range,
            // and rows of every employee are deleted. A list with fewer than two items makes the
            // indexer throw ArgumentOutOfRangeException.
            string delete = @"DELETE COSTCTR WHERE PERIOD BETWEEN @FROMPERIOD2 AND @TOPERIOD2";
            delete = delete.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "FROMPERIOD2", period[0].sPeriod},
                { dbconn.ParamSyntax + "TOPERIOD2", period[1].sPeriod},
            };

            try
            {
                dbconn.ExecuteNonQuery(delete, dbconn.dbTrans, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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
        /// Unlike most methods above, the keys carry no ParamSyntax prefix and '@' is not
        /// rewritten; employee numbers become separate parameters instead of a spliced list.
        /// </summary>
        public void DeleteCostCenterByPeriod(string FromPeriod, string ToPeriod, string EmpNo, ref DbConnect dbconn)
        {
            Dictionary<string, Object> parameters = new Dictionary<string, Object>();

            // AddEmpNoParameters returns the placeholder list and also fills parameters, so it has
            // to run while the statement is being built; EmpNo "A1','B2" yields "@EMPNO0,
            // @EMPNO1".
            string delete = "DELETE COSTCTR WHERE EMPCODE IN (" + AddEmpNoParameters(EmpNo, parameters) + ") AND PERIOD BETWEEN @FROMPERIOD2 AND @TOPERIOD2";

            parameters.Add("FROMPERIOD2", FromPeriod);
            parameters.Add("TOPERIOD2", ToPeriod);

            try
            {
                dbconn.ExecuteNonQuery(delete, dbconn.dbTrans, parameters);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameters = null;
            }
        }

        /// <summary>
        /// To Load DataTable by EmpNo and Period. Take all Cost Center from Cost Control Table.
        /// </summary>
        /// <param name="sPeriod">The String <see cref="sPeriod" /> select.</param>
        /// <param name="Year">The String <see cref="Year" /> select.</param>
        /// <param name="EmpNo">The String <see cref="EmpNo" /> select.</param>
        /// <param name="dbconn">Database Connection</param>
        public DataTable GetCostCenterByEndPeriod(string sPeriod, string Year, string EmpNo, ref DbConnect dbconn)
        {
            Dictionary<string, Object> parameters = new Dictionary<string, Object>();

            // Same selection as the Period overload, narrowed to the listed employees; Year
            // arrives as a string and is compared with YEAR(...) by the database.
            string select = @" SELECT COSTCTR.EMPCODE, COSTCTR.PERIOD, COSTCTR.COST_CENTRE, COSTCTR.DEPARTMENT, COSTCTR.D_PERCENT, COSTCTR.MAN_DAYS
 FROM COSTCTR LEFT OUTER JOIN EMPLOYEE ON  COSTCTR.EMPCODE = EMPLOYEE.EMP_NO WHERE PERIOD = @TOPERIOD
 AND COSTCTR.EMPCODE = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO IN (" + AddEmpNoParameters(EmpNo, parameters) + @")
 AND (@ENDYEAR < YEAR(LAST_PAYMENT_DATE) 
 OR (EMPLOYEE.LAST_PAYMENT_DATE IS NULL 
 OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900'))";

            parameters.Add("TOPERIOD", sPeriod);
            parameters.Add("ENDYEAR", Year);

            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(select, dbconn.dbTrans, ref dtbl, parameters);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameters = null;
            }

            return dtbl;
        }

        /// <summary>
        /// To Load DataTable Cost Center By EmpNo and Period.
        /// </summary>
        /// <param name="EMP_NO">The string <see cref="EMP_NO" /> data to select.</param>
        /// <param name="period">The string <see cref="period" /> data to select.</param>
        /// <param name="dbconn">Database Connection</param>
        public DataTable GetPivotAllocateValue(string EMP_NO, string period, DbConnect dbconn)
        {
            string select = @"select * from COSTCTR where EMPCODE=@EMPCODE and PERIOD=@PERIOD";

            select = select.Replace("@", dbconn.ParamSyntax);

            // Both inputs are trimmed before binding; a null argument throws
            // NullReferenceException here, before any query runs.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", EMP_NO.ToString().Trim()},
                { dbconn.ParamSyntax + "PERIOD", period.ToString().Trim()},
            };

            try
            {
                DataTable dtbl = new DataTable();
                dbconn.FillTable(select, dbconn.dbTrans, dtbl, param);
                return dtbl;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// ADD the oCostCentre to the database.
        /// </summary>
        /// <param name="empcost">The <see cref="EmsDetailsCostCenter" /> data to insert.</param>
        /// <param name="dbconn">Database Connection</param>
        public void InsertDB(EmsDetailsCostCenter empcost, DbConnect dbconn)
        {
            // Writes only the five base columns; the grouping columns are never set by this path.
            string insert = @"INSERT INTO COSTCTR
(
[EMPCODE],
[PERIOD],
[COST_CENTRE],
[DEPARTMENT],
[D_PERCENT]
)
Values
( 
@EMPCODE,
@PERIOD,
@COST_CENTRE,
@DEPARTMENT,
@D_PERCENT
)";

            insert = insert.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                    { dbconn.ParamSyntax + "EMPCODE", empcost.EmpNo},
                    { dbconn.ParamSyntax + "PERIOD", empcost.Period},
                    { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre},
                    { dbconn.ParamSyntax + "DEPARTMENT", empcost.Department},
                    { dbconn.ParamSyntax + "D_PERCENT", empcost.Percent}
            };


            try
            {
                dbconn.ExecuteNonQuery(insert, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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
        /// Update Cost Center From Global Change.
        /// </summary>
        /// <param name="obj">The <see cref="GlobalChangeSchema" /> data to update.</param>
        /// <param name="Period">The string <see cref="Period" /> data to update.</param>
        /// <param name="dbconn">Database Connection</param>
        public void UpdateCostCenterFromGlobalChange(GlobalChangeSchema obj, string Period, DbConnect dbconn)
        {
            // Table and column names cannot be parameters, so each is wrapped in brackets with any
            // ']' doubled, which stops a name from closing its bracket early: a]b becomes [a]]b].
            // A null name becomes empty brackets. The update hits every row of the key whose
            // PERIOD is the given period or later.
            string sSQL = " UPDATE [" + (obj.TABLE_NAME ?? "").Replace("]", "]]") + @"]
 SET [" + (obj.COLUMN_NAME ?? "").Replace("]", "]]") + @"] = @COLUMN_VALUE
 WHERE [" + (obj.EMP_NO_COLUMN ?? "").Replace("]", "]]") + @"] = @KEY_VALUE
 AND PERIOD>=@PERIOD";

            // This replacement runs after the names are spliced in, so an '@' inside a table or
            // column name is rewritten to ParamSyntax as well.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            // This local hides the field, so the shared param field is left as it was, and the
            // finally block clears only the local.
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "COLUMN_VALUE", obj.COLUMN_VALUE},
                { dbconn.ParamSyntax + "KEY_VALUE", obj.EMP_NO_VALUE},
                { dbconn.ParamSyntax + "PERIOD", Period},
            };


            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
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
        /// Load all distinct Cost Centres.
        /// </summary>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>Distinct Cost Center</returns>
        public DataTable LoadAllCostCtr(DbConnect dbConn)
        {
            // Returns each distinct cost centre code once, right-trimmed; this FillTable overload
            // takes no transaction argument.
            string sql = @"SELECT DISTINCT rtrim(COST_CENTRE) AS COST_CENTRE FROM COSTCTR";

            DataTable dtbl = new DataTable();

            try
            {
                dbConn.FillTable(sql, false, ref dtbl);
                if (!String.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbConn.ErrMsg.Trim()));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // param is not set in this method; the finally block clears whatever value the
                // field held.
                param = null;
            }

            return dtbl;
        }

        public void UpdateCostCenterAndDepartmentByImportEmployee(string NewC, string NewD, string OldC, string OldD, string EmpNo, string Period, DbConnect dbconn)
        {
            // Replaces a cost centre and department pair only on rows that still hold the old
            // pair, from the given period onward, so other splits are kept. For rows (C1,D1) and
            // (C2,D1) with old pair C1 and D1, only the first changes.
            string update = @"UPDATE COSTCTR SET COST_CENTRE = @COST_CENTRE, DEPARTMENT = @DEPARTMENT
 WHERE EMPCODE = @EMPCODE
 AND PERIOD >= @PERIOD
 AND COST_CENTRE = @OLD_COST_CENTRE
 AND DEPARTMENT = @OLD_DEPARTMENT";

            // Bare keys, as in DeleteCostCenterByPeriod, matching the '@' names in the statement
            // as written.
            Dictionary<string, Object> parameters = new Dictionary<string, Object>();
            parameters.Add("COST_CENTRE", NewC);
            parameters.Add("DEPARTMENT", NewD);
            parameters.Add("EMPCODE", EmpNo);
            parameters.Add("PERIOD", Period);
            parameters.Add("OLD_COST_CENTRE", OldC);
            parameters.Add("OLD_DEPARTMENT", OldD);

            try
            {
                dbconn.ExecuteNonQuery(update, dbconn.dbTrans, parameters);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw (new Exception(dbconn.ErrMsg.Trim()));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameters = null;
            }
        }

        private static string AddEmpNoParameters(string EmpNo, Dictionary<string, Object> parameters)
        {
            // Splits on the three-character separator quote, comma, quote and expects no outer
            // quotes: "A1','B2" gives A1 and B2. A null EmpNo becomes "" and produces one
            // empty-string parameter, so the IN list always has at least one entry.
            string[] empNos = (EmpNo ?? "").Split(new string[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int i = 0; i < empNos.Length; i++)
            {
                // Names are numbered by position (EMPNO0, EMPNO1, and so on), so adding to a
                // dictionary that already holds them throws ArgumentException; each caller passes
                // a new dictionary.
                parameters.Add("EMPNO" + i, empNos[i]);
                names.Add("@EMPNO" + i);
            }
            // The placeholder names are joined with ", " so the caller can place them inside IN (
            // ... ).
            return String.Join(", ", names);
        }
        #endregion
    }

}
