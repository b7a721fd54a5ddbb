<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LinkedEmployee.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.LinkedEmployee" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LinkedEmployee</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblCompReg" runat="server" />
        <asp:Label ID="lblCompanyRegistration" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnClearAll" runat="server" Text="btnClearAll" OnClick="btnClearAll_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblCompanyCode" runat="server" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlCompanyCodeByRcbNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnReport" runat="server" Text="btnReport" OnClick="btnReport_Click" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <div id="divGrid" runat="server"></div>
        <asp:GridView ID="gvLinkedEmp" runat="server" AutoGenerateColumns="false" DataKeyNames="EMP_NO,EMP_NO1">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkselect" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><input type="text" id="inputEmpNo" runat="server" value='<%# Eval("EMP_NO") %>' /><input type="text" id="inputEmpName" runat="server" value='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><input type="text" id="inputLinkedToEmp" runat="server" value='<%# Eval("EMP_NO1") %>' /><input type="text" id="inputLinkedToEmpname" runat="server" value='<%# Eval("EMP_NAME1") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtHiredDate" runat="server" Text='<%# Eval("HIRED_DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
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
