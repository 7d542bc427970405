<%@ WebService Language="C#" Class="ElveZa.SystemUtilityService" %>
