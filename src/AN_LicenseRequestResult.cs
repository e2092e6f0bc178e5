/// <summary>
/// The result of a license check request.
/// 
/// http://developer.android.com/reference/com/google/android/vending/licensing/Policy.html
/// </summary>
public enum AN_LicenseRequestResult {
	
	/// <summary>
	/// The application is licensed to the user.
	/// </summary>
	RESULT_LICENSED					= 0x0,
	
	/// <summary>
	/// Non-matching nonce, retry the request.
	/// </summary>
	RESULT_RETRY					= 0x1,
	
	/// <summary>
	/// The application is not licensed to the user.
	/// </summary>
	RESULT_NOT_LICENSED				= 0x2,
	
	/// <summary>
	/// An int result code.
	/// Error flag, indicates that a check is in progress.
	/// </summary>
	ERROR_CHECK_IN_PROGRESS			= 0x3,
	
	/// <summary>
	/// An int result code.
	/// The package name is invalid.
	/// </summary>
	ERROR_INVALID_PACKAGE_NAME 		= 0x4,
	
	/// <summary>
	/// An int result code.
	/// The object's Base64 Public Key is invalid or null.
	/// </summary>
	ERROR_INVALID_PUBLIC_KEY		= 0x5,
	
	/// <summary>
	/// An int result code.
	/// A required permission has not been granted.
	/// </summary>
	ERROR_MISSING_PERMISSION		= 0x6,
	
	/// <summary>
	/// An int result code.
	/// The calling uid does not match the package.
	/// </summary>
	ERROR_NON_MATCHING_UID			= 0x7,
	
	/// <summary>
	/// An int result code.
	/// The application is not managed by the market.
	/// </summary>
	ERROR_NOT_MARKET_MANAGED		= 0x8,
	
	/// <summary>
	/// An int result code.
	/// An unknown error occurred.
	/// </summary>
	ERROR_UNKNOWN					= 0x9
};
