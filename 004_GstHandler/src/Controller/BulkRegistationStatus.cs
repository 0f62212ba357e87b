/*
 * Declares a handler controller whose Load method is empty, so calling it changes nothing.
 */
using Handler;

namespace GstHandler.Controller
{
    public class BulkRegistationStatus : CtrlComman, ICTRLHandler
    {
        public void Load()
        {
        }

    }
}
