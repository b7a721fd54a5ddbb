<%@ Page Language="C#" EnableEventValidation="false" AutoEventWireup="true" CodeBehind="EmployeeSearch.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EmployeeSearch" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmployeeSearch</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="hfIsEnter" runat="server" />
        ddlSearchCriterier <asp:DropDownList ID="ddlSearchCriterier" runat="server"><asp:ListItem Value="ENO" Text="ENO" /><asp:ListItem Value="ENA" Text="ENA" /><asp:ListItem Value="ENR" Text="ENR" /><asp:ListItem Value="ALI" Text="ALI" /></asp:DropDownList>
        txtSearchCriterier <asp:TextBox ID="txtSearchCriterier" runat="server" OnTextChanged="txtSearchCriterier_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tblEmpHeader" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lbl" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_OnChanged" AutoPostBack="true"><asp:ListItem Value="ALL" Text="ALL" /><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
        <asp:Label ID="lblFilterBy" runat="server" />
        ddlFilterBy <asp:DropDownList ID="ddlFilterBy" runat="server" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="ET" Text="ET" /><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <asp:Label ID="lblSearchBy" runat="server" />
        ddlCategorizedBy <asp:DropDownList ID="ddlCategorizedBy" runat="server" OnSelectedIndexChanged="ddlCategorizedBy_SelectedIndexChanged" AutoPostBack="true" />
        <div id="divEmpSearch" runat="server"></div>
        <asp:GridView ID="grdSearch" runat="server" AllowPaging="true" DataKeyNames="EMP_NO,EMP_NAME" OnSelectedIndexChanged="grdSearch_SeletedIndexChanged" OnRowDataBound="grdSearch_RowDataBound" OnDataBound="grdSearch_DataBound">
        <Columns><asp:BoundField /></Columns>
    </asp:GridView>
        <asp:HiddenField ID="hfValue" runat="server" />
        <asp:Label ID="lblFooter" runat="server" />
        <asp:Label ID="lblFoundRecord" runat="server" />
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
