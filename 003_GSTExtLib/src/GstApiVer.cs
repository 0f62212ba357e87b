/*
 * Exposes one fixed API version string, "V2.0", as a static property.
 */
namespace GSTExtLib
{
    public class GstApiVer
    {
        public static string apiver { get { return "V2.0"; } }
    }
}
