/*
 * Exposes PaySlip operations to callers. Each method builds a new PaySlipAdapter on the handler's
 * DbPointer, or an employee-related handler on the same credentials, hands the work to it and
 * returns the result. No state is kept between calls. The private query Get feeds GetEntity and
 * GetEntities. Database failures are wrapped in a CustomException stored on the handler. Reads and
 * inserts rethrow it, but Update and Delete swallow it and return -1, so their callers must check
 * the count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.PaySlip.Adapters;
using Lorrerex.Solution.PaySlip.Entities;
using Lorrerex.Solution.PaySlip.Params;
using Lorrerex.Shared.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.PaySlip.Handlers
{
    /// <summary>
    /// PaySlip的处理程序
    /// </summary>
    /// <summary>
    /// <see cref="BaseHandler"/>
    /// </summary>
    public sealed class PaySlipHandler : BaseHandler
    {
        public PaySlipHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        protected override string Module()
        {
            // Returns the same module name the base uses for its parameter and role lookups.
            return "PaySlip";
        }

        #region 业务逻辑方法

        #region 根据PaySlipParam检索
        /// <summary>
        /// 根据PaySlipParam检索得到PaySlip的实体对象
        /// </summary>
        /// <param name="param">PaySlipParam</param>
        /// <returns>PaySlipEntity代表返回一条记录，否则返回null</returns> 
        public PaySlipEntity GetEntity(PaySlipParam param)
        {
            // Converts the table from Get into one entity. A failed query throws before any
            // conversion happens.
            return Get(param).ToClass<PaySlipEntity>();
        }

        /// <summary>
        /// 根据PaySlipParam检索得到PaySlip实体集合
        /// </summary>
        /// <param name="param">PaySlipParam</param>
        /// <returns>PaySlipEntity集合</returns>
        public IEnumerable<PaySlipEntity> GetEntities(PaySlipParam param)
        {
            // Uses the same query path as GetEntity but maps the whole result table into a
            // collection.
            return Get(param).ToCollection<PaySlipEntity>();
        }

        /// <summary>
        /// 根据PaySlipParam返回DataTable
        /// </summary>
        /// <param name="param">PaySlipParam</param>
        /// <returns>返回DataTable结果集合</returns>
        private DataTable Get(PaySlipParam param)
        {
            // A new adapter is made for each call, so no adapter instance is shared between
            // queries.
            PaySlipAdapter dbAdapter = new PaySlipAdapter(DbPointer);
            DataTable dt;
            try
            {
                dt = dbAdapter.Open(param);
            }
            catch (Exception exception)
            {
                // The wrapper is both stored in CustomException and thrown. A caller that catches
                // it can still find the error recorded on the handler.
                CustomException = new CustomException(true)
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.GetSelectDBContentFailed,
                };
                throw CustomException;
            }
            return dt;
        }

        #endregion

        #region 业务方法
        public List<string> GetYearMonthCycle(string empCode, bool filterViewDate = false)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            // filterViewDate, false by default, is passed through untouched, and the adapter
            // decides what it filters.
            List<string> myList = psa.GetYearMonthCycle(empCode, filterViewDate);

            return myList;
        }

        public List<string> GetYearMonthCyclePayHistory(string empCode)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            // This comes from the adapter's pay-history list, which is a separate method from
            // GetYearMonthCycle.
            List<string> myList = psa.LoadDdlYearMonthCyclePayHistory(empCode);

            return myList;
        }

        /// <summary>
        /// [Common]检查是否有吉付帐套
        /// </summary>
        /// <param name="sEmpNo">员工编号</param>
        /// <param name="sNowPeriod">当前发放周期</param>
        /// <param name="sLastPeriod">上次发放周期</param>
        /// <returns>true:有,false:没有</returns>
        public bool IsExistPaySlip(string sEmpNo, string sNowPeriod, string sLastPeriod)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            // Both periods go to the adapter as given. No formatting or validation happens here.
            bool isexist = psa.IsExistPaySlip(sEmpNo, sNowPeriod, sLastPeriod);
            return isexist;
        }

        /// <summary>
        /// [Common]检查登陆者和输入的身份证号一致
        /// </summary>
        /// <param name="sEmpNo">员工编号</param>
        /// <param name="password">身份证号</param>
        /// <returns>true:一致,false:不一致</returns>
        public bool CheckIc(string sEmpNo, string password)
        {
            EmpParam param = new EmpParam
            {
                Query =
                {
                    EmpNo = sEmpNo,
                    IcNo = password
                }
            };
            // Matches on employee number and IcNo together, so the second argument is compared as
            // an IC number, not as a stored password.
            IEnumerable<EmpEntity> dt = new EmpHandler(CredentialToken).GetEntities(param);

            int count = dt.Count();

            // A match count of one or more gives true; no matching employee gives false.
            return (count > 0);
        }


        /// <summary>
        /// 得到员工公司编码
        /// </summary>
        /// <param name="sEmpNo">员工编号</param>
        /// <returns></returns>
        public string GetCompanyCode(string sEmpNo)
        {
            EmpParam param = new EmpParam
            {
                Query =
                {
                    EmpNo = sEmpNo
                }
            };
            EmpEntity ent = new EmpHandler(CredentialToken).GetEntity(param);

            // A missing employee yields an empty string instead of null.
            return ent == null ? "" : ent.CompanyCode;
        }

        /// <summary>
        /// This differs from CheckPasswordFromIntPass only in letter case and argument count. It
        /// takes no password and reports whether any IntPass entity exists for the employee.
        /// </summary>
        public bool CheckPasswordFromIntpass(string sEmpNo)
        {
            var param = new IntPassParam() { Query = { EmpNo = sEmpNo } };
            var intPassEntity = new IntPassHandler(CredentialToken).GetEntity(param);
            return intPassEntity != null;
        }

        /// <summary>
        /// [Common]检查登陆者和输入的密码一致
        /// </summary>
        /// <param name="sEmpNo">员工编号</param>
        /// <param name="password">密码</param>
        /// <returns>true:一致,false:不一致</returns>
        public bool CheckPasswordFromIntPass(string sEmpNo, string password)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            // The password goes to the adapter as given; the comparison itself is done there.
            bool rel = psa.CheckPasswordFromIntPass(sEmpNo, password);
            return rel;
        }

        /// <summary>
        /// [Common]检查登陆者和输入的密码一致(EPass)
        /// </summary>
        /// <param name="sEmpNo">员工编号</param>
        /// <param name="password">密码</param>
        /// <returns>true:一致,false:不一致</returns>
        public bool CheckPasswordFromEPass(string sEmpNo, string password)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            bool rel = psa.CheckPasswordFromEPass(sEmpNo, password);
            return rel;
        }

        /// <summary>
        /// [Common]检查登陆者和输入的密码一致(ETemp)
        /// </summary>
        /// <param name="sEmpNo">员工编号</param>
        /// <param name="password">密码</param>
        /// <returns>true:一致,false:不一致</returns>
        public bool CheckPasswordFromETemp(string sEmpNo, string password)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            // Works like the other password checks but calls the adapter's ETemp check.
            bool rel = psa.CheckPasswordFromETemp(sEmpNo, password);
            return rel;
        }

        public bool ClearETemp(string sEmpNo)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            // Returns the adapter's boolean unchanged. What counts as success is decided inside
            // the adapter.
            bool rel = psa.ClearETemp(sEmpNo);
            return rel;
        }

        /// <summary>
        /// Sets the employee's password: INTPASS.PASSWORD when intPass, else EMPLOYEE.E_PASS (called by
        /// the portal's ChangePassword page). True when a row took it.
        /// </summary>
        public bool ChangePassword(string sEmpNo, string password, bool intPass)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            return psa.ChangePassword(sEmpNo, password, intPass);
        }

        /// <summary>
        /// [Common]得到公司Logo地址
        /// </summary>
        /// <param name="sLogoEndName"></param>
        /// <returns></returns>
        public string OpenCompanyLogo(string sLogoEndName)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);
            // Passes the logo name ending to the adapter and returns its string unchanged.
            string str = psa.OpenCompanyLogo(sLogoEndName);

            return str;
        }
        #endregion


        #region 业务方法
        public object GetPaySlip(string sCycle, string sEmpCode, string sYear, bool isHtml = true)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);

            // Returns object because the adapter decides the result's shape. isHtml, true by
            // default, is forwarded unchanged.
            return psa.GetPaySlip(sCycle, sEmpCode, sYear, isHtml);
        }

        public object GetPayHistory(string sEmpCode, string sYear)
        {
            PaySlipAdapter psa = new PaySlipAdapter(DbPointer);

            // sYear is forwarded as a string; no parsing or range check is done here.
            object obj = psa.GetPayHistory(sEmpCode, sYear);
            return obj;
        }
        #endregion

        /// <summary>
        /// 新增PaySlip
        /// </summary>
        /// <param name="ent">PaySlipEntity</param>
        /// <returns>PaySlip的ID号</returns>
        public int Insert(PaySlipEntity ent)
        {
            PaySlipAdapter dbAdapter = new PaySlipAdapter(DbPointer);
            int count;
            try
            {
                count = dbAdapter.Insert(ent);
            }
            catch (Exception exception)
            {
                CustomException = new CustomException(true)
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DbInsert,
                };
                // Unlike Update and Delete, an insert failure propagates as a thrown
                // CustomException of type DbInsert.
                throw CustomException;
            }
            return count;
        }

        /// <summary>
        /// 更新PaySlip
        /// </summary>
        /// <param name="ent">PaySlipEntity</param>
        /// <returns>小于0：更新失败</returns>
        public int Update(PaySlipEntity ent)
        {
            PaySlipAdapter dbAdapter = new PaySlipAdapter(DbPointer);
            int count;
            try
            {
                count = dbAdapter.Update(ent);
            }
            catch (Exception exception)
            {
                CustomException = new CustomException(true)
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DbUpdate,
                };
                // Failure is reported only by -1, with the cause kept in CustomException as
                // DbUpdate. Nothing is thrown.
                return -1;
            }
            return count;
        }

        /// <summary>
        /// 删除PaySlip
        /// </summary>
        /// <param name="ent">PaySlipEntity</param>
        /// <returns>小于0：删除失败</returns>
        public int Delete(PaySlipEntity ent)
        {
            PaySlipAdapter dbAdapter = new PaySlipAdapter(DbPointer);
            int count;
            try
            {
                count = dbAdapter.Delete(ent);
            }
            catch (Exception exception)
            {
                CustomException = new CustomException(true)
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DbDelete,
                };
                // Works like Update: it returns -1 on failure and keeps the cause in
                // CustomException as DbDelete.
                return -1;
            }
            return count;
        }

        #endregion
    }
}
