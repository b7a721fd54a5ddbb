namespace Enterprise.PayrollApp.Common.Exceptions
{
    /// <summary>
    /// Logger contract whose LogData is a list of entries; ILog below holds a single entry.
    /// </summary>
    public interface ILogList<T> where T : class
    {
        /// <summary>
        /// Help to add logic for printing output
        /// </summary>
        void Print();

        /// <summary>
        /// List of log data output / name
        /// </summary>
        List<T> LogData { get; }
    }
    public interface ILog<T> where T : class
    {
        /// <summary>
        /// Help to add logic for printing output
        /// </summary>
        void Print();
        /// <summary>
        /// Class for outputting log / individual name
        /// </summary>
        T LogData { get; }
    }
    /// <summary>
    /// Template for created Generic Class that backed up by a single class
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IValidators<T>
    {
        /// <summary>
        /// Adds only when the predicate finds no existing match.
        /// </summary>
        void Add(T ClassValidator, Predicate<T> predicate);
        void Add(T ClassValidator);
        List<T> GetData();
    }
}
