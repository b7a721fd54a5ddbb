<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Query.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.N_QueryExpert" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_QueryExpert</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidObjId" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="upQueryExpert" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnAddNewRow" runat="server" Text="btnAddNewRow" OnClick="btnAddNewRow_Click" />
        <asp:HiddenField ID="hfQueryString" runat="server" />
        <asp:Button ID="btnNewQuery" runat="server" Text="btnNewQuery" OnClick="btnNewQuery_Click" />
        <asp:Button ID="btnSaveQuery" runat="server" Text="btnSaveQuery" OnClick="btnSaveQuery_Click" />
        <asp:Button ID="btnDeleteQuery" runat="server" Text="btnDeleteQuery" OnClick="btnDeleteQuery_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblQEStatusMessage" runat="server" />
        <table><tr><td id="tdNew" runat="server"></td></tr></table>
        <asp:Label ID="lblQueryList" runat="server" />
        ddlExistedReport <asp:DropDownList ID="ddlExistedReport" runat="server" DataTextField="REPORTNAME" DataValueField="REPORTID" AutoPostBack="true" OnSelectedIndexChanged="ddlExistedQuerys_SelectedIndexChanged" />
        txtNewQueryName <asp:TextBox ID="txtNewQueryName" runat="server" />
        txtNewQueryDescr <asp:TextBox ID="txtNewQueryDescr" runat="server" />
        <asp:HiddenField ID="hfqueryname" runat="server" />
        <table><tr><td id="tdIsShare" runat="server"></td></tr></table>
        ddlIsShared <asp:DropDownList ID="ddlIsShared" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="0">No</asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList>
        <div id="divTop" runat="server"></div>
        <asp:Label ID="lblResult" runat="server" />
        <asp:Button ID="btnSaveAs" runat="server" Text="btnSaveAs" />
        <asp:Button ID="fixedQueryExpert" runat="server" Text="fixedQueryExpert" OnClick="fixedQueryExpert_Click" />
        <asp:Label ID="lblGrid3ID" runat="server" />
        <asp:Label ID="lblGrid3OpenPar" runat="server" />
        <asp:Label ID="lblGrid3Heading" runat="server" />
        <asp:Label ID="lblGrid3Operation" runat="server" />
        <asp:Label ID="lblGrid3Value" runat="server" />
        <asp:Label ID="lblGrid3ClosePar" runat="server" />
        <asp:Label ID="lblGrid3Rel" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <div id="dvQueryExpertDetails" runat="server"></div>
        <asp:GridView ID="gvQueryBuilder" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:HiddenField ID="hiddenID" runat="server" Value='<%# Eval("FIELDID") %>' /><asp:HiddenField ID="hiddenAutoID" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="FIELDID" />
                <asp:TemplateField><ItemTemplate>txtLeftFlag <asp:TextBox ID="txtLeftFlag" runat="server" Text='<%# Eval("LEFTFLAG") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate>txtHeader <asp:TextBox ID="txtHeader" runat="server" Text='<%# Eval("HEADER") %>' />
                    txtTableName <asp:TextBox ID="txtTableName" runat="server" Text='<%# Eval("TABLENAME") %>' /> txtColumnName <asp:TextBox ID="txtColumnName" runat="server" Text='<%# Eval("COLUMNNAME") %>' />
                    txtDataType <asp:TextBox ID="txtDataType" runat="server" Text='<%# Eval("DATATYPE") %>' /> txtCodeType <asp:TextBox ID="txtCodeType" runat="server" Text='<%# Eval("CODETYPE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate>ddlOp <asp:DropDownList ID="ddlOp" runat="server" SelectedValue='<%# Eval("OPERATEFLAG") %>'><asp:ListItem>=</asp:ListItem><asp:ListItem Value="<>" Text="<>" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem>Like</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate>txtFieldValue <asp:TextBox ID="txtFieldValue" runat="server" Text='<%# Eval("FIELDVALUE") %>' /> <asp:HiddenField ID="hfFieldValue" runat="server" Value='<%# Eval("FIELDVALUE") %>' /> <asp:Button ID="btnItem" runat="server" Text="btnItem" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate>txtRightFlag <asp:TextBox ID="txtRightFlag" runat="server" Text='<%# Eval("RIGHTFLAG") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate>ddlRel <asp:DropDownList ID="ddlRel" runat="server" SelectedValue='<%# Eval("RELTYPE") %>'><asp:ListItem>AND</asp:ListItem><asp:ListItem>OR</asp:ListItem><asp:ListItem>---</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnDeleteQueryRowCode" runat="server" Text="btnDeleteQueryRowCode" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblRptName" runat="server" />
        <asp:Label ID="lblRptDescr" runat="server" />
        <asp:Label ID="lblColumnID" runat="server" />
        <asp:Label ID="lblRowID" runat="server" />
        <asp:Label ID="lblRptID" runat="server" />
        <div id="divResult" runat="server"></div>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnUseSQL" runat="server" Text="btnUseSQL" OnClick="btnUseSQL_Click" />
        <asp:Label ID="lblRecordCount" runat="server" />
        <asp:Button ID="btnGeneratePDF" runat="server" Text="btnGeneratePDF" OnClick="btnGeneratePDF_Click" />
        <asp:Button ID="btnGenerateExcel" runat="server" Text="btnGenerateExcel" OnClick="btnGenerateExcel_Click" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <div id="divPreview" runat="server"></div>
        <asp:GridView ID="gvPreview" runat="server" />
        <asp:Label ID="lblPopupHeaderSearch" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:GridView ID="gvHeaderPopup" runat="server" OnRowDataBound="gvHeaderPopup_RowDataBound" DataKeyNames="TABLENAME,CODE,DATATYPE,CODETYPE,HEADER" />
        hidIsSearch <input type="text" id="hidIsSearch" runat="server" />
        ddlCode <asp:DropDownList ID="ddlCode" runat="server" />
        ddlTableSelection <asp:DropDownList ID="ddlTableSelection" runat="server" OnSelectedIndexChanged="ddlTableSelection_SelectedIndexChanged" AutoPostBack="true" />
        input_OldQuery <input type="text" id="input_OldQuery" runat="server" />
        input_NewQuery <input type="text" id="input_NewQuery" runat="server" />
        inpup_NewQueryDesc <input type="text" id="inpup_NewQueryDesc" runat="server" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <asp:Button ID="btnSaveAsQuery" runat="server" Text="btnSaveAsQuery" OnClick="btnSaveAsQuery_Click" />
        hidIsClientChanged <input type="text" id="hidIsClientChanged" runat="server" />
        <input type="hidden" id="hfAddNew" runat="server" />
    </form>
</body>
</html>
