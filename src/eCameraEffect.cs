/// <summary>
/// Camera effect kinds; only a gray scale effect is listed.
/// </summary>
public enum eCameraEffect
{
    grayScale = 0,
}
