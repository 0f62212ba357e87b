/// <summary>
/// The detailed ITC utilisation the utilization page reads from the posted JSON
/// (SaveDetailITCUtilize): the paid heads Paid_1..Paid_4 as in UtilizedForm3B, and the amounts used
/// out of each source, by tax head.
/// </summary>
public class UtilizedITC
{
    public UtilizedForm3B.Paid1 Paid_1;
    public UtilizedForm3B.Paid2 Paid_2;
    public UtilizedForm3B.Paid3 Paid_3;
    public UtilizedForm3B.Paid4 Paid_4;
    public Heads OpBal_USED, Cred_USED, Depo_USED, RC_Utilized, OT_Utilized;

    public class Heads
    {
        public decimal IGST, CGST, SGST, CESS;
    }
}
