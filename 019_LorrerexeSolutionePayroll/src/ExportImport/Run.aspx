<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Run.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.Run" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:GridView ID="gvPHeader" runat="server" AutoGenerateColumns="false" DataKeyNames="PHID">
        <Columns>
            <asp:BoundField DataField="PHNAME" HeaderText="PHNAME" />
            <asp:TemplateField HeaderText="txtPHFileName"><ItemTemplate><asp:FileUpload ID="txtPHFileName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="txtDate" Visible="false"><ItemTemplate><asp:TextBox ID="txtDate" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="chkPHRun"><ItemTemplate><asp:CheckBox ID="chkPHRun" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="btnStart" runat="server" Text="btnStart" OnClick="btnStart_Click" />
    <asp:Button ID="btnDownload" runat="server" Text="btnDownload" OnClick="btnDownload_Click" />
    <asp:Button ID="btnRedirect" runat="server" Text="btnRedirect" OnClick="btnRedirect_Click" />
    <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
    txtLog <asp:TextBox ID="txtLog" runat="server" TextMode="MultiLine" />
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:HiddenField ID="hfUploadFileName" runat="server" />
    <asp:GridView ID="gvDocumentName" runat="server" DataKeyNames="DOCNAME,PERIOD,CYCLE" />
    <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
    <asp:Panel ID="pnlBlockUI" runat="server" />
    <asp:Label ID="Label2" runat="server" />
</asp:Content>
