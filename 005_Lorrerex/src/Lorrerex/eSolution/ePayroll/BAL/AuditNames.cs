namespace Lorrerex.eSolution.ePayroll.BAL
{
    // The names the reflection-based audits write into Audit.Operation, Audit.Description and
    // Audit.TableName (through ToString()).

    public enum ModeOfOperation
    {
        Insert,
        Update,
        Delete
    }

    public enum Modules
    {
        FreeField
    }

    public enum Table
    {
        FreeField
    }
}
