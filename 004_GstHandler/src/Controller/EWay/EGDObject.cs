/*
 * Carries one invoice's e-way bill state: invoice number and period, supply type, bill number and
 * dates, cancellation details, status and its EwbDtls payload.
 */
using System.Web;

namespace GstHandler.Controller.EWay
{
    public class EGDObject : EWSchema
    {
        public string inum;
        public int period;
        public string supply_type;
        public string EwbNo;
        public string EwbDt;
        public string cancelDate;
        public string EwbValidTill;
        public int? cancelRsnCode;
        public string cancelRmrk;
        public inv_status inv_status;
        public EwbDtls obj;

    }
}
