<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OverTimeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.EllevexInternal.OverTimeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>OverTimeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <a id="menu_otsetup" runat="server" href="OverTimeSetup.aspx">menu_otsetup</a>
        <a id="menu_dataentry" runat="server" href="OverTimeDataEntry.aspx">menu_dataentry</a>
        <a id="menu_process" runat="server" href="OverTimeProcess.aspx">menu_process</a>
        <a id="menu_batch" runat="server" href="BatchSetup.aspx">menu_batch</a>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        txtFromPdate <asp:TextBox ID="txtFromPdate" runat="server" />
        <asp:GridView ID="gvEmployeeOT" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvEmployeeOT_RowDataBound" OnPreRender="gvEmployeeOT_PreRender">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:TextBox ID="txtEmpNo" runat="server" Text='<%# Eval("EmpNo") %>' />
                        <asp:TextBox ID="txtEmpName" runat="server" Text='<%# Eval("Emp_Name") %>' />
                        <asp:TextBox ID="txtHours" runat="server" />
                        <asp:TextBox ID="txtFixOT1" runat="server" />
                        <asp:TextBox ID="txtFixOT2" runat="server" />
                        <asp:TextBox ID="txtFixOT3" runat="server" />
                        <asp:TextBox ID="txtFixOT4" runat="server" />
                        <asp:TextBox ID="txtFixOT5" runat="server" />
                        <asp:TextBox ID="txtFixOT6" runat="server" />
                        <asp:TextBox ID="txtFixOT7" runat="server" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="hdnIsDirty" runat="server" />
        <asp:Button ID="btnCopy" runat="server" Text="btnCopy" OnClick="btnCopy_Click" />
    </form>
</body>
</html>
