<%@ Page Language="C#" Inherits="BrineVik_frmRepATT" %>
<!DOCTYPE html>
<html>
<head><title>frmRepATT</title></head>
<body>
<form id="form1" runat="server">
    <asp:FileUpload ID="FileUpload1" runat="server" />
    <asp:Button ID="BtnExit" runat="server" />
    <asp:Button ID="BtnImport" runat="server" OnClick="BtnImport_Click" />
</form>
</body>
</html>
