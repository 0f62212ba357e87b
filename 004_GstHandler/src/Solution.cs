namespace GstHandler
{
    /// <summary>
    /// Numbering starts at 1, so default(Solution) is 0, which matches no named member.
    /// </summary>
    public enum Solution
    {
        INVOICE = 1,
        GST = 2,
        EWAY = 3,
        // Names the invoice and GSTR ajax pages use for the same three solutions.
        einv = 1, general = 2, einv_ewaybill = 3,
        GSTR4x = 1, GSTR1 = 2, GSTR3SUB = 3
    }
}
