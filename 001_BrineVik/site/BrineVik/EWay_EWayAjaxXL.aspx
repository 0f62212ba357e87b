<%@ Page Language="C#" Inherits="BrineVik_EWay_EWayAjaxXL" %>
<!DOCTYPE html>
<html>
<head><title>EWay_EWayAjaxXL</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
