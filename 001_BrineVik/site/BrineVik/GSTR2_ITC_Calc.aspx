<%@ Page Language="C#" Inherits="BrineVik_GSTR2_ITC_Calc" %>
<!DOCTYPE html>
<html>
<head><title>GSTR2_ITC_Calc</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
