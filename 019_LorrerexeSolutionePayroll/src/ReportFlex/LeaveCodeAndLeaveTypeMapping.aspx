<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveCodeAndLeaveTypeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.LeaveCodeAndLeaveTypeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>LeaveCodeAndLeaveTypeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <a id="ReportParam" runat="server">ReportParam</a>
        <a id="LeaveMapping" runat="server">LeaveMapping</a>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:UpdatePanel ID="upLeaveMapping" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tbltitle" runat="server"><tr><td></td></tr></table>
        <asp:GridView ID="gvLeaveMappingSetup" runat="server" AutoGenerateColumns="false" OnDataBound="gvLeaveMappingSetup_DataBound">
            <Columns>
                <asp:TemplateField HeaderText="CODE"><ItemTemplate><asp:Label ID="lblLeaveCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="DESC"><ItemTemplate><asp:Label ID="lblLeaveDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="MAPCODE"><ItemTemplate><asp:DropDownList ID="ddlLeave" runat="server" SelectedValue='<%# GetMAPCODE(Eval("MAPCODE")) %>'><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="CHILDLVE">Childcare Leave</asp:ListItem><asp:ListItem Value="ECHILD">Extended Childcare Leave</asp:ListItem><asp:ListItem Value="EMATE">Extended Maternity Leave</asp:ListItem><asp:ListItem Value="PATE">Government Paid Paternity Leave</asp:ListItem><asp:ListItem Value="SPATE">Shared Parental Leave</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
