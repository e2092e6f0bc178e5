/*
 * Publishes itself as the shared instance holding K. It resizes its own camera in Awake, then
 * again every frame while isUpdateRun is true.
 */
using UnityEngine;

public class CameraSize : MonoBehaviour 
{
    public static CameraSize Instance = null;

	// Use this for initialization
	void Awake()  
	{  
        // Instance must be set before the resize call, because AutoResize reads K through it.
        Instance = this;
		Camera camera = transform.GetComponent<Camera> ();  
		CameraAutoResize.AutoResize(camera);  
	}  

    public float K = 1.5f;
	// Update is called once per frame
	void Update ()  
	{
        if (isUpdateRun)
        {
		    Camera camera = transform.GetComponent<Camera> ();  
		    CameraAutoResize.AutoResize(camera);
        }
		
	}

    public bool isUpdateRun = true;
}
