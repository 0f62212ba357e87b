<%@ Page Language="C#" Inherits="SaveGstRpt" %>
<!DOCTYPE html>
<html>
<head><title>SaveGstRpt</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
