<%@ Page Language="C#" Inherits="BrineVik_masterDtl_rateChartAjax" %>
<!DOCTYPE html>
<html>
<head><title>masterDtl_rateChartAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
