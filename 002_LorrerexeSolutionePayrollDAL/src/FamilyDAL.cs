/*
 * Declares FamilyDAL. Its shown contents are a private param dictionary and the public constant
 * "Family", a table name callers can use.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class FamilyDAL
    {
        #region VARIABLE & OBJECT

        private Dictionary<string, object> param;

        #endregion
        
        #region SEARCH PARAMETER

        public const string tablename = "Family";

        #endregion
        
        #region CONSTRUCTOR

        #endregion
        
        #region CREATE

        #endregion
        
        #region GET

        #endregion
    }
}
