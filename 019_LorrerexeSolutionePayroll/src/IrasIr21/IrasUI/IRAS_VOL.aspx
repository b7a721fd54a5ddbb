<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_VOL.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_VOL" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_VOL</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="hfDeleteRowID" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnRowDelete" runat="server" Text="btnRowDelete" OnClick="btnRowDelete_Click" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnCommand="Paginate" CommandArgument="First" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnCommand="Paginate" CommandArgument="Previous" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnCommand="Paginate" CommandArgument="Next" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnCommand="Paginate" CommandArgument="Last" />
        <asp:Label ID="lblCompanyCode" runat="server" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlCompanyCodeByRcbNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label2" runat="server" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkOnlyVoluntary" runat="server" Text="chkOnlyVoluntary" OnCheckedChanged="chkOnlyVoluntary_CheckedChanged" AutoPostBack="true" />
        <asp:GridView ID="gvTDetail" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
            <Columns>
                <asp:BoundField DataField="PERIOD" />
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEEVol" runat="server" Text='<%# Eval("EE_VOL") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtERVol" runat="server" Text='<%# Eval("ER_VOL") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
