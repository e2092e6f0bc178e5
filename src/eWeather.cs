/// <summary>
/// Weather of a map. The map setting holds a bit mask of these values; 1 means no weather.
/// </summary>
public enum eWeather
{
    None = 1,
    Rain = 2,
    Snow = 4,
    Fog = 8,
}
