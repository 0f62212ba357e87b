/*
 * Names five API operations; implicit values run from GENERATE 0 to GET 4.
 */
namespace GstHandler
{
    public enum EI_API_Method
    {
        GENERATE,
        GENERATEEWB,
        CANCEL,
        CANEWB,
        GET
    }
}
