<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProcessServicePoint.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.ProcessServicePoint" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ProcessServicePoint</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="upUpdatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:HiddenField ID="hfPeriodProcessed" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <asp:Button ID="btnCalculate" runat="server" Text="btnCalculate" OnClick="btnCalculate_Click" />
        <input type="button" id="btnProcess" runat="server" value="btnProcess" />
        <input type="button" id="btnStop" runat="server" value="btnStop" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnGenerateReport" runat="server" Text="btnGenerateReport" OnClick="btnGenerateReport_Click" />
        <asp:Label ID="lblCompanySelection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        txtServicePointCode <asp:TextBox ID="txtServicePointCode" runat="server" />
        ddlCalcuationMethod <asp:DropDownList ID="ddlCalcuationMethod" runat="server" />
        txtCalculation <asp:TextBox ID="txtCalculation" runat="server" />
        ddlProrateServicePoint <asp:DropDownList ID="ddlProrateServicePoint" runat="server" />
        txtWorkingDay <asp:TextBox ID="txtWorkingDay" runat="server" />
        rdoPayCycle <asp:RadioButtonList ID="rdoPayCycle" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:GridView ID="gvEmployees" runat="server" OnRowDataBound="gvEmployees_RowDataBound" />
        <asp:Label ID="lblEmployeeCount" runat="server" />
        <asp:Label ID="lblServiceCount" runat="server" />
    </form>
</body>
</html>
