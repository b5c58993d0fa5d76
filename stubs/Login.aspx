<%-- Stand-in for the shop's member sign-in, which is not part of this code: it asks for no password,
     puts the shopper named by ?username= into the session and goes on to the home page. --%>
<%@ Page Language="C#" %>
<%
    SessionOprate.SessionOprate.Shop = new SessionOprate.Shopper { username = Request.QueryString["username"] };
    Response.Redirect("~/Default.aspx");
%>
