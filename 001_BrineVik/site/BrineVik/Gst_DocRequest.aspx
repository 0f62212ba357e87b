<%@ Page Language="C#" Inherits="Gst_DocRequest" %>
<!DOCTYPE html>
<html>
<head><title>Gst_DocRequest</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hdnGoToPage" runat="server" />
    <asp:HiddenField ID="hdnFile" runat="server" />
</form>
</body>
</html>
