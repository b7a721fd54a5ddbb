<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BankModeCheckingIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.TORMENEX.BankModeCheckingIndex" %>
<%@ Register Src="~/UserControls/EMPSearch.ascx" TagPrefix="uc" TagName="EMPSearch" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BankModeCheckingIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Label ID="lblCycle" runat="server" />
        rbCycle <asp:RadioButtonList ID="rbCycle" runat="server"><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="E" Selected="True">E</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="lblEmpNoFrom" runat="server" />
        txtEmpNoFrom <asp:TextBox ID="txtEmpNoFrom" runat="server" />
        <asp:Button ID="btnEmpNoFrom" runat="server" Text="btnEmpNoFrom" OnClick="btnEmpNoFrom_Click" />
        <asp:Label ID="lblEmpNoTo" runat="server" />
        txtEmpNoTo <asp:TextBox ID="txtEmpNoTo" runat="server" />
        <asp:Button ID="btnEmpNoTo" runat="server" Text="btnEmpNoTo" OnClick="btnEmpNoTo_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_OnClick" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmployeeSearch" runat="server" TargetControlID="btnHidden" PopupControlID="pnlEmployeeSearch" />
        <asp:Panel ID="pnlEmployeeSearch" runat="server" />
        <asp:Label ID="lblEmpSearchHead" runat="server" />
        <uc:EMPSearch ID="EmsDetailSearch" runat="server" />
        <asp:HiddenField ID="fakeOKID" runat="server" />
        <asp:Button ID="bntSearchClose" runat="server" Text="bntSearchClose" OnClick="bntSearchClose_Click" />
        <asp:HiddenField ID="fakeCancelID" runat="server" />
    </form>
</body>
</html>

