<%@ Page Language="C#" Inherits="BrineVik_ImportExport_New" %>
<!DOCTYPE html>
<html>
<head><title>ImportExport_New</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
