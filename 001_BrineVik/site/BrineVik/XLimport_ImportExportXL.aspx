<%@ Page Language="C#" Inherits="BrineVik_XLimport_ImportExportXL" %>
<!DOCTYPE html>
<html>
<head><title>XLimport_ImportExportXL</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
