<%@ Page Language="C#" Inherits="BrineVik_calculation_calculation" %>
<!DOCTYPE html>
<html>
<head><title>calculation_calculation</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
