// The module's pages derive from the web application's base page (019, Lorrerex.eSolution.ePayroll.Core).
global using EPayrollBasePage = Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage;
