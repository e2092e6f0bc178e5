/// <summary>
/// Camera Capture type enum.
/// </summary>
public enum AN_CameraCaptureType {
	/// <summary>
	/// Thumbnail type.
	/// </summary>
	Thumbnail		= 0,
	
	/// <summary>
	/// Full size photo type.
	/// </summary>
	FullSizePhoto	= 1
}
