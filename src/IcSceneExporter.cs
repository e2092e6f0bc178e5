using UnityEngine;

/// <summary>
/// Holds only references for exporting a scene; it has no runtime behaviour.
/// </summary>
public class IcSceneExporter : MonoBehaviour
{
    /// <summary>
    /// This field name hides the inherited Component.camera property.
    /// </summary>
    public Camera camera = null;
    public Transform entity = null;
    public Transform effect= null;
    public Transform npc = null;
    public GameObject sceneStatic = null;
    public string sceneName = null;
    public string scenePath = null;
	// Use this for initialization
	void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
