<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OutdskTemplate.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Bank.OutdskTemplate" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>OutdskTemplate</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        lbBankList <asp:ListBox ID="lbBankList" runat="server" OnSelectedIndexChanged="lbBankList_SelectedIndexChanged" AutoPostBack="true" />
        <ajaxToolkit:TabContainer ID="tcOutdsk" runat="server">
            <ajaxToolkit:TabPanel ID="tpHeader" runat="server" HeaderText="tpHeader"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tpDetail" runat="server" HeaderText="tpDetail"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tpFormula" runat="server" HeaderText="tpFormula"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tpUserInterface" runat="server" HeaderText="tpUserInterface"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
        </ajaxToolkit:TabContainer>
        <asp:GridView ID="gvOutdskHdr" runat="server" OnRowCancelingEdit="gvOutdskHdr_RowCancelingEdit" OnRowDeleting="gvOutdskHdr_RowDeleting" OnRowEditing="gvOutdskHdr_RowEditing" OnRowUpdating="gvOutdskHdr_RowUpdating" OnPageIndexChanging="gvOutdskHdr_PageIndexChanging" />
        <asp:GridView ID="gvOutdskDtl" runat="server" OnRowCancelingEdit="gvOutdskDtl_RowCancelingEdit" OnRowDeleting="gvOutdskDtl_RowDeleting" OnRowEditing="gvOutdskDtl_RowEditing" OnRowUpdating="gvOutdskDtl_RowUpdating" OnPageIndexChanging="gvOutdskDtl_PageIndexChanging" />
        <asp:GridView ID="gvOutdskFml" runat="server" OnRowCancelingEdit="gvOutdskFml_RowCancelingEdit" OnRowDeleting="gvOutdskFml_RowDeleting" OnRowEditing="gvOutdskFml_RowEditing" OnRowUpdating="gvOutdskFml_RowUpdating" OnPageIndexChanging="gvOutdskFml_PageIndexChanging" />
        <asp:GridView ID="gvOutdskUI" runat="server" OnRowCancelingEdit="gvOutdskUI_RowCancelingEdit" OnRowDeleting="gvOutdskUI_RowDeleting" OnRowEditing="gvOutdskUI_RowEditing" OnRowUpdating="gvOutdskUI_RowUpdating" OnPageIndexChanging="gvOutdskUI_PageIndexChanging" />
        <asp:Button ID="btnCreateStartRecord" runat="server" Text="btnCreateStartRecord" OnClick="btnCreateStartRecord_Click" />
    </form>
</body>
</html>
