<%@ Page Language="C#" Inherits="Gst_PinfoAjax" %>
<!DOCTYPE html>
<html>
<head><title>Gst_PinfoAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
