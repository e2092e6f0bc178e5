/// <summary>
/// The small photo size is 0 and the normal size is 1.
/// </summary>
public enum GK_PhotoSize
{
	GKPhotoSizeSmall,
	GKPhotoSizeNormal
}
