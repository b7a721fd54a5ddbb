namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Selections for the table classes' Save(int). SAVE_ALL has no branch of its own, so a table
    /// writes its full column list (_P_DTRXAW) or its plain process message (_MESSAGELOG).
    /// </summary>
    public static class SAVEOPTIONS
    {
        public const int SAVE_ALL = 0;
    }
}
