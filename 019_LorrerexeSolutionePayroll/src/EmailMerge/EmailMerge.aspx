<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmailMerge.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.EmailMerge.EmailMerge" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmailMerge</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        FileSave <asp:FileUpload ID="FileSave" runat="server" />
        <asp:HiddenField ID="HiddenFieldEmployee" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderReport" runat="server" TargetControlID="btnNextEmployee" PopupControlID="" />
        <asp:Button ID="btnNextEmployee" runat="server" Text="btnNextEmployee" OnClick="btnNextEmployee_Click" />
        <asp:Button ID="btnPrivious" runat="server" Text="btnPrivious" />
        <asp:CheckBox ID="chkTerminateStuff" runat="server" Text="chkTerminateStuff" />
        ddlMergeFile <asp:DropDownList ID="ddlMergeFile" runat="server" DataTextField="RPTNAME" DataValueField="REPORTID" />
        ddlRptName <asp:DropDownList ID="ddlRptName" runat="server" DataTextField="REPORTNAME" DataValueField="REPORTID" />
        <asp:LinkButton ID="linkbtnDelete" runat="server" Text="linkbtnDelete" OnClick="linkbtnDelete_Click" />
        txtDescr <asp:TextBox ID="txtDescr" runat="server" />
    </form>
</body>
</html>
