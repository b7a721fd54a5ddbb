<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ForeignLevyTables.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.ForeignLevyTables" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ForeignLevyTables</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnCommand="Paginate" CommandArgument="first" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnCommand="Paginate" CommandArgument="last" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnCommand="Paginate" CommandArgument="next" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnCommand="Paginate" CommandArgument="prev" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="100" Text="100" /></asp:DropDownList>
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server"><asp:ListItem Value="C" Text="C" /><asp:ListItem Value="D" Text="D" /></asp:DropDownList>
        <div id="divForeignLevySetup" runat="server"></div>
        <div id="divSearch" runat="server"></div>
        <asp:GridView ID="gvForeignLevy" runat="server" DataKeyNames="CLASS,ID" OnDataBound="gvForeignLevy_DataBound" OnRowDataBound="gvForeignLevy_RowDataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelectToDDL" runat="server" Text="imgSelectToDDL" OnClick="imgSelectToDDL_Click" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="imgSelect" OnClick="imgSelect_Click" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
        <asp:HiddenField ID="hfCode" runat="server" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hidBtnId" runat="server" />
        <asp:Label ID="lblErrorMessage" runat="server" />
        <asp:Label ID="lblFooter" runat="server" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        <asp:Label ID="lblSuccessMessage" runat="server" />
        <asp:MultiView ID="mvMain" runat="server">
            <asp:View ID="vList" runat="server"></asp:View>
            <asp:View ID="vEntry" runat="server"></asp:View>
        </asp:MultiView>
        txtClass <asp:TextBox ID="txtClass" runat="server" />
        txtDailyRate <asp:TextBox ID="txtDailyRate" runat="server" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        txtMaxPerMonth <asp:TextBox ID="txtMaxPerMonth" runat="server" />
        txtPeriodPart <asp:TextBox ID="txtPeriodPart" runat="server" />
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
    </form>
</body>
</html>
