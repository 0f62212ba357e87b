namespace GstReporting.Displayform
{
    /// <summary>Page orientation values for RTFDoc.RTF.PageSettings (0 portrait, 1 landscape).</summary>
    public static class Orientation
    {
        public const short Potrait = 0;
    }
}
