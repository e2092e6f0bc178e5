/*
 * Shows the assigned task's name on a label, or empty text when no task is assigned.
 */
using UnityEngine;

public class IcTaskUIText : MonoBehaviour
{
	public IcTask m_oTask;

	[SerializeField]
	UILabel m_text;

	public void SetText()
	{
		if (m_text != null)
		{
			m_text.text = m_oTask != null ? m_oTask.m_name : string.Empty;
		}
	}
}
