/*
 * Holds three nullable employment dates, so any date may be absent.
 */
using System;

namespace Lorrerex.Enterprise.HRMS.Reports.Dtos;

public record EmploymentDto
{
    public DateTime? dHiredDt { get; set; }
    public DateTime? dResignationDt { get; set; }
    public DateTime? dLastPaymentDt { get; set; }
}
