<%@ Page Language="C#" Inherits="BrineVik_EWay_EayReportFiles" %>
<!DOCTYPE html>
<html>
<head><title>EWay_EayReportFiles</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
