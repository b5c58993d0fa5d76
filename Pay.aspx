<%@ Page Language="C#" Inherits="LoadTemplate.InvokeVar" %>
<!DOCTYPE html>
<html>
<head><title>Pay</title></head>
<body>
<%= InvokeMethod("ParseInterPay", "InterPay") %>
</body>
</html>
