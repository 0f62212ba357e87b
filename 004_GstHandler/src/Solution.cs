namespace GstHandler
{
    /// <summary>
    /// Numbering starts at 1, so default(Solution) is 0, which matches no named member.
    /// </summary>
    public enum Solution
    {
        INVOICE = 1,
        GST = 2,
        EWAY = 3
    }
}
