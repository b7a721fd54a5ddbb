/*
 * Reads and writes rows of the COSTCTR_BONUS_SPECIAL table, which splits an employee's period
 * across cost centres, departments and percentages. Every method takes a DbConnect, runs its SQL
 * inside the connection's current transaction dbTrans, and turns a non-empty ErrMsg on the
 * connection into an exception. Most methods write "@" placeholders, swap each "@" for the
 * connection's ParamSyntax, and key their parameter dictionary with the same prefix so the names
 * line up. Many methods build that dictionary in the shared instance field and clear it in a
 * finally block, so one instance must not run two calls at once. The methods that take an
 * employee-number list expand it into numbered placeholders through InList.
 */
#pragma warning disable 1591,1572,1573,168,219
namespace Lorrerex.eSolution.ePayroll.DAL
{
	using System;
	using System.Data;
	using System.Collections.Generic;
	using Lorrerex.DbUtil;
	using Lorrerex.eSolution.ePayroll.BO;
	using Lorrerex.eSolution.Class;
	
	public class EmployeeCostCentreBonusSpecialDAL 
	{

        /// <summary>
        /// Shared parameter set for the methods that assign to the field rather than declaring
        /// their own local. Each such call overwrites it before use and sets it to null in its
        /// finally block, so it never carries values from one call to the next.
        /// </summary>
        private Dictionary<string, object> param;
		/// <summary>
		/// Holds the table name as a constant for callers, but every query below spells the name
		/// out literally, so changing this value does not change the SQL.
		/// </summary>
		public const string tablename="COSTCTR_BONUS_SPECIAL";
		
		public EmployeeCostCentreBonusSpecialDAL()
		{
		}

        /// <summary>
        /// Adds one allocation row from the business object, filling only the employee, period,
        /// cost centre, department and percent columns. Period, CostCentre and department are read
        /// through Value, so those wrappers must be set before the call.
        /// </summary>
        public void Insert(EmployeeCostCentreBonusSpecial empcost, DbConnect dbconn)
        {
            string sql = @"INSERT INTO COSTCTR_BONUS_SPECIAL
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
            // Every "@" in the text becomes the connection's parameter prefix, and each dictionary
            // key below is built with that same prefix, so placeholder and key stay equal whatever
            // the prefix is.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No },
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value },
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre.Value },
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value },
                { dbconn.ParamSyntax + "D_PERCENT", empcost.percent },
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // The connection can report a failed statement in ErrMsg after the call returns,
                // so a non-empty trimmed message is raised here as an exception carrying that
                // text.
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
                // Clears the shared field on success or failure, so the next method starts from an
                // empty slot.
                param = null;
            }
        }

        /// <summary>
        /// Same insert as Insert but also stores the classification, category, division, section,
        /// occupation and company codes. All six are read through Value, so each wrapper on the
        /// object must be populated.
        /// </summary>
        public void Insert_AllCategories(EmployeeCostCentreBonusSpecial empcost, DbConnect dbconn)
        {
            string sql = @"INSERT INTO COSTCTR_BONUS_SPECIAL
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
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No },
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value },
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre.Value },
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value },
                { dbconn.ParamSyntax + "CLASSIFICATION", empcost.Classification.Value },
                { dbconn.ParamSyntax + "CATEGORY", empcost.Category.Value },
                { dbconn.ParamSyntax + "DIVISION", empcost.Division.Value },
                { dbconn.ParamSyntax + "SECTION", empcost.Section.Value },
                { dbconn.ParamSyntax + "OCCUPATION", empcost.Occupation.Value },
                { dbconn.ParamSyntax + "COMPANY", empcost.Company.Value },

                { dbconn.ParamSyntax + "D_PERCENT", empcost.percent },
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Rewrites cost centre and department on rows that match on period, employee and
        /// D_PERCENT, so the percent acts as part of the row key. For example, with two 50 percent
        /// rows for one employee and period, both rows receive the same new cost centre and
        /// department.
        /// </summary>
        public void UpdateCostCtrl(EmployeeCostCentreBonusSpecial empcost, DbConnect dbconn)
        {
            string sql = @"UPDATE COSTCTR_BONUS_SPECIAL SET 
COST_CENTRE = @COST_CENTRE, 
DEPARTMENT = @DEPARTMENT 
WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE AND D_PERCENT=@D_PERCENT";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No },
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value },
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre.Value },
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value },
                { dbconn.ParamSyntax + "D_PERCENT", empcost.percent },
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Changes cost centre, department and percent on the single row whose ID is given. Unlike
        /// UpdateCostCtrl, the percent is written here rather than matched.
        /// </summary>
        public void UpdateCostCtrlByID(EmployeeCostCentreBonusSpecial empcost, int ID, DbConnect dbconn)
        {
            string sql = @"UPDATE COSTCTR_BONUS_SPECIAL SET 
COST_CENTRE = @COST_CENTRE, 
DEPARTMENT = @DEPARTMENT,D_PERCENT=@D_PERCENT 
WHERE ID=@ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "ID", ID },
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre.Value },
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value },
                { dbconn.ParamSyntax + "D_PERCENT", empcost.percent },
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Writes the Allowance properties into the columns listed in the SET clause on the row
        /// selected by the Id placeholder. BField, GrossRatePay, CrossRate, DayrateFmlyCode and
        /// MultiCurrency are read through Value, while the other properties are passed as they are.
        /// </summary>
        public void Update(Allowance allowance, DbConnect dbconn)
        {
            string sql = @"UPDATE COSTCTR_BONUS_SPECIAL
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
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
               { dbconn.ParamSyntax + "AllowCode", allowance.Code },
               { dbconn.ParamSyntax + "Desc", allowance.Desc },
               { dbconn.ParamSyntax + "Tax", allowance.Tax },
               { dbconn.ParamSyntax + "Identifier", allowance.GLIdentifier },
               { dbconn.ParamSyntax + "GroupCode", allowance.GroupCode },
               { dbconn.ParamSyntax + "PptCode", allowance.RptCode },
               { dbconn.ParamSyntax + "BackAllow", allowance.BankAllow },
               { dbconn.ParamSyntax + "Fund", allowance.Fund },
               { dbconn.ParamSyntax + "BField", allowance.BField.Value },
               { dbconn.ParamSyntax + "GrossRatepay", allowance.GrossRatePay.Value },
               { dbconn.ParamSyntax + "Gross", allowance.Gross },
               { dbconn.ParamSyntax + "CrossRate", allowance.CrossRate.Value },
               { dbconn.ParamSyntax + "Rate", allowance.Rate },
               { dbconn.ParamSyntax + "IsDeduction", allowance.Deduction },
               { dbconn.ParamSyntax + "DayrateFmlCode", allowance.DayrateFmlyCode.Value },
               { dbconn.ParamSyntax + "CalcType", allowance.CalcType },
               { dbconn.ParamSyntax + "RateType", allowance.RateType },
               { dbconn.ParamSyntax + "FactorUnit", allowance.FactorUnit },
               { dbconn.ParamSyntax + "MultiCurr", allowance.MultiCurrency.Value },
               { dbconn.ParamSyntax + "IsHourlyWage", allowance.HourlyWage },
               { dbconn.ParamSyntax + "Custom", allowance.Custom },
               { dbconn.ParamSyntax + "Recurring", allowance.Recurring },
               { dbconn.ParamSyntax + "Grp", allowance.GRP },
               { dbconn.ParamSyntax + "Mso", allowance.MSO },
               { dbconn.ParamSyntax + "Npitem", allowance.NPItem },
               { dbconn.ParamSyntax + "Npl", allowance.NPL },
               { dbconn.ParamSyntax + "Nsp", allowance.NSP },
               { dbconn.ParamSyntax + "Shift", allowance.Shift },
               { dbconn.ParamSyntax + "Ot", allowance.OT },
               { dbconn.ParamSyntax + "Union", allowance.Union },
               { dbconn.ParamSyntax + "Vol", allowance.VOL },
               { dbconn.ParamSyntax + "Prorate", allowance.Prorate },
               { dbconn.ParamSyntax + "ID", allowance.AutoID },
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Removes every allocation row for the employee in the given period, whatever its cost
        /// centre or percent.
        /// </summary>
        public void Delete(EmployeeCostCentreBonusSpecial empcost, DbConnect dbconn)
        {
            string sql = @"DELETE
FROM COSTCTR_BONUS_SPECIAL
WHERE
EMPCODE=@EMPCODE
AND
PERIOD=@PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No },
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value },
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Returns the employee's rows for one period joined to the CODE table, adding the
        /// cost-centre description as DESC. Because the join is an inner match on CODE.CATEGORY
        /// 'CST', a row whose cost centre has no matching code does not appear in the result.
        /// </summary>
        public DataTable LoadByEmpNoAndPeriod(EmployeeCostCentreBonusSpecial empcost, DbConnect dbconn)
        {
            // D_PERCENT and [PERCENT] sit on separate lines but form one expression, so the column
            // comes back named PERCENT; COST_CENTRE comes back as COSTCENTRE. DEPARTMENT, CATEGORY
            // and ID are qualified because CODE also has a CATEGORY column.
            string sql = @"SELECT
EMPCODE,
PERIOD,
COST_CENTRE COSTCENTRE,
[DESC],
D_PERCENT
[PERCENT],
COSTCTR_BONUS_SPECIAL.DEPARTMENT,
CLASSIFICATION, COSTCTR_BONUS_SPECIAL.CATEGORY, DIVISION, SECTION, OCCUPATION, COMPANY, 
MAN_DAYS,COSTCTR_BONUS_SPECIAL.ID 
FROM COSTCTR_BONUS_SPECIAL,
CODE
WHERE
COST_CENTRE=CODE
AND
CODE.CATEGORY='CST'
AND
EMPCODE=@EMPCODE
AND
PERIOD=@PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No },
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value },
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Builds a report table of distinct allocation rows joined to the employee name. Each code
        /// column is turned into text such as "C01 (Sales)" by trimming the code and its
        /// description from CODE under the matching category. Cost centre and department yield NULL
        /// when no code matches, while the other six columns fall back to an empty string through
        /// ISNULL. The sort columns are taken from ReportUtility.GroupBy1 and placed after ORDER
        /// BY.
        /// </summary>
        public DataTable LoadCostCentreByFilter(EmployeeCostCentreBonusSpecial empcost, DbConnect dbconn)
        {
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
COSTCTR_BONUS_SPECIAL C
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

            // Both values are placed into the IN lists as plain text rather than as parameters, so
            // Employee.No and periodstring must already hold comma-separated list content that the
            // database can parse.
            sql = sql.Replace("{EmpNoList}", empcost.Employee.No);
            sql = sql.Replace("{Period}", empcost.periodstring);

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
            }
            return dt;
        }

        /// <summary>
        /// Returns every column of the employee's rows for one period, with no join, so rows appear
        /// even when their codes are not present in CODE.
        /// </summary>
        public DataTable LoadCostCentreByEmpNoAndPeriod(EmployeeCostCentreBonusSpecial empcost, DbConnect dbconn)
        {
            string sql = @"SELECT * FROM COSTCTR_BONUS_SPECIAL WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No },
                { dbconn.ParamSyntax + "PERIOD", empcost.Period.Value },
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Lists each period between Periodstart and Periodend, both bounds included, that has at
        /// least one row for the employee whose percent is not exactly 100. GROUP BY returns such a
        /// period once. For example, rows of 60 and 40 in one period return that period a single
        /// time, while a period holding one 100 row is not returned.
        /// </summary>
        public DataTable CheckAllocate(EmployeeCostCentreBonusSpecial empcost, DbConnect dbconn)
        {
            string sql = @"SELECT PERIOD FROM COSTCTR_BONUS_SPECIAL  WHERE D_PERCENT <> 100 AND EMPCODE = @EMPCODE AND PERIOD BETWEEN @STARTPERIOD AND @ENDPERIOD GROUP BY PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
               { dbconn.ParamSyntax + "STARTPERIOD", empcost.Periodstart },
               { dbconn.ParamSyntax + "ENDPERIOD", empcost.Periodend },
               { dbconn.ParamSyntax + "EMPCODE", empcost.Employee.No },
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Returns the allocation rows for the period in sPeriod, limited to employees whose last
        /// payment date has a year greater than period.Year, is NULL, or equals the date literal in
        /// the query. The equality in WHERE drops rows with no matching employee, so the outer join
        /// behaves as an inner join.
        /// </summary>
        public DataTable GetCostCenterByEndPeriod(Period period, DbConnect dbconn)
        {
            string sql = @" SELECT COSTCTR_BONUS_SPECIAL.EMPCODE, COSTCTR_BONUS_SPECIAL.PERIOD, COSTCTR_BONUS_SPECIAL.COST_CENTRE, COSTCTR_BONUS_SPECIAL.DEPARTMENT, COSTCTR_BONUS_SPECIAL.D_PERCENT, COSTCTR_BONUS_SPECIAL.MAN_DAYS
 FROM COSTCTR_BONUS_SPECIAL LEFT OUTER JOIN EMPLOYEE ON  COSTCTR_BONUS_SPECIAL.EMPCODE = EMPLOYEE.EMP_NO WHERE PERIOD = @TOPERIOD
 AND  COSTCTR_BONUS_SPECIAL.EMPCODE = EMPLOYEE.EMP_NO 
 AND (@ENDYEAR < YEAR(LAST_PAYMENT_DATE) 
 OR  (EMPLOYEE.LAST_PAYMENT_DATE IS NULL 
 OR   EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900'))";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
               { dbconn.ParamSyntax + "TOPERIOD", period.sPeriod },
               { dbconn.ParamSyntax + "ENDYEAR", period.Year },
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Deletes rows for all employees whose period falls between the first and second entries
        /// of the list, both included. The list must hold at least two entries, and any entries
        /// after the second are ignored.
        /// </summary>
        public void DeleteByPeriod(List<Lorrerex.eSolution.ePayroll.BO.Period> period, DbConnect dbconn)
        {
            string sql = @"DELETE COSTCTR_BONUS_SPECIAL WHERE PERIOD BETWEEN @FROMPERIOD2 AND @TOPERIOD2";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "FROMPERIOD2", period[0].sPeriod },
                { dbconn.ParamSyntax + "TOPERIOD2", period[1].sPeriod },
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Deletes the rows of the listed employees between two periods, both included. A local
        /// dictionary is created first because InList adds one entry per employee while the SQL
        /// string is still being built, and the two period bounds are added afterwards.
        /// </summary>
        public void DeleteCostCenterByPeriod(string FromPeriod, string ToPeriod, string EmpNo, ref DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sql = @"DELETE COSTCTR_BONUS_SPECIAL  WHERE EMPCODE IN (" + InList(EmpNo, "EMPNO", param) + ") AND PERIOD BETWEEN @FROMPERIOD2 AND @TOPERIOD2";
            param.Add("FROMPERIOD2", FromPeriod);
            param.Add("TOPERIOD2", ToPeriod);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Does the same work as the other GetCostCenterByEndPeriod, with an added filter to the
        /// employees in EmpNo. The period and year arrive as strings, and the list placeholders
        /// come from InList, which fills the local dictionary before the bounds are added.
        /// </summary>
        public DataTable GetCostCenterByEndPeriod(string sPeriod, string Year, string EmpNo, ref DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sql = @" SELECT COSTCTR_BONUS_SPECIAL.EMPCODE, COSTCTR_BONUS_SPECIAL.PERIOD, COSTCTR_BONUS_SPECIAL.COST_CENTRE, COSTCTR_BONUS_SPECIAL.DEPARTMENT, COSTCTR_BONUS_SPECIAL.D_PERCENT, COSTCTR_BONUS_SPECIAL.MAN_DAYS
 FROM COSTCTR_BONUS_SPECIAL  LEFT OUTER JOIN EMPLOYEE ON  COSTCTR_BONUS_SPECIAL.EMPCODE = EMPLOYEE.EMP_NO WHERE PERIOD = @TOPERIOD
 AND COSTCTR_BONUS_SPECIAL.EMPCODE = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO IN (" + InList(EmpNo, "EMPNO", param) + @")
 AND (@ENDYEAR < YEAR(LAST_PAYMENT_DATE) 
 OR (EMPLOYEE.LAST_PAYMENT_DATE IS NULL 
 OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900'))";
            param.Add("TOPERIOD", sPeriod);
            param.Add("ENDYEAR", Year);
            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Returns every column of the employee's rows for one period, trimming both inputs before
        /// binding them. This method keeps its dictionary in the shared field and does not clear it
        /// afterwards.
        /// </summary>
        public DataTable GetPivotAllocateValue(string EMP_NO, string period, DbConnect dbconn)
        {
            string sql = @"select * from COSTCTR_BONUS_SPECIAL  where EMPCODE=@EMPCODE and PERIOD=@PERIOD";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
				{ dbconn.ParamSyntax + "EMPCODE", EMP_NO.ToString().Trim() },
				{ dbconn.ParamSyntax + "PERIOD", period.ToString().Trim() },
			};
            try
            {
                DataTable dt = new DataTable();
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Inserts the same five columns as Insert, but takes them from the EmsDetailsCostCenter
        /// properties directly, with no Value unwrapping.
        /// </summary>
        public void InsertDB(EmsDetailsCostCenter empcost, DbConnect dbconn)
        {
            string sql = @"INSERT INTO COSTCTR_BONUS_SPECIAL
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
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMPCODE", empcost.EmpNo },
                { dbconn.ParamSyntax + "PERIOD", empcost.Period },
                { dbconn.ParamSyntax + "COST_CENTRE", empcost.CostCentre },
                { dbconn.ParamSyntax + "DEPARTMENT", empcost.Department },
                { dbconn.ParamSyntax + "D_PERCENT", empcost.Percent },
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Sets one column to a new value in a table named by the schema object, for the employee
        /// key given in that object and for every period from Period onward. The table, column and
        /// key-column names are bracketed through QuoteName, while the new value, the key and the
        /// period are bound as parameters. A local dictionary is used, so the shared field is left
        /// as it was.
        /// </summary>
        public void UpdateCostCenterFromGlobalChange(Lorrerex.eSolution.ePayroll.BO.GlobalChangeSchema obj, string Period, DbConnect dbconn)
        {
            string sql = @" UPDATE [" + QuoteName(obj.TABLE_NAME) + @"]
 SET [" + QuoteName(obj.COLUMN_NAME) + @"] = @COLUMN_VALUE
 WHERE [" + QuoteName(obj.EMP_NO_COLUMN) + @"] = @KEY_VALUE
 AND PERIOD>=@PERIOD";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
				{ dbconn.ParamSyntax + "COLUMN_VALUE", obj.COLUMN_VALUE },
				{ dbconn.ParamSyntax + "KEY_VALUE", obj.EMP_NO_VALUE },
				{ dbconn.ParamSyntax + "PERIOD", Period},
			};

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
        /// Doubles each closing bracket so that a name placed between [ and ] stays a single
        /// identifier; for example, A]B becomes A]]B. A null name is returned as null, which the
        /// concatenation above then treats as empty text.
        /// </summary>
        private static string QuoteName(string name)
        {
            return name == null ? name : name.Replace("]", "]]");
        }

        private static string InList(string values, string name, Dictionary<string, object> param)
        {
            string[] items = (values ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = "@" + name + i;
                // Each value has a doubled single quote reduced to one, since the value is bound
                // as a parameter rather than written as a literal. The keys are added without the
                // prefix that the returned placeholders carry.
                param.Add(name + i, items[i].Replace("''", "'"));
            }
            return string.Join(", ", names);
        }

        /// <summary>
        /// Returns each distinct cost-centre code used in the table, with trailing spaces trimmed.
        /// This FillTable overload is given no transaction argument, and the finally block only
        /// clears the shared field, which this method never fills.
        /// </summary>
        public DataTable LoadAllCostCtr(DbConnect dbConn)
        {
            string sql = "SELECT DISTINCT rtrim(COST_CENTRE) AS COST_CENTRE FROM COSTCTR_BONUS_SPECIAL";

            DataTable dt = new DataTable();
            try
            {
                dbConn.FillTable(sql, false, ref dt);

                if (!(string.IsNullOrEmpty(dbConn.ErrMsg.Trim())))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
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
        /// Moves an employee from one cost-centre and department pair to another for every period
        /// from Period onward. Only rows that still carry both old values are changed. For example,
        /// with old C01/D01 and new C02/D01, rows holding C01/D02 are left untouched.
        /// </summary>
        public void UpdateCostCenterAndDepartmentByImportEmployee(string NewC, string NewD, string OldC, string OldD, string EmpNo, string Period, DbConnect dbconn)
        {
            string sql = @"UPDATE COSTCTR_BONUS_SPECIAL  SET COST_CENTRE = @COST_CENTRE, DEPARTMENT = @DEPARTMENT
 WHERE EMPCODE = @EMPCODE
 AND PERIOD >= @PERIOD
 AND COST_CENTRE = @OLD_COST_CENTRE
 AND DEPARTMENT = @OLD_DEPARTMENT";

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COST_CENTRE", NewC);
            param.Add("DEPARTMENT", NewD);
            param.Add("EMPCODE", EmpNo);
            param.Add("PERIOD", Period);
            param.Add("OLD_COST_CENTRE", OldC);
            param.Add("OLD_DEPARTMENT", OldD);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
	}
}
#pragma warning restore 1591,1572,1573,168,219
