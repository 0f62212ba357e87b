/*
 * Re-exposes COfficeExt.Function.RTFWork under this namespace without adding any members.
 */
namespace GstHandler
{
    public class RTFWork : COfficeExt.Function.RTFWork
    {
    }
}
