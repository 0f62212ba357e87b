<%@ Page Language="C#" Inherits="BrineVik.Gst_DocRequestLogin" %>
<!DOCTYPE html>
<html>
<head><title>Gst_DocRequestLogin</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
