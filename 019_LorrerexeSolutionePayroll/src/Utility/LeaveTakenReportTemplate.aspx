<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveTakenReportTemplate.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.LeaveTakenReportTemplate" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveTakenReportTemplate</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvReportTemplate" runat="server" AutoGenerateColumns="false" DataKeyNames="TEMPLATEID" ShowFooter="true">
            <Columns>
                <asp:TemplateField HeaderText="MODULE"><ItemTemplate><asp:TextBox ID="txtModule" runat="server" Text='<%# Eval("MODULE") %>' /></ItemTemplate><FooterTemplate><asp:TextBox ID="txtNewModule" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="SECTION"><ItemTemplate><asp:TextBox ID="txtSection" runat="server" Text='<%# Eval("SECTION") %>' /></ItemTemplate><FooterTemplate><asp:TextBox ID="txtNewSection" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="DESCRIPTION"><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></ItemTemplate><FooterTemplate><asp:TextBox ID="txtNewDescription" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="EXTENSION"><ItemTemplate><asp:DropDownList ID="ddlExtension" runat="server"><asp:ListItem Value="TXT" Text="TXT" /><asp:ListItem Value="CSV" Text="CSV" /></asp:DropDownList></ItemTemplate><FooterTemplate><asp:DropDownList ID="ddlNewExtension" runat="server"><asp:ListItem Value="TXT" Text="TXT" /><asp:ListItem Value="CSV" Text="CSV" /></asp:DropDownList></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="DELIMITER"><ItemTemplate><asp:DropDownList ID="ddlDelimiter" runat="server"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="C" Text="C" /></asp:DropDownList></ItemTemplate><FooterTemplate><asp:DropDownList ID="ddlNewDelimiter" runat="server"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="C" Text="C" /></asp:DropDownList></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="WITH HEADER"><ItemTemplate><asp:DropDownList ID="ddlWithHeader" runat="server"><asp:ListItem Value="T" Text="T" /><asp:ListItem Value="F" Text="F" /></asp:DropDownList></ItemTemplate><FooterTemplate><asp:DropDownList ID="ddlNewWithHeader" runat="server"><asp:ListItem Value="T" Text="T" /><asp:ListItem Value="F" Text="F" /></asp:DropDownList></FooterTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnItemTemplate" runat="server" Text="btnItemTemplate" OnClick="btnItemTemplate_Click" /> <asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCacel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeItemTemplate" runat="server" TargetControlID="fakeOk" PopupControlID="pnlFilter" />
        <asp:Panel ID="pnlFilter" runat="server">
            <asp:Label ID="Label1" runat="server" />
            <asp:GridView ID="gvItemTemplate" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowFooter="true">
                    <Columns>
                        <asp:TemplateField HeaderText="FIELD NAME"><ItemTemplate><asp:TextBox ID="txtFieldName" runat="server" Text='<%# Eval("FIELDNAME") %>' /></ItemTemplate><FooterTemplate><asp:TextBox ID="txtNewFieldName" runat="server" /></FooterTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="DATA TYPE"><ItemTemplate><asp:DropDownList ID="ddlDataType" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="D" Text="D" /></asp:DropDownList></ItemTemplate><FooterTemplate><asp:DropDownList ID="ddlnewDataType" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="D" Text="D" /></asp:DropDownList></FooterTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="SIZE"><ItemTemplate><asp:TextBox ID="txtSize" runat="server" Text='<%# Eval("SIZE") %>' /></ItemTemplate><FooterTemplate><asp:TextBox ID="txtNewSize" runat="server" /></FooterTemplate></asp:TemplateField>
                        <asp:TemplateField><ItemTemplate><asp:Button ID="imgItemDelete" runat="server" Text="imgItemDelete" OnClick="imgItemDelete_Click" /></ItemTemplate></asp:TemplateField>
                    </Columns>
                </asp:GridView>
            <asp:Button ID="btnItemAdd" runat="server" Text="btnItemAdd" OnClick="btnItemAdd_Click" />
            <asp:Button ID="btnItemSave" runat="server" Text="btnItemSave" OnClick="btnItemSave_Click" />
            <asp:Button ID="btnItemCancel" runat="server" Text="btnItemCancel" OnClick="btnItemCancel_Click" />
            <asp:Button ID="fakeOk" runat="server" Text="fakeOk" />
            <asp:Label ID="lblItemMessage" runat="server" />
        </asp:Panel>
        hidTemplateID <input type="text" id="hidTemplateID" runat="server" />
    </form>
</body>
</html>
