/*
 * Declares one contract: implementers supply a parameterless LoadSoftOut returning nothing.
 */
namespace GstHandler
{
    public interface ICTRLSoftOut
    {
        void LoadSoftOut();
    }
}
