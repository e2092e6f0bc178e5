/// <summary>
/// 聊天输入框：可在末尾插入表情等文本
/// </summary>
public class IcInput : UIInput
{
	/// <summary>
	/// Adds the string after the current text; bSelect also gives the field focus.
	/// </summary>
	public void Append(string str, bool bSelect)
	{
		text = text + str;
		if (bSelect)
		{
			selected = true;
		}
	}
}
