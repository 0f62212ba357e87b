// LoadCptySum(from, ref into) as the summary classes' LoadSecSum steps call it: merges the
// counterparty rows of one section into another's, the way LoadSecSum merges the sections
// (matched on ctin, else appended; loadType 1 fills the ttl_ fields, any other the db_ fields).
public partial class gstSummery
{
    public void LoadCptySum(cpty_sum1[] s, ref cpty_sum1[] into)
    {
        if (s == null) return;
        if (into == null) into = new cpty_sum1[0];
        foreach (cpty_sum1 c in s)
        {
            cpty_sum1 c1 = null;
            foreach (cpty_sum1 c2 in into)
                if (c2.ctin.ToUpper().Equals((c.ctin ?? "").ToUpper())) c1 = c2;
            if (c1 == null)
            {
                System.Array.Resize(ref into, into.Length + 1);
                c1 = into[into.Length - 1] = new cpty_sum1();
                c1.ctin = c.ctin ?? "";
            }
            if (loadType == 1)
            {
                c1.ttl_rec = c.ttl_rec; c1.ttl_val = vl(c.ttl_val);
                c1.ttl_igst = vl(c.ttl_igst); c1.ttl_cgst = vl(c.ttl_cgst); c1.ttl_sgst = vl(c.ttl_sgst);
                c1.ttl_cess = vl(c.ttl_cess); c1.ttl_tax = vl(c.ttl_tax);
            }
            else
            {
                c1.db_ttl_rec = c.db_ttl_rec; c1.db_ttl_val = vl(c.db_ttl_val);
                c1.db_ttl_igst = vl(c.db_ttl_igst); c1.db_ttl_cgst = vl(c.db_ttl_cgst); c1.db_ttl_sgst = vl(c.db_ttl_sgst);
                c1.db_ttl_cess = vl(c.db_ttl_cess); c1.db_ttl_tax = vl(c.db_ttl_tax);
            }
        }
    }
}

public partial class gstSummery2
{
    public void LoadCptySum(cpty_sum1[] s, ref cpty_sum1[] into)
    {
        if (s == null) return;
        if (into == null) into = new cpty_sum1[0];
        foreach (cpty_sum1 c in s)
        {
            cpty_sum1 c1 = null;
            foreach (cpty_sum1 c2 in into)
                if (c2.ctin.ToUpper().Equals((c.ctin ?? "").ToUpper())) c1 = c2;
            if (c1 == null)
            {
                System.Array.Resize(ref into, into.Length + 1);
                c1 = into[into.Length - 1] = new cpty_sum1();
                c1.ctin = c.ctin ?? "";
            }
            if (loadType == 1)
            {
                c1.rc = c.rc; c1.ttl_rec = c.ttl_rec; c1.ttl_val = vl(c.ttl_val);
                c1.ttl_txpd_igst = vl(c.ttl_txpd_igst); c1.ttl_txpd_sgst = vl(c.ttl_txpd_sgst);
                c1.ttl_txpd_cgst = vl(c.ttl_txpd_cgst); c1.ttl_txpd_cess = vl(c.ttl_txpd_cess);
                c1.ttl_tax = vl(c.ttl_tax); c1.ttl_igst = vl(c.ttl_igst); c1.ttl_sgst = vl(c.ttl_sgst);
                c1.ttl_cgst = vl(c.ttl_cgst); c1.ttl_cess = vl(c.ttl_cess);
                c1.ttl_itcavld_igst = vl(c.ttl_itcavld_igst); c1.ttl_itcavld_sgst = vl(c.ttl_itcavld_sgst);
                c1.ttl_itcavld_cgst = vl(c.ttl_itcavld_cgst); c1.ttl_itcavld_cess = vl(c.ttl_itcavld_cess);
            }
            else
            {
                c1.db_rc = c.db_rc; c1.db_ttl_val = vl(c.db_ttl_val);
                c1.db_ttl_txpd_igst = vl(c.db_ttl_txpd_igst); c1.db_ttl_txpd_sgst = vl(c.db_ttl_txpd_sgst);
                c1.db_ttl_txpd_cgst = vl(c.db_ttl_txpd_cgst); c1.db_ttl_txpd_cess = vl(c.db_ttl_txpd_cess);
                c1.db_ttl_itcavld_igst = vl(c.db_ttl_itcavld_igst); c1.db_ttl_itcavld_sgst = vl(c.db_ttl_itcavld_sgst);
                c1.db_ttl_itcavld_cgst = vl(c.db_ttl_itcavld_cgst); c1.db_ttl_itcavld_cess = vl(c.db_ttl_itcavld_cess);
            }
        }
    }
}
