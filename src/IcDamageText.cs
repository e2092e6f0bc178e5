/*
 * Shows floating combat text as a row of NGUI sprites from an atlas. Setting content parses four
 * underscore-separated fields (type, interval, padding, number) into a DamageNode. It then builds
 * or reuses one UISprite per glyph under a child root, aligns the row by pivot and faces it the
 * same way as the main camera. A coroutine then moves it away from the target on a random path and
 * returns it to the "Damage" pool half a second later. target must be set before content, because
 * the coroutine reads the target's transform.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[AddComponentMenu("ZalvoZo/DamageText")]
[ExecuteInEditMode]
public class IcDamageText : MonoBehaviour
{
    /// <summary>
    /// The coroutine returns the text to this pool only if a pool with this name exists.
    /// </summary>
    public const string poolName = "Damage";

    public UIAtlas atlas = null;
    public Vector3 targetOffset = Vector3.zero;
    public Vector3 scaleTo = Vector3.one;

    /// <summary>
    /// Kept across content changes so sprites are reused; surplus ones are deactivated rather than
    /// destroyed.
    /// </summary>
    private List<UISprite> uiSprites = new List<UISprite>();
    private Transform mCachedTrans = null;
    private UIWidget.Pivot mPivot = UIWidget.Pivot.Bottom;
    private string mContent = null;
    private StringBuilder sb = new StringBuilder(32);

    /// <summary>
    /// Indexed by the eDamageType value, so the order must match the enum. Each entry is either a
    /// whole sprite name or a prefix for character sprites named prefix_c.
    /// </summary>
    private static string[] damagePrefix = new string[]
    {
        string.Empty, "huo", "pur", "huo", "bing", "du", "dian", "fanshang", "gedang", "lianji", "double", "shanbi", "miss", "addhp", "faddhp", "xishou", "immunep", "immunem", "immune", "lose", "win", "daoji"
    };

    private DamageNode mNode;
    /// <summary>
    /// Size of the built row in atlas units, which Align uses to place the root by pivot.
    /// </summary>
    private float localWidth;
    private float localHeight;
    private GameObject rootNode;
    private GameObject mTarget;
    private Transform targetTrans;
    private Transform rootTrans;

    /// <summary>
    /// interval is the gap after a whole-word sprite and padding the gap after a character sprite.
    /// </summary>
    public struct DamageNode
    {
        public eDamageType type;
        public float interval;
        public float padding;
        public UIAtlas.Sprite[] sprites;
    }

    /// <summary>
    /// Snaps the text to the target plus targetOffset as soon as a new, non-null target is
    /// assigned.
    /// </summary>
    public GameObject target
    {
        get { return mTarget; }
        set
        {
            if (mTarget != value)
            {
                mTarget = value;
                targetTrans = (mTarget != null) ? mTarget.transform : null;
                if (targetTrans != null)
                {
                    cachedTrans.position = targetTrans.position + targetOffset;
                }                
            }
        }
    }

    public Transform cachedTrans
    {
        get
        {
            if (mCachedTrans == null)
                mCachedTrans = transform;
            return mCachedTrans;
        }
    }

    /// <summary>
    /// The sprites are rebuilt only when the text changes. Facing the camera and restarting the
    /// motion happen on every assignment, even of the same value.
    /// </summary>
    public string content
    {
        get { return mContent; }
        set
        {
            if (!string.Equals(value, mContent))
            {
                mContent = value;
                mNode = ParseText(mContent);

                localWidth = 0;
                localHeight = 0;

                CreateSprites(mNode);

                Align();
            }

            cachedTrans.forward = CGameWorld.GetCameraManager().mainCamTrans.forward;
            StartCoroutine(TransitionCoroutine());
        }
    }

    /// <summary>
    /// Clears the target and restores full alpha on every sprite so a reused instance starts fresh.
    /// </summary>
    private void OnDespawned()
    {
        mTarget = null;
        targetTrans = null;
        for (int i = 0; i < uiSprites.Count; i++)
        {
            uiSprites[i].alpha = 1;
        }
    }

    /// <summary>
    /// Visible text's pivot point. Text pivot controls the text's position in relation to the transform's position.
    /// </summary>
    public UIWidget.Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                Align();
            }
        }
    }

    /// <summary>
    /// Align the text according to the specified pivot position.
    /// </summary>
    void Align()
    {
        if (cachedTrans != null && rootTrans != null)
        {
            Vector2 po = pivotOffset;

            float x = localWidth * po.x;
            float y = localHeight * po.y;
            rootTrans.localPosition = new Vector3(x, y, 0f);
        }
    }

    /// <summary>
    /// x is 0 for left, -0.5 for centre and -1 for right pivots; y is -0.5 for top, 0.5 for bottom
    /// and 0 for middle rows.
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            UIWidget.Pivot p = pivot;

            if (p == UIWidget.Pivot.Top || p == UIWidget.Pivot.Center || p == UIWidget.Pivot.Bottom) v.x = -0.5f;
            else if (p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.Right || p == UIWidget.Pivot.BottomRight) v.x = -1f;
            else v.x = 0f;

            if (p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.Top || p == UIWidget.Pivot.TopRight) v.y = -0.5f;
            else if (p == UIWidget.Pivot.BottomLeft || p == UIWidget.Pivot.Bottom || p == UIWidget.Pivot.BottomRight) v.y = 0.5f;
            else v.y = 0f;

            return v;
        }
    }

    /// <summary>
    /// For example "3_2_4_150" gives type 3, interval 2, padding 4 and number 150. A missing atlas,
    /// empty text, a field count other than four or any field that fails to parse returns the
    /// default node with null sprites, so nothing is built.
    /// </summary>
    public DamageNode ParseText(string text)
    {
        DamageNode dn = new DamageNode();
        if (atlas == null || string.IsNullOrEmpty(text))
        {
            return dn;
        }

        char[] splitter = new char[] { '_' };
        string[] infos = text.Split(splitter);
        int type;
        float interval, padding;
        int damage;
        if (infos != null && infos.Length == 4 &&
            int.TryParse(infos[0], out type) && float.TryParse(infos[1], out interval) && 
            float.TryParse(infos[2], out padding) && int.TryParse(infos[3], out damage)
           )
        {
            dn.type = (eDamageType)type;
            dn.interval = interval;
            dn.padding = padding;
            dn.sprites = GetSprites(dn.type, damage);
        }

        return dn;
    }

    /// <summary>
    /// Writes the number as text: positive values get "+" when autoPlus is set, negatives lose
    /// their sign ("-42" becomes "42"), and zero stays "0". It reuses sb, so its result must be
    /// read before sb is written again.
    /// </summary>
    private string ParseSingleNumber(bool autoPlus, int number)
    {
        sb.Length = 0;

        if (number > 0)
        {
            if (autoPlus)
            {
                sb.Append("+");
            }
        }
        else
        {
            number = 0 - number;
        }

        sb.Append(number);

        return sb.ToString();
    }

    /// <summary>
    /// Builds the sprite list in one of three ways. Some types use one whole-word sprite. Signed
    /// numbers use one prefix_c sprite per character, so "+12" uses prefix_+, prefix_1 and
    /// prefix_2. Unsigned numbers put the prefix sprite first, then the digits. If a sprite is
    /// missing the loop stops and the rest of the array stays null; unknown types return null.
    /// </summary>
    private UIAtlas.Sprite[] GetSprites(eDamageType type, int damage)
    {
        UIAtlas.Sprite[] sprites = null;
        int index = (int)type;
        switch (type)
        {
            case eDamageType.Withstand:
            case eDamageType.Parry:
            case eDamageType.Miss:
            case eDamageType.Lose:
            case eDamageType.Win:
                {
                    UIAtlas.Sprite sp = atlas.GetSprite(damagePrefix[index]);
                    if (sp != null)
                    {
                        sprites = new UIAtlas.Sprite[1];
                        sprites[0] = sp;
                    }
                    else
                    {
                        IcLog.LogError("DamageText sprite not found, named \"" + damagePrefix[index] + "\"");
                    }
                }
                break;
            case eDamageType.Normal:
            case eDamageType.Hit:
            case eDamageType.Fire:
            case eDamageType.Ice:
            case eDamageType.Poison:
            case eDamageType.Electric:
                {
                    string numText = ParseSingleNumber(true, damage);
                    if (numText != null && numText.Length > 0)
                    {
                        sprites = new UIAtlas.Sprite[numText.Length];
                        int index2 = 0;
                        for (int i = 0, j = numText.Length; i < j; ++i)
                        {
                            char c = numText[i];
                            sb.Length = 0;
                            sb.Append(damagePrefix[index]).Append("_").Append(c);
                            string text = sb.ToString();
                            UIAtlas.Sprite sp = atlas.GetSprite(text); // prefix_c
                            if (sp == null)
                            {
                                IcLog.LogError("DamageText sprite not found, named \"" + text + "\"");
                                break;
                            }
                            
                            sprites[index2] = sp;
                            ++index2;
                        }
                    }
                }
                break;
            case eDamageType.Refelect:
            case eDamageType.Continus:
            case eDamageType.CriticalStrike:
            case eDamageType.CountDown:
                {
                    string numText = ParseSingleNumber(false, damage);
                    if (numText != null && numText.Length > 0)
                    {
                        sprites = new UIAtlas.Sprite[numText.Length + 1];
                        // This slot stays null, without a log entry, if the atlas has no sprite of
                        // that name.
                        sprites[0] = atlas.GetSprite(damagePrefix[index]);
                        int index2 = 1;
                        for (int i = 0, j = numText.Length; i < j; ++i)
                        {
                            char c = numText[i];
                            if (c == '+' || c == '-')
                            {
                                continue;
                            }
                            sb.Length = 0;
                            sb.Append(damagePrefix[index]).Append("_").Append(c);
                            string text = sb.ToString();
                            UIAtlas.Sprite sp = atlas.GetSprite(text); // prefix_c
                            if (sp == null)
                            {
                                IcLog.LogError("DamageText sprite not found, named \"" + text + "\"");
                                break;
                            }
                            
                            sprites[index2] = sp;
                            ++index2;
                        }
                    }
                }
                break;
            default:
                IcLog.LogError("Unknown damge type received.");
                break;
        }

        return sprites;
    }

    /// <summary>
    /// True for whole-word sprites whose name equals a table entry, and false for prefix_c
    /// character sprites or null.
    /// </summary>
    private bool IsTextSprite(UIAtlas.Sprite sp)
    {
        if (sp == null)
        {
            return false;
        }
        
        for (int i = 0, j = damagePrefix.Length; i < j; ++i)
        {
            string spname = damagePrefix[i];
            if (string.Equals(spname, sp.name))
            {
                return true;
            }
        }

        return false;
    }

    private void Clear()
    {
        CUtil.Destroy(rootNode);
        content = null;
        localWidth = 0;
        localHeight = 0;
        uiSprites.Clear();
    }

    /// <summary>
    /// Normal damage returns before anything is built, which leaves any existing sprites as they
    /// were.
    /// </summary>
    private void CreateSprites(DamageNode node)
    {
        if (node.type == eDamageType.Normal)
        {
            return;
        }

        UIAtlas.Sprite[] sprites = node.sprites;
        if (sprites != null)
        {
            // The root child is created once and kept for later content.
            if (rootNode == null)
            {
                rootNode = CUtil.AddChild(gameObject);
                rootTrans = rootNode.transform;
            }

            rootNode.name = content;

            float childLeft = 0f;
            int index = 0;
            UIAtlas.Sprite sp = null;
            for (int j = sprites.Length; index < j; ++index)
            {
                sp = sprites[index];
                if (sp == null)
                {
                    continue;
                }

                UISprite uiSprite = null;
                // The sprite at this position is reused and reactivated when one exists, otherwise
                // a new one is added to the list.
                if (uiSprites.Count < (index + 1) || uiSprites[index] == null)
                {
                    uiSprite = NGUITools.AddWidget<UISprite>(rootNode);
                    uiSprite.cachedTransform.localScale = Vector3.one;
                    uiSprite.atlas = atlas;
                    uiSprites.Add(uiSprite);
                }
                else
                {
                    uiSprite = uiSprites[index];
                    uiSprite.gameObject.SetActive(true);
                }

                uiSprite.name = sp.name;
                uiSprite.spriteName = sp.name;
                uiSprite.MakePixelPerfect();
                // A left pivot makes each sprite start exactly at childLeft.
                uiSprite.pivot = UIWidget.Pivot.Left;
                uiSprite.cachedTransform.localPosition = new Vector3(childLeft, 0, 0);
                // Adds the sprite width plus a gap, except after the last one. For widths 20, 16,
                // 16 with interval 2 and padding 4 the positions are 0, 22 and 42, and the final
                // width is 58.
                childLeft += sp.outer.width;
                if (index < (j - 1))
                {
                    childLeft += (IsTextSprite(sp) ? node.interval : node.padding);
                }
                localHeight = Mathf.Max(localHeight, sp.outer.height);
            }

            // Hides sprites left over from longer earlier content.
            for (int i = uiSprites.Count; index < i; ++index)
            {
                uiSprites[index].gameObject.SetActive(false);
            }

            localWidth = childLeft;
        }
    }

    /// <summary>
    /// Resets the scale, sends the text from the target point toward a random point 1.5 units away,
    /// and after 0.5 seconds hands it back to the pool. It reads targetTrans at once, so a target
    /// must be set.
    /// </summary>
    IEnumerator TransitionCoroutine()
    {
        cachedTrans.localScale = scaleTo;
        Vector3 mid = targetTrans.position + targetOffset;
        Vector3 end = mid + Random.onUnitSphere * 1.5f;
        CGameWorld.GetApp().motionBinder.BindEmit(cachedTrans, mid, end, 1.2f, 0f, 0.6f, false);
        yield return new WaitForSeconds(0.5f);
        if (!PoolManager.Pools.ContainsKey(poolName))
            yield break;
        PoolManager.Pools[poolName].Despawn(cachedTrans);
        yield break;
    }
}
