<%@ Page Language="C#" Inherits="BrineVik_ReportUtilities" %>
<!DOCTYPE html>
<html>
<head><title>ReportUtilities</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
