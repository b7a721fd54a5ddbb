using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using IEpayroll.Models.IrasIr21.DB;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Helpers.IrasIr21
{
    public class Irdx8aHelper
    {
        /// <summary>
        /// The year's original (REC_ID 'O') Appendix 8A records of every employee.
        /// </summary>
        public DataTable LoadIrdx8a(IDBMS idbms, string year)
        {
            string p = idbms.DBMSType == RepositoryType.Advantage ? ":" : "@";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(p + "YEAR", year ?? string.Empty);
            return idbms.OpenTable("SELECT * FROM IRDX8A WHERE [YEAR] = " + p + "YEAR AND REC_ID = 'O'", null, parameters);
        }

        public List<IIrdx8aModel> LoadDataIrdx8a(IDBMS idbms, ICommonClassModel itemModel)
        {
            return LoadIrdx8a(idbms, itemModel.sYear).ToList<Irdx8aModel>().Cast<IIrdx8aModel>().ToList();
        }
    }
}
