/*
 * Applies a loaded skinned model to an existing SkinnedMeshRenderer. It instantiates the asset and
 * copies the mesh, materials and a name-matched bone array from the first SkinnedMeshRenderer in
 * that copy. After that, the temporary instance and this equipment's own GameObject are both
 * destroyed. With an owner, the actor nodes are refreshed, and the equipment UI's show model is
 * rebuilt if it displays that owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcSkinnedEquipment : IcEquipment
{
    public SkinnedMeshRenderer skinnedMeshRenderer { get; set; }
    /// <summary>
    /// Static scratch list shared by every instance and cleared before each remap. ToArray copies
    /// it, so reusing the list does not change bones already assigned.
    /// </summary>
    private static List<Transform> boneList = new List<Transform>(32);

    protected override void Loaded(Object asset)
    {
        GameObject go = GameObject.Instantiate(asset) as GameObject;
        if (go != null)
        {
            SkinnedMeshRenderer res = go.GetComponentInChildren<SkinnedMeshRenderer>();
            // If either renderer is missing, nothing is copied, but the cleanup at the end still
            // runs.
            if (res != null && skinnedMeshRenderer != null)
            {
                Transform[] resBones = res.bones;
                Transform[] dstBones = skinnedMeshRenderer.bones;
                boneList.Clear();
                // For each source bone, the first destination bone with the same name is added, in
                // source order. A missing name adds null, so later indices stay aligned.
                for (int i = 0; i < resBones.Length; ++i)
                {
                    Transform resBone = resBones[i];
                    Transform match = null;
                    if (resBone != null)
                    {
                        string resBoneName = resBone.name;
                        for (int j = 0; j < dstBones.Length; ++j)
                        {
                            Transform dstBone = dstBones[j];
                            if (dstBone != null)
                            {
                                if (dstBone.name != resBoneName)
                                    continue;
                                else
                                {
                                    match = dstBone;
                                    break;
                                }
                            }
                        }
                    }
                    boneList.Add(match);
                }
                // The mesh's bone weights index into bones, which is why the remapped array keeps
                // the source order and length.
                skinnedMeshRenderer.sharedMesh = res.sharedMesh;
                skinnedMeshRenderer.bones = boneList.ToArray();
                skinnedMeshRenderer.sharedMaterials = res.sharedMaterials;
                if (owner != null)
                {
                    owner.UpdateActorNode();
                    IcHeroEquipManage heroEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
                    if (heroEquipManage != null && heroEquipManage.m_modelView != null && heroEquipManage.m_modelView.role == owner)
                    {
                        owner.DestroyShow();
                        // Passes true only when the owner is the current fight role.
                        owner.CreateShow(owner == CGameWorld.FightRole());
                        heroEquipManage.m_modelView.RefreshView();
                    }
                }
            }
        }
        else
        {
            IcLog.LogWarning(string.Format("instantiate asset(path = {0}) failed.", mAssetPath));
        }
		
		// Set even when instantiation failed.
		mLoaded = true;
		
        CUtil.Destroy(go);
        // The equipment's own GameObject is removed once its renderer data has been copied onto
        // the target.
        CUtil.Destroy(gameObject);
    }
}
