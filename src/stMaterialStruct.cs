/// <summary>
/// 材料来源跳转：要关闭的界面与要打开的界面
/// </summary>
public struct stMaterialStruct
{
	public string strClosePanel;
	public string strDesPanel;

	/// <summary>
	/// Default holds null for both panel names, as default(stMaterialStruct) does.
	/// </summary>
	public static readonly stMaterialStruct Default = new stMaterialStruct();
}
