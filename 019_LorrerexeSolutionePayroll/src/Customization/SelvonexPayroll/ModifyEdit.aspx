<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ModifyEdit.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll.ModifyEdit" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ModifyEdit</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptmanager" runat="server" />
        <asp:UpdatePanel ID="updateModify" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfEmpNo" runat="server" />
        <div id="h1" runat="server"></div>
        txtId <asp:TextBox ID="txtId" runat="server" />
        txtEmpNo <asp:TextBox ID="txtEmpNo" runat="server" />
        txtEmpName <asp:TextBox ID="txtEmpName" runat="server" />
        txtPeriod <asp:TextBox ID="txtPeriod" runat="server" />
        ddlPayCode <cdd:ePayrollDropDown ID="ddlPayCode" runat="server" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" />
        ddlCostCentre <cdd:ePayrollDropDown ID="ddlCostCentre" runat="server" />
        ddlCurr <cdd:ePayrollDropDown ID="ddlCurr" runat="server" />
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
        txtQty <asp:TextBox ID="txtQty" runat="server" />
        txtRate <asp:TextBox ID="txtRate" runat="server" />
        txtAmt <asp:TextBox ID="txtAmt" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    </form>
</body>
</html>

