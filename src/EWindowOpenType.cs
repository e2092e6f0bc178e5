// UI动画参数
public enum EWindowOpenType
{
	/// <summary>
	/// Values are explicit, 0 to 4, with EWT_None the zero default.
	/// </summary>
	EWT_None		= 0,
	EWT_Left		= 1,
	EWT_Down		= 2,
	EWT_Up          = 3,
	EWT_LeftUp      = 4,
}
