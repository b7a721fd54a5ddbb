<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="eDocument.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.EDocument.eDocument" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>eDocument</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:HiddenField ID="hfXQUERY" runat="server" />
        <asp:HiddenField ID="hfUQuery" runat="server" />
        <asp:HiddenField ID="hfStartDate" runat="server" />
        <asp:HiddenField ID="hfEndDate" runat="server" />
        <input type="hidden" id="hidDob" runat="server" />
        <asp:HiddenField ID="hfLoginYear" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        <iframe id="uploadFrame" runat="server" src="UploadEngine.aspx"></iframe>
        <asp:HiddenField ID="hdRefereshGrid" runat="server" OnValueChanged="hdRefereshGrid_ValueChanged" />
        <asp:GridView ID="gvNewFiles" runat="server" AutoGenerateColumns="false" DataKeyNames="Name,FILEID" OnRowDataBound="gvNewFiles_RowDataBound" OnRowCommand="gvNewFiles_RowCommand">
            <Columns>
                <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:LinkButton ID="lnkDownload" runat="server" CommandName="downloadFile" CommandArgument='<%# Eval("Name") %>' Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ConvertedSize" HeaderText="Size" />
                <asp:TemplateField><ItemTemplate><asp:ImageButton ID="imgDelete" runat="server" CommandName="deleteFile" AlternateText="deleteFile" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblTotalSize" runat="server" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnCommand="Paginate" CommandArgument="first" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnCommand="Paginate" CommandArgument="prev" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnCommand="Paginate" CommandArgument="next" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnCommand="Paginate" CommandArgument="last" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:HiddenField ID="hfEmpName" runat="server" />
    </form>
</body>
</html>

