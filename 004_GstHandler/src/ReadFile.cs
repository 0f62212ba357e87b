/*
 * Declares an empty public class with no members or behaviour.
 */
namespace GstHandler
{
    public class ReadFile
    {
    }
}
