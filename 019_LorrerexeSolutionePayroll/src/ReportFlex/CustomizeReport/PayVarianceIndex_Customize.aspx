<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayVarianceIndex_Customize.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport.PayVarianceIndexCustomize" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PayVarianceIndexCustomize</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodFrom_OnChange" AutoPostBack="true" />
        <asp:Label ID="Label2" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodTo_OnChange" AutoPostBack="true" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="B">Bonus</asp:ListItem><asp:ListItem Value="S">Special</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        <asp:Button ID="btnNewExcel" runat="server" Text="btnNewExcel" OnClick="btnNewExcel_Click" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="Button2" PopupControlID="pnlEmpSearch" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
