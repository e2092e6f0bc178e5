/*
 * Shows an indicator material on a flat quad primitive, parented under this effect and scaled to
 * width by height. The effect lives for duration seconds. While it lives, the quad can spin about
 * the world vertical axis and the effect can follow a target transform, shifted by offset.
 */
using UnityEngine;

/// <summary>
/// 指示贴图
/// </summary>
public class IcEffectQuad : IcEffectBase
{
    public UnityEngine.GameObject target
    {
        get
        {
            return mTarget;
        }
        set
        {
            if (value != mTarget)
            {
                mTarget = value;
                // The transform is cached only when the target changes. Setting null clears it,
                // and the effect then stops following.
                targetTrans = mTarget != null ? mTarget.transform : null;
            }
        }
    }
    private GameObject mTarget;
    public Material material;
    public float duration = 5;
    public float width = 1;
    public float height = 1;
    public float rotateSpeed;
    public Vector3 offset = new Vector3(0, 0.2f, 0);
    Mesh mesh;
    Transform targetTrans; // 跟随目标
    Transform quadTrans; // 贴图
    Vector3 lastPosition; // 上次位置

    protected override void Init()
    {
        if (material == null)
        {
            // A material assigned directly takes priority over the loaded asset.
            material = mAsset as Material;
        }
        if (material != null)
        {
            // The quad is built only when a material exists. Otherwise quadTrans stays null and
            // rotation is skipped.
            GameObject quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
            quadTrans = quad.transform;
            CUtil.AddChild(mCachedTransform, quadTrans, false);
            CUtil.Destroy(quad.collider);
            // 修改长宽
            quadTrans.localScale = new Vector3(width, height, quadTrans.localScale.z);
            MeshFilter mf = quad.GetComponent<MeshFilter>();
            mesh = mf.mesh;
            Renderer renderer = quad.GetComponent<Renderer>();
            renderer.sharedMaterial = material;
            renderer.castShadows = false;
            renderer.receiveShadows = false;
        }

        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;
    }

    public override bool IsAlive()
    {
        bool result = false;
        float delt = Time.time - mStartTime;
        result = delt < duration;
        return result;
    }

    void Rotate()
    {
        // Rotates the quad's up vector by rotateSpeed × deltaTime degrees around world Y, so
        // rotateSpeed is in degrees per second.
        quadTrans.up = Quaternion.Euler(0, rotateSpeed * Time.deltaTime, 0) * quadTrans.up;
    }

    protected override void UpdatePosition()
    {
        if (quadTrans != null && Mathf.Abs(rotateSpeed) > 0)
        {
            Rotate();
        }
        if (targetTrans != null)
        {
            if (lastPosition == targetTrans.position)
            {
                return;
            }
            // The effect sits at the target position plus offset, which by default is 0.2 above
            // the target.
            mCachedTransform.position = targetTrans.position + offset;
            lastPosition = mCachedTransform.position;
        }
    }
}
