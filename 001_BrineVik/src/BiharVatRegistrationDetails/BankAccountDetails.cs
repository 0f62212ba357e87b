/*
 * Immutable holder for one bank account's number, type, bank and branch, all kept as strings that
 * are set once by the constructor and exposed only through getter-only properties.
 */
namespace BiharVatRegistrationDetails
{
    public class BankAccountDetails
    {
        #region Private variables

        private string _accountNo;
        private string _accountType;
        private string _bankName;
        private string _branchName;

        #endregion

        #region Properties

        public string AccountNo
        {
            get { return _accountNo; }
        }
        public string AccountType
        {
            get { return _accountType; }
        }
        public string BankName
        {
            get { return _bankName; }
        }
        public string BranchName
        {
            get { return _branchName; }
        }

        #endregion

        #region Construct

        /// <summary>
        /// The four arguments are stored exactly as passed, with no checks, so null or empty
        /// strings come back unchanged from the properties.
        /// </summary>
        public BankAccountDetails(string AccountNo, string AccountType, string BankName, string BranchName)
        {
            _accountNo = AccountNo;
            _accountType = AccountType;
            _bankName = BankName;
            _branchName = BranchName;
        }

        #endregion
    }
}
