/*
 * Read-only record of one registration under an act, made up of certificate number, activity,
 * status and four dates. All eight values are strings, set once by the constructor and exposed
 * only through getter-only properties.
 */
namespace BiharVatRegistrationDetails
{
    public class RegistrationDetails
    {
        #region Private variables

        private string _act;
        private string _rcNumber;
        private string _activity;
        /// <summary>
        /// The four date fields hold text exactly as given; nothing here parses or validates them,
        /// so any format, or null, passes through unchanged.
        /// </summary>
        private string _regDate;
        private string _issueDate;
        private string _status;
        private string _cancelDate;
        private string _cancelEffectiveDate;

        #endregion

        #region Properties

        public string Act
        {
            get { return _act; }
        }
        public string RCNumber
        {
            get { return _rcNumber; }
        }
        public string Activity
        {
            get { return _activity; }
        }
        public string RegDate
        {
            get { return _regDate; }
        }
        public string IssueDate
        {
            get { return _issueDate; }
        }
        public string Status
        {
            get { return _status; }
        }
        public string CancelDate
        {
            get { return _cancelDate; }
        }
        public string CancelEffectiveDate
        {
            get { return _cancelEffectiveDate; }
        }

        #endregion

        #region Construct

        /// <summary>
        /// Order matters because all eight parameters are strings: swapping, say, RegDate and
        /// IssueDate still compiles but stores each date in the other's field.
        /// </summary>
        public RegistrationDetails(string Act, string RCNumber, string Activity, string RegDate, string IssueDate, string Status, string CancelDate, string CancelEffectiveDate)
        {
            _act = Act;
            _rcNumber = RCNumber;
            _activity = Activity;
            _regDate = RegDate;
            _issueDate = IssueDate;
            _status = Status;
            _cancelDate = CancelDate;
            _cancelEffectiveDate = CancelEffectiveDate;
        }

        #endregion
    }
}
