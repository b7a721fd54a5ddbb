<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdhocQueryLargeEmployee.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.ucAdhocQueryLargeEmployee" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ucAdhocQueryLargeEmployee</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfSelectedEmpNo" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <div id="divContainer" runat="server"></div>
        <div id="divHeader" runat="server"></div>
        <asp:Label ID="lblTitle" runat="server" />
        ddlSearchCriterier <asp:DropDownList ID="ddlSearchCriterier" runat="server" OnSelectedIndexChanged="ddlSearchCriterier_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="ENO" Text="ENO" /><asp:ListItem Value="ENA" Text="ENA" /><asp:ListItem Value="NRIC" Text="NRIC" /><asp:ListItem Value="PAYGROUP" Text="PAYGROUP" /><asp:ListItem Value="ENR" Text="ENR" /></asp:DropDownList>
        <asp:Label ID="lblQuery" runat="server" />
        txtSearchCriterier <asp:TextBox ID="txtSearchCriterier" runat="server" OnTextChanged="txtSearchCriterier_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:Button ID="btnUseQuery" runat="server" Text="btnUseQuery" OnClick="btnUseQuery_Click" />
        <asp:CheckBox ID="checkedRetrieveSelected" runat="server" Text="checkedRetrieveSelected" OnCheckedChanged="checkedRetrieveSelected_CheckedChanged" AutoPostBack="true" />
        <div id="col3" runat="server"></div>
        <div id="col1" runat="server"></div>
        <div id="col2" runat="server"></div>
        <asp:CheckBox ID="chkBxHeader" runat="server" Text="chkBxHeader" />
        <asp:Label ID="lblCol1" runat="server" />
        <asp:Label ID="lblCol2" runat="server" />
        <div id="divAdhocQuery" runat="server"></div>
        <asp:GridView ID="grdSearch" runat="server" OnDataBound="grdSearch_DataBound" OnRowDataBound="grdSearch_RowDataBound" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        <asp:CheckBox ID="chkApplyExclusive" runat="server" Text="chkApplyExclusive" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="100" Text="100" /></asp:DropDownList>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <input type="hidden" id="hidBtnId" runat="server" />
        <input type="hidden" id="hidColumnName" runat="server" />
    </form>
</body>
</html>
