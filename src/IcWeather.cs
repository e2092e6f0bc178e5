using UnityEngine;

/// <summary>
/// The weather of the current map. Setting weather replaces the weather effect, loaded from
/// Resources at effect/weather/&lt;name&gt; and hung under the main camera so it follows the view;
/// None removes it.
/// </summary>
public class IcWeather : MonoBehaviour
{
    private static IcWeather mInstance = null;

    private eWeather mWeather = eWeather.None;
    private GameObject mEffect = null;

    public static IcWeather instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("IcWeather");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<IcWeather>();
            }
            return mInstance;
        }
    }

    public eWeather weather
    {
        get { return mWeather; }
        set
        {
            if (mEffect != null)
            {
                CUtil.Destroy(mEffect);
                mEffect = null;
            }
            mWeather = value;
            if (value == eWeather.None)
            {
                return;
            }

            GameObject prefab = Resources.Load("effect/weather/" + value.ToString().ToLower()) as GameObject;
            Camera cam = CGameWorld.GetCameraManager().mainCamera;
            if (prefab != null && cam != null)
            {
                mEffect = CUtil.AddChild(cam.gameObject, prefab);
            }
        }
    }

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }
}
