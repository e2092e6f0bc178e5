using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the average frame rate on a child label, redrawn every frequency seconds.
/// </summary>
public class IcShowFpsUI : MonoBehaviour
{
    public Rect startRect = new Rect(10, 10, 75, 50);
    public bool updateColor = true;
    public bool allowDrag = true;
    public float frequency = 0.5F; // The update frequency of the fps
    public int nbDecimal = 1; // How many decimal do you want to display
    private float accum; // FPS accumulated over the interval
    private int frames; // Frames drawn over the interval
    private Color color = Color.white; // The color of the label, depending of the FPS ( R < 15, Y < 25, G >= 25 )
    private string sFPS = ""; // The fps formatted into a string.
    private GUIStyle style;
    private UILabel m_lab = null;

    void Start()
    {
        m_lab = GetComponentInChildren<UILabel>();
        if (m_lab != null)
        {
            StartCoroutine(FPS());
        }
    }

    void Update()
    {
        // Adds up frame rates for each frame, scaled by timeScale, so when paused the reading
        // drops to 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
    }

    IEnumerator FPS()
    {
        for (; ; )
        {           
            // The first pass runs before any Update, so frames is 0; a float 0/0 gives NaN, which
            // is shown once and does not throw.
            float fps = accum / frames;
            sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));
            // Green from 25 up, yellow from 15 to 25, red below 15, all at half opacity.
            color = (fps >= 25) ? Color.green : ((fps >= 15) ? Color.yellow : Color.red);
            color.a = 0.5f;
            accum = 0;
            frames = 0;
            m_lab.text = sFPS + " FPS";
            m_lab.color = color;
            yield return new WaitForSeconds(frequency);
        }
    }
}
