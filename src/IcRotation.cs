/*
 * Spins this object each frame at rotateSpeed degrees per second until duration seconds have
 * passed. With Space.Self it turns about its own pivot; otherwise it orbits point about the
 * world-space axis.
 */
using UnityEngine;

/// <summary>
/// 通过制定一个旋转轴，实现旋转
/// </summary>
public class IcRotation : MonoBehaviour 
{
    private static string mCentroidTag = "centroid";
    // 旋转的圆心
    public Vector3 point;
    // 这个物体是否有某一个身体的一点作为旋转的中心
    public bool centroid = true;

    private Transform mTrans;
    private float mStartTime;
    public float rotateSpeed = 360f;
    public Space space = Space.Self;

    public float duration = float.MaxValue;

    public Vector3 axis = Vector3.right;

	void Start () 
    {
        mTrans = transform;
        mStartTime = Time.time;
        if (centroid)
        {
            // 查找子物体中的一个锚定标记
            Transform centroidTrans = mTrans.FindChild(mCentroidTag);
            if (centroidTrans != null)
            {
                // 将圆心设置到这个物体指定的位置方向
                point = space == Space.Self ? centroidTrans.localPosition : centroidTrans.position;
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        float time = Time.time - mStartTime;
        if (time > duration)
        {
            return;
        }
        // Degrees this frame: at 360 and 60 fps, 6 degrees.
        float angle = rotateSpeed * Time.deltaTime;

        if (space == Space.Self)
        {
            // 从相机的方向转换到物体的方向
            Vector3 refAxis = mTrans.InverseTransformDirection(axis);
            // 自旋转，不是固定一个轴向旋转的
            mTrans.Rotate(refAxis, angle, Space.Self);
        }
        else
        {
            // 使用指定的方向向量一个点进行旋转
            mTrans.RotateAround(point, axis, angle);
        }
    }
}
