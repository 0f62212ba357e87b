/*
 * Declares one contract: implementers supply a parameterless LoadPartyOut returning nothing.
 */
namespace GstHandler
{
    public interface ICTRLPartyOut
    {
        void LoadPartyOut();
    }
}
