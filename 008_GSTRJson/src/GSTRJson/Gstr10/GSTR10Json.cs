/*
 * Defines the JSON shape of a GSTR-10 return: GSTR10Json is the root with gstin, cal_dt and three
 * lists. inv holds Inv entries with Itm lines, doc holds Doc entries with Itm2 lines, and itms_sum
 * holds ItmsSum rows. Amounts and quantities are decimal, and every list starts empty, so a new
 * object serializes with [] rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GSTRJson.Gstr10
{
    public class Itm
    {
        public decimal val;
        public string goods_ty;
        public string uqc;
        public string desc;
        public decimal qty;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal csgst;
    }
    public class Inv
    {
        public string ctin;
        public string cxvat;
        public string inum;
        public string idt;
        public string cname;

        public List<Itm> itms = new List<Itm>();
    }
    public class Itm2
    {
        public decimal val;
        public string goods_ty;
        public string uqc;
        public string desc;
        public decimal qty;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal csgst;
    }
    /// <summary>
    /// Has the same ctin, cxvat and cname fields as Inv but no inum or idt; Itm2 matches Itm field
    /// for field.
    /// </summary>
    public class Doc
    {
        public string ctin;
        public string cxvat;
        public string cname;
        public List<Itm2> itms = new List<Itm2>();
    }
    public class ItmsSum
    {
        public int num;
        public string goods_ty;
        public string desc;
        public string uqc;
        public decimal qty;
        public decimal val;
        public decimal csgst;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
    }
    public class GSTR10Json
    {
        public string gstin;
        public string cal_dt;
        public List<Inv> inv = new List<Inv>();
        public List<Doc> doc = new List<Doc>();
        public List<ItmsSum> itms_sum = new List<ItmsSum>();



    }
}
