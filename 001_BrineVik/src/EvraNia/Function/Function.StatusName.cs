namespace EvraNia.Function
{
    /// <summary>
    /// Function.StatusName as the party pages call it: the name of a GST status code ("01", "14", ...),
    /// the reverse of the GstStatus names the client pages (codetail, onlinegstin) turn into codes.
    /// </summary>
    public static class FunctionStatusName
    {
        public static string StatusName(this Function fun, string status)
        {
            int code;
            int.TryParse(status, out code);
            switch (code)
            {
                case 1: return "Proprietorship";
                case 3: return "Hindu Undivided Family";
                case 5: return "Partnership";
                case 6: return "LLP";
                case 7: return "Society/Club/Trust/AOP";
                case 11: return "Unlimited Company";
                case 12: return "Public Limited Company";
                case 13: return "Public Sector Undertaking";
                case 14: return "Private Limited Company";
                case 15: return "Statutory Body";
                case 16: return "Local Authority";
                case 17: return "Government Department";
                case 66: return "Foreign LLP";
                case 77: return "Foreign Company";
                default: return "";
            }
        }
    }
}
