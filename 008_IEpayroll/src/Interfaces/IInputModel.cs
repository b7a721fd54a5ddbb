/*
 * Carries export settings as strings: an employee range, period, country and designation filters,
 * file paths and names, a company name and a template path.
 */
namespace IEpayroll.Interfaces
{
    public interface IInputModel
    {
        string EMP_FROM { get; set; }
        string EMP_To { get; set; }
        string PERIOD { get; set; }
        string COUNTRY { get; set; }
        string DESIGNATION { get; set; }
        string FILE_PATH_START { get; set; }
        string FILE_PATH_END { get; set; }
        string EXPORT_FILE_PATH { get; set; }
        string FILENAME { get; set; }
        string COMPANYNAME { get; set; }
        string TEMPLATE_FILENAME_AND_PATH { get; set; }
    }
}
