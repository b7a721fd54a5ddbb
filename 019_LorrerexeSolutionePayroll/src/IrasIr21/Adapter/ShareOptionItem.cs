/*
 * Holds one record's values as plain get/set properties with no checks, each named like its field
 * with the first letter lower-cased. Nothing in the class converts, validates or formats values,
 * so whatever fills it must supply each one.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public class ShareOptionItem
    {
        private int _INCNO;
        /// <summary>
        /// These strings have no initializer and start null, not empty.
        /// </summary>
        private string _RCBNO, _COMPNAYNAME, _SHARETYPE, _EIRAS, _REMARK1, _REMARK2;
        /// <summary>
        /// These amounts are decimal, so they keep exact base-10 values, and they start at 0.
        /// </summary>
        private decimal _PRICESO, _MKTVALSOG, _MKTVALESO, _NUMSHAREACQ, _GROSSNQTE,_GROSSSOG;
        /// <summary>
        /// The dates start as DateTime.MinValue until set.
        /// </summary>
        private DateTime _DATESOG, _DATEESO;
        public int iNCNO
        {
            set { _INCNO = value; }
            get { return _INCNO; }
        }
        public string rCBNO
        {
            set { _RCBNO = value; }
            get { return _RCBNO; }
        }
        public string cOMPNAYNAME
        {
            set { _COMPNAYNAME = value; }
            get { return _COMPNAYNAME; }
        }
        public DateTime dATESOG
        {
            set { _DATESOG = value; }
            get { return _DATESOG; }
        }
        public DateTime dATEESO
        {
            set { _DATEESO = value; }
            get { return _DATEESO; }
        }
        public Decimal pRICESO
        {
            set { _PRICESO = value; }
            get { return _PRICESO; }
        }
        public Decimal mKTVALSOG
        {
            set { _MKTVALSOG = value; }
            get { return _MKTVALSOG; }
        }
        public Decimal mKTVALESO
        {
            set { _MKTVALESO = value; }
            get { return _MKTVALESO; }
        }
        public Decimal nUMSHAREACQ
        {
            set { _NUMSHAREACQ = value; }
            get { return _NUMSHAREACQ; }
        }
        public Decimal gROSSNQTE
        {
            set { _GROSSNQTE = value; }
            get { return _GROSSNQTE; }
        }
        public Decimal gROSSSOG
        {
            set { _GROSSSOG = value; }
            get { return _GROSSSOG; }
        }
        public string sHARETYPE
        {
            set { _SHARETYPE = value; }
            get { return _SHARETYPE; }
        }
        public string eIRAS
        {
            set { _EIRAS = value; }
            get { return _EIRAS; }
        }
        public string rEMARK1
        {
            set { _REMARK1 = value; }
            get { return _REMARK1; }
        }
        public string rEMARK2
        {
            set { _REMARK2 = value; }
            get { return _REMARK2; }
        }
    }
}
