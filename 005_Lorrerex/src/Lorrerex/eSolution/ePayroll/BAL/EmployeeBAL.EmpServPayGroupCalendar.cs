/*
 * Builds missing per-employee pay group week patterns and daily work calendars for past years,
 * then fills service records and cost centres for those years, alongside several small lookups
 * that run on the connection held in zo. Both GenerateEmpServPayGroupAndCalendar overloads first
 * work out which years lack employee pay group detail. They copy each such year's pay group detail
 * rows onto the employee, then expand the copied patterns into one calendar row per day, oldest
 * year first. The first overload finds the years by walking back from the last payment year, and
 * the second delegates to GetEmployeePayGroupYears. The remaining methods open zo when it is null,
 * run one DAL call and return its table, byte array or flag.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
	using System;
	using System.Data;
	using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.DbUtil;
    using Lorrerex.PayrollCore;
    using Lorrerex.eSolution.ePayroll.DAL;
    using System.Collections.Generic;
    using EpayrollServiceLibrary;
    using System.Linq;

    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
	{
		/// <summary>
		/// Works on zo inside a transaction it begins when zo is null. The list years, filled
		/// newest first, drives every later step, so when the employee already has pay group detail
		/// for the last payment year, years stays empty and nothing is inserted.
		/// </summary>
		public void GenerateEmpServPayGroupAndCalendar(string Emp_No, string PayGroup, DateTime LastPaymentDate, string Period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken)
		{
			DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
			// Opening and beginning a transaction only when zo is null lets a caller that already
			// holds zo run this inside its own transaction; nothing in this method commits the
			// transaction or closes the connection.
			if (zo == null)
			{
				this.OpenDB(dbToken);
				zo.IsEncrypt = accessToken.IsEncrypt;
				zo.TransBegin();
			}
			// Applies the token's encryption flag to a zo supplied by the caller as well.
			if (zo != null)
				zo.IsEncrypt = accessToken.IsEncrypt;

			EmployeePaygroupDetailDAL employeePaygroupDetailDAL = new EmployeePaygroupDetailDAL();
			ImportModuleDAL objImportModuleDAL = new ImportModuleDAL();
			DataTable _DataTable = new DataTable();
			PAYGROUP_OBJ pgobj = new PAYGROUP_OBJ();
			Employee empObj = new Employee();
			List<int> years = new List<int>();

			Period p = new Period();
			p.Value = Period;
			// The first four characters of Period are taken as the year, so Period must be at
			// least four characters long or Substring throws.
			p.Year = Period.Substring(0, 4);

			pgobj.PAY_GROUP = PayGroup;
			pgobj.EMP_NO = Emp_No;
			pgobj.YEAR = Convert.ToInt32(LastPaymentDate.Year);

			empObj.No = Emp_No;
			empObj.Period = p;

			// Checks whether the employee already has detail rows for the last payment year; only
			// a null or empty result leads to generating anything.
			_DataTable = objImportModuleDAL.LOAD_EMP_PG_DETIAL(pgobj, zo);

			if (_DataTable == null || _DataTable.Rows.Count == 0)
			{
				// Starts one above the last payment year because the loop decrements before its
				// first lookup.
				int firstYear = LastPaymentDate.Year + 1;
				DataTable dt = new DataTable();

				// Finds the latest year at or below the last payment year that has pay group
				// master rows. Example: last payment in 2023 with master rows only up to 2022
				// tries 2023, then stops at 2022.
				do
				{
					firstYear--;
					pgobj.YEAR = firstYear;
					dt = objImportModuleDAL.LOAD_PG_MASTER(pgobj, zo);
				} while ((dt == null || dt != null && dt.Rows.Count == 0) && firstYear > 1900);

				// Reaching 1900 means no master year was found, and the method stops before
				// inserting anything.
				if (firstYear <= 1900)
					throw new Exception("System Error [1] occur while getting employee paygroup years to be added. Please consult system admin for assistance.");


				int year = LastPaymentDate.Year;
				bool isYear = false;

				// Caps year at the year the master search found; with the 2023 and 2022 example,
				// year becomes 2022.
				while (year > firstYear)
				{
					year--;
				}

				// Walks backward collecting each year with no employee detail rows and stops at
				// the first year that has them. Example: 2022 and 2021 empty with 2020 present
				// gives years = [2022, 2021].
				while (!isYear && year > 1900)
				{
					pgobj.YEAR = Convert.ToInt32(year);
					_DataTable = objImportModuleDAL.LOAD_EMP_PG_DETIAL(pgobj, zo);

					if (_DataTable == null || (_DataTable != null && _DataTable.Rows.Count == 0))
					{
						years.Add(year);
						year--;
					}
					else
						isYear = true;
				}

				// Running down to 1900 without finding an existing detail year throws, even when
				// years is already filled.
				if (year <= 1900)
					throw new Exception("System Error [2] occur while getting employee paygroup years to be added. Please consult system admin for assistance.");

				if (years != null && years.Count > 0)
				{
					// years is newest first, so years[Count - 1] is the oldest and years[0] the
					// newest; the loop covers every year in that range in ascending order, 2021
					// then 2022 in the example above.
					for (int i = years[years.Count - 1]; i <= years[0]; i++)
					{
						pgobj.YEAR = Convert.ToInt32(i);

						// Loads the pay group's own detail rows for year i; each row is copied
						// onto the employee with its week number and all ten day columns.
						_DataTable = objImportModuleDAL.LOAD_PG_DETAIL(pgobj, zo);

						for (int j = 0; j < _DataTable.Rows.Count; j++)
						{
							DataRow r = _DataTable.Rows[j];

							pgobj = new PAYGROUP_OBJ();
							pgobj.PAY_GROUP = PayGroup;
							pgobj.EMP_NO = Emp_No;
							pgobj.YEAR = Convert.ToInt32(i);
							pgobj.WEEKNUMBER = Convert.ToInt16(r["WEEKNUMBER"]);
							pgobj.DAY1 = r["DAY1"].ToString();
							pgobj.DAY2 = r["DAY2"].ToString();
							pgobj.DAY3 = r["DAY3"].ToString();
							pgobj.DAY4 = r["DAY4"].ToString();
							pgobj.DAY5 = r["DAY5"].ToString();
							pgobj.DAY6 = r["DAY6"].ToString();
							pgobj.DAY7 = r["DAY7"].ToString();
							pgobj.DAY8 = r["DAY8"].ToString();
							pgobj.DAY9 = r["DAY9"].ToString();
							pgobj.DAY10 = r["DAY10"].ToString();
							objImportModuleDAL.INSERT_EMP_PG_DETIAL(pgobj, zo);
						}
					}

					pgobj.YEAR = Convert.ToInt32(LastPaymentDate.Year);

					//**************add employee calendars from oldest to latest***********************
					empObj.Period.Value = p.Value;
					empObj.Period.Year = p.Year;

					// One pgobj is reused across the calendar years, so dates and TOTALDAY not
					// overwritten in an iteration keep the values from the year before.
					pgobj = new PAYGROUP_OBJ();
					pgobj.PAY_GROUP = PayGroup;

					for (int i = years[years.Count - 1]; i <= years[0]; i++)
					{
						pgobj.YEAR = Convert.ToInt32(i);
						bool isDate = false;
						dt = new DataTable();

						// Prefers the earliest start and latest end dates reported for the pay
						// group year; isDate records that at least one of them was a real date,
						// which keeps the master row's own dates from overwriting them.
						dt = objImportModuleDAL.LOAD_MIN_MAX_DATE_PG_MASTER(pgobj, zo);

						if (dt != null && dt.Rows.Count > 0)
						{
							if (dt.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["START_DATE"]) > default(DateTime))
							{
								pgobj.STARTDATE = Convert.ToDateTime(dt.Rows[0]["START_DATE"]);
								isDate = true;
							}
							if (dt.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["END_DATE"]) > default(DateTime))
							{
								pgobj.ENDDATE = Convert.ToDateTime(dt.Rows[0]["END_DATE"]);
								isDate = true;
							}
						}
						else
						{
							// With no row back, the master lookup below uses the year taken from
							// Period instead of year i.
							pgobj.YEAR = Convert.ToInt32(empObj.Period.Year);
						}

						dt = new DataTable();
						// Fills the formulas, hours, days per week and TOTALDAY, which decides how
						// many day columns each pattern row contributes.
						dt = objImportModuleDAL.LOAD_PG_MASTER(pgobj, zo);

						if (dt != null && dt.Rows.Count > 0)
						{
							DataRow dr = dt.Rows[0];
							pgobj.DAILYRATEFORMULA = dr["DAILYRATEFORMULA"].ToString();
							pgobj.NPLFORMULA = dr["NPLFORMULA"].ToString();
							pgobj.HOURWORKPERYEAR = dr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(dr["HOURWORKPERYEAR"]) : 0d;
							pgobj.DAYWORKPERWEEK = dr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(dr["DAYWORKPERWEEK"]) : 0d;
							pgobj.TOTALDAY = Convert.ToInt16(dr["TOTALDAY"]);

							if (!isDate)
							{
								pgobj.STARTDATE = Convert.ToDateTime(dr["STARTDATE"]);
								pgobj.ENDDATE = Convert.ToDateTime(dr["ENDDATE"]);
							}
						}

						// Moves start and end onto year i keeping month and day, e.g. master dates
						// 2022-01-01 to 2022-12-31 become 2021-01-01 to 2021-12-31 for i = 2021; a
						// 29 February landing in a non-leap year makes the DateTime constructor
						// throw.
						pgobj.STARTDATE = new DateTime(i, pgobj.STARTDATE.Month, pgobj.STARTDATE.Day);
						pgobj.ENDDATE = new DateTime(i, pgobj.ENDDATE.Month, pgobj.ENDDATE.Day);

						CALENDAR_OBJ calobj = new CALENDAR_OBJ();
						calobj.DATE = pgobj.STARTDATE;

						pgobj.EMP_NO = Emp_No;
						pgobj.YEAR = i;

						// A calendar is built only for a year where the employee has no calendar
						// rows counted; otherwise the year is skipped here but still passed on to
						// the service and cost centre steps.
						if (objImportModuleDAL.LoadCountEmpCld(empObj.No, i, zo) == 0)
						{
							// The delete runs only when STARTDATE carries a year above 1900, that
							// is, when one of the date sources filled it.
							if (pgobj.STARTDATE.Year > 1900)
								objImportModuleDAL.DELETE_EMPCLD_BY_DATE_EMPNO(pgobj, zo);

							// Reads back the employee detail rows inserted above and flattens
							// them, row after row, into one list of work codes for the cycle.
							_DataTable = objImportModuleDAL.LOAD_EMP_PG_DETIAL(pgobj, zo);

							List<string> day = new List<string>();
							for (int j = 0; j < _DataTable.Rows.Count; j++)
							{
								day.Add(_DataTable.Rows[j]["DAY1"].ToString().Trim());
								day.Add(_DataTable.Rows[j]["DAY2"].ToString().Trim());
								day.Add(_DataTable.Rows[j]["DAY3"].ToString().Trim());
								day.Add(_DataTable.Rows[j]["DAY4"].ToString().Trim());
								day.Add(_DataTable.Rows[j]["DAY5"].ToString().Trim());
								day.Add(_DataTable.Rows[j]["DAY6"].ToString().Trim());
								day.Add(_DataTable.Rows[j]["DAY7"].ToString().Trim());

								// Columns beyond DAY7 are added up to the TOTALDAY count. A cycle
								// of 9 gets DAY8 and DAY9, so the pattern holds 9 entries per
								// row.
								if (pgobj.TOTALDAY >= 8)
								{
									day.Add(_DataTable.Rows[j]["DAY8"].ToString().Trim());
								}
								if (pgobj.TOTALDAY >= 9)
								{
									day.Add(_DataTable.Rows[j]["DAY9"].ToString().Trim());
								}
								if (pgobj.TOTALDAY >= 10)
								{
									day.Add(_DataTable.Rows[j]["DAY10"].ToString().Trim());
								}
							}

							// The cycle starts at the index given by DAY_OF_WEEK_START on the new
							// calendar object, and that index must lie inside the day list or
							// day[indexDay] throws.
							int indexDay = calobj.DAY_OF_WEEK_START;
							DateTime declob = calobj.DATE;

							// The loop test reads calobj.DATE, which trails declob by one day, so
							// the loop makes one extra pass with the day after ENDDATE; the inner
							// check keeps that pass from inserting.
							while (calobj.DATE <= pgobj.ENDDATE)
							{
								calobj.WORKCODE = day[indexDay];

								// Wraps the index back to the first code after the last one, so
								// two rows of seven codes repeat every 14 days.
								if (indexDay < day.Count - 1)
									indexDay++;
								else
									indexDay = 0;

								calobj.EMP_NO = empObj.No;
								calobj.DATE = declob;

								if (calobj.DATE <= pgobj.ENDDATE)
								{
									objImportModuleDAL.INSERT_EMP_CLD(calobj, zo);
								}

								declob = declob.AddDays(1d);
							}
						}

					}
				}
			}
			// Runs the service generation once per added year, oldest first, each spanning month
			// 01 to month 12 of that year; empObj carries the employee number and the Period set
			// earlier.
			if (years != null && years.Count > 0)
			{
				for (int i = years[years.Count - 1]; i <= years[0]; i++)
				{
					empObj.StartYear = new Period() { Year = i.ToString(), Month = "01" };
					empObj.EndYear = new Period() { Year = i.ToString(), Month = "12" };

					GenereateEmpServForNextYear(empObj, accessToken);
				}
			}

            if (years != null && years.Count > 0)
            {
                // The cost centre setup is given zo, so it runs on the same connection and
                // transaction, and it receives the full list of added years together with the
                // period's year.
                EmployeeCostCentreBAL empCostCentreBAL = new EmployeeCostCentreBAL(zo);
                empCostCentreBAL.InitializeEmpCostCenterByEmpNo(empObj.No, p.Year, years, accessToken);
            }
        }

		/// <summary>
		/// Copies the same fields from the database-side token into a new AccessToken; the flat
		/// User value is placed into User.UserID.
		/// </summary>
		private AccessToken AccessTokenConvert(AccessTokenDB accesstoken)
		{
			AccessToken access = new AccessToken();
			access.CompanyKey = accesstoken.CompanyKey;
			access.Country = accesstoken.Country;
			access.Customize_Company = accesstoken.Customize_Company;
			access.IsEncrypt = accesstoken.IsEncrypt;
			access.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
			access.IsTimesSolution = accesstoken.IsTimesSolution;
			access.SqlServer = accesstoken.SqlServer;
			access.User.UserID = accesstoken.User;
			return access;
		}

		/// <summary>
		/// Reverse of the mapping above, reading User.UserID into the flat User field.
		/// </summary>
		private AccessTokenDB AccessTokenConvert(AccessToken accesstoken)
		{
			AccessTokenDB access = new AccessTokenDB();
			access.CompanyKey = accesstoken.CompanyKey;
			access.Country = accesstoken.Country;
			access.Customize_Company = accesstoken.Customize_Company;
			access.IsEncrypt = accesstoken.IsEncrypt;
			access.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
			access.IsTimesSolution = accesstoken.IsTimesSolution;
			access.SqlServer = accesstoken.SqlServer;
			access.User = accesstoken.User.UserID;
			return access;
		}

		/// <summary>
		/// Returns a DataSet whose first table holds setup rows for Category and whose second holds
		/// rows for the "EPAYROLL" category, in that order, so callers can index Tables[0] and
		/// Tables[1].
		/// </summary>
		public DataSet GetEsetupByCategory(string Category, AccessTokenDB accesstoken)
		{
			DbToken _dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            ESETUP0DAL dal = new ESETUP0DAL();
			DataSet ds = new DataSet();
			// Records whether the connection was opened here so the finally block closes it only
			// in that case, leaving a caller's open zo untouched.
			bool isInternalConnect = false;
			try
			{
				if (zo == null)
				{
					isInternalConnect = true;
					OpenDB(_dbToken);
				}
				ds.Tables.Add(dal.GetEsetupByCategory(Category, zo));
				ds.Tables.Add(dal.GetEsetupByCategory("EPAYROLL", zo));
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isInternalConnect)
				{
					CloseDB();
				}
			}

			return ds;
		}

        /// <summary>
        /// Same flow as the overload above, but the year list comes from GetEmployeePayGroupYears,
        /// bounded by the enterprise start year setting and the hire date. That list can have gaps,
        /// because years that already have detail are skipped rather than ending the search.
        /// </summary>
        public void GenerateEmpServPayGroupAndCalendar(Employee empObj, string payGroup, string period, AccessToken accessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            if (zo == null)
            {
                this.OpenDB(dbToken);
                zo.IsEncrypt = accessToken.IsEncrypt;
                zo.TransBegin();
            }
            if (zo != null)
                zo.IsEncrypt = accessToken.IsEncrypt;

            EmployeePaygroupDetailDAL employeePaygroupDetailDAL = new EmployeePaygroupDetailDAL();
            ImportModuleDAL objImportModuleDAL = new ImportModuleDAL();
            DataTable _DataTable = new DataTable();
            PAYGROUP_OBJ pgobj = new PAYGROUP_OBJ();
            Employee emp = new Employee();
            SetupBAL setupBAL = new SetupBAL();

            // The ent_start_year setting is read as an integer; an empty or missing value becomes
            // 0 and is passed on as the project start year.
            string dbEntStartYear = setupBAL.LoadSetupParam(new ESetup0() { Category = "ePayroll", Param = "ent_start_year" }, accessToken);
            int entStartYear = !string.IsNullOrEmpty(dbEntStartYear) ? Convert.ToInt32(dbEntStartYear) : 0;

            List<int> years = new List<int>();

            Period p = new Period();
            p.Value = period;
            p.Year = period.Substring(0, 4);

            pgobj.PAY_GROUP = payGroup;
            pgobj.EMP_NO = empObj.No;
            years = GetEmployeePayGroupYears(pgobj, entStartYear, empObj.Hireddate, empObj.LastPaymentDate, accessToken);

            emp.No = empObj.No;
            emp.Period = p;

            if (years != null && years.Count > 0)
            {
                // Going from the last index to the first visits the years in ascending order,
                // since GetEmployeePayGroupYears returns them newest first.
                for (int i = years.Count - 1; i >= 0; i--)
                {
                    int yr = years[i];

                    pgobj.YEAR = Convert.ToInt32(yr);

                    _DataTable = objImportModuleDAL.LOAD_PG_DETAIL(pgobj, zo);

                    for (int j = 0; j < _DataTable.Rows.Count; j++)
                    {
                        DataRow r = _DataTable.Rows[j];

                        pgobj = new PAYGROUP_OBJ();
                        pgobj.PAY_GROUP = payGroup;
                        pgobj.EMP_NO = empObj.No;
                        pgobj.YEAR = Convert.ToInt32(yr);
                        pgobj.WEEKNUMBER = Convert.ToInt16(r["WEEKNUMBER"]);
                        pgobj.DAY1 = r["DAY1"].ToString();
                        pgobj.DAY2 = r["DAY2"].ToString();
                        pgobj.DAY3 = r["DAY3"].ToString();
                        pgobj.DAY4 = r["DAY4"].ToString();
                        pgobj.DAY5 = r["DAY5"].ToString();
                        pgobj.DAY6 = r["DAY6"].ToString();
                        pgobj.DAY7 = r["DAY7"].ToString();
                        pgobj.DAY8 = r["DAY8"].ToString();
                        pgobj.DAY9 = r["DAY9"].ToString();
                        pgobj.DAY10 = r["DAY10"].ToString();
                        objImportModuleDAL.INSERT_EMP_PG_DETIAL(pgobj, zo);
                    }
                }

                //**************add employee calendars from oldest to latest***********************
                emp.Period.Value = p.Value;
                emp.Period.Year = p.Year;

                pgobj = new PAYGROUP_OBJ();
                pgobj.PAY_GROUP = payGroup;

                for (int i = years.Count - 1; i >= 0; i--)
                {
                    int yr = years[i];

                    pgobj.YEAR = Convert.ToInt32(yr);
                    bool isDate = false;
                    DataTable dt = new DataTable();

                    dt = objImportModuleDAL.LOAD_MIN_MAX_DATE_PG_MASTER(pgobj, zo);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["START_DATE"]) > default(DateTime))
                        {
                            pgobj.STARTDATE = Convert.ToDateTime(dt.Rows[0]["START_DATE"]);
                            isDate = true;
                        }

                        if (dt.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["END_DATE"]) > default(DateTime))
                        {
                            pgobj.ENDDATE = Convert.ToDateTime(dt.Rows[0]["END_DATE"]);
                            isDate = true;
                        }
                    }
                    else
                    {
                        pgobj.YEAR = Convert.ToInt32(emp.Period.Year);
                    }

                    dt = new DataTable();
                    dt = objImportModuleDAL.LOAD_PG_MASTER(pgobj, zo);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        pgobj.DAILYRATEFORMULA = dr["DAILYRATEFORMULA"].ToString();
                        pgobj.NPLFORMULA = dr["NPLFORMULA"].ToString();
                        pgobj.HOURWORKPERYEAR = dr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(dr["HOURWORKPERYEAR"]) : 0d;
                        pgobj.DAYWORKPERWEEK = dr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(dr["DAYWORKPERWEEK"]) : 0d;
                        pgobj.TOTALDAY = Convert.ToInt16(dr["TOTALDAY"]);

                        if (!isDate)
                        {
                            pgobj.STARTDATE = Convert.ToDateTime(dr["STARTDATE"]);
                            pgobj.ENDDATE = Convert.ToDateTime(dr["ENDDATE"]);
                        }
                    }

                    pgobj.STARTDATE = new DateTime(yr, pgobj.STARTDATE.Month, pgobj.STARTDATE.Day);
                    pgobj.ENDDATE = new DateTime(yr, pgobj.ENDDATE.Month, pgobj.ENDDATE.Day);

                    CALENDAR_OBJ calobj = new CALENDAR_OBJ();
                    calobj.DATE = pgobj.STARTDATE;

                    pgobj.EMP_NO = empObj.No;
                    pgobj.YEAR = yr;

                    // Same per-year check and cycle build as in the first overload: only years
                    // with no calendar rows get one, and the loop below also makes one extra pass
                    // that its inner check keeps from inserting.
                    if (objImportModuleDAL.LoadCountEmpCld(emp.No, yr, zo) == 0)
                    {
                        if (pgobj.STARTDATE.Year > 1900)
                            objImportModuleDAL.DELETE_EMPCLD_BY_DATE_EMPNO(pgobj, zo);

                        _DataTable = objImportModuleDAL.LOAD_EMP_PG_DETIAL(pgobj, zo);

                        List<string> day = new List<string>();
                        for (int j = 0; j < _DataTable.Rows.Count; j++)
                        {
                            day.Add(_DataTable.Rows[j]["DAY1"].ToString().Trim());
                            day.Add(_DataTable.Rows[j]["DAY2"].ToString().Trim());
                            day.Add(_DataTable.Rows[j]["DAY3"].ToString().Trim());
                            day.Add(_DataTable.Rows[j]["DAY4"].ToString().Trim());
                            day.Add(_DataTable.Rows[j]["DAY5"].ToString().Trim());
                            day.Add(_DataTable.Rows[j]["DAY6"].ToString().Trim());
                            day.Add(_DataTable.Rows[j]["DAY7"].ToString().Trim());

                            if (pgobj.TOTALDAY >= 8)
                            {
                                day.Add(_DataTable.Rows[j]["DAY8"].ToString().Trim());
                            }
                            if (pgobj.TOTALDAY >= 9)
                            {
                                day.Add(_DataTable.Rows[j]["DAY9"].ToString().Trim());
                            }
                            if (pgobj.TOTALDAY >= 10)
                            {
                                day.Add(_DataTable.Rows[j]["DAY10"].ToString().Trim());
                            }
                        }

                        int indexDay = calobj.DAY_OF_WEEK_START;
                        DateTime declob = calobj.DATE;

                        while (calobj.DATE <= pgobj.ENDDATE)
                        {
                            calobj.WORKCODE = day[indexDay];

                            if (indexDay < day.Count - 1)
                                indexDay++;
                            else
                                indexDay = 0;

                            calobj.EMP_NO = emp.No;
                            calobj.DATE = declob;

                            if (calobj.DATE <= pgobj.ENDDATE)
                            {
                                objImportModuleDAL.INSERT_EMP_CLD(calobj, zo);
                            }

                            declob = declob.AddDays(1d);
                        }
                    }
                }
            }

            if (years != null && years.Count > 0)
            {
                // Only the years in the list are processed, so years skipped as gaps get no
                // service generation.
                for (int i = years.Count - 1; i >= 0; i--)
                {
                    int yr = years[i];
                    emp.StartYear = new Period() { Year = yr.ToString(), Month = "01" };
                    emp.EndYear = new Period() { Year = yr.ToString(), Month = "12" };

                    GenereateEmpServForNextYear(emp, accessToken);
                }
            }

            if (years != null && years.Count > 0)
            {
                EmployeeCostCentreBAL empCostCentreBAL = new EmployeeCostCentreBAL(zo);
                // period must be at least four characters long, as its first four form the year
                // passed here.
                empCostCentreBAL.InitializeEmpCostCenterByEmpNo(emp.No, period.Substring(0, 4), years, accessToken);
            }
        }

        /// <summary>
        /// Returns, newest first, every year from firstYear down to startYear that has no employee
        /// detail rows for the pay group. Example: firstYear 2024 and startYear 2020 with detail
        /// present only for 2022 gives [2024, 2023, 2021, 2020].
        /// </summary>
        List<int> GetEmployeePayGroupYears(PAYGROUP_OBJ pgobj, int projectStartYear, DateTime hiredDate, DateTime lastPaymentDate, AccessToken accessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            if (zo == null)
            {
                this.OpenDB(dbToken);
                zo.IsEncrypt = accessToken.IsEncrypt;
                zo.TransBegin();
            }
            if (zo != null)
                zo.IsEncrypt = accessToken.IsEncrypt;

            List<int> lstYears = new List<int>();

            // The lower bound comes from ProjectStartYear applied to the setting and the hire
            // date; if it is above firstYear the loop body never runs and the list is empty.
            int startYear = ProjectStartYear(projectStartYear, hiredDate);
            // The first four characters of sPeriod from GetYearFromEmpServ give the system year,
            // which also caps firstYear.
            int mySys = Convert.ToInt16(GetYearFromEmpServ(accessToken).sPeriod.Substring(0, 4));
            // A default lastPaymentDate falls back to the system year, and a later payment year is
            // lowered to the system year by the loop below.
            int firstYear = lastPaymentDate != default(DateTime) ? lastPaymentDate.Year : mySys;


            while (firstYear > mySys)
            {
                firstYear--;
            }

            ImportModuleDAL objImportModuleDAL = new ImportModuleDAL();

            for (int i = firstYear; i >= startYear; i--)
            {
                // pgobj belongs to the caller, so after return its YEAR holds the last year tried.
                pgobj.YEAR = i;
                DataTable dt = objImportModuleDAL.LOAD_EMP_PG_DETIAL(pgobj, zo);

                if (dt == null || (dt != null && dt.Rows.Count == 0))
                {
                    lstYears.Add(i);
                }
            }

            return lstYears;
        }

		/// <summary>
		/// The finally block closes zo and sets it to null in every case, including when zo was
		/// already open on entry, so a caller's shared connection ends here too.
		/// </summary>
		public DataSet GetSalaryAndEmpType(string EmployeeNo, AccessTokenDB accesstoken)
		{
			DbToken _dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL dal = new EmployeeProgressionDAL();
			DataSet ds = new DataSet();
			try
			{
				if (zo == null)
				{
					zo = new DbConnect();
					zo.OpenConnection(_dbToken);
				}
				ds.Tables.Add(dal.GetSalaryAndEmploymentType(EmployeeNo, zo));
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				zo.CloseConnection();
				zo = null;
			}
			return ds;
		}

		/// <summary>
		/// Returns the flag from checkpayitemExistence, with the same open-if-null and always-close
		/// handling of zo as GetSalaryAndEmpType.
		/// </summary>
		public bool CheckPayItemExistence(string EmployeeNo, AccessTokenDB accesstoken)
		{
			bool Status = false;
            EmployeeDAL dal = new EmployeeDAL();
			DbToken _dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
			try
			{
				if (zo == null)
				{
					zo = new DbConnect();
					zo.OpenConnection(_dbToken);
				}
				Status = dal.checkpayitemExistence(EmployeeNo, zo);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				zo.CloseConnection();
				zo = null;
			}
			return Status;
		}

		/// <summary>
		/// Wraps the single sub-code table in a new DataSet; zo is closed and cleared afterwards as
		/// in GetSalaryAndEmpType.
		/// </summary>
		public DataSet GetSubCodeByMainCode(CodeSubBO obj, AccessTokenDB accesstoken)
		{
			DbToken _dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL dal = new EmployeeProgressionDAL();
            DataSet ds = new DataSet();
			try
			{
				if (zo == null)
				{
					zo = new DbConnect();
					zo.OpenConnection(_dbToken);
				}
				ds.Tables.Add(dal.GetSubCodeByMainCodeAndCategory(obj, zo));
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				zo.CloseConnection();
				zo = null;
			}
			return ds;
		}

		/// <summary>
		/// Returns the first column of the first row cast to byte[], or an empty array when the
		/// query gives no rows; a DBNull in that column makes the cast throw. zo is closed and
		/// cleared afterwards as in the methods above.
		/// </summary>
		public byte[] GetTimeStamp(string TableName, string ColumnaName, string UniqueColumn, Object UniqueValue, AccessToken accesstoken)
		{
			DbToken _dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL sQLDAL = new SQLDAL();
            byte[] timeStamp = new byte[0];
			try
			{
				if (zo == null)
				{
					zo = new DbConnect();
					zo.OpenConnection(_dbToken);
				}
				DataTable dt = sQLDAL.GetTimeStamp(TableName, ColumnaName, UniqueColumn, UniqueValue, zo);
				if (dt != null && dt.Rows.Count > 0)
					timeStamp = (byte[])dt.Rows[0][0];
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				sQLDAL = null;
				zo.CloseConnection();
				zo = null;
			}
			return timeStamp;
		}
	}

}
