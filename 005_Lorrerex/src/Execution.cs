/// <summary>
/// Numbers insert, update and delete 1 to 3, leaving the default 0 unnamed.
/// </summary>
public enum Execution
{
    Insert = 1,
    Update = 2,
    Delete = 3,
}
