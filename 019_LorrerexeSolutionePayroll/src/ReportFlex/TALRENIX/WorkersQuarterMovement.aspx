<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WorkersQuarterMovement.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX.WorkersQuarterMovement" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WorkersQuarterMovement</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upWorkersQuarterMovement" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlSection" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlAccom" runat="server" />
        txtDate <asp:TextBox ID="txtDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtDate" ErrorMessage="RequiredFieldValidator4" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5">5</asp:ListItem></asp:CheckBoxList>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    </form>
</body>
</html>
