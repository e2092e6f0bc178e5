/*
 * Loads the server list from PathPointFile through AccountManager and, only if loading succeeds,
 * builds one NGUI button per entry under this object. Each button is made of a sliced background
 * sprite, an optional label, a collider, the usual button components and an IcServerConnect that
 * carries its entry. The buttons are stacked vertically in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcServerSelection : MonoBehaviour
{
	#region Field

	public UIFont mFont;
	public string mSriteName;

	#endregion

	#region Create serverlist button

    /// <summary>
    /// Resource path handed to AccountManager.InitServerList.
    /// </summary>
    public static string PathPointFile = "otherdata/config/serverlist";

	void Start()
	{
		//Load server list
		AccountManager pAccountManager = new AccountManager();
        if (pAccountManager.InitServerList(PathPointFile, false))
        {
            CreateAllServerButton(pAccountManager.m_account);
        }
	}

	public void CreateAllServerButton(List<AccountData> data)
	{
		// The loop index is the button's position in the stack and is used for its vertical
		// placement.
		for (int i = 0; i < data.Count; i++)
		{
			CreateServerButton(data[i].servername, i, data[i]);
		}
	}

	private void CreateServerButton(string name, int index, AccountData data)
	{
		// Create Object 
		GameObject go = NGUITools.AddChild(this.gameObject);
		go.name = name;

		// Add Sprite
		UISprite sprite = NGUITools.AddWidget<UISprite>(go);
		sprite.type = UISprite.Type.Sliced;
		sprite.name = "Background";
		UIAtlas atlas = CGameWorld.GetResources().GetAtlas("picData/fightUI/fightUI Atlas");
		sprite.atlas = atlas;
		sprite.spriteName = "icon_hud_hp";
		// The scale sets the sprite's 200 by 40 size before MakePixelPerfect runs; the collider
		// below copies the resulting scale.
		sprite.transform.localScale = new Vector3(200, 40, 1);
		sprite.MakePixelPerfect();

		// Add Label
		if (mFont != null)
		{
			UILabel label = NGUITools.AddWidget<UILabel>(go);
			label.font = mFont;
			label.text = name;
			label.transform.localScale = new Vector3(22, 22, 1);
			label.transform.localPosition = new Vector3(0f, 0f, -1f);
			label.color = Color.black;
			label.MakePixelPerfect();
		}

		// Add Box Collider
		BoxCollider box = NGUITools.AddWidgetCollider(go);
		box.center = new Vector3(0f, 0f, -1f);
		// The collider matches the sprite's x and y scale, so the clickable area covers the
		// background.
		box.size = new Vector3(sprite.transform.localScale.x, sprite.transform.localScale.y, 0f);

		// Add Button
		UIButton BTUI = go.AddComponent<UIButton>();
		BTUI.tweenTarget = sprite.gameObject;

		go.AddComponent<UIButtonScale>();
		go.AddComponent<UIButtonOffset>();
		go.AddComponent<UIButtonSound>();
		go.AddComponent<IcServerConnect>();

		// Set the position
		go.transform.localPosition = new Vector3(0f, 120 - (index - 1) * go.GetComponentInChildren<BoxCollider>().size.y, 0f);
		IcServerConnect loginButton = go.GetComponentInChildren<IcServerConnect>();
		if (loginButton != null)
		{
			// Gives the button its entry, which IcServerConnect.OnClick reads.
			loginButton.m_data = data;
		}
	}
	#endregion

}
