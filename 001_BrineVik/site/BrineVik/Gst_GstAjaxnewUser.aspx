<%@ Page Language="C#" Inherits="Gst_GstAjaxnewUser" %>
<!DOCTYPE html>
<html>
<head><title>Gst_GstAjaxnewUser</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
