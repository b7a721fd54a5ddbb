<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLLineSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLLineSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>GLLineSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="chkcountry" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="imgEdit" runat="server" Text="imgEdit" OnClick="imgSelect_Click" />
        <asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" />
        <div id="css3menu1" runat="server"></div>
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" ValidationGroup="vgSave" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" ValidationGroup="vgSave" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:MultiView ID="mvMain" runat="server">
            <asp:View ID="mvDetails" runat="server"></asp:View>
            <asp:View ID="mvEntry" runat="server"></asp:View>
        </asp:MultiView>
        <div id="divGLLineSetup" runat="server"></div>
        <asp:GridView ID="gvGLLine" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,DESC" OnSorting="gvGLLine_Sorting">
            <Columns>
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelectToDDL" runat="server" Text="imgSelectToDDL" OnClick="imgSelectToDDL_Click" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><input type="button" value="Edit" onclick="document.forms[0].hfID.value='<%# Eval("ID") %>'; document.forms[0].imgEdit.click();" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><input type="button" value="Delete" onclick="document.forms[0].hfID.value='<%# Eval("ID") %>'; document.forms[0].imgDelete.click();" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="DESC" HeaderText="DESCRIPTION" />
                <asp:BoundField DataField="Report_Sorting" HeaderText="REPORT SORTING" />
                <asp:BoundField DataField="REPORT_GROUP" HeaderText="REPORT GROUP BY" />
                <asp:BoundField DataField="REPORT_ORDER" HeaderText="GROUP SORTING" />
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnHiddenSearch" runat="server" Text="btnHiddenSearch" OnOnClick="btnHiddenSearch_OnClick" />
        <asp:HiddenField ID="hfCode" runat="server" />
        <asp:HiddenField ID="hfID" runat="server" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        txtOldDescription <asp:TextBox ID="txtOldDescription" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtDescription" ErrorMessage="RequiredFieldValidator2" ValidationGroup="vgSave" />
        <asp:Label ID="lblReportSorting" runat="server" />
        txtSoring <asp:TextBox ID="txtSoring" runat="server" />
        <asp:Label ID="lblReportGroupBy" runat="server" />
        ddlReportGroup <asp:DropDownList ID="ddlReportGroup" runat="server" />
        <asp:Label ID="lblReportGroupSorting" runat="server" />
        txtGroupSorting <asp:TextBox ID="txtGroupSorting" runat="server" />
    </form>
</body>
</html>
