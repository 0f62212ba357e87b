<%@ Page Language="C#" Inherits="BrineVik_GSTR1_GSTR2BImpgReconSmry" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_GSTR2BImpgReconSmry</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
