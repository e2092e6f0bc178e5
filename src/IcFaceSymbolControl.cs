/*
 * Shows a grid of face sprites from the rich text's atlas when this object is clicked. Start
 * copies the atlas from richText, and OnClick passes it to ShowFaceSymple. That method activates
 * faceParent on every call but builds the sprite grid only on the first call. It keys each atlas
 * sprite by the two characters after the first 'f' in its name, keeps one sprite per key, and lays
 * them out five per row. CloseFaceSymbol hides the panel again.
 */
using UnityEngine;
using System.Collections.Generic;
public class IcFaceSymbolControl : MonoBehaviour 
{
    public IcRichText richText;
    public GameObject faceParent;
    UIAtlas atlas;
    List<UIAtlas.Sprite> _list;

	// Use this for initialization
	void Start () 
    {
        InitializeDate();
	}

    void InitializeDate()
    {
        if(richText != null)
            atlas = richText.atlas;
    }

    void OnClick()
    {
        if (atlas != null)
        {			
			ShowFaceSymple(atlas);
		}
	}

    void ShowFaceSymple(UIAtlas faceAtlas)
    {
        if (faceParent != null)
            NGUITools.SetActive(faceParent, true);

        // Once _list is set the grid already exists, so later clicks only reactivate the panel
        // instead of adding a second copy of every sprite.
        if (_list != null) return;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        List<UIAtlas.Sprite> listSpr = faceAtlas.spriteList;
        foreach (UIAtlas.Sprite spr in listSpr)
        {
            // For example "f05" gives index 0 and key "05"; a later sprite with the same key is
            // dropped.
            int index = spr.name.IndexOf('f');
            string key = spr.name.Substring(index + 1, 2);
            if (!dic.ContainsKey(key))
                dic.Add(key, spr.name);
        }

        _list = listSpr;
        int sum = 0;
        
        foreach (string spr in dic.Values)
        {
            if (faceParent == null)
                break;

            // This compares the stored sprite name, so only the first sprite kept for key "16" is
            // skipped, and it takes no grid slot.
            if (spr == "f16")//不可以显示的表情
                continue;
            
            UISprite faceSprite = NGUITools.AddSprite(faceParent, faceAtlas, spr);
            faceSprite.MakePixelPerfect();
            faceSprite.pivot = UIWidget.Pivot.TopLeft;
            // The slot is 50 units wide, five per row: sum 7 gives column 2, row 1, position (100,
            // -50, -1).
            faceSprite.transform.localPosition = new Vector3(50 * (sum % 5), -50 * (sum / 5), -1);
            faceSprite.gameObject.AddComponent<UIButtonColor>();
            faceSprite.gameObject.AddComponent<UIDragPanelContents>();
            faceSprite.gameObject.AddComponent<IcInsertFaceSymbol>();
            faceSprite.name = spr;

            //添加一个碰撞器
            BoxCollider mBoxCollider = NGUITools.AddWidgetCollider(faceSprite.gameObject);
            // Dividing by the sprite's local scale makes the collider cover 50 by 50 units after
            // MakePixelPerfect rescales it, and the half-size center offset matches the top-left
            // pivot.
            mBoxCollider.size = new Vector3(50 / faceSprite.transform.localScale.x, 50 / faceSprite.transform.localScale.y, 0);
            mBoxCollider.center = new Vector3(mBoxCollider.size.x * 0.5f, -mBoxCollider.size.y * 0.5f, -5);
            sum++;
        }
    }

    public void CloseFaceSymbol()
    {
        if(faceParent != null)
            NGUITools.SetActive(faceParent, false);
    }

    void SetFaceMessage(GameObject go)
    {
        CloseFaceSymbol();
    }
}
