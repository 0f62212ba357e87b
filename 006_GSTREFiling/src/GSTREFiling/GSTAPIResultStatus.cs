namespace GSTREFiling
{
	/// <summary>
	/// The values are not consecutive.
	/// </summary>
	public enum GSTAPIResultStatus
	{
		OTP_REQUESTED = 5,
		SUCCESS = 1,
		ERROR = 3,
		INVALIDOTP = 6,
	}
}
