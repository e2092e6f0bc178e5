/// <summary>
/// Pages of the achievement list (the page column of the chengjiu table); the welfare panel lists
/// MaxChengJiuPage.
/// </summary>
public enum emChengJiuPage
{
    MaxChengJiuPage,
}
