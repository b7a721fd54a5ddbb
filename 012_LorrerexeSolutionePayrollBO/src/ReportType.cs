/*
 * Holds report-type names as string constants in two classes, and each constant's value is exactly
 * its own name, so ReportType.A1 and the literal "A1" compare equal. Being const, the values are
 * copied into calling assemblies when they compile, so changing one needs those callers rebuilt.
 * ReportTypeEABBenefit keeps its two names apart from ReportType.
 */
namespace Lorrerex.eSolution.ePayroll.BO 
{
  /// <summary>
  /// Holds only constants, so nothing in it depends on an instance being created.
  /// </summary>
  public class ReportType
	{
    public const string EFormReference = "EFormReference";
    public const string A1 = "A1";
    public const string A2 = "A2";
    public const string A3 = "A3";
    public const string A4 = "A4";
    public const string A5 = "A5";
    public const string Pin2008 = "Pin2008";
    public const string Pin2013 = "Pin2013";
    public const string Pin2016 = "Pin2016";
    public const string Pin2022 = "Pin2022";
    public const string Pin2023 = "Pin2023";
    public const string Pin2024 = "Pin2024";
    public const string BahagianB = "BahagianB";
    public const string BahagianBExcluded = "BahagianBExcluded";
    public const string MaklumatDiskette = "MaklumatDiskette";
    public const string MaklumatFilling = "MaklumatFilling";
    public const string MaklumatDisketteMajikan = "MaklumatDisketteMajikan";
    public const string MaklumatDiskettePekerja = "MaklumatDiskettePekerja";
    public const string MaklumatFillingPekerja = "MaklumatFillingPekerja";


  }

  /*EAB TAXBENEFIT*/
  public class ReportTypeEABBenefit
  {
    public const string EABenefitChecking = "EABenefitChecking";
    public const string EABenefitDetailChecking = "EABenefitDetailChecking";
  }
}
