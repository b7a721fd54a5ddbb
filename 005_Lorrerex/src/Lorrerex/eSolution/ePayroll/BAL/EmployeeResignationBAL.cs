/*
 * Gathers resignation data for a list of employees into one DataSet of six named tables: employee
 * basics, leave, deductions, benefits, assets and training. Each table is filled by its own
 * data-access class over the single zo connection. When zo is not already set, the method opens a
 * connection for the call and closes and clears it afterwards, so a caller that supplies zo keeps
 * control of its lifetime.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class EmployeeResignationBAL : BaseBAL, IEmployeeResignationBAL
    {
        public EmployeeResignationBAL()
        { }

        public EmployeeResignationBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }

        /// <summary>
        /// Returns the tables in the order EMPLOYEE, LEAVE, DEDUCTION, BENEFIT, ASSETS, TRAINING.
        /// Only the leave query receives the cycle, and only the employee and leave queries receive
        /// the query argument.
        /// </summary>
        public DataSet LoadData(Cycle cycle, Period period, Query query, List<Employee> emplst, ReportUtility reportUtil, AccessToken accesstoken)
        {
            MiscBAL.initsqlserver(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            EmployeeAllowanceDAL empAllowdal = new EmployeeAllowanceDAL();
            EmpLvtxDAL empLeavedal = new EmpLvtxDAL();
            BenefitDAL empBenefit = new BenefitDAL();
            AssetsDAL empAsset = new AssetsDAL();
            TranningDAL empTran = new TranningDAL();
          
            DataTable dt = new DataTable();
            DataSet dsmain = new DataSet();
            bool boCreated = false;

            try
            {

                // boCreated records who owns the connection. Only a connection opened here is
                // closed in finally, so a connection the caller set stays open for its later work.
                if (zo == null)
                {
                    boCreated = true;

                    zo = new DbConnect();
                    zo.OpenConnection();
                }

                zo.IsEncrypt = accesstoken.IsEncrypt; //added on 01/05/2018 because need to pass the encrypt bool to dbconnect           

                dt = empdal.LoadData_EmployeeBasicResignation(period, query, emplst, reportUtil, zo);
                // Each returned table is renamed before it is added, so the six tables carry
                // distinct fixed names that callers can look up. The dt variable is simply reused
                // for the next query.
                dt.TableName = "EMPLOYEE";
                dsmain.Tables.Add(dt);

                dt = empLeavedal.LoadData_EmployeeLeaveResignation(cycle, period, query, emplst, reportUtil, zo);
                dt.TableName = "LEAVE";
                dsmain.Tables.Add(dt);

                dt = empAllowdal.LoadData_EmployeeDeductionResignation(period, emplst, reportUtil, zo);
                dt.TableName = "DEDUCTION";
                dsmain.Tables.Add(dt);
                dt = empBenefit.LoadData_EmployeeBenefitResignation(period, emplst, reportUtil, zo);
                dt.TableName = "BENEFIT";
                dsmain.Tables.Add(dt);
                dt = empAsset.LoadData_EmployeeAssetsResignation(period, emplst, reportUtil, zo);
                dt.TableName = "ASSETS";
                dsmain.Tables.Add(dt);
                dt = empTran.LoadData_EmployeeTranningResignation(period, emplst, reportUtil, zo);
                dt.TableName = "TRAINING";
                dsmain.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boCreated)
                {
                    zo.CloseConnection(); zo = null;
                }
            }

            return dsmain;
        }
    }
}
