/*
 * Status codes for GST API results; the mixed-case names are aliases, so Success equals Complete.
 */
namespace GSTREFiling
{
	public enum GSTAPIResultStatus
	{
		OTP_REQUESTED = 5,
		SUCCESS = 1,
		ERROR = 3,
		INVALIDOTP = 6,
		AuthorisationPending = 2,
		Pending = 4,
		Success = SUCCESS,
		Complete = SUCCESS,
		Error = ERROR,
		OTPNeeded = OTP_REQUESTED,
		OTPIncorrect = INVALIDOTP,
	}
}
