/*
 * Singleton component that shows or hides a login scene root and its camera, owns a lazily created
 * CLoginShow for role display, and plays the camera's "all" clip alternately forward and backward.
 * Awake registers the instance and starts hidden; SetRoleShow, HideRenWu and Clear do nothing
 * until Open has created the CLoginShow, and Close discards it.
 */
using UnityEngine;

public class IcLoginShow : MonoBehaviour
{
    public GameObject root;
    public Camera camera;

    static IcLoginShow mInstance = null;

    private CLoginShow mLoginShow;
    private Animation cameraAnim;
    private bool shouldReverse = false;
	
	public static IcLoginShow instance
    {
        get
        {
            return mInstance;
        }
	}

    /// <summary>
    /// Shows root and camera on every call, but creates and loads the CLoginShow only once until
    /// Close clears it.
    /// </summary>
    public void Open()
    {
        Hide(false);
        if (mLoginShow == null)
        {
            mLoginShow = new CLoginShow(root, camera);
            mLoginShow.Load();
        }
    }

    public bool IsOpen()
    {
        return mLoginShow != null;
    }

    public void Hide(bool hide)
    {
        if (camera != null)
        {
            camera.gameObject.SetActive(!hide);
        }

        if (root != null)
        {
            root.SetActive(!hide);
        }
    }

    public void HideRenWu(bool hide)
    {
        if (mLoginShow != null)
        {
            mLoginShow.HideRenWu(hide);
        }
    }

    public void Close()
    {
        if (mLoginShow != null)
        {
            Clear();
            CUtil.Destroy(mLoginShow.gameObject);
            mLoginShow = null;
        }
        Hide(true);
    }

    public void Clear()
    {
        if (mLoginShow != null)
        {
            mLoginShow.Clear();
        }
    }

    public void SetRoleShow(int index, IcRole role)
    {
        if (mLoginShow != null)
        {
            mLoginShow.SetRoleShow(index, role);
        }
    }

    /// <summary>
    /// A newer instance replaces the registered one, which is passed to CUtil.Destroy; the camera's
    /// Animation is cached for the playback methods.
    /// </summary>
    void Awake()
    {
        if (mInstance != null)
        {
            CUtil.Destroy(mInstance);
        }
        mInstance = this;

        if (camera != null)
        {
            cameraAnim = camera.GetComponent<Animation>();
        }

        Hide(true);
    }

    public bool IsPlayingAnim()
    {
        return cameraAnim != null && cameraAnim.IsPlaying("all");
    }

    public float GetAnimLength()
    {
        float length = 0;
        if(cameraAnim != null)
        {
            AnimationClip clip = cameraAnim.GetClip("all");
            if (clip != null)
            {
                length = clip.length;
            }
        }
        return length;
    }

    public void PlayAnim()
    {
        if (cameraAnim != null)
        {
            AnimationClip clip = cameraAnim.GetClip("all");
            if (clip != null)
            {
                if (!cameraAnim.IsPlaying("all"))
                {
                    // Only an idle clip has its start reset: time 0 going forward, the clip length
                    // going backward. A call during playback keeps the current time and just flips
                    // direction.
                    cameraAnim["all"].time = shouldReverse ? cameraAnim["all"].length : 0;
                }

                cameraAnim["all"].speed = shouldReverse ? -1 : 1;
                cameraAnim.Play("all");
                // Each call toggles direction, so the first call plays forward, the second
                // backward, and so on.
                shouldReverse = !shouldReverse;
            }
        }
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }
}
