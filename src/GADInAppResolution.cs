/// <summary>
/// Only RESOLUTION_SUCCESS is 0; failure, invalid product and cancellation follow as 1 to 3.
/// </summary>
public enum GADInAppResolution {
    RESOLUTION_SUCCESS = 0,
    RESOLUTION_FAILURE, 		
    RESOLUTION_INVALID_PRODUCT,
    RESOLUTION_CANCELLED
};
