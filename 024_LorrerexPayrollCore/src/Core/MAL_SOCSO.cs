/*
 * Works out a SOCSO contribution for one employee in one period and cycle, then posts it as wage
 * records. The caller fills the properties first: connection, transaction, ComObj, class, the
 * wages already counted and the amounts already posted. It then calls GeneratePayTransaction. That
 * method runs CalPayTrxSOCSO to find the matching band in the _MY_SOCSO table and, when the
 * combined wage is positive, writes three records through ComObj.UpdateWages. Results are kept in
 * shared fields, so the lookup must run before the writes, and each lookup starts by clearing
 * them.
 */
using System.Data;

using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public class MAL_SOCSO
    {
        protected SCRIPT_MAIN ScriptMainObj;
        /// <summary>
        /// Created anew on each lookup in CalPayTrxSOCSO and left holding the table loaded by the
        /// last call.
        /// </summary>
        protected _MY_SOCSO TableSOCSO;
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        private Library _LibObj;
        private COMPUTATIONS _ComObj;
        private bool _TRIAL_RUN;
        private bool _SCRIPT_RUN;
        private string _BATCH_GROUP;
        private string _PERIOD;
        private string _CYCLE;
        private string _EMPCODE;
        protected int _nYear;
        protected int _nMonth;
        protected int _nDay;
        private string _DepartmentCode;
        private string _CostCenterCode;
        private string _CategoryCode;
        private string _CompanyCode;
        private string _ProfileCode;
        private string _CompanyName;
        /// <summary>
        /// Sum of nCurrentSOCSOWage and SOCSO_Wage, set only inside CalPayTrxSOCSO; it picks the
        /// table band and decides whether GeneratePayTransaction writes anything.
        /// </summary>
        private double _nTotalSOCSOWage;
        private double _nCurrentSOCSOEr;
        private double _nCurrentSOCSOEe;
        private double _nCurrentSOCSOWage;
        private double _SOCSO_Wage;
        private double _SOCSO_EmpEr;
        private double _SOCSO_EmpEe;
        private double _SOCSO_Class;
        private int _SOCSO_Year;
        private string _FCurr_Code;
        private string _EMPLOYER_CPF_REF;
        private string _Is_Deduct_Mid_SOCSO;

        public IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
            set { _CONNECTIONS = value; }
        }
        public IDbTransaction TRANSACTIONS
        {
            get { return _TRANSACTIONS; }
            set { _TRANSACTIONS = value; }
        }
        public Library LibObj
        {
            get { return _LibObj; }
            set { _LibObj = value; }
        }
        public COMPUTATIONS ComObj
        {
            get { return _ComObj; }
            set { _ComObj = value; }
        }
        public bool TRIAL_RUN
        {
            get { return _TRIAL_RUN; }
            set { _TRIAL_RUN = value; }
        }
        public bool SCRIPT_RUN
        {
            get { return _SCRIPT_RUN; }
            set { _SCRIPT_RUN = value; }
        }
        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }
        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }
        public int nYear
        {
            get { return _nYear; }
            set { _nYear = value; }
        }
        public int nMonth
        {
            get { return _nMonth; }
            set { _nMonth = value; }
        }
        public int nDay
        {
            get { return _nDay; }
            set { _nDay = value; }
        }
        /// <summary>
        /// Employer amount already counted for this period; CalPayTrxSOCSO subtracts it (and
        /// nCurrentSOCSOEe likewise) from the band value so only the remainder is posted.
        /// </summary>
        public double nCurrentSOCSOEr
        {
            get { return _nCurrentSOCSOEr; }
            set { _nCurrentSOCSOEr = value; }
        }
        public double nCurrentSOCSOEe
        {
            get { return _nCurrentSOCSOEe; }
            set { _nCurrentSOCSOEe = value; }
        }
        public double nCurrentSOCSOWage
        {
            get { return _nCurrentSOCSOWage; }
            set { _nCurrentSOCSOWage = value; }
        }
        public double SOCSO_Wage
        {
            get { return _SOCSO_Wage; }
            set { _SOCSO_Wage = value; }
        }
        public double SOCSO_EmpEr
        {
            get { return _SOCSO_EmpEr; }
            set { _SOCSO_EmpEr = value; }
        }
        public double SOCSO_EmpEe
        {
            get { return _SOCSO_EmpEe; }
            set { _SOCSO_EmpEe = value; }
        }
        /// <summary>
        /// Only the exact values 1 and 2 produce a contribution; any other value leaves the total
        /// and both shares at zero. Class 1 sets both shares, class 2 only the employer share.
        /// </summary>
        public double SOCSO_Class
        {
            get { return _SOCSO_Class; }
            set { _SOCSO_Class = value; }
        }
        public int SOCSO_Year
        {
            get { return _SOCSO_Year; }
            set { _SOCSO_Year = value; }
        }
        public string DepartmentCode
        {
            get { return _DepartmentCode; }
            set { _DepartmentCode = value; }
        }
        public string CostCenterCode
        {
            get { return _CostCenterCode; }
            set { _CostCenterCode = value; }
        }
        public string CategoryCode
        {
            get { return _CategoryCode; }
            set { _CategoryCode = value; }
        }
        public string CompanyCode
        {
            get { return _CompanyCode; }
            set { _CompanyCode = value; }
        }
        public string ProfileCode
        {
            get { return _ProfileCode; }
            set { _ProfileCode = value; }
        }
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        public string FCurr_Code
        {
            get { return _FCurr_Code; }
            set { _FCurr_Code = value; }
        }
        public string EMPLOYER_CPF_REF
        {
            get { return _EMPLOYER_CPF_REF; }
            set { _EMPLOYER_CPF_REF = value; }
        }
        /// <summary>
        /// Compared with the exact string "T": when CYCLE is "M" the calculation runs only if it
        /// matches, while on any other cycle it has no effect.
        /// </summary>
        public string Is_Deduct_Mid_SOCSO
        {
            get { return _Is_Deduct_Mid_SOCSO; }
            set { _Is_Deduct_Mid_SOCSO = value; }
        }
        public MAL_SOCSO()
        {
        }
        /// <summary>
        /// Sets only the run keys and database handles; ComObj, the wages, the class and the posted
        /// amounts must still be assigned before GeneratePayTransaction.
        /// </summary>
        public MAL_SOCSO(string aPeriod, string aCycle, string aEmpCode, IDbConnection aCONNECTIONS, IDbTransaction aTRANSACTIONS)
            : this()
        {
            PERIOD = aPeriod;
            CYCLE = aCycle;
            EMPCODE = aEmpCode;
            CONNECTIONS = aCONNECTIONS;
            TRANSACTIONS = aTRANSACTIONS;
        }
        /// <summary>
        /// Computes first, then posts; with a zero or negative combined wage, a class other than 1
        /// or 2, or a skipped "M" cycle, nothing is written.
        /// </summary>
        public void GeneratePayTransaction()
        {
            CalPayTrxSOCSO();
            if (_nTotalSOCSOWage > 0)
            {
                // Posts this cycle's wage and the combined wage as separate records, then both
                // shares together under SOCSO_EMP, employee share before employer share; TRIAL_RUN
                // and BATCH_GROUP are passed through unchanged.
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "SOCSO_WAGE", 0, SOCSO_Wage, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", FCurr_Code, FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_SOCSO_WAGE", 0, _nTotalSOCSOWage, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", FCurr_Code, FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "SOCSO_EMP", 0, SOCSO_EmpEe, SOCSO_EmpEr, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", FCurr_Code, FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
            }
        }
        /// <summary>
        /// Fills _nTotalSOCSOWage, _SOCSO_EmpEr and _SOCSO_EmpEe from the first table row whose
        /// wage band contains the combined wage.
        /// </summary>
        public void CalPayTrxSOCSO()
        {
            // Reset so that values from an earlier call on the same object do not carry into a run
            // that skips the lookup.
            _nTotalSOCSOWage = 0;
            _SOCSO_EmpEr = 0;
            _SOCSO_EmpEe = 0;
            if (_SOCSO_Class == 1 || _SOCSO_Class == 2)
            {
                if ((Is_Deduct_Mid_SOCSO == "T") || (CYCLE != "M"))
                {
                    // Example: 700 already counted plus 800 this cycle gives 1500, and that total,
                    // not the cycle wage alone, selects the band.
                    _nTotalSOCSOWage = _nCurrentSOCSOWage + _SOCSO_Wage;

                    if (_nTotalSOCSOWage > 0)
                    {
                        // Requires CONNECTIONS to be set, since its connection string is copied
                        // onto the table object before loading.
                        TableSOCSO = new _MY_SOCSO(CONNECTIONS, TRANSACTIONS);
                        TableSOCSO.CONNECTSTRING = CONNECTIONS.ConnectionString;
                        // If loading fails, both shares stay zero and nothing is subtracted, yet
                        // GeneratePayTransaction still writes the records because the total is
                        // positive.
                        if (TableSOCSO.LoadAll())
                        {
                            TableSOCSO.Rewind();
                            for (int i = 0; i < TableSOCSO.RowCount; i++)
                            {
                                // Both bounds are inclusive, so a total equal to one row's
                                // WAGES_TO and the next row's WAGES_FROM matches whichever row
                                // comes first in load order.
                                if ((_nTotalSOCSOWage >= TableSOCSO.WAGES_FROM) && (_nTotalSOCSOWage <= TableSOCSO.WAGES_TO))
                                {
                                    if (_SOCSO_Class == 1)
                                    {
                                        _SOCSO_EmpEr = TableSOCSO.TYPE1_ER;
                                        // The employee share is negated so it is recorded as a
                                        // deduction; for example, TYPE1_EE of 5 becomes -5.
                                        _SOCSO_EmpEe = TableSOCSO.TYPE1_EE * -1;
                                    }
                                    else if (_SOCSO_Class == 2)
                                        _SOCSO_EmpEr = TableSOCSO.TYPE2_ER;

                                    // Stops at the first match; with no match both shares remain
                                    // zero when the subtraction below runs.
                                    break;
                                }
                                TableSOCSO.MoveNext();
                            }
                            // Leaves only what is still due: with TYPE1_ER 20 and nCurrentSOCSOEr
                            // 12 the employer share becomes 8, and an employee share of -5 with
                            // nCurrentSOCSOEe of -2 becomes -3.
                            _SOCSO_EmpEr -= _nCurrentSOCSOEr;
                            _SOCSO_EmpEe -= _nCurrentSOCSOEe;
                        }
                    }
                }
            }
        }
    }
}
