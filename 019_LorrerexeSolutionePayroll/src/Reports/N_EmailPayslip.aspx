<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EmailPayslip.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.N_EmailPayslip" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_EmailPayslip</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <eo:ProgressBar ID="ProgressBar1" runat="server" />
        <input type="hidden" id="hfMessageLog" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnGetSetCookies" runat="server" Text="btnGetSetCookies" OnClick="btnGetSetCookies_Click" />
        <asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" />
        <table id="tblEmailps" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblEmailPayslip" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true" />
        <table id="tblIras" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblEmailIras" runat="server" />
        <asp:Label ID="lblYear" runat="server" />
        chkIrasItems <asp:CheckBoxList ID="chkIrasItems" runat="server" OnSelectedIndexChanged="chkIrasItems_SelectedIndexChanged" AutoPostBack="true" />
        chkEAItem <asp:CheckBoxList ID="chkEAItem" runat="server" OnSelectedIndexChanged="chkEAItem_SelectedIndexChanged" AutoPostBack="true" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        <table><tr id="trFrom" runat="server"><td></td></tr></table>
        txtFromEmail <asp:TextBox ID="txtFromEmail" runat="server" />
        <table><tr id="trRenForm" runat="server"><td></td></tr></table>
        txtEmail <asp:TextBox ID="txtEmail" runat="server" />
        <asp:CustomValidator ID="cvEmail" runat="server" ErrorMessage="cvEmail" />
        <asp:Label ID="lblSubject" runat="server" />
        txtSubject <asp:TextBox ID="txtSubject" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Button ID="btnSubjectBody" runat="server" Text="btnSubjectBody" OnClick="btnSubjectBody_Click" />
        <asp:Button ID="btnInfo" runat="server" Text="btnInfo" />
        <asp:Label ID="lblBody" runat="server" />
        txtBody <asp:TextBox ID="txtBody" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <table id="tblFilter" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lbl" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="DESC_CODE" DataValueField="COMPANYCODE" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblGroupBy" runat="server" />
        ddlGroupBy <asp:DropDownList ID="ddlGroupBy" runat="server" DataTextField="DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlGroupBy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblSearch" runat="server" />
        <asp:Label ID="lblFilterBy" runat="server" />
        ddlFilterBy <asp:DropDownList ID="ddlFilterBy" runat="server" DataTextField="DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Panel ID="pnlEmailPayslip" runat="server" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:Label ID="lblCol1" runat="server" />
        <asp:Label ID="lblCol2" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:GridView ID="gvMain" runat="server" OnRowCreated="gvMain_RowCreated" AutoGenerateColumns="false" DataKeyNames="E_PASS">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblName" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblEmail" runat="server" Text='<%# Eval("EMAIL_AC_NO") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="pnlEIras" runat="server" />
        <asp:CheckBox ID="chkAllIras" runat="server" Text="chkAllIras" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <div id="div1" runat="server"></div>
        <asp:GridView ID="gvIRAS" runat="server" OnRowCreated="gvIRAS_RowCreated" AutoGenerateColumns="false" DataKeyNames="E_PASS,TYPE">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblName" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblEmail" runat="server" Text='<%# Eval("EMAIL_AC_NO") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        txtLogMessageBox <asp:TextBox ID="txtLogMessageBox" runat="server" />
        <asp:HiddenField ID="hfEmailType" runat="server" />
        <asp:HiddenField ID="hfCountry" runat="server" />
    </form>
</body>
</html>
