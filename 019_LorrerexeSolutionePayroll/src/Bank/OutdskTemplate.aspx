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
        <asp:GridView ID="gvOutdskHdr" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="CODE" OnRowCancelingEdit="gvOutdskHdr_RowCancelingEdit" OnRowDeleting="gvOutdskHdr_RowDeleting" OnRowEditing="gvOutdskHdr_RowEditing" OnRowUpdating="gvOutdskHdr_RowUpdating" OnPageIndexChanging="gvOutdskHdr_PageIndexChanging">
            <Columns>
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
                <asp:TemplateField>
                    <ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /> <asp:TextBox ID="txtDesc" runat="server" /></EditItemTemplate>
                    <FooterTemplate><asp:Button ID="btnAddRecordHdr" runat="server" Text="btnAddRecordHdr" OnClick="btnAddRecordHdr_Click" /> <asp:Button ID="btnCancelHdr" runat="server" Text="btnCancelHdr" OnClick="btnCancelHdr_Click" /> <asp:TextBox ID="txtNewCode" runat="server" /> <asp:TextBox ID="txtNewDesc" runat="server" /></FooterTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:GridView ID="gvOutdskDtl" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="CODE,FIELDTYPE" OnRowCancelingEdit="gvOutdskDtl_RowCancelingEdit" OnRowDeleting="gvOutdskDtl_RowDeleting" OnRowEditing="gvOutdskDtl_RowEditing" OnRowUpdating="gvOutdskDtl_RowUpdating" OnPageIndexChanging="gvOutdskDtl_PageIndexChanging">
            <Columns>
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
                <asp:TemplateField>
                    <ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /> <asp:Label ID="lblFieldType" runat="server" Text='<%# Eval("FIELDTYPE") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /> <asp:Label ID="lblFieldType" runat="server" Text='<%# Eval("FIELDTYPE") %>' /> <asp:DropDownList ID="ddlAlignment" runat="server" /> <asp:DropDownList ID="ddlCharacterCase" runat="server" /> <asp:DropDownList ID="ddlReplicateValue" runat="server" /> <asp:DropDownList ID="ddlTrimFunction" runat="server" /> <asp:TextBox ID="txtColFrom" runat="server" /> <asp:TextBox ID="txtColTo" runat="server" /> <asp:TextBox ID="txtDateFormat" runat="server" /> <asp:TextBox ID="txtDelimiter" runat="server" /> <asp:TextBox ID="txtDesc" runat="server" /> <asp:TextBox ID="txtFollowingChar" runat="server" /> <asp:TextBox ID="txtFormat" runat="server" /> <asp:TextBox ID="txtFormulaCode" runat="server" /> <asp:TextBox ID="txtLeadingChar" runat="server" /> <asp:TextBox ID="txtNumFormat" runat="server" /> <asp:TextBox ID="txtPairPunctuation" runat="server" /> <asp:TextBox ID="txtValue" runat="server" /> <asp:TextBox ID="txtValueExtFormula" runat="server" /></EditItemTemplate>
                    <FooterTemplate><asp:Button ID="btnAddRecordDtl" runat="server" Text="btnAddRecordDtl" OnClick="btnAddRecordDtl_Click" /> <asp:Button ID="btnCancelDtl" runat="server" Text="btnCancelDtl" OnClick="btnCancelDtl_Click" /> <asp:DropDownList ID="ddlNewAlignment" runat="server" /> <asp:DropDownList ID="ddlNewCharacterCase" runat="server" /> <asp:DropDownList ID="ddlNewReplicateValue" runat="server" /> <asp:DropDownList ID="ddlNewTrimFunction" runat="server" /> <asp:Label ID="lblNewCode" runat="server" /> <asp:TextBox ID="txtNewColFrom" runat="server" /> <asp:TextBox ID="txtNewColTo" runat="server" /> <asp:TextBox ID="txtNewDateFormat" runat="server" /> <asp:TextBox ID="txtNewDelimiter" runat="server" /> <asp:TextBox ID="txtNewDesc" runat="server" /> <asp:TextBox ID="txtNewFieldType" runat="server" /> <asp:TextBox ID="txtNewFollowingChar" runat="server" /> <asp:TextBox ID="txtNewFormat" runat="server" /> <asp:TextBox ID="txtNewFormulaCode" runat="server" /> <asp:TextBox ID="txtNewLeadingChar" runat="server" /> <asp:TextBox ID="txtNewNumFormat" runat="server" /> <asp:TextBox ID="txtNewPairPunctuation" runat="server" /> <asp:TextBox ID="txtNewValue" runat="server" /> <asp:TextBox ID="txtNewValueExtFormula" runat="server" /></FooterTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:GridView ID="gvOutdskFml" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="FORMULA_CODE" OnRowCancelingEdit="gvOutdskFml_RowCancelingEdit" OnRowDeleting="gvOutdskFml_RowDeleting" OnRowEditing="gvOutdskFml_RowEditing" OnRowUpdating="gvOutdskFml_RowUpdating" OnPageIndexChanging="gvOutdskFml_PageIndexChanging">
            <Columns>
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
                <asp:TemplateField>
                    <ItemTemplate><asp:Label ID="lblFormulaCode" runat="server" Text='<%# Eval("FORMULA_CODE") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:Label ID="lblFormulaCode" runat="server" Text='<%# Eval("FORMULA_CODE") %>' /> <asp:DropDownList ID="ddlProcessType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProcessType_SelectedIndexChanged" /> <asp:DropDownList ID="ddlValueSrc" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlValueSrc_SelectedIndexChanged" /> <asp:TextBox ID="txtValueSrc" runat="server" /></EditItemTemplate>
                    <FooterTemplate><asp:Button ID="btnAddRecordFml" runat="server" Text="btnAddRecordFml" OnClick="btnAddRecordFml_Click" /> <asp:Button ID="btnCancelFml" runat="server" Text="btnCancelFml" OnClick="btnCancelFml_Click" /> <asp:DropDownList ID="ddlNewProcessType" runat="server" /> <asp:DropDownList ID="ddlNewValueSrc" runat="server" /> <asp:TextBox ID="txtNewFormulaCode" runat="server" /> <asp:TextBox ID="txtNewValueSrc" runat="server" /></FooterTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:GridView ID="gvOutdskUI" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="CODE,COMPONENT" OnRowCancelingEdit="gvOutdskUI_RowCancelingEdit" OnRowDeleting="gvOutdskUI_RowDeleting" OnRowEditing="gvOutdskUI_RowEditing" OnRowUpdating="gvOutdskUI_RowUpdating" OnPageIndexChanging="gvOutdskUI_PageIndexChanging">
            <Columns>
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
                <asp:TemplateField>
                    <ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /> <asp:DropDownList ID="ddlComponent" runat="server" OnInit="ddlComponent_Init" /> <asp:HiddenField ID="hfComponent" runat="server" /> <asp:TextBox ID="txtComboList" runat="server" /> <asp:TextBox ID="txtComboValue" runat="server" /> <asp:TextBox ID="txtComponentValue" runat="server" /> <asp:TextBox ID="txtLabelText" runat="server" /></EditItemTemplate>
                    <FooterTemplate><asp:Button ID="btnAddRecordUI" runat="server" Text="btnAddRecordUI" OnClick="btnAddRecordUI_Click" /> <asp:Button ID="btnCancelUI" runat="server" Text="btnCancelUI" OnClick="btnCancelUI_Click" /> <asp:DropDownList ID="ddlNewComponent" runat="server" /> <asp:TextBox ID="txtNewComboList" runat="server" /> <asp:TextBox ID="txtNewComboValue" runat="server" /> <asp:TextBox ID="txtNewComponentValue" runat="server" /> <asp:TextBox ID="txtNewLabelText" runat="server" /></FooterTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnCreateStartRecord" runat="server" Text="btnCreateStartRecord" OnClick="btnCreateStartRecord_Click" />
    </form>
</body>
</html>
