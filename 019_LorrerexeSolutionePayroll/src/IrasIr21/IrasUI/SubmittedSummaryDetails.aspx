<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SubmittedSummaryDetails.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.SubmittedSummaryDetails" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SubmittedSummaryDetails</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfBantchInd" runat="server" />
        <asp:HiddenField ID="hfRevision" runat="server" />
        <asp:HiddenField ID="hfTotalCount" runat="server" />
        <asp:HiddenField ID="hfAcknowledgement" runat="server" />
        <asp:Button ID="btnStatusCodeDownload" runat="server" Text="btnStatusCodeDownload" OnClick="btnStatusCodeDownload_Click" />
        <asp:HiddenField ID="hfRecordId" runat="server" />
        <asp:Label ID="lblUserId" runat="server" />
        <asp:GridView ID="gvSubmitted" runat="server" AutoGenerateColumns="false" DataKeyNames="RECORDID,DOCUMENT_IND,REVISION,TOTAL,ACKNOWLEDGEMENT_CODE">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnEdit" runat="server" Text='<%# Eval("RECORDID") %>' OnClick="btnEdit_Click" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><%# GetDocumentType(Eval("DOCUMENT_IND")) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="REVISION" />
                <asp:TemplateField><ItemTemplate><%# GetDateFormat(Eval("SUB_DATE")) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="TOTAL" />
                <asp:BoundField DataField="ACKNOWLEDGEMENT_CODE" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblDocumentID" runat="server" Text='<%# Eval("IRAS_STATUSCODE") %>' />
                    <a href="#" onclick="document.getElementById('hfRecordId').value='<%# Eval("RECORDID") %>'; document.getElementById('btnStatusCodeDownload').click(); return false;">IRAS message</a></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblOrganizationID" runat="server" />
        <asp:Label ID="lblOrgantionName" runat="server" />
        <asp:Label ID="lblSalary" runat="server" />
        <asp:Label ID="lblCpf" runat="server" />
        <asp:Label ID="lblBonus" runat="server" />
        <asp:Label ID="lblDirectorFees" runat="server" />
        <asp:Label ID="lblOther" runat="server" />
        <asp:Label ID="lblDonation" runat="server" />
        <asp:Label ID="lblMBF" runat="server" />
        <div id="legnedEntry" runat="server"></div>
        <asp:Button ID="btnDetail" runat="server" Text="btnDetail" OnClick="btnDetail_Click" />
        <asp:Button ID="btnSummaryReport" runat="server" Text="btnSummaryReport" OnClick="btnSummaryReport_Click" />
        <asp:Button ID="btnFirstNPO" runat="server" Text="btnFirstNPO" />
        <asp:Button ID="btnPreviousNPO" runat="server" Text="btnPreviousNPO" />
        ddlNextPageNo <asp:DropDownList ID="ddlNextPageNo" runat="server" OnSelectedIndexChanged="ddlNextPageNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNextNPO" runat="server" Text="btnNextNPO" />
        <asp:Button ID="btnLastNPO" runat="server" Text="btnLastNPO" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:GridView ID="gvDetails" runat="server" AutoGenerateColumns="false" OnDataBound="gvDetails_DataBound">
            <Columns>
                <asp:BoundField DataField="EmployeeNo" />
                <asp:BoundField DataField="EmployeeName" />
                <asp:BoundField DataField="IdType" />
                <asp:BoundField DataField="HiredDate" />
                <asp:BoundField DataField="TerminationDate" />
                <asp:BoundField DataField="salary" />
                <asp:BoundField DataField="bonus" />
                <asp:BoundField DataField="directorFees" />
                <asp:BoundField DataField="HaveA8A" />
                <asp:BoundField DataField="HaveA8B" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
