<%@ Page Language="C#" Inherits="BrineVik_GSTR1_excelFile3" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_excelFile3</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hdnExcelData" runat="server" />
</form>
</body>
</html>
