namespace Enterprise.PayrollApp.Common.Exceptions;

/// <summary>
/// Basic Messaging Model
/// </summary>
public struct ResultData
{
    public string? Source { get; set; }
    public string? ResultValue { get; set; }
}
/// <summary>
/// Class for returning one failed message
/// </summary>
public class ValueResult
{
    #region  Propeties
    public bool IsSuccess { get; }
    public string Error { get; private set; }
    public bool IsFailure => !IsSuccess;
    #endregion
    #region CTOR
    /// <summary>
    /// Constructor for ValueResult
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="error"></param>
    protected ValueResult(bool isSuccess, string error)
    {
        // Success must carry an empty error and failure a non-empty one. A failure with a null
        // message passes both checks.
        if (isSuccess && error != string.Empty)
        {
            throw new InvalidOperationException();
        }

        if (!isSuccess && error == string.Empty)
        {
            throw new InvalidOperationException();
        }

        IsSuccess = isSuccess;
        Error = error;
    }
    /// <summary>
    /// Static Methods are identified by that tell what kind of object they create
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static ValueResult Fail(string message)
    {
        return new ValueResult(false, message);
    }
    /// <summary>
    /// T must be a struct, so payloads such as ResModel are value types. A failure carries
    /// default(T).
    /// </summary>
    public static ValueResult<T> Fail<T>(string message) where T : struct
    {
        return new ValueResult<T>(default(T), false, message);
    }
    public static ValueResult Ok()
    {
        return new ValueResult(true, string.Empty);
    }
    public static ValueResult<T> Ok<T>(T value) where T : struct// restrict T to be value types
    {
        return new ValueResult<T>(value, true, string.Empty);
    }
    #endregion
}
/// <summary>
/// Generic Class for Result Messaging Processing
/// </summary>
public struct ResModel
{
    /// <summary>
    /// Result holds the converted value boxed as object, null for blank input.
    /// </summary>
    public string DataType { get; set; }
    public string FieldName { get; set; }
    public string Source { get; set; }
    public object Result { get; set; }
}
/// <summary>
/// Class for returning multiple failed message
/// </summary>
/// <typeparam name="T"></typeparam>
public class ValueResult<T> : ValueResult where T : struct
{
    private readonly T _value;

    /// <summary>
    /// Reading Value on a failure throws, so check IsSuccess first.
    /// </summary>
    public T Value
    {
        get
        {
            if (!IsSuccess)
            {
                throw new InvalidOperationException();
            }

            return _value;
        }
    }
    /// <summary>
    /// Constructor for ValueResult
    /// </summary>
    /// <param name="value"></param>
    /// <param name="isSuccess"></param>
    /// <param name="error"></param>
    protected internal ValueResult(T value, bool isSuccess, string error)
        : base(isSuccess, error)
    {
        _value = value;
    }
}
