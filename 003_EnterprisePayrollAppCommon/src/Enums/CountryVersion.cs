namespace Enterprise.PayrollApp.Common.Enums;

/// <summary>
/// Country environment setting
/// </summary>
public enum CountryVersion
{
    /// <summary>
    /// Singapore
    /// </summary>
    SG,
    /// <summary>
    /// Malaysia
    /// </summary>
    MY,
    /// <summary>
    /// Hongkong
    /// </summary>
    HK,
    /// <summary>
    /// Indonesia
    /// </summary>
    INDO,
    /// <summary>
    /// Thailand
    /// </summary>
    THAILAND,
    /// <summary>
    /// Philippine
    /// </summary>
    PHILIPINE,
}
