namespace Handler
{
    /// <summary>Outcome of a request: status, message and the data (JSON text) sent back.</summary>
    public class Responses
    {
        public enstatus status = enstatus.success;
        public string msg = "";
        public string data = "";
    }

    /// <summary>Status of a response, in every spelling the pages and controllers use.</summary>
    public enum enstatus
    {
        success,
        Success,
        OK,
        failed,
        Failed,
        failure,
        Fail,
        error,
        Error,
        warning,
        Warning,
        Alert,
        Validation,
        Invalid,
        missing
    }

    /// <summary>Database (software) numbers as Function.GetDatabaseString takes them.</summary>
    public enum en_Soft
    {
        Common = 0,
        CMS_GST = 16,
        CMSCI = 21,
        ProQsys = 99
    }
}
