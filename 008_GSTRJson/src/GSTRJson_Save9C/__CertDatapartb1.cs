/*
 * Adds to the GSTRJson_Save9C namespace the classes that Save9C.cs references from CertData and
 * CertText. These are CertDatapartb1 with its two address objects, and CertTextPartb1 with its
 * sections. Like the rest of that namespace, they are plain field holders whose list and object
 * fields are created up front, so nested members can be set without null checks.
 */
using System.Collections.Generic;

namespace GSTRJson_Save9C
{
    public class CertDatapartb1
    {
        public string gstin;
        public string ishave;
        public string isagree;
        public string info_stat;
        public List<Qualification> qualifications = new List<Qualification>();
        public PrincipalAddr principal_addr = new PrincipalAddr();
        public AddAddr add_addr = new AddAddr();
    }
    public class PrincipalAddr
    {
        public string bno;
        public string fno;
        public string building;
        public string road;
        public string city;
        public string district;
        public string state;
        public int pin_code;
    }
    public class AddAddr
    {
        public string bno;
        public string fno;
        public string building;
        public string road;
        public string city;
        public string district;
        public string state;
        public int pin_code;
    }
    /// <summary>
    /// Unlike CertTextPartb2, section1 and section3 use Section2_1 and Section3_1, giving four
    /// lines and a sec_3a/sec_3b split; section2 and section4 reuse the types from Save9C.cs.
    /// </summary>
    public class CertTextPartb1
    {
        public Section2_1 section1 = new Section2_1();
        public Section2 section2 = new Section2();
        public Section3_1 section3 = new Section3_1();
        public Section4 section4 = new Section4();
        public Section5 section5 = new Section5();
        public List<Qualification> qualifications = new List<Qualification>();
        public Signature signature = new Signature();
    }
    public class Section2_1
    {
        public string line0;
        public string line1;
        public string line2;
        public string line3;
    }
    public class Section5
    {
        public string line0;
    }
    public class Sec3a
    {
        public string line0;
    }

    public class Sec3b
    {
        public string line0;
        public string line1;
        public string line2;
        public string line3;
    }
    /// <summary>
    /// Nests two sub-objects instead of plain lines, so section3 serializes as an object holding
    /// sec_3a and sec_3b.
    /// </summary>
    public class Section3_1
    {
        public Sec3a sec_3a = new Sec3a();
        public Sec3b sec_3b = new Sec3b();
    }
}
