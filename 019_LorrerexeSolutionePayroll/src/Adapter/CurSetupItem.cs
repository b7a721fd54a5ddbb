/*
 * Holds five string values behind plain get/set properties, each reading and writing its own
 * private field with no checks or conversion.
 */
namespace Lorrerex.eSolution.ePayroll.Adapter
{
 public class CurSetupItem
    {
        /// <summary>
        /// Every field starts as null until its property is set, and any string, including an empty
        /// one, is stored as given.
        /// </summary>
        private string _SOURCECUR;
        private string _TARGETCUR;
        /// <summary>
        /// PERIOD, FROMPERIOD and TOPERIOD are stored separately; nothing here links them or checks
        /// their order.
        /// </summary>
        private string _PERIOD;
        private string _FROMPERIOD;
        private string _TOPERIOD;
        //--------------------------------------------
        public string SOURCECUR
        {
            get { return _SOURCECUR; }
            set { _SOURCECUR = value; }
        }
        //--------------------------------------------
        public string TARGETCUR
        {
            get { return _TARGETCUR; }
            set { _TARGETCUR = value; }
        }
        //--------------------------------------------
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        //--------------------------------------------
        public string FROMPERIOD
        {
            get { return _FROMPERIOD; }
            set { _FROMPERIOD = value; }
        }
        //--------------------------------------------
        public string TOPERIOD
        {
            get { return _TOPERIOD; }
            set { _TOPERIOD = value; }
        }
    } 
}
