<%@ Page Language="C#" Inherits="Gst_GstMisMatchAjax" %>
<!DOCTYPE html>
<html>
<head><title>Gst_GstMisMatchAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
