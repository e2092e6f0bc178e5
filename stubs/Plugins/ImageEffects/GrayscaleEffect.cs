// Stand-in for Unity's grayscale image effect: nothing is rendered; it keeps its shader and on/off state.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
	public Shader shader;
}
