<%@ Page Language="C#" Inherits="BrineVik_EWayActivity" %>
<!DOCTYPE html>
<html>
<head><title>EWayActivity</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
