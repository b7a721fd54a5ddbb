<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_AdhocQueryLargeEmployee.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_AdhocQueryLargeEmployee" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_AdhocQueryLargeEmployee</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:Button ID="btnUseQuery" runat="server" Text="btnUseQuery" OnClick="btnUseQuery_Click" />
        <asp:CheckBox ID="checkedRetrieveSelected" runat="server" Text="checkedRetrieveSelected" OnCheckedChanged="checkedRetrieveSelected_CheckedChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkApplyExclusive" runat="server" Text="chkApplyExclusive" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="100" Text="100" /></asp:DropDownList>
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
        ddlSearchCriterier <asp:DropDownList ID="ddlSearchCriterier" runat="server" OnSelectedIndexChanged="ddlSearchCriterier_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="ENO" Text="ENO" /><asp:ListItem Value="ENA" Text="ENA" /><asp:ListItem Value="NRIC" Text="NRIC" /><asp:ListItem Value="PAYGROUP" Text="PAYGROUP" /></asp:DropDownList>
        <asp:GridView ID="grdSearch" runat="server" OnDataBound="grdSearch_DataBound" OnRowDataBound="grdSearch_RowDataBound" />
        <asp:HiddenField ID="hfSelectedEmpNo" runat="server" />
        <asp:Label ID="lblCol1" runat="server" />
        <asp:Label ID="lblCol2" runat="server" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Label ID="lblQuery" runat="server" />
        <asp:Label ID="lblTotalCount" runat="server" />
        txtSearchCriterier <asp:TextBox ID="txtSearchCriterier" runat="server" OnTextChanged="txtSearchCriterier_TextChanged" AutoPostBack="true" />
    </form>
</body>
</html>
