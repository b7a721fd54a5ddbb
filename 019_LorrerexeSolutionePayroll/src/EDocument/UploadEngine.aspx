<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UploadEngine.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.EDocument.UploadEngine" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>UploadEngine</title>
</head>
<body>
    <form id="form" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        fileUpload <asp:FileUpload ID="fileUpload" runat="server" />
        <asp:HiddenField ID="hfFileSize" runat="server" />
    </form>
</body>
</html>
