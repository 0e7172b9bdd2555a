<%@ WebService Language="C#" Class="Example.Service" %>
