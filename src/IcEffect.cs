/// <summary>
/// Empty class with no fields or methods, so it holds no state.
/// </summary>
public class IcEffect
{
}
