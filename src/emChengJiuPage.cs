/// <summary>
/// Pages of the achievement list; MaxChengJiuPage lists every page.
/// </summary>
public enum emChengJiuPage
{
    MaxChengJiuPage,
}
