/*
 * Pairs error keys with their messages. error1 and error2 each have a matching Msg constant, while
 * the bare error key has none.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public static class ErrorVariables
    {
        public const string error = "error";

        #region PAYPARA1STATUTORY
        public const string error1 = "error1";
        public const string error1Msg = "There is no record in PAYPARA1 table.";
        #endregion

        #region MEMBERLEAVEFORMEInfo
        public const string error2 = "error2";
        public const string error2Msg = "Company Code cannot be found in \"Statutory\" table.";
        #endregion

    }
}
