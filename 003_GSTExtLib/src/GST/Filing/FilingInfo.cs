/*
 * Looks up when a form was filed for one party code, year and period, and returns that filing's
 * date and acknowledgement number, or null when no matching row exists.
 */
using System;
using GSTExtLib.Utility;
using System.Data;

namespace GSTExtLib.GST.Filing
{
    public class FilingInfo : Util
    {
        #region "Private Declaration"
        private string _codeNo;
        private Int32 _finYear;
        private Int32 _period;
        #endregion

        #region "Constructor"
        public FilingInfo(string CodeNo)
        {
            _codeNo = CodeNo;
        }
        #endregion

        #region "Public Methods"
        public FilingDetail GetFilingInfo(string FormName, Int32 Year, Int32 Period)
        {
            _finYear = Year;
            _period = Period;
            GSTExtLib.Sql.SqlManager _manager = new GSTExtLib.Sql.SqlManager(0, 0);
            // The year is sent as text, Year followed by a hyphen and Year+1, with the code
            // number, form name and DB.ID.
            DataTable tbl = _manager.ExecuteDataSet("uspGetFilingDetail"
               , CommandType.StoredProcedure
               , "@CodeNo~@FormNo~@SoftwareId~@Yr"
               , _codeNo, FormName, DB.ID, _finYear.ToString() + "-" + (_finYear + 1).ToString()).Tables[0];

            tbl.TableName = "filingEntry";
            DataView dv = tbl.DefaultView;

            //Annual Return
            if (_period > 12)
            {
                // Periods above 12 filter on QuarterNo = period - 20, so period 24 selects
                // QuarterNo 4; FormName sits inside single quotes in the filter and must not
                // contain one.
                dv.RowFilter = string.Format("[QuarterNo] = {0} And FormNo = '{1}'", _period - 20, FormName);
            }
            else
            {
                dv.RowFilter = string.Format("[Quarter] = '{0}' And FormNo = '{1}'", GetMonthName(_period), FormName);
            }

            if (dv.Count > 0)
            {
                return new FilingDetail(Convert.ToDateTime(dv[0]["FilingDate"].ToString()), dv[0]["SNo"].ToString());
            }

            return null;
        }
        #endregion
    }
}
