<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Selvonex_PreProcessPayroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll.Selvonex_PreProcessPayroll" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Selvonex_PreProcessPayroll</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQueryHeaer" runat="server"></div>
        <div id="lblPeriod" runat="server"></div>
        <div id="lblempcount" runat="server"></div>
        <div id="lblCompanySelect" runat="server"></div>
        <div id="lblQueryTypeandName" runat="server"></div>
        <div id="Div1" runat="server"></div>
        txtOTA <asp:TextBox ID="txtOTA" runat="server" />
        txtLeavePay <asp:TextBox ID="txtLeavePay" runat="server" />
        <asp:Button ID="btnUpdateSetting" runat="server" Text="btnUpdateSetting" OnClick="btnUpdateSetting_Click" />
        <div id="generateHeader" runat="server"></div>
        rbList <asp:RadioButtonList ID="rbList" runat="server"><asp:ListItem Value="ALL">Reprocess all</asp:ListItem><asp:ListItem Value="NEW" Selected="True">Unprocessed only</asp:ListItem></asp:RadioButtonList>
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <div id="TransferHeader" runat="server"></div>
        <asp:Label ID="lblProcess" runat="server" />
        <asp:Button ID="btnRedirect" runat="server" Text="btnRedirect" OnClick="btnRedirect_Click" />
    </form>
</body>
</html>
