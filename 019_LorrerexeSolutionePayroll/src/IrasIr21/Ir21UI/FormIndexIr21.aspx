<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FormIndexIr21.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.FormIndexIr21" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>FormIndexIr21</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updateFormIndex" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblIrasYear" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblAssementYear" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCompReg" runat="server" />
        <asp:Label ID="lblCompanyRegistration" runat="server" />
        <asp:Label ID="lableUserID" runat="server" />
        <asp:Label ID="lblUserID" runat="server" />
        <asp:Label ID="lblCompany_Select" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblQuery_Selection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        <div id="legnedEntry" runat="server"></div>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnDownload" runat="server" Text="btnDownload" OnClick="btnDownload_Click" />
        ddlControlType <asp:DropDownList ID="ddlControlType" runat="server" OnSelectedIndexChanged="ddlControlType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="IR21" /><asp:ListItem Value="O" /><asp:ListItem Value="A" /><asp:ListItem Value="APPDX2" /><asp:ListItem Value="APPDX3" /></asp:DropDownList>
        <asp:Label ID="lblCompanyCode" runat="server" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" OnSelectedIndexChanged="ddlCompanyCodeByRcbNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnFirstNPO" runat="server" Text="btnFirstNPO" />
        <asp:Button ID="btnPreviousNPO" runat="server" Text="btnPreviousNPO" />
        ddlNextPageNo <asp:DropDownList ID="ddlNextPageNo" runat="server" OnSelectedIndexChanged="ddlNextPageNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNextNPO" runat="server" Text="btnNextNPO" />
        <asp:Button ID="btnLastNPO" runat="server" Text="btnLastNPO" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:GridView ID="gvMain" runat="server" DataKeyNames="EMP_NO" OnRowCreated="gvMain_RowCreated" OnPreRender="gvMain_PreRender" OnDataBound="gvMain_DataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnEdit" runat="server" Text='<%# Eval("EMP_NO") %>' OnClick="btnEdit_Click" /> <asp:Label ID="lblCode" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
