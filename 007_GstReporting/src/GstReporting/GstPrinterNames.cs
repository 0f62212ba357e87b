namespace GstReporting
{
    // The GST report printer is GstPrinter; the GSTR-3B computation and the GST handler call it
    // clsgstprint, and the web pages call it GstPrintReport. These are those names for it.

    public class clsgstprint : GstPrinter
    {
    }

    public class GstPrintReport : GstPrinter
    {
    }
}
