namespace GSTREFiling
{
    /// <summary>
    /// What a set of portal calls came to: the overall status, the last reply or error, and one
    /// "SUCCESS~reply" or "ERROR~message" entry per section asked for.
    /// </summary>
    public class GSTAPIResult
    {
        public GSTAPIResultStatus Status;
        public string Response;
        public string ErrorMessage;
        public System.Collections.Specialized.NameValueCollection res = new System.Collections.Specialized.NameValueCollection();
    }
}
