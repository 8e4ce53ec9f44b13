/// <summary>
/// Members take implicit values 0 to 10 in declaration order: RESULT_LICENSED is 0, RESULT_RETRY 1,
/// RESULT_NOT_LICENSED 2, ERROR_CHECK_IN_PROGRESS 3, through ERROR_UNKNOWN at 10. Inserting,
/// removing or reordering a member shifts every later value, so any code that turns integers into
/// this enum would then map them to different results. ERROR_CHECK_IN_PROGRESS is described above
/// as handled like RESULT_RETRY, so code branching on retry should include it.
/// </summary>
public enum AN_LicenseRequestResult {
	/**
    * A response indicating that the action was allowed.
    * Whether the app is licensed or not is determined by
    * the value of the licensed extra (see description above).
    * It is valid to access the app.
    */
	RESULT_LICENSED,

	/**
     * The application is not licensed to the user. A response code
     * of RESULT_RETRY indicates that the policy could not be determined
     * this time. The application is considered not licensed and it is
     * <strong>not</strong> valid to access the app.
     * <p>
     * A retry is considered appropriate after a minute has passed; this
     * prevents an DDoS attack against the licensing servers by a repeated series
     * of checks from a coordinated set of devices after the service is restored.
     */
	RESULT_RETRY,

	/**
     * A response indicating the action was not allowed to the user.
     * It is invalid to continue accessing the application and any attempt
     * to do so should result in the user's loss of access to the app
     * until the issue can be resolved (i.e. by completing a purchase or
     * similar).
     * Whether the app is licensed or not is determined by the value
     * of the licensed extra (see description above).
     */
	RESULT_NOT_LICENSED,

	/**
     * Unable to determine license because checkLicense() is called while
     * another checkLicense() call is ongoing. Please wait until the other
     * checkLicense() call has returned and try again.
     *
     * This status code will not be returned by Google Play, but the application
     * should handle it as RESULT_RETRY nonetheless.
     */
	ERROR_CHECK_IN_PROGRESS,
	/**
     * Error code indicating that the app declared it was using
     * a different package than the one it was signed with;
     * license checks are not allowed in such cases.
     */
	ERROR_INVALID_PACKAGE_NAME,
	/**
     * Error code indicating that the licensing client app was unable to find the
     * public key for performing the signature verification algorithm.
     */
	ERROR_INVALID_PUBLIC_KEY,
	/**
     * Error code indicating that the installing package name that
     * is reported back from Google Play did not match any of the known
     * package names for the application. The application should only
     * perform LVL checks when the application is installed from Market.
     */
	ERROR_MISSING_PERMISSION,
	/**
     * Error indicating that the calling UID did not match the application
     * UID that is reported back from Google Play.
     */
	ERROR_NON_MATCHING_UID,
	/**
     * Error indicating that the installing package name reported back
     * from Google Play did not match an application that's managed by Google Play.
     */
	ERROR_NOT_MARKET_MANAGED,
	/**
     * General error code for when something goes wrong, such as when
     * a licensing certificate could not be retrieved from the LVL server.
     * The operation could not be completed successfully;
     * it is <strong>not</strong> valid to access the app.
     * The application should continue to trying to check until
     * a LICENSED or NOT_LICENSED response is received from Google Play.
     */
	ERROR_UNKNOWN
}
