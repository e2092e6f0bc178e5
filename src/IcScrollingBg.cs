/*
 * Scrolls the sibling UITexture sideways each frame by offsetting its UV rectangle over time.
 */
using UnityEngine;

public class IcScrollingBg : MonoBehaviour
{
	private UITexture m_texture;
	public float m_speed = 0.02f;
	
	void Start ()
	{
		m_texture = GetComponent<UITexture>();
	}
	
	void Update ()
	{
		m_texture.uvRect = new Rect(m_speed * Time.time, 0, 1, 1);
	}
}
