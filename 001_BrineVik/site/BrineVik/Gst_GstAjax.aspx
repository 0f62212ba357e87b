<%@ Page Language="C#" Inherits="Gst_GstAjax" %>
<!DOCTYPE html>
<html>
<head><title>Gst_GstAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
