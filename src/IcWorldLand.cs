/*
 * World-map land node that, when tapped while enabled, opens its land panel and plays a sound, and
 * that can show the guild city's owner as its description.
 */
using UnityEngine;

public class IcWorldLand : IcWorldNode
{
    #region members

    #region public
    //display name
    public UISprite background;
    public UILabel label;
    public UILabel description;

    private string mName;
    public string name;
    private string mDesc;
    public string desc;

    #endregion

    #endregion
	
	// Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// In the game editor the panel opens unconditionally with false as the second argument;
    /// otherwise it opens only if IcWorldMap allows this serialId. The sound and effect refresh run
    /// in both cases.
    /// </summary>
    public override void OnTap()
    {
       if(enable)
       {
            base.OnTap();

            if (CGameWorld.GetApp().IsGameEditor())
            {
                if (IcCommonUIManager.Instance.WorldMapUIManage != null)
                {
                    IcworldLandUI worldLandUU =  IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI;
                    if (worldLandUU != null)
                    {
                        IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI.OpenLandByDir(data.serialId, false);
                    }
                }
            }
            else
            {
                if(IcWorldMap.instance.IsCanOpenLand(data.serialId))
                {
                    if (IcCommonUIManager.Instance.WorldMapUIManage != null)
                    {
                        IcworldLandUI worldLandUU = IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI;
                        if (worldLandUU != null)
                        {
                            IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI.OpenLandByDir(data.serialId);
                        }
                    }
                }  
            }
            

            IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("mapnode"), 1, false, eAudioType.SoundUI);
            IcWorldNode.UpdateEffectShow();                     
       }
    }

    public void SetXinYangInfo()
    {
        // Does nothing without city info. An empty owner name falls back to localized text, and
        // the result is wrapped in NGUI colour markup and written to desc, mDesc, data.description
        // and the description label.
        stGuildXinYangCityInfo cityinfo = CGameWorld.GetGuildDataManage().XinYangCityInfo;
        if (cityinfo != null)
        {
            string cityOwner = cityinfo.m_iXinYangGuildName;
            if (string.IsNullOrEmpty(cityOwner))
            {
                cityOwner = Language.Get("GuildDuoChengChengZhu");
            }

            desc = string.Format("[cc0000]{0}[-]", cityOwner);

            mDesc = desc;
            data.description = mDesc;
            if (description != null)
            {
                description.text = mDesc;
            }
        }
    }
}
