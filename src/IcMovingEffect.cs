/*
 * Makes a copy of a prefab at a start transform, flies it along a curved three-point path to a
 * target for one second, and then destroys it. AddMovingEffect creates the child, ResetPoint
 * builds the nodes on an attached iTweenPath, and MovePath hands them to iTween. MovePath then
 * starts a coroutine that destroys the object after the same second.
 */
using UnityEngine;
using System.Collections;

public class IcMovingEffect : MonoBehaviour {

    public GameObject m_prefab;
    public UIAtlas    m_fightUIAtlas;
    private Transform m_parent;
	// Use this for initialization
	void Start () {
        m_parent = transform;
	}

    /// <summary>
    /// The copy takes its name from t0.
    /// </summary>
    public void AddMovingEffect(Transform t0, Transform t1)
    {
        GameObject go = CUtil.AddChild(m_parent.gameObject, m_prefab);
        go.transform.position = t0.position;
        go.name = t0.name;
        iTweenPath tp = ResetPoint(go, t0, t1);
        MovePath(go, tp);
    }

    void AddSprite(GameObject go)
    {
        // The sprite is scaled to the atlas rect of the gold icon before MakePixelPerfect.
        Rect r = m_fightUIAtlas.GetSprite("city_icon_gold").outer;
        UISprite s = NGUITools.AddWidget<UISprite>(go);
        s.type = UISprite.Type.Sliced;
        s.name = "Background";
        s.atlas = m_fightUIAtlas;
        s.spriteName = "city_icon_gold";
        s.transform.localScale = new Vector3(r.width, r.height, 1);
        s.MakePixelPerfect();
    }

    iTweenPath ResetPoint(GameObject go,Transform t0, Transform t1)
    {
        iTweenPath tp = go.AddComponent<iTweenPath>();
        if (tp == null)
            return null;
        tp.nodes.Clear();
        float x0 = t0.position.x;
        float y0 = t0.position.y;
        float z0 = t0.position.z;
        // Midpoint plus a random offset of up to a quarter of the gap between the absolute
        // coordinates. With x0 = -2 and x1 = 6 the midpoint is 2 and the offset is at most 1, so
        // mX falls in [1, 3]. With x0 = -4 and x1 = 4 the offset range is 0.
        float mX = ((x0 + t1.position.x)) / 2 + UnityEngine.Random.Range(-Mathf.Abs((Mathf.Abs(x0) - Mathf.Abs(t1.position.x)) / 4), Mathf.Abs((Mathf.Abs(x0) - Mathf.Abs(t1.position.x)) / 4));
        float mY = ((y0 + t1.position.y)) / 2+ UnityEngine.Random.Range(-Mathf.Abs((Mathf.Abs(y0) - Mathf.Abs(t1.position.y)) / 4), Mathf.Abs((Mathf.Abs(y0) - Mathf.Abs(t1.position.y)) / 4));
        tp.nodes.Add(new Vector3(x0, y0, z0));
        tp.nodes.Add(new Vector3(mX, mY, z0));
        // Every node uses z0, so the path stays in the start object's depth plane.
        tp.nodes.Add(new Vector3(t1.transform.position.x, t1.transform.position.y, z0));

        return tp;
    }

    void MovePath(GameObject go, iTweenPath tweenPath)
    {
        Hashtable table = new Hashtable();
        table.Add("path",tweenPath.nodes.ToArray());
        table.Add("time", 1f);
        iTween.MoveTo(go, table);
        // The one-second delay matches the tween time, so the object is removed as it arrives.
        StartCoroutine("DelayScale",go);
    }

    IEnumerator DelayScale(GameObject go)
    {
        yield return new WaitForSeconds(1.0f);
        CUtil.Destroy(go);
    }
}
