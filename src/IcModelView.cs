/*
 * Shows a role's model as a child of this object on a UI layer. The user can spin it by dragging
 * or, in click mode, select the role by clicking. Update rebuilds the view when the role or region
 * changes or the model is gone. PlayAnimation plays one animator state for a time and then returns
 * to self.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
public class IcModelView : MonoBehaviour
{
    public delegate void PreModelView();
    public int mUILayer = CUtil.UILayer_0_31; 
    private Transform mTrans;
    private Transform modelTrans;
    
    public float rotate = -5;
    private IcRole prevRole;
    
    private IcRole m_fightRole;
    /// <summary>
    /// Falls back to the current fight role when no role has been set.
    /// </summary>
    public IcRole role
    {
        get{
            if (m_fightRole == null) {
                m_fightRole = CGameWorld.FightRole();
            }
            return m_fightRole;
        }
        set{ m_fightRole = value; }
    }

    public PreModelView preModelView;
    private Rect prevRegion;
    public Rect region;
    public float initRotation = 0;

    public bool bIsClick = false;

    void Update (){
        // A missing model also triggers a rebuild, so a role without a show transform is retried
        // every frame.
        if (prevRole != role || prevRegion != region || modelTrans == null) 
        {
            prevRole = role;
            prevRegion = region;
            RefreshView();
        }
    }




    public Transform ModelTrans
    {
        get{ return modelTrans;}
    }

    public void RefreshView()
    {
        CUtil.DeleteAllChildren(gameObject);
        if (role != null)
        {
            Transform show = role.GetShow();
            if (show != null)
            {
                // A show transform that already has a parent is cloned, so the original stays
                // where it is.
                if (show.parent != null)
                {
                    show = Instantiate(show) as Transform;
                }

                if (preModelView != null) {
                    preModelView();
                }

                modelTrans = show;
                modelTrans.parent = mTrans;
                
                CUtil.SetLayerRecursivelyExceptParticles(modelTrans.gameObject, mUILayer);

                modelTrans.localPosition = Vector3.zero;

                float scale = role.GetRoleShowData().modelViewScale;
                Vector3 vscale = Vector3.one * scale;
                modelTrans.localScale = vscale;
                
                // Points the model along -Z turned initRotation degrees about Y; with 0 it faces
                // straight down -Z.
                Vector3 temp = Quaternion.Euler(0, initRotation, 0) * -Vector3.forward;
                modelTrans.forward = temp;

                prevRole = role;
            }
        }
    }
    
    private IEnumerator AnimCoroutine(eAnimatorState eState, float timeLength=0)
    {
        if (role == null || modelTrans == null) {
            yield break;
        }
        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null) {
            anim.SetInteger(IcAnimatorState.state, (int)eState);

            // A zero time means the role's own duration for that state is used. When the wait
            // ends, the state returns to self.
            if (Mathf.Approximately(timeLength, 0)) {
                timeLength = role.GetTimeSpan(eState);
            }

            yield return new WaitForSeconds(timeLength);
            anim.SetInteger(IcAnimatorState.state, (int)eAnimatorState.self);
        }
    }

    public void PlayAnimation(eAnimatorState eState)
    {
        // Stopping earlier coroutines cancels a pending reset to self, so the newest animation
        // wins.
        StopAllCoroutines();
        StartCoroutine(AnimCoroutine(eState));
    }

    public void PlayAnimation(eAnimatorState eState, float iTime)
    {
        StopAllCoroutines();
        StartCoroutine(AnimCoroutine(eState, iTime));
    }

    void Awake() { mTrans = transform; }

    void Start (){
        BoxCollider bc = GetComponent<BoxCollider>();
        // Puts the collider on the GUI layer so NGUI's drag and click events reach this object.
        bc.gameObject.layer = LayerMask.NameToLayer("GUI");
    }

    void OnDrag (Vector2 delta) { 
        // Each drag turns the model about its own Y by delta.x × rotate degrees, e.g. delta.x 10
        // with rotate -5 gives -50.
        if (!bIsClick)
        modelTrans.Rotate(new Vector3(0, delta.x * rotate, 0), Space.Self); 
    }

    void OnClick()
    {
        if (bIsClick && IcCommonUIManager.Instance.MakePanelManage != null)
        {
            IcCommonUIManager.Instance.MakePanelManage.SetSelectRole();
        }
    }
}
