/*
 * Empty WebService base class that SystemUtilityService derives from.
 */
using System.Web.Services;

namespace ElveZa
{
    public class BaseWebControl : WebService
    {
    }
}
