/*
 * World-map level node whose sprite, lock state and star display reflect a level type and score;
 * tapping it while enabled records its dungeonId on the UI manager and closes the world-map
 * window. The type lives in data.levelType, and its sprite name comes from typeToName, whose order
 * matches the LevelType values 0 to 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcWorldLevel : IcWorldNode
{
    #region members

    /// <summary>
    /// 关卡类型
    /// </summary>
    public enum LevelType
    {
        Common = 0,
        Boss = 1,
        Locked = 2
    }

    #region public
    public UISprite sprite;
    public UILabel label;
    public UILabel starNum;
    const int MAX_STAR_COUNT = 3;
    public List<UISprite> starSet = new List<UISprite>(MAX_STAR_COUNT);

    public GameObject lockObj;
    #endregion

    #region private
    #endregion

    #endregion

    #region property

    public static int accumulation;

    public int dungeonId = 0;

    private int mDungeonId = 0;
    public int landId = -1;
    private int mLandId = -1;

    private BoxCollider boxCollider;
    #endregion

    public LevelType type
    {
        get { return data != null ? (LevelType)data.levelType : LevelType.Common; }
        // Besides storing the type, the setter swaps the sprite and rescales it to height 5 while
        // keeping the atlas aspect: an outerUV of 0.2 by 0.1 gives a scale of (10, 5, 1).
        set
        {
            int typeIdx = (int)value;
            if (data != null)
            {
                data.levelType = typeIdx;
            }
            sprite.spriteName = typeToName[typeIdx];
            sprite.cachedTransform.localScale = new Vector3(sprite.outerUV.width * 5 / sprite.outerUV.height, 5, 1);
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public void UpdateOnType()
    {
        // Clamping keeps the index inside typeToName; a stored 5 becomes 2, Locked.
        data.levelType = Mathf.Clamp(data.levelType, 0, 2);
        sprite.spriteName = typeToName[data.levelType];
        sprite.cachedTransform.localScale = new Vector3(sprite.outerUV.width * 5 / sprite.outerUV.height, 5, 1);
        type = (LevelType)data.levelType;
    }

    private BoxCollider Boxlider
    {
        get
        {
            if (boxCollider == null)
                boxCollider = GetComponent<BoxCollider>();
            return boxCollider;
        }
    }

    static public string[] typeToName = new string[] { "qizib", "qizi", "lockarea" };

    /// <summary>
    /// Nothing changes unless both lockObj and a BoxCollider exist. Unlocked, lockObj shows, taps
    /// are enabled and the label shows the main role's stars for dungeonId; locked, taps are
    /// disabled and the type switches to Locked.
    /// </summary>
    public void UpdateInfo(bool locked = false)
    {
        if (lockObj != null && Boxlider != null)
        {
            lockObj.SetActive(!locked);
            Boxlider.enabled = !locked;
            if (!locked)
            {
                if (starNum != null)
                    starNum.text = CGameWorld.MainRole().GetDungeonStar(dungeonId).ToString();
            }
            else
            {
                this.type = LevelType.Locked;
            }
        }
    }

    static public string SCORE_MAKE = "xin1";
    static public string SCORE_LOSE = "xin0";
    public void SetScore(int score)
    {
        // Scores outside 0 to 3 are ignored, and 0 hides all three stars; starSet needs at least
        // MAX_STAR_COUNT entries.
        if (score < 0 || score > 3)
        {
            return;
        }

        bool show = score > 0;
        for (int i = 0; i < MAX_STAR_COUNT; i++)
        {
            starSet[i].gameObject.SetActive(show);
        }

        if (!show)
        {
            return;
        }

        // Score 2 sets stars 0 and 1 to SCORE_MAKE and star 2 to SCORE_LOSE.
        for (int i = 0; i < score; i++)
        {
            starSet[i].spriteName = SCORE_MAKE;
        }
        for (int i = score; i < MAX_STAR_COUNT; i++)
        {
            starSet[i].spriteName = SCORE_LOSE;
        }
    }

    /// <summary>
    /// Returns false without touching the label when the scene manager has no setting for iMapId.
    /// </summary>
    public bool Init(int iMapId)
    {
        IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(iMapId);

        if (mapSetting == null)
        {
            return false;
        }

        label.text = mapSetting.name;

        return true;
    }

    public override void OnTap()
    {
        if (enable)
        {
            base.OnTap();

            IcCommonUIManager.Instance.DungeonId = dungeonId;
            IcCommonUIManager.Instance.DeleteWindow("worldmapui");

            IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("ClickButton"), 1, false, eAudioType.SoundUI);
        }
    }
}
