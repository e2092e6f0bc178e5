using UnityEngine;

/// <summary>
/// 一条等级引导：指向的控件、范围、步骤与手指编号
/// </summary>
public class GradeGuideData
{
	public GameObject go;
	public Vector3 size;
	public Grade_Type stepType;
	public int fingerId;
}
