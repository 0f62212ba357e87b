using System.Data;

namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        /// <summary>
        /// The certificate under Section 18(1)(a): a person who applied for registration within
        /// thirty days from the date he became liable to it and was granted it. It is the 18(1)(b)
        /// certificate (same data, paragraphs and Appendix A, printAppendixA treating "a" as "b")
        /// with A's own clause, stock date and appendix headings (those of printAppendixA's "a").
        /// </summary>
        public string create_CACert_A(string ClientId, DataSet ds, int yr)
        {
            return create_CACert_B(ClientId, ds, yr)
                .Replace("a tax payer who takes registration under sub-section (3) of section 25 of the CGST Act and SGST Act",
                    "a person who has applied for registration within thirty days from the date on which he becomes liable to registration and has been granted such registration")
                .Replace("the date of grant of registration", "the date from which he becomes liable to pay tax")
                .Replace("Section 18(1) (b)", "Section 18(1)(a)").Replace("Section 18(1)(b)", "Section 18(1)(a)")
                .Replace("section 18(1)(b)", "section 18(1)(a)").Replace("SECTION 18(1) (B)", "SECTION 18(1)(A)");
        }
    }
}
