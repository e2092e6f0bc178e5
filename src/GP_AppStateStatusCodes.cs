public enum GP_AppStateStatusCodes {
  // Represents a success.
  STATUS_OK = 0,
  // Represents an internal error.
  STATUS_INTERNAL_ERROR = 1,
  // Indicates that the client needs to reconnect with Games before re-sending the request.
  STATUS_CLIENT_RECONNECT_REQUIRED = 2,
  // cached data was stale and a server refresh failed. Data is still valid and usable.
  STATUS_NETWORK_ERROR_STALE_DATA = 3,
     // Indicates that an attempt to fetch data from the server failed and no cached data is available.
  STATUS_NETWORK_ERROR_NO_DATA = 4,
     // Indicates that the local version of the data has already been updated to reflect the requested operation.
  STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
     // Indicates that the requested operation failed. (For example, user cancelled the authentication dialog.)
  STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,    // Indicates that the requested operation failed due to incorrect client usage.
  /// <summary>
  /// Above 7 the codes jump to 14 and 15, then to the 2000 range for cloud save errors, so check
  /// each value, not a range.
  /// </summary>
  STATUS_DEVELOPER_ERROR = 7,    // Indicates that a blocking call was interrupted while waiting and the calling thread
     // should abort this operation and handle error paths.
  STATUS_INTERRUPTED = 14,    // Indicates that the requested operation timed out.
  STATUS_TIMEOUT = 15,    // Error because the cloud save version is out of date
  /// <summary>
  /// Codes from 2000 to 2003 concern saved data and keys.
  /// </summary>
  STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,    // Error because data is larger than the maximum size
  STATUS_WRITE_SIZE_EXCEEDED = 2001,    // Key could not be found
  STATUS_STATE_KEY_NOT_FOUND = 2002,    // Maximum key limit has been reached
  STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
};
