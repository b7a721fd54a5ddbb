<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActivateEmployee.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.ActivateEmployee" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ActivateEmployee</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfHiredDate" runat="server" />
        <asp:HiddenField ID="hfTermonth" runat="server" />
        <div id="css3menu1" runat="server"></div>
        txtEmployee <asp:TextBox ID="txtEmployee" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblEffectiveDate" runat="server" />
        txtEffectiveDate <asp:TextBox ID="txtEffectiveDate" runat="server" />
        txtEmployeeName <asp:TextBox ID="txtEmployeeName" runat="server" />
        txtCode <asp:TextBox ID="txtCode" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        txtResignReason <asp:TextBox ID="txtResignReason" runat="server" />
        <asp:Label ID="lblReEmploye" runat="server" />
        txtReEmploymentReason <asp:TextBox ID="txtReEmploymentReason" runat="server" />
        <asp:CheckBox ID="chkActivate" runat="server" Text="chkActivate" />
        ddlSRIR21Indicator <asp:DropDownList ID="ddlSRIR21Indicator" runat="server" />
        <input type="hidden" id="inputIr21Indi" runat="server" />
        <asp:Button ID="btnActivateResignEmp" runat="server" Text="btnActivateResignEmp" OnClick="btnActivateResignEmp_Click" />
    </form>
</body>
</html>
