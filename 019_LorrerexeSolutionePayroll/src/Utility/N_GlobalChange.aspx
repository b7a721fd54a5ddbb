<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_GlobalChange.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.N_GlobalChange" MasterPageFile="~/Utility/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpGlobalChange" runat="server">
        <input type="hidden" id="hidCallerID" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="HiddenCodeType" runat="server" />
        <input type="hidden" id="HiddenValue" runat="server" />
        <asp:HiddenField ID="hfTableName" runat="server" />
        <asp:HiddenField ID="hfColumn" runat="server" />
        <asp:Button ID="btnLoadDropDownByClient" runat="server" Text="btnLoadDropDownByClient" OnClick="btnLoadDropDownByClient_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClientClick="RunGlobalChange(); return false;" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        ddlTableName <asp:DropDownList ID="ddlTableName" runat="server" OnSelectedIndexChanged="ddlTableName_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="EMPLOYEE">EMPLOYEE</asp:ListItem>
            <asp:ListItem Value="ALLOWNCE">ALLOWNCE</asp:ListItem>
        </asp:DropDownList>
        ddlOperation <asp:DropDownList ID="ddlOperation" runat="server" />
        txtValueCalender <asp:TextBox ID="txtValueCalender" runat="server" />
        txtValue <asp:TextBox ID="txtValue" runat="server" />
        ddlValue <cdd:ePayrollDropDown ID="ddlValue" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlQuerySelection <cdd:ePayrollDropDown ID="ddlQuerySelection" runat="server" DataTextField="ReportDescription" DataValueField="ReportId" />
        txtField <asp:TextBox ID="txtField" runat="server" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        <asp:Label ID="lblCode1" runat="server" />
        <asp:Label ID="lblCodeDesc" runat="server" />
        <asp:Label ID="lblCPF" runat="server" />
        <asp:Label ID="lblTAX" runat="server" />
        <asp:Label ID="lblGLDI" runat="server" />
        <asp:Label ID="lblPGD" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:GridView ID="gvGlobalTable" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvGlobalTable_RowDataBound">
            <Columns>
                <asp:BoundField DataField="NO1" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblDesc1" runat="server" Text='<%# Eval("FIELD_DESC1") %>' /><asp:Label ID="lblCode1" runat="server" Text='<%# Eval("CODE1") %>' Visible="false" /><asp:Label ID="lblId1" runat="server" Text='<%# Eval("ID1") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="NO2" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblDesc2" runat="server" Text='<%# Eval("FIELD_DESC2") %>' /><asp:Label ID="lblCode2" runat="server" Text='<%# Eval("CODE2") %>' Visible="false" /><asp:Label ID="lblId2" runat="server" Text='<%# Eval("ID2") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="NO3" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblDesc3" runat="server" Text='<%# Eval("FIELD_DESC3") %>' /><asp:Label ID="lblCode3" runat="server" Text='<%# Eval("CODE3") %>' Visible="false" /><asp:Label ID="lblId3" runat="server" Text='<%# Eval("ID3") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="pnlAllowance" runat="server" />
        txtOldAllowed <asp:TextBox ID="txtOldAllowed" runat="server" />
        txtOldDesc <asp:TextBox ID="txtOldDesc" runat="server" />
        txtNewAllowed <asp:TextBox ID="txtNewAllowed" runat="server" />
        txtNewDesc <asp:TextBox ID="txtNewDesc" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <script type="text/javascript">
            function GetNo(code, id, desc) {
                document.getElementById('<%= HiddenCodeType.ClientID %>').value = code;
                document.getElementById('<%= txtField.ClientID %>').value = id;
                document.getElementById('<%= txtDescription.ClientID %>').value = desc;
                document.getElementById('<%= btnLoadDropDownByClient.ClientID %>').click();
            }
            function GetNo1(code, id, desc) { GetNo(code, id, desc); }
            function GetNo2(code, id, desc) { GetNo(code, id, desc); }
            function GetNo3(code, id, desc) { GetNo(code, id, desc); }
            function RunGlobalChange() { __doPostBack('<%= pbProcessStatus.UniqueID %>', ''); }
        </script>
</asp:Content>
