/*
 * Holds values for one payroll run: period, cycle, batch group, country and option flags, counts
 * of processed employees and errors, a list of error messages, an employee status and result
 * string. It also holds a set of TimeSpan values named for stages such as initialization, basic,
 * allowance, leave, CPF and clean-up. Every property returns or replaces its field unchanged, so
 * whatever performs the run must fill them. Only the Detail row is left out of the data contract.
 */
using System.Data;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayrollRunner
    {

        #region Fields
        /// <summary>
        /// Options are plain bools defaulting to false, so a new runner starts with Recalc,
        /// Trial_Run, Reloadbasic, Paytrxgeneratedb4 and Script_Run all off. Trial_Run is a bool
        /// here while ModifyRecord.TRIAL_RUN is a string, so copying between them needs an explicit
        /// conversion.
        /// </summary>
        private bool mRecalc;
        private bool mTrial_Run;
        private bool mReloadbasic;
        private bool mPaytrxgeneratedb4;
        private bool mScript_run;
        /// <summary>
        /// ProcessedEmployees and ErrorCount start at zero and are set only through their
        /// properties. ErrorCount is not derived from ErrMsg, so the count and the list length can
        /// differ unless the caller keeps them in step.
        /// </summary>
        private int mProcessedEmployees;
        private int mErrorCount;
        private string mPeriod;
        private string mCycle;
        private string mCType;
        private string mBatch_Group;
        private string mCountry;
        private string mProcesstype;
        private string mSelectTypeDesc;
        private string mEPayrollTokenUserId;
        private string mEPayrollTokenEmpNo;
        private string mEmployeeresults;
        private string mEmpStatus;
        /// <summary>
        /// Timing fields default to TimeSpan.Zero, and nothing here adds them up;
        /// TotalExecutionTime is stored on its own and is not checked against the stage times.
        /// DataContractSerializer writes each TimeSpan as an XML duration, for example PT1.5S for
        /// one and a half seconds.
        /// </summary>
        private TimeSpan mTotalcal_ot;
        private TimeSpan mTotalExecutionTime;
        private TimeSpan mTotalInitialization;
        private TimeSpan mTotalbasic;
        private TimeSpan mCalcnplotgrp;
        private TimeSpan mB4Paytrx;
        private TimeSpan mTotalcpf;
        private TimeSpan mTotalgrp;
        private TimeSpan mTotalallow;
        private TimeSpan mTotalleave;
        private TimeSpan mTest;
        private TimeSpan mTotalrestday;
        private TimeSpan mTotalshift;
        private TimeSpan mCleanUp;
        private TimeSpan mTotalpro_ot;
        /// <summary>
        /// No initializer or constructor creates this list. ErrMsg is null on a new runner, and
        /// calling Add on it throws NullReferenceException until a list is assigned.
        /// </summary>
        private List<string> mErrMsg;
        private DataRow mDetail;
        #endregion

        #region Properties

        /// <summary>
        /// Detail has no DataMember attribute, so DataContractSerializer leaves it out, and a
        /// runner received over the contract always has a null Detail. The row itself stays
        /// attached to whatever DataTable it came from.
        /// </summary>
        public DataRow Detail
        {
            get { return this.mDetail; }
            set { this.mDetail = value; }
        }

        /// <summary>
        /// The setter stores the given list reference, so the caller and the runner share one list,
        /// and additions through either are seen by both.
        /// </summary>
        [DataMember]
        public List<string> ErrMsg
        {
            get { return this.mErrMsg; }
            set { this.mErrMsg = value; }
        }

        [DataMember]
        public int ErrorCount
        {
            get { return this.mErrorCount; }
            set { this.mErrorCount = value; }
        }

        [DataMember]
        public TimeSpan Totalpro_ot
        {

            get { return this.mTotalpro_ot; }
            set { this.mTotalpro_ot = value; }
        }

        [DataMember]
        public TimeSpan Totalcal_ot
        {

            get { return this.mTotalcal_ot; }
            set { this.mTotalcal_ot = value; }
        }

        [DataMember]
        public bool Script_Run
        {

            get { return this.mScript_run; }
            set { this.mScript_run = value; }
        }

        [DataMember]
        public bool Paytrxgeneratedb4
        {

            get { return this.mPaytrxgeneratedb4; }
            set { this.mPaytrxgeneratedb4 = value; }
        }

        [DataMember]
        public string EmpStatus
        {

            get { return this.mEmpStatus; }
            set { this.mEmpStatus = value; }
        }

        [DataMember]
        public string Employeeresults
        {

            get { return this.mEmployeeresults; }
            set { this.mEmployeeresults = value; }
        }

        [DataMember]
        public int ProcessedEmployees
        {

            get { return this.mProcessedEmployees; }
            set { this.mProcessedEmployees = value; }
        }

        [DataMember]
        public bool Reloadbasic
        {

            get { return this.mReloadbasic; }
            set { this.mReloadbasic = value; }
        }

        [DataMember]
        public TimeSpan CleanUp
        {

            get { return this.mCleanUp; }
            set { this.mCleanUp = value; }
        }

        [DataMember]
        public TimeSpan Totalshift
        {

            get { return this.mTotalshift; }
            set { this.mTotalshift = value; }
        }

        [DataMember]
        public TimeSpan Totalrestday
        {

            get { return this.mTotalrestday; }
            set { this.mTotalrestday = value; }
        }

        [DataMember]
        public TimeSpan Test
        {

            get { return this.mTest; }
            set { this.mTest = value; }
        }

        [DataMember]
        public TimeSpan Totalleave
        {

            get { return this.mTotalleave; }
            set { this.mTotalleave = value; }
        }

        [DataMember]
        public TimeSpan Totalallow
        {

            get { return this.mTotalallow; }
            set { this.mTotalallow = value; }
        }

        [DataMember]
        public TimeSpan Totalgrp
        {

            get { return this.mTotalgrp; }
            set { this.mTotalgrp = value; }
        }

        [DataMember]
        public TimeSpan Totalcpf
        {

            get { return this.mTotalcpf; }
            set { this.mTotalcpf = value; }
        }

        [DataMember]
        public TimeSpan B4Paytrx
        {

            get { return this.mB4Paytrx; }
            set { this.mB4Paytrx = value; }
        }

        [DataMember]
        public TimeSpan Calcnplotgrp
        {

            get { return this.mCalcnplotgrp; }
            set { this.mCalcnplotgrp = value; }
        }

        [DataMember]
        public TimeSpan Totalbasic
        {

            get { return this.mTotalbasic; }
            set { this.mTotalbasic = value; }
        }

        [DataMember]
        public TimeSpan TotalInitialization
        {

            get { return this.mTotalInitialization; }
            set { this.mTotalInitialization = value; }
        }

        [DataMember]
        public TimeSpan TotalExecutionTime
        {

            get { return this.mTotalExecutionTime; }
            set { this.mTotalExecutionTime = value; }
        }

        /// <summary>
        /// Written with expanded braces but behaves like the other accessors, storing the value
        /// unchanged.
        /// </summary>
        [DataMember]
        public string EPayrollTokenEmpNo
        {
            get
            {
                return this.mEPayrollTokenEmpNo;
            }
            set
            {
                this.mEPayrollTokenEmpNo = value;
            }
        }

        [DataMember]
        public string EPayrollTokenUserId
        {
            get { return this.mEPayrollTokenUserId; }
            set { this.mEPayrollTokenUserId = value; }
        }

        [DataMember]
        public string SelectTypeDesc
        {
            get { return this.mSelectTypeDesc; }
            set { this.mSelectTypeDesc = value; }
        }

        [DataMember]
        public string Processtype
        {
            get { return this.mProcesstype; }
            set { this.mProcesstype = value; }
        }

        [DataMember]
        public string Country
        {
            get { return this.mCountry; }
            set { this.mCountry = value; }
        }

        /// <summary>
        /// Named Batch_Group here, while the similarly named values are BATCH_GROUP in ModifyRecord
        /// and BatchGroup in PayrollRunUtility. Mapping between these types must pair the names by
        /// hand.
        /// </summary>
        [DataMember]
        public string Batch_Group
        {
            get { return this.mBatch_Group; }
            set { this.mBatch_Group = value; }
        }

        [DataMember]
        public bool Trial_Run
        {
            get { return this.mTrial_Run; }
            set { this.mTrial_Run = value; }
        }

        [DataMember]
        public bool Recalc
        {
            get { return this.mRecalc; }
            set { this.mRecalc = value; }
        }

        [DataMember]
        public string CType
        {
            get { return this.mCType; }
            set { this.mCType = value; }
        }

        /// <summary>
        /// Period and Cycle are plain strings with no format check; an empty or null value is
        /// stored as given.
        /// </summary>
        [DataMember]
        public string Period
        {
            get { return this.mPeriod; }
            set { this.mPeriod = value; }
        }

        [DataMember]
        public string Cycle
        {
            get { return this.mCycle; }
            set { this.mCycle = value; }
        }
        #endregion
    }
}
