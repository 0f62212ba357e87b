/*
 * Holds one filing's date and acknowledgement number; both are set only by the constructor and
 * read through getters, so FilingInfo's result cannot be altered by its callers.
 */
using GSTExtLib.Utility;
using System;

namespace GSTExtLib.GST
{
    public class FilingDetail
    {
        #region "Private Declaration"

        private DateTime _filingDate;
        private string _ackNo;
        #endregion
        #region "Public Properties"
        public DateTime FilingDate { get { return _filingDate; } }
        public string AcknowledgementNumber { get { return _ackNo; } }
        #endregion
        #region "Constructor"
        public FilingDetail(DateTime FilingDate,string AcknowledgementNumber)
        {
            _filingDate = FilingDate;
            _ackNo = AcknowledgementNumber;
        }
        #endregion


    }
}
