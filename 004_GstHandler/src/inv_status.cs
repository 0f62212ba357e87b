namespace GstHandler
{
    /// <summary>
    /// Values are explicit and run from 0 to 19, so stored numbers stay stable when members move.
    /// </summary>
    public enum inv_status
    {
        A = 0,
        M = 1,
        D = 2,
        U = 3,
        UD = 4,
        I = 5,
        IC = 6,
        IEA = 7,
        IEC = 8,
        ICEC = 9,
        EA = 10,
        EC = 11,
        ER = 12,
        CE = 13,
        RC = 14,
        IME = 15,
        EGEN = 16,
        EGENPRINT = 17,
        EBillGenerated = 18,
        EBillModified = 19
    }
}
