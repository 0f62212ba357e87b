using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace EvraNia.ClientCreation.ClientCreation
{
    /// <summary>
    /// The addresses of a client (pmadd of the main database): one row per code, address id and
    /// address type; a row whose changedt is set has been replaced.
    /// </summary>
    public class ClientAddress
    {
        public string CodeNo;
        public int AddressId;
        public int AddressType;
        public ClientAddressDetail AddressDetail;

        public ClientAddress(string codeNo, int addressId) : this(codeNo, addressId, 0)
        {
        }

        public ClientAddress(string codeNo, int addressId, int addressType)
        {
            CodeNo = codeNo;
            AddressId = addressId;
            AddressType = addressType;
        }

        /// <summary>Every address row of the client, replaced ones too.</summary>
        public DataTable GetAddressList()
        {
            return EvraNia.Function.Function.MainTable("SELECT * FROM dbo.pmadd WHERE codeno=@codeno ORDER BY addresstyp, addressid",
                new SqlParameter("@codeno", CodeNo ?? ""));
        }

        /// <summary>
        /// Writes AddressDetail: over the address AddressId when it is set, else as a new address
        /// (next address id of the client) of type AddressType.
        /// </summary>
        public void SaveUpdateAddress()
        {
            FieldInfo[] fields = typeof(ClientAddressDetail).GetFields(BindingFlags.Public | BindingFlags.Instance);
            List<string> names = new List<string>();
            using (SqlConnection cn = new SqlConnection(EvraNia.Function.Function.ConnectionStringFor(EvraNia.Function.Function.MainDatabaseName)))
            using (SqlCommand cmd = new SqlCommand("", cn))
            {
                cmd.Parameters.AddWithValue("@codeno", CodeNo ?? "");
                cmd.Parameters.AddWithValue("@addressid", AddressId);
                cmd.Parameters.AddWithValue("@addresstyp", AddressType);
                foreach (FieldInfo f in fields)
                {
                    names.Add(f.Name);
                    object v = AddressDetail == null ? null : f.GetValue(AddressDetail);
                    cmd.Parameters.AddWithValue("@" + f.Name, v ?? DBNull.Value);
                }
                if (AddressId > 0)
                {
                    List<string> sets = names.ConvertAll(n => n + "=@" + n);
                    cmd.CommandText = "UPDATE dbo.pmadd SET " + string.Join(",", sets.ToArray())
                        + " WHERE codeno=@codeno AND addressid=@addressid";
                }
                else
                {
                    cmd.CommandText = "INSERT INTO dbo.pmadd (codeno,addressid,addresstyp," + string.Join(",", names.ToArray()) + ") "
                        + "SELECT @codeno, ISNULL(MAX(addressid),0)+1, @addresstyp, @" + string.Join(",@", names.ToArray())
                        + " FROM dbo.pmadd WHERE codeno=@codeno";
                }
                cn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The fields of one address, named as the pmadd columns.</summary>
        public class ClientAddressDetail
        {
            public string flatno;
            public string bunm;
            public string hno;
            public string street;
            public string area;
            public string postoffice;
            public string city;
            public string taluka;
            public string district;
            public string pin;
            public string state;
            public string statecode;
            public string stdcode;
            public string phone1;
            public string phone2;
            public string mobile;
            public string fax;
            public string mailid1;
            public string mailid2;
            public string webaddress;
        }
    }
}
