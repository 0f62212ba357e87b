/*
 * Declares one contract: implementers supply a parameterless Load returning nothing.
 */
namespace GstHandler
{
    public interface ICTRLHandler
    {
        void Load();
    }
}
