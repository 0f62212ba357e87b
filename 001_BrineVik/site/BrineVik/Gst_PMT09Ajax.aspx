<%@ Page Language="C#" Inherits="GSTWEB.Gst_PMT09Ajax" %>
<!DOCTYPE html>
<html>
<head><title>Gst_PMT09Ajax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
