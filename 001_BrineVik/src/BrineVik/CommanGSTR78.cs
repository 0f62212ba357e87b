using Handler;
namespace BrineVik
{
    /// <summary>
    /// 001's form-7/8 classes as its pages build them, with (codeno, year, period): the GstHandler
    /// Repository classes do the work; they read the client and year from HandlerCommon, which the
    /// constructors here set.
    /// </summary>
    public class CommanGSTR78 : GstHandler.Repository.CommanGSTR78
    {
        protected string _codeno; protected int _year; protected int _period;
        public CommanGSTR78() { }
        public CommanGSTR78(string codeno, int year, int period, string pagename) : base(period, pagename)
        {
            _codeno = codeno; _year = year; _period = period;
            HandlerCommon.codeno = codeno; HandlerCommon.Finyear = year;
        }
    }
}
namespace BrineVik.GSTR7
{
    public class GSTR7_TDS : GstHandler.Repository.GSTR7_TDS
    {
        public GSTR7_TDS(string codeno, int year, int period) : base(period) { HandlerCommon.codeno = codeno; HandlerCommon.Finyear = year; }
    }
    public class GSTR7_ReviseTDS : GstHandler.Repository.GSTR7_ReviseTDS
    {
        public GSTR7_ReviseTDS(string codeno, int year, int period) : base(period) { HandlerCommon.codeno = codeno; HandlerCommon.Finyear = year; }
    }
    public class GSTR7_TDS_TDSA : GstHandler.Repository.GSTR7_TDS_TDSA
    {
        public GSTR7_TDS_TDSA(string codeno, int year, int period) : base(period) { HandlerCommon.codeno = codeno; HandlerCommon.Finyear = year; }
    }
}
namespace BrineVik.GSTR8
{
    public class GSTR8_TCS : GstHandler.Repository.GSTR8_TCS
    {
        public GSTR8_TCS(string codeno, int year, int period) : base(period) { HandlerCommon.codeno = codeno; HandlerCommon.Finyear = year; }
    }
    public class GSTR8_ReviseTCS : GstHandler.Repository.GSTR8_ReviseTCS
    {
        public GSTR8_ReviseTCS(string codeno, int year, int period) : base(period) { HandlerCommon.codeno = codeno; HandlerCommon.Finyear = year; }
    }
    public class GSTR8_TCS_TCSA : GstHandler.Repository.GSTR8_TCS_TCSA
    {
        public GSTR8_TCS_TCSA(string codeno, int year, int period) : base(period) { HandlerCommon.codeno = codeno; HandlerCommon.Finyear = year; }
    }
}
