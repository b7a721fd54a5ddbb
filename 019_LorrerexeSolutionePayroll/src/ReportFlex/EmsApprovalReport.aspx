<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmsApprovalReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.EmsApprovalReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmsApprovalReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upPayHistory" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfMinDate" runat="server" />
        <asp:HiddenField ID="hfMaxDate" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:CheckBox ID="chkFullAction" runat="server" Text="chkFullAction" OnCheckedChanged="chkFullAction_CheckedChanged" AutoPostBack="true" />
        chkAction <asp:CheckBoxList ID="chkAction" runat="server" OnSelectedIndexChanged="chkAction_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="U">Update</asp:ListItem><asp:ListItem Value="N">Insert</asp:ListItem></asp:CheckBoxList>
        <asp:CheckBox ID="chkFullApproval" runat="server" Text="chkFullApproval" OnCheckedChanged="chkFullApproval_CheckedChanged" AutoPostBack="true" />
        chkApproval <asp:CheckBoxList ID="chkApproval" runat="server" OnSelectedIndexChanged="chkApproval_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Pending</asp:ListItem><asp:ListItem Value="1">Approved 1</asp:ListItem><asp:ListItem Value="2">Approved 2</asp:ListItem><asp:ListItem Value="A">Approved</asp:ListItem><asp:ListItem Value="R">Rejected</asp:ListItem></asp:CheckBoxList>
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        ddlFromUser <cdd:ePayrollDropDown ID="ddlFromUser" runat="server" OnSelectedIndexChanged="ddlFromUser_SelectedIndexChanged" AutoPostBack="true" />
        ddlToUser <cdd:ePayrollDropDown ID="ddlToUser" runat="server" OnSelectedIndexChanged="ddlToUser_SelectedIndexChanged" AutoPostBack="true" />
        ddlFormEmployee <cdd:ePayrollDropDown ID="ddlFormEmployee" runat="server" />
        ddlToEmployee <cdd:ePayrollDropDown ID="ddlToEmployee" runat="server" />
        <asp:Button ID="btnGenerateAllType" runat="server" Text="btnGenerateAllType" OnClick="btnGenerateAllType_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
