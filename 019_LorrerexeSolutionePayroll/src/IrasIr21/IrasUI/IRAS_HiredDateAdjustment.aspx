<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_HiredDateAdjustment.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_HiredDateAdjustment" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_HiredDateAdjustment</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCacel" runat="server" Text="btnCacel" OnClick="btnCacel_Click" />
        txt_new_empno <asp:TextBox ID="txt_new_empno" runat="server" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:CheckBox ID="chkOriginal" runat="server" Text="chkOriginal" />
        <div id="divGrid" runat="server"></div>
        <asp:GridView ID="gvHiredDate" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnPreRender="gvIncorrect_PreRender" OnRowCreated="gvIncorrect_RowCreated">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /><asp:Button ID="btnNewEmpNo" runat="server" Text="btnNewEmpNo" Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="EMP_NAME" />
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkOriSelect" runat="server" /><asp:TextBox ID="txtOriHiredDate" runat="server" Text='<%# GetDateFormat(Eval("ORI_HIRED_DATE")) %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtHiredDate" runat="server" Text='<%# GetDateFormat(Eval("HIRED_DATE")) %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtTerminateDate" runat="server" Text='<%# GetDateFormat(Eval("TERMINATION_DATE")) %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnEmploeeLoadData" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <iframe id="IFrameEmpSearch" runat="server"></iframe>
        <asp:Button ID="Button5" runat="server" Text="Button5" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    </form>
</body>
</html>
