namespace Enterprise.PayrollApp.Common.Exceptions;

/// <summary>
/// Validation definition for custom windows application
/// </summary>
/// <typeparam name="T">must be a class</typeparam>
public class Validators<T> : IValidators<T> where T : class
{
    protected List<T> classValidators { get; set; }
    /// <summary>
    /// Constructor Validators 
    /// </summary>
    public Validators()
    {
        classValidators = new List<T>();
    }
    /// <summary>
    /// Add new item to existing list of validation objects
    /// </summary>
    /// <param name="ClassValidator">An object that backed up by a Class</param>
    public void Add(T ClassValidator)
    {
        classValidators.Add(ClassValidator);
    }
    /// <summary>
    /// Add new item to existing list of validation objects with exception check 
    /// </summary>
    /// <param name="ClassValidator"></param>
    /// <param name="predicate"></param>
    public void Add(T ClassValidator, Predicate<T> predicate)
    {
        // The predicate is the duplicate test. The item is added only when no existing entry
        // matches.
        if (!classValidators.Exists(predicate))
        {
            classValidators.Add(ClassValidator);
        }
    }
    /// <summary>
    /// Returns the live list, not a copy, so caller changes affect this validator.
    /// </summary>
    public List<T> GetData()
    {
        return classValidators;
    }
}
