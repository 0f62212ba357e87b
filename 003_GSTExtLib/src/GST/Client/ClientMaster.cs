/*
 * Loads one party record for a code number and year as soon as it is constructed, and serves its
 * columns by name through GetValue. setClient copies the first row of usp_gst_pinfo into a
 * dictionary keyed by lowercased column name. It then adds state_code, taken from gstin or, when
 * gstin is blank, from the principal address through GetGstStateCodeByStateName.
 */
using GSTExtLib.Sql;
using GSTExtLib.Utility;
using System;
using System.Collections.Generic;
using System.Data;

namespace GSTExtLib.GST.Client
{
	public class ClientMaster:Util
	{
        private string codeNo;
        private int year; 
       
        private Dictionary<string, Object> dictionary = new Dictionary<string, Object>();
        private DataTable tbl_gst_pinfo = new DataTable("tbl_gst_pinfo");
        /// <summary>The branch chosen in the web session (EvraNia's ClientMaster).</summary>
        public static int BranchId { get { return EvraNia.CommFunctions.ClientMaster.BranchId; } }
                
        public ClientMaster(string CodeNo, Int32 Year)
        {
            codeNo = CodeNo;
            year= Year;

            setClient();
        }
        public Object GetValue(string Field)
        {

            // Keys are stored lowercased, so lookup ignores the caller's casing; an unknown field
            // gives null, while a database null comes back as DBNull.Value rather than null.
            if (dictionary.ContainsKey(Field.ToLower()))
            {
                return dictionary[Field.ToLower()];
            }

            return null;
        }

        private  void setClient()
        {
                SqlManager _sqlManager = new SqlManager(DB.ID, year);

                tbl_gst_pinfo= _sqlManager.ExecuteDataSet("usp_gst_pinfo"
                                , CommandType.StoredProcedure
                                , "@qrytype~@codeno"
                                , "setClient",codeNo).Tables[0];

                // The procedure must return at least one row; on an empty table this indexer
                // throws and construction fails.
                DataRow dr = tbl_gst_pinfo.Rows[0];

                foreach (DataColumn col in tbl_gst_pinfo.Columns)
                {
                    dictionary.Add(col.ColumnName.ToLower(), dr[col.ColumnName]);
                }

                string _stateCode = string.Empty;
                // The result must contain a gstin column or this lookup throws; a DBNull or
                // whitespace-only value takes the address path instead.
                if (dictionary["gstin"] == DBNull.Value || dictionary["gstin"].ToString().Trim() == string.Empty)
                {
                    _sqlManager = new SqlManager(99, 0);

                    string _stateSql = "select * from dbo.tbl_gst_addressDetail where Codeno = @codeno and IsPrinciple=1";
                    DataTable tbl_gst_pinfo1 = tbl_gst_pinfo = _sqlManager.ExecuteDataSet(_stateSql
                                , CommandType.Text, "@codeno", codeNo).Tables[0];

                    if (tbl_gst_pinfo1.Rows.Count > 0)
                    {
                        _sqlManager = new SqlManager(0, 0);

                        Int16 _addressId = Convert.ToInt16(tbl_gst_pinfo1.Rows[0]["AddressId"]);
                        Int16 _addressType = Convert.ToInt16(tbl_gst_pinfo1.Rows[0]["AddressType"]);

                        _stateSql = "select [state] from dbo.pmadd where codeno=@codeno and addressid=@addressid and addresstyp=@addresstyp and isnull(changedt,'')=''";

                        DataTable tblState = _sqlManager.ExecuteDataSet(_stateSql
                         , CommandType.Text, "@codeno~@addressid~@addresstyp", codeNo, _addressId, _addressType).Tables[0];

                        if (tblState.Rows.Count > 0)
                        {
                            _stateCode = GetGstStateCodeByStateName(tblState.Rows[0]["state"].ToString());
                        }
                    }
                }
                else
                {
                    // A gstin beginning with 27 gives a state_code of "27"; the value needs at
                    // least two characters or Substring throws.
                    _stateCode = dictionary["gstin"].ToString().Substring(0, 2);
                }

                // Stays an empty string when there is no principal address row or no pmadd row
                // with an empty changedt; Add throws if the procedure already returned a
                // state_code column.
                dictionary.Add("state_code", _stateCode);
        }
    }
}
