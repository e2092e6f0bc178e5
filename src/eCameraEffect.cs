/// <summary>
/// Full-screen effects that the camera manager turns on and off.
/// </summary>
public enum eCameraEffect
{
    grayScale = 0,
}
