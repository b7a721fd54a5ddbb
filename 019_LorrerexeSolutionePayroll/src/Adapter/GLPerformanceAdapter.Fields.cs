/*
 * Declares the instance state of this partial adapter class. The string settings start empty and
 * the lists and dictionary are created at declaration, so none of them is null when an instance
 * exists. The row counters and the index start at zero and the loop flag starts false.
 */
using Lorrerex.DbUtil;

using Lorrerex.eSolution.ePayroll.Class;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.Common;
using System.Data.SqlClient;
using System.Runtime.InteropServices.ComTypes;

using System.Data.OleDb;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLPerformanceAdapter
    {
        private string CHEQ_ACC = string.Empty;
        private string SIN01 = string.Empty;
        private string DUMMYACC = string.Empty;

        private List<string> EXCLITEMList = new List<string>();
        private List<string> TRAINEECATList = new List<string>();
        private string DefaultCostCentre = string.Empty;
        private List<string> GL_ASACCList = new List<string>();
        private List<Dictionary<string, string>> CST_MAP_List = new List<Dictionary<string, string>>();
        private List<string> LineMapList = new List<string>();
        private List<string> COMMAPList = new List<string>();
        private Dictionary<string, string> companyMapcodeDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Setup is left to the field initializers, so this constructor does no work and a new
        /// instance always begins in the empty state declared here.
        /// </summary>
        public GLPerformanceAdapter()
        {

        }


        private int currGlHeaderIndex = 0;

        private int glHeaderRowCount = 0;
        private List<string> CurrEmployeePayItems = new List<string>();
        private int trxRowIndex = 0;
        private bool FinishedLoop = false;

    }

}
