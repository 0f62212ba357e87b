using System.Data;
using System.Text;
using Newtonsoft.Json;

namespace GSTREFiling
{
    /// <summary>
    /// The GSTR-9C pieces the web app's 9C page calls from the 2020-21 layout on: the save JSON
    /// of that layout and the hash of a payload to be signed.
    /// </summary>
    public partial class GSTR9CComman
    {
        /// <summary>
        /// The save JSON of the layout used from 2020-21 (GSTRJson_Save9C_New): the audited data
        /// (tables 5 to 16 and the tax rows of add_liab) that GetSaveJson9C builds, without what
        /// that layout no longer has (isauditor, the certificate, the signing details and auditor
        /// address of add_liab); so the errors logged against the certificate are left out of
        /// outValues[2]. outValues as GetSaveJson9C gives them.
        /// </summary>
        public GSTRJson_Save9C_New.Save9CJson_new GetSaveJson9C_new(string codeno, int finYear, string gstin, ref object[] outValues)
        {
            GSTRJson_Save9C.Save9CJson jOld = GetSaveJson9C(codeno, finYear, gstin, out outValues);
            DataTable dterr = outValues[2] as DataTable;
            if (dterr != null)
                foreach (DataRow dr in dterr.Select("sheetnm = 'Certificate'"))
                    dterr.Rows.Remove(dr);
            GSTRJson_Save9C_New.Save9CJson_new jSave = new GSTRJson_Save9C_New.Save9CJson_new();
            jSave.gstr9cdata.audited_data = JsonConvert.DeserializeObject<GSTRJson_Save9C_New.AuditedData>(JsonConvert.SerializeObject(jOld.gstr9cdata.audited_data));
            return jSave;
        }

        /// <summary>SHA-256 of the text's UTF-8 bytes as lower-case hex, as the GST API classes hash.</summary>
        public string SHA256(string inputString)
        {
            using (System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(inputString));
                StringBuilder result = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                    result.Append(hash[i].ToString("x2"));
                return result.ToString();
            }
        }
    }
}
