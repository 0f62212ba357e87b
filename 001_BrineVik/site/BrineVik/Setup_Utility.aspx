<%@ Page Language="C#" Inherits="BrineVik_Setup_Utility" %>
<!DOCTYPE html>
<html>
<head><title>Setup_Utility</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
