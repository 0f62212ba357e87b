<%@ Page Language="C#" Inherits="BrineVik_GSTR7_SummaryandFile" %>
<!DOCTYPE html>
<html>
<head><title>GSTR7_SummaryandFile</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
