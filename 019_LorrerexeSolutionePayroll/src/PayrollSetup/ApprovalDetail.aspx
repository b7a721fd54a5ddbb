<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApprovalDetail.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.ApprovalDetail" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ApprovalDetail</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        ddlFormEmployee <asp:DropDownList ID="ddlFormEmployee" runat="server" OnSelectedIndexChanged="ddlFormEmployee_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" OnSelectedIndexChanged="ddlToEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvApprovalDetail" runat="server" OnRowDataBound="gvApprovalDetail_RowDataBound">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkApproved_item" runat="server" /><asp:CheckBox ID="chkReject_item" runat="server" /><asp:TextBox ID="txtRemark" runat="server" /><asp:Label ID="lblApprovers" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:HiddenField ID="hidApprovalStatus" runat="server" />
        <asp:HiddenField ID="hidIsLoginApproval" runat="server" />
        rdoApproval <asp:RadioButtonList ID="rdoApproval" runat="server" OnSelectedIndexChanged="rdoApproval_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="S" Text="S" /></asp:RadioButtonList>
    </form>
</body>
</html>
