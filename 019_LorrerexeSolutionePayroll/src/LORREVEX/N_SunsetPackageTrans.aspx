<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_SunsetPackageTrans.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_SunsetPackageTrans" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_SunsetPackageTrans</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
        ddlEmploymentType <asp:DropDownList ID="ddlEmploymentType" runat="server" OnSelectedIndexChanged="ddlEmploymentType_SelectedIndexChanged" AutoPostBack="true" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        <div id="tdCheckWdith" runat="server"></div>
        <table><tr><td id="tdCheckPay" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkPaymentAll" runat="server" Text="chkPaymentAll" />
        <asp:GridView ID="gvWageSetup" runat="server" />
        txtNationality <asp:TextBox ID="txtNationality" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        txtOccupation <asp:TextBox ID="txtOccupation" runat="server" />
        txtEducation <asp:TextBox ID="txtEducation" runat="server" />
        txtJobGrade <asp:TextBox ID="txtJobGrade" runat="server" />
    </form>
</body>
</html>
