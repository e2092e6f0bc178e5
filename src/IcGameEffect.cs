/*
 * Spawns and drives short-lived visual effects. A shared base component loads one material or
 * prefab. A per-frame state machine in Update then moves from loading to Init to a liveness check,
 * which fades the effect or tears it down. LateUpdate repositions the effect through
 * UpdatePosition only while it is initialized, visible, alive, not forced out and not hidden.
 * Subclasses supply Init, IsAlive and UpdatePosition for a camera-facing strip between two
 * transforms, a terrain-hugging decal, a spread of projectiles, a flat sector mesh, and prefab
 * clones that stay put or follow a target. Init must set the status to Initialized, or Update
 * keeps calling it every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// Base for every effect here. One GameObject holds the effect, the children it spawns are tracked
/// in mEffectInstances, and mLoadingStatus decides which phase Update runs each frame.
/// </summary>
public abstract class IcEffectBase : MonoBehaviour
{
    protected Transform mCachedTransform;
    public string assetPath;
    /// <summary>
    /// Lifecycle phase: none at start, then loaded_success or loaded_fail after loading, then
    /// Initialized once a subclass Init has built the effect.
    /// </summary>
    protected eInitProcess mLoadingStatus = eInitProcess.none;
    /// <summary>
    /// Handle of an asynchronous request that LoopLoad polls through the resource manager; Reset
    /// sets it back to 0.
    /// </summary>
    protected long mLoaderId = 0;
    protected UnityEngine.Object mAsset = null;
    /// <summary>
    /// Child transforms created by GenerateInstance. Entries can become null when Unity destroys
    /// them, so readers skip nulls.
    /// </summary>
    protected List<Transform> mEffectInstances = new List<Transform>();
    protected float mStartTime = Time.time;
    /// <summary>
    /// Set by Terminate, or by FadeOut when there is no instance list; Reset clears it. Once true,
    /// Update does nothing more.
    /// </summary>
    public bool terminated { get; private set; }
    /// <summary>
    /// When set, the next Update of an initialized effect clears it even if IsAlive is still true,
    /// and LateUpdate stops repositioning it.
    /// </summary>
    public bool forceDelete { get; set; }
    /// <summary>
    /// Chooses whether Clear fades the instances over fadeTime seconds before Terminate or
    /// terminates at once.
    /// </summary>
    public bool fadeOut = false;
    public float fadeTime = 0.2f;
    protected bool mIsFading = false;
    /// <summary>
    /// Follows Unity's visibility callbacks for this object's renderer; LateUpdate skips
    /// positioning while it is false.
    /// </summary>
    public bool isVisible { get; private set; }
    /// <summary>
    /// Falls back to transform lazily in case it is read before Awake has cached it.
    /// </summary>
    public Transform cachedTrans
    {
        get
        {
            if (mCachedTransform == null)
            {
                mCachedTransform = transform;
            }
            return mCachedTransform;
        }
    }

    /// <summary>
    /// Key under which the effect manager knows this effect; Terminate removes the effect by this
    /// value.
    /// </summary>
    public long mId = 0;
    /// <summary>
    /// When positive, Terminate reports each live instance's position to the effect manager under
    /// this id.
    /// </summary>
    public int consequenceId = 0;
    public float scale = 1.0f;
    public Vector3 offset = new Vector3(0, 0, 0);
    public bool loadAsync = true;
    public IcEffectCallback onLoadedCB = null;
    protected IcTimer mTimer = null;
    protected List<Vector3> mAttackPositions = new List<Vector3>();
    /// <summary>
    /// Speed handed to NcEffectBehaviour components by UpdateEffectSpeed. A value near zero leaves
    /// their speed unchanged.
    /// </summary>
    public float playSpeed = 1.0f;

    void Awake()
    {
        mCachedTransform = this.transform;
        isVisible = true;
    }

    /// <summary>
    /// Reset comes first so that the status written by StartLoad, through Loaded, is the one Update
    /// reads on the next frame.
    /// </summary>
    public void Start()
    {
        Reset();
        StartLoad();
    }

    /// <summary>
    /// Applies a uniform scale, e.g. 2 gives (2, 2, 2). Does nothing until Awake has cached the
    /// transform.
    /// </summary>
    public void SetScale(float s)
    {
        if (mCachedTransform != null)
        {
            mCachedTransform.localScale = s * Vector3.one;
        }
    }

    public void SetScale(Vector3 s)
    {
        if (mCachedTransform != null)
        {
            mCachedTransform.localScale = s;
        }
    }

    /// <summary>
    /// The current rotation only serves as a carrier: SetLookRotation replaces it wholly with one
    /// looking along view with the given up.
    /// </summary>
    public virtual void SetLookRotation(Vector3 view, Vector3 up)
    {
        if (cachedTrans != null)
        {
            Quaternion rot = cachedTrans.rotation;
            rot.SetLookRotation(view, up);
            cachedTrans.rotation = rot;
        }
    }

    /// <summary>
    /// Returns the load state to its start so a restarted component loads and initializes again.
    /// Caller-set fields such as assetPath, and the instance list, are left as they are.
    /// </summary>
    protected virtual void Reset()
    {
        mLoaderId = 0;
        mAsset = null;
        mIsFading = false;
        mStartTime = Time.time;
        mLoadingStatus = eInitProcess.none;
        terminated = false;
    }

    protected abstract void Init();

    protected abstract void UpdatePosition();

    /// <summary>
    /// Phases run in order within one frame. A poll that succeeds sets loaded_success, so Init runs
    /// in the same frame. An Init that reaches Initialized lets the liveness check run right away.
    /// </summary>
    protected virtual void Update()
    {
        if (terminated)
        {
            return;
        }

        if (mLoadingStatus == eInitProcess.loading)
        {
            LoopLoad();
        }

        if (mLoadingStatus == eInitProcess.loaded_success)
        {
            Init();
        }

        if (mLoadingStatus == eInitProcess.Initialized)
        {
            // mIsFading keeps Clear from starting a new fade every frame while an earlier fade
            // waits for its delayed Terminate.
            if (!mIsFading && ((forceDelete == true) || (IsAlive() == false)))
            {
                Clear();
            }
        }
    }

    /// <summary>
    /// Because UpdatePosition runs only for initialized, live, shown effects, subclasses can rely
    /// on their Init having run.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (!isVisible)
        {
            return;
        }

        if (mLoadingStatus == eInitProcess.Initialized && !forceDelete && IsAlive() && !hide)
        {
            UpdatePosition();
        }
    }

    public abstract bool IsAlive();

    /// <summary>
    /// With no assetPath there is nothing to load, and the effect goes straight to Init with a null
    /// mAsset. In asset-bundle mode the extension is dropped, e.g. "fx/beam.mat" becomes "fx/beam"
    /// and is fetched as a material, and the result goes to Loaded at once.
    /// </summary>
    private void StartLoad()
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            mLoadingStatus = eInitProcess.loaded_success;
            return;
        }

        if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
        {
            string dir = Path.GetDirectoryName(assetPath);
            string filename = Path.GetFileNameWithoutExtension(assetPath);
            string path = dir + "/" + filename;

            // The comparison ignores case, so ".MAT" also counts as a material; any other
            // extension is fetched as a prefab.
            bool isMat = String.Equals(Path.GetExtension(assetPath), ".mat", StringComparison.OrdinalIgnoreCase);

            if (isMat)
            {
                mAsset = CGameWorld.GetResources().GetMaterial(path);
            }
            else
            {
                mAsset = CGameWorld.GetResources().GetPrefab(path);
            }

            Loaded(mAsset);
        }
    }

    /// <summary>
    /// Polls the pending request each frame while the status is loading. A null asset without an
    /// error means it is not ready yet, so the status stays loading and the poll repeats.
    /// </summary>
    private void LoopLoad()
    {
        bool logError = false;
        mAsset = CGameWorld.GetResourceManager().GetResource(mLoaderId, out logError);

        // LoaderId not exist or request failed
        if (logError == true)
        {
            mLoadingStatus = eInitProcess.loaded_fail;
            // CUtil.Destroy gets this component with a 0.2 second delay, and loaded_fail stops
            // further polling.
            CUtil.Destroy(this, 0.2f);
            return;
        }

        if (mAsset == null)
        {
            return;
        }

        Loaded(mAsset);
    }

    /// <summary>
    /// A null asset counts as a failure. Update never acts on loaded_fail, so such an effect then
    /// stays idle.
    /// </summary>
    protected virtual void Loaded(UnityEngine.Object assert)
    {
        mLoadingStatus = ((assert != null) ? eInitProcess.loaded_success : eInitProcess.loaded_fail);
    }

    /// <summary>
    /// Clones the asset through CUtil.AddChild on this GameObject. Returns null with a warning if
    /// the clone fails, and null without one if asset is null.
    /// </summary>
    protected Transform GenerateInstance(UnityEngine.Object asset)
    {
        Transform trans = null;
        if (asset != null)
        {
            GameObject clone = CUtil.AddChild(gameObject, asset);
            if (clone != null)
            {
                trans = clone.transform;
            }
            else
            {
                IcLog.LogWarning(string.Format("instantiate asset failed."));
            }
        }
        return trans;
    }

    /// <summary>
    /// Maps onto the GameObject's own active flag, so hiding also stops Update and LateUpdate on
    /// this component until it is shown again.
    /// </summary>
    public bool hide
    {
        get
        {
            return !gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(!value);
        }
    }
    /// <summary>
    /// Returns the first non-null entry, or null when the list is empty or every instance has been
    /// destroyed.
    /// </summary>
    protected Transform GetFirstValidInstance()
    {
        for (int i = 0, count = mEffectInstances.Count; i < count; i++)
        {
            Transform instance = mEffectInstances[i];
            if (instance != null)
            {
                return instance;
            }
        }
        return null;
    }

    /// <summary>
    /// Single way to end the effect. Update uses it when IsAlive fails or forceDelete is set, and
    /// outside code can call it too.
    /// </summary>
    public void Clear()
    {
        if (fadeOut)
        {
            FadeOut();
        }
        else
        {
            Terminate();
        }
    }

    public void SetPosition(Vector3 pos)
    {
        mCachedTransform.position = pos;
    }

    /// <summary>
    /// A fadeTime below 0.0001 seconds ends the effect immediately. Otherwise the instances fade
    /// and Terminate is invoked by name after fadeTime, e.g. 0.2 seconds.
    /// </summary>
    protected void FadeOut()
    {
        if (fadeTime < 0.0001f)
        {
            Terminate();
        }
        else if (mEffectInstances != null)
        {
            mIsFading = true;
            foreach (Transform trans in mEffectInstances)
            {
                if (trans != null)
                {
                    // FadeTo animates from the current alpha down to 0 over fadeTime;
                    // Terminate then removes the object when the tween ends.
                    iTween.FadeTo(trans.gameObject, 0, fadeTime);
                }
            }

            base.Invoke("Terminate", fadeTime);
        }
        else
        {
            // With no instance list the effect is only flagged terminated here; it is neither
            // deregistered nor destroyed.
            terminated = true;
        }
    }

    protected void Terminate()
    {
        // Before teardown, each instance's final position is passed on under consequenceId so a
        // follow-up effect can spawn there; entries already destroyed are skipped.
        if (consequenceId > 0)
        {
            for (int i = 0; i < mEffectInstances.Count; i++)
            {
                if (mEffectInstances[i] == null)
                {
                    continue;
                }
                Vector3 pos = mEffectInstances[i].position;
                CGameWorld.GetEffectManager().AddEffectPosition(consequenceId, pos);
            }
        }

        // Deregistration comes first. The object is then deactivated so it stops rendering and
        // updating during the 0.1 seconds before destruction.
        CGameWorld.GetEffectManager().RemoveEffect(mId);
        gameObject.SetActive(false);
        CUtil.Destroy(gameObject, 0.1f);
        terminated = true;
    }

    /// <summary>
    /// Returns the live list, not a copy. IcEffectEmission refills it every frame, so callers see
    /// only the latest positions.
    /// </summary>
    public List<Vector3> GetAttackPositions()
    {
        return mAttackPositions;
    }

    /// <summary>
    /// Out-of-range indices are ignored. After a removal each later instance shifts down one index,
    /// e.g. removing 1 out of three makes the old index 2 become 1.
    /// </summary>
    public virtual void RemoveInstance(int idx)
    {
        if (idx >= 0 && idx < mEffectInstances.Count)
        {
            CUtil.Destroy(mEffectInstances[idx].gameObject);
            mEffectInstances.RemoveAt(idx);
        }
    }

    /// <summary>
    /// 可见性标志
    /// </summary>
    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }

    /// <summary>
    /// Pushes playSpeed to every NcEffectBehaviour on this object and its active children.
    /// </summary>
    protected void UpdateEffectSpeed()
    {
        if (Mathf.Approximately(playSpeed, 0))
        {
            return;
        }

        NcEffectBehaviour[] ncEffects = gameObject.GetComponentsInChildren<NcEffectBehaviour>();
        if (ncEffects != null && ncEffects.Length > 0)
        {
            for (int i = 0; i < ncEffects.Length; i++)
            {
                ncEffects[i].OnUpdateEffectSpeed(playSpeed, true);
            }
        }
    }

    /// <summary>
    /// Reaches the same set of components as UpdateEffectSpeed. Subclasses with a lifetime timer
    /// pause that timer alongside.
    /// </summary>
    protected void PauseNcEffectBehaviour()
    {
        NcEffectBehaviour[] ncEffects = gameObject.GetComponentsInChildren<NcEffectBehaviour>();
        if (ncEffects != null && ncEffects.Length > 0)
        {
            for (int i = 0; i < ncEffects.Length; i++)
            {
                ncEffects[i].PauseEffect();
            }
        }
    }

    protected void ResumeNcEffectBehaviour()
    {
        NcEffectBehaviour[] ncEffects = gameObject.GetComponentsInChildren<NcEffectBehaviour>();
        if (ncEffects != null && ncEffects.Length > 0)
        {
            for (int i = 0; i < ncEffects.Length; i++)
            {
                ncEffects[i].ResumeEffect();
            }
        }
    }

    /// <summary>
    /// The base versions do nothing; only the fixed-position and follow effects override them.
    /// </summary>
    public virtual void PauseEffect()
    { }

    public virtual void ResumeEffect()
    { }
}

/// <summary>
/// Draws one textured quad from sourceObject to targetObject, rebuilt every LateUpdate in this
/// object's local space. Its width is turned toward the camera and its texture scrolls along the
/// length.
/// </summary>
public class IcEffectChain : IcEffectBase
{
    public Transform sourceObject;
    public Transform targetObject;
    public float width = 0.5f;
    /// <summary>
    /// Becomes true once a gradual chain's tip reaches the target; nothing here sets it back.
    /// </summary>
    public bool closed { get; private set; }
    public bool gradual = false;
    /// <summary>
    /// Applies only to gradual chains. When true, arriving at the target ends the effect; otherwise
    /// a gradual chain lives until it is forced out.
    /// </summary>
    public bool destroyOnClosed = false;
    private float halfWidth = 0.0f;
    public float tilingX = 1.0f;
    public float tilingY = 1.0f;
    public float scrollSpeed = 0.5f;
    private MeshFilter meshFilter;
    private Renderer mRenderer;
    private Mesh mesh;
    public float duration = 5.0f;
    public float towardSpeed = 5.0f;
    public bool faceToCamera = true;
    private Camera mainCamera = null;
    private Material materail;

    /// <summary>
    /// Vertices start at zero because UpdatePosition overwrites them; only the layout is fixed
    /// here. Vertices 0 and 1 are the two sides at the source with v 0, and 2 and 3 the sides at
    /// the target with v 1. So u crosses the width, v runs along the length, and triangles (0,1,2)
    /// and (2,1,3) cover the quad.
    /// </summary>
    protected override void Init()
    {
        meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        mesh = meshFilter.mesh;

        Vector3[] vertices = new Vector3[4];
        vertices[0] = Vector3.zero;
        vertices[1] = Vector3.zero;
        vertices[2] = Vector3.zero;
        vertices[3] = Vector3.zero;

        Vector2[] uv = new Vector2[4];
        uv[0] = new Vector2(0.0f, 0.0f);
        uv[1] = new Vector2(1.0f, 0.0f);
        uv[2] = new Vector2(0.0f, 1.0f);
        uv[3] = new Vector2(1.0f, 1.0f);

        int[] tri = new int[6];
        tri[0] = 0;
        tri[1] = 1;
        tri[2] = 2;
        tri[3] = 2;
        tri[4] = 1;
        tri[5] = 3;

        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = tri;

        mRenderer = gameObject.GetComponent<Renderer>();
        if ((mRenderer == null))
        {
            mRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        // A non-material asset leaves the renderer's material unchanged and turns off tiling and
        // scrolling in UpdatePosition.
        materail = mAsset as Material;
        if (materail != null)
        {
            mRenderer.material = materail;
        }

        mainCamera = CGameWorld.GetCameraManager().mainCamera;
        // halfWidth is fixed at Init, so later changes to width take effect only after another
        // Init.
        halfWidth = width * 0.5f;
        mLoadingStatus = eInitProcess.Initialized;
        // Restarting the clock here makes duration, growth and scrolling count from when the mesh
        // exists, not from loading.
        mStartTime = Time.time;
    }

    /// <summary>
    /// Non-gradual chains live for duration seconds after Init; e.g. with 5 the first check at or
    /// after 5 seconds ends them. Gradual chains live unless destroyOnClosed is set and the tip has
    /// arrived.
    /// </summary>
    public override bool IsAlive()
    {
        if (!gradual)
        {
            float time = Time.time - mStartTime;
            return time < duration;
        }
        else
        {
            return ((destroyOnClosed == false) || (destroyOnClosed == true && closed == false));
        }
    }

    /// <summary>
    /// Without both ends nothing changes, so the last built quad stays where it was.
    /// </summary>
    protected override void UpdatePosition()
    {
        if (sourceObject != null && targetObject != null)
        {
            Vector3 sourcePos = sourceObject.position;
            Vector3 targetPos = targetObject.position;
            // Putting the pivot at the source places the source-end vertices around the local
            // origin.
            mCachedTransform.position = sourcePos;
            Vector3 normalPos = Vector3.up;
            if (faceToCamera)
            {
                if (mainCamera != null)
                {
                    Vector3 eyePos = mainCamera.transform.position;
                    Vector3 tmpPos = targetPos - sourcePos;
                    Vector3 eyeOffset = eyePos - sourcePos;
                    // The cross product of the chain direction and the direction to the eye is
                    // perpendicular to both, so the width spreads across the screen. If the camera
                    // lies on the line through both ends the product is zero and the strip has no
                    // width. Without a camera the width runs along world up.
                    normalPos = Vector3.Cross(tmpPos, eyeOffset);
                    normalPos.Normalize();
                }
            }

            if (gradual)
            {
                if (!closed)
                {
                    Vector3 tmpPos = targetPos - sourcePos;
                    // The tip advances at towardSpeed from Init. With speed 5, after 0.4 seconds
                    // it is 2 units out; if the ends are 10 apart it arrives at 2 seconds, is
                    // clamped to the target and sets closed. From then on the full length is used.
                    float distance = (Time.time - mStartTime) * towardSpeed;
                    float tmpDistance = tmpPos.magnitude;
                    if (distance >= tmpDistance)
                    {
                        distance = tmpDistance;
                        closed = true;
                    }
                    targetPos = sourcePos + tmpPos.normalized * distance;
                }
            }

            if (materail != null)
            {
                // Scale repeats the texture tilingX times across the strip and tilingY times along
                // it.
                materail.mainTextureScale = new Vector2(tilingX, tilingY);
            }

            Vector3[] vertices = new Vector3[4];
            // Ends are computed in world space and then converted, so the quad lands on the real
            // positions whatever this transform's rotation or scale.
            Matrix4x4 matrix = mCachedTransform.worldToLocalMatrix;
            Vector3 adjust = normalPos * halfWidth;
            vertices[0] = matrix.MultiplyPoint(sourcePos - adjust);
            vertices[1] = matrix.MultiplyPoint(sourcePos + adjust);
            vertices[2] = matrix.MultiplyPoint(targetPos - adjust);
            vertices[3] = matrix.MultiplyPoint(targetPos + adjust);
            mesh.vertices = vertices;

            // This offset is computed each frame from the time since Init, so it moves steadily.
            float delta = (Time.time - mStartTime) * scrollSpeed;
            // Only v is offset, so the texture slides along the length; e.g. scrollSpeed 0.5 after
            // 3 seconds gives an offset of 1.5.
            if (materail != null)
            {
                materail.mainTextureOffset = new Vector2(0, delta);
            }
        }
    }
}

/// <summary>
/// Lays a grid mesh over the terrain around target from height map samples. The grid is rebuilt
/// when the target moves in XZ, when the direction changes, or every frame in free-direction mode;
/// fixed-direction rebuilds are throttled by refreshInterval.
/// </summary>
public class IcEffectDecal : IcEffectBase
{
    private GameObject mTarget = null;
    public float duration = 5.0f;
    public float width = 1.0f;
    public float height = 1.0f;
    public float refreshInterval = 0.1f;
    public bool updateUV = true;
    public Material material = null;
    public bool freeDirection = false;
    public float rotateSpeed = 0.0f;
    /// <summary>
    /// Set by the forward setter only when the value really changes. It sends the next rebuild down
    /// the direction-aware path without throttling, and UpdatePosition clears it after rebuilding.
    /// </summary>
    private bool mChangeDir = false;
    private IcHeightMapData mHeightMap = null;
    private float mLastRefreshTime = 0.0f;
    private Mesh mesh;
    private Vector3 mForward = new Vector3(1, 0, 0);
    private Transform targetTrans;
    private Vector3 lastPosition;
    private Renderer mRenderer;
    /// <summary>
    /// Buffers reused by each rebuild. mUvs keeps its last contents when a rebuild does not
    /// recompute UVs.
    /// </summary>
    private List<Vector3> mVerts = new List<Vector3>(16);
    private List<Vector3> mNorms = new List<Vector3>(16);
    private List<int> mTris = new List<int>(18);
    private List<Vector2> mUvs = new List<Vector2>(16);

    /// <summary>
    /// Caches the target's transform on each change so UpdatePosition need not fetch it every
    /// frame; assigning null clears both.
    /// </summary>
    public GameObject target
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
                targetTrans = mTarget != null ? mTarget.transform : null;
            }
        }
    }

    public Vector3 forward
    {
        get
        {
            return mForward;
        }
        set
        {
            if (mForward != value)
            {
                mChangeDir = true;
                mForward = value;
            }
        }
    }

    /// <summary>
    /// Fetched lazily from the current map. While the map has no height map, each access looks
    /// again and logs an error.
    /// </summary>
    public IcHeightMapData heightMap
    {
        get
        {
            if (mHeightMap == null)
            {
                CBaseMap map = CGameWorld.GetMap();
                if (map != null)
                {
                    mHeightMap = map.heightMap;
                    if (mHeightMap == null)
                    {
                        IcLog.LogError("Height map for current scene is not exist!");
                    }
                }
            }
            return mHeightMap;
        }
    }

    /// <summary>
    /// The mesh exists only if a material is set or loaded. Without one, mesh stays null,
    /// RecreateMesh returns early and the decal just waits out its duration.
    /// </summary>
    protected override void Init()
    {
        if (material == null)
        {
            material = mAsset as Material;
        }

        if (material != null)
        {
            MeshFilter mesh_filter = gameObject.GetComponent<MeshFilter>();
            if (mesh_filter == null)
            {
                mesh_filter = gameObject.AddComponent<MeshFilter>();
            }

            mesh = mesh_filter.mesh;
            mRenderer = gameObject.GetComponent<Renderer>();
            if ((mRenderer == null))
            {
                mRenderer = gameObject.AddComponent<MeshRenderer>();
            }
            mRenderer.sharedMaterial = material;
        }

        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;
        // Backdating the last refresh by one interval lets the first rebuild pass the throttle at
        // once.
        mLastRefreshTime = -1 * refreshInterval;
    }

    public override bool IsAlive()
    {
        float time = Time.time - mStartTime;
        return time < duration;
    }

    /// <summary>
    /// Rebuilds vertices, UVs, normals and triangles from the height map samples. Only the
    /// fixed-direction case with no pending change is limited to once per refreshInterval.
    /// </summary>
    private void RecreateMesh()
    {
        if (mesh == null)
        {
            return;
        }

        float deltaTime = Time.time - mLastRefreshTime;
        if (freeDirection == false && mChangeDir == false && deltaTime < refreshInterval)
        {
            return;
        }

        mLastRefreshTime = Time.time;

        IcHeightMapData heightMap = this.heightMap;
        if (heightMap != null && target != null)
        {
            int pitch;
            int count;

            if (freeDirection || mChangeDir)
            {
                // The samples come back in mVerts as count rows of pitch vertices, read below as
                // index y * pitch + x. The overload taking mForward orients the grid along that
                // direction.
                heightMap.GetNeighborVerts(targetTrans.position, mForward, width, height, out pitch, out count, mVerts);
            }
            else
            {
                heightMap.GetNeighborVerts(targetTrans.position, width, height, out pitch, out count, mVerts);
            }

            Matrix4x4 matrix = mCachedTransform.worldToLocalMatrix;
            if (mVerts.Count > 0)
            {
                // Copies let positions be converted in place. uvs starts as the previous UVs and
                // is replaced only when they are recomputed.
                Vector3[] verts = mVerts.ToArray();
                Vector2[] uvs = mUvs.ToArray();

                if (freeDirection == false && mChangeDir == false)
                {
                    // not advance uv.
                    mUvs.Clear();
                    mNorms.Clear();
                    // These are the grid's spans in X along the first row and in Z from the first
                    // to the last sample, used to map each vertex into 0..1. E.g. a vertex 0.5
                    // past the first in X on a grid 2 wide gets u 0.25.
                    float wide = verts[pitch - 1].x - verts[0].x;
                    float high = verts[pitch * count - 1].z - verts[0].z;

                    for (int y = 0; y < count; y++)
                    {
                        for (int x = 0; x < pitch; x++)
                        {
                            // Each sample gets offset added before it is converted into this
                            // object's local space. verts[0] is converted on the first pass, so
                            // later vertices are measured against the converted origin.
                            Vector3 pos = matrix.MultiplyPoint(verts[y * pitch + x] + offset);
                            verts[y * pitch + x] = pos;
                            float offsetX = (verts[y * pitch + x].x - verts[0].x) / wide;
                            float offsetY = (verts[y * pitch + x].z - verts[0].z) / high;
                            mUvs.Add(new Vector2(offsetX, offsetY));
                            mNorms.Add(Vector3.up);
                        }
                    }

                    uvs = mUvs.ToArray();
                }
                else
                {
                    mNorms.Clear();

                    for (int y = 0; y < count; y++)
                    {
                        for (int x = 0; x < pitch; x++)
                        {
                            Vector3 pos = matrix.MultiplyPoint(verts[y * pitch + x] + offset);
                            verts[y * pitch + x] = pos;
                            mNorms.Add(Vector3.up);
                        }
                    }

                    if (updateUV)
                    {
                        mUvs.Clear();
                        // Here the grid may be turned, so spans are horizontal lengths: wide along
                        // the first row, high down the last column. Each vertex's u is its
                        // horizontal distance from its row start, and v its distance from the same
                        // column in row 0.
                        Vector3 w = verts[pitch - 1] - verts[0];
                        w.y = 0;
                        float wide = w.magnitude;
                        Vector3 h = verts[pitch * count - 1] - verts[pitch - 1];
                        h.y = 0;
                        float high = h.magnitude;
                        for (int y = 0; y < count; y++)
                        {
                            for (int x = 0; x < pitch; x++)
                            {
                                Vector3 localOffset = verts[y * pitch + x] - verts[y * pitch];
                                localOffset.y = 0;
                                float offsetX = localOffset.magnitude / wide;

                                Vector3 vertOffset = verts[y * pitch + x] - verts[x];
                                vertOffset.y = 0;
                                float offsetY = vertOffset.magnitude / high;

                                mUvs.Add(new Vector2(offsetX, offsetY));
                            }
                        }
                        uvs = mUvs.ToArray();
                    }

                    // Turns mForward about Y by rotateSpeed degrees per second, e.g. 1.8 degrees
                    // for a speed of 90 and a 0.02 second frame. The new direction takes effect on
                    // the next rebuild.
                    Rotate();
                }

                mTris.Clear();
                // Each grid cell becomes two triangles sharing the diagonal from vertPos + 1 to
                // vertPos + pitch. A grid with pitch 4 and count 3 has 6 cells and 36 indices.
                for (int y = 0; y < count - 1; y++)
                {
                    for (int x = 0; x < pitch - 1; x++)
                    {
                        int vertPos = y * pitch + x;
                        mTris.Add(vertPos);
                        mTris.Add(vertPos + pitch);
                        mTris.Add(vertPos + 1);
                        mTris.Add(vertPos + 1);
                        mTris.Add(vertPos + pitch);
                        mTris.Add(vertPos + pitch + 1);
                    }
                }

                // Clearing first lets the vertex count change between rebuilds without old
                // triangle indices pointing past the new arrays.
                mesh.Clear();
                mesh.vertices = verts;
                mesh.triangles = mTris.ToArray();
                mesh.uv = uvs;
                mesh.normals = mNorms.ToArray();
            }
        }
    }

    private void Rotate()
    {
        mForward = Quaternion.Euler(0, rotateSpeed * Time.deltaTime, 0) * mForward;
    }

    /// <summary>
    /// With a fixed direction, a target that has not moved in XZ skips the rebuild; vertical motion
    /// alone does not trigger one.
    /// </summary>
    protected override void UpdatePosition()
    {
        if (targetTrans != null)
        {
            if ((freeDirection == false && mChangeDir == false) && IcMathUtil.EqualXZ(lastPosition, targetTrans.position))
            {
                return;
            }

            mCachedTransform.position = targetTrans.position;
            lastPosition = mCachedTransform.position;
            RecreateMesh();
            // The pending direction change is used up here, so later frames go back to the
            // throttled fixed-direction path.
            mChangeDir = false;
        }
    }
}

/// <summary>
/// Fires emitCount clones of the prefab from sourceObject's position and spreads their headings
/// around emitDir. Each frame moves them forward, and the effect ends once they have travelled
/// distance in XZ.
/// </summary>
public class IcEffectEmission : IcEffectBase
{
    /// <summary>
    /// Height above the ground at the source that each heading aims for at range distance.
    /// </summary>
    private const float offsetHeight = 1.0f;
    public Transform sourceObject;
    private Vector3 sourcePosition;
    public Vector3 emitDir = Vector3.forward;
    private float startAngle = 0;
    private float offsetAngle = 0;
    public float emitAngle = 360;
    public uint emitCount = 1;
    public float distance = 5.0f;
    public float moveSpeed = 5.0f;

    /// <summary>
    /// Without sourceObject no instances are made, so IsAlive returns false and the effect is
    /// cleared at its first check.
    /// </summary>
    protected override void Init()
    {
        if (sourceObject != null)
        {
            sourcePosition = sourceObject.position;

            for (int i = 0; i < emitCount; i++)
            {
                Transform instance = GenerateInstance(mAsset);
                mCachedTransform.position = sourcePosition;
                if (instance != null)
                {
                    instance.position = sourcePosition;
                    mEffectInstances.Add(instance);
                }
            }

            emitAngle = Mathf.Clamp(emitAngle, 0, 360);
            // A single instance goes straight along emitDir. A full 360 spreads the count evenly
            // without repeating the end, e.g. 4 gives 0, 90, 180, 270. A narrower arc is spanned
            // symmetrically including both edges, e.g. 90 with 3 gives -45, 0, 45.
            if (emitCount < 2)
            {
                startAngle = 0;
                offsetAngle = 0;
            }
            else
            {
                if (emitAngle == 360)
                {
                    startAngle = 0;
                    offsetAngle = emitAngle / emitCount;
                }
                else
                {
                    startAngle = emitAngle * (-0.5f);
                    offsetAngle = emitAngle / (emitCount - 1);
                }
            }

            InitRotation();
        }
        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;
    }

    /// <summary>
    /// Judged on the first surviving instance only. It is alive while that instance's XZ distance
    /// from the start point is below distance, compared squared: with 5, up to 25.
    /// </summary>
    public override bool IsAlive()
    {
        if (mEffectInstances.Count > 0)
        {
            Transform first = GetFirstValidInstance();
            if (first != null)
            {
                Vector3 pos = first.position;
                float sqrDistance = IcMathUtil.SqrMagnitudeXZ(sourcePosition, pos);
                return sqrDistance < distance * distance;
            }
        }
        return false;
    }

    /// <summary>
    /// Each heading aims from the source at a point distance away horizontally and offsetHeight
    /// above the map height at the source, so instances tilt toward that height. Without a map they
    /// keep the orientation they were cloned with.
    /// </summary>
    private void InitRotation()
    {
        int count = mEffectInstances.Count;
        CBaseMap map = CGameWorld.GetMap();
        if (map == null)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            if (mEffectInstances[i] != null)
            {
                float angle = startAngle + offsetAngle * i;

                Vector3 dir = emitDir;
                dir = Quaternion.Euler(0, angle, 0) * dir;
                dir.Normalize();

                Vector3 attackPos = sourcePosition + dir * distance;
                float height = map.GetHeight(sourcePosition, eMapHeightType.heightMap);
                attackPos.y = height + offsetHeight;

                dir = attackPos - sourcePosition;
                dir.Normalize();

                mEffectInstances[i].forward = dir;
            }
        }
    }

    /// <summary>
    /// Every instance moves along its own forward at moveSpeed units per second. The attack
    /// position list is rebuilt from scratch, so it holds only this frame's positions.
    /// </summary>
    protected override void UpdatePosition()
    {
        int count = mEffectInstances.Count;
        float elapse = Time.time - mStartTime;
        mAttackPositions.Clear();
        for (int i = 0; i < count; i++)
        {
            Transform trans = mEffectInstances[i];
            if (trans != null)
            {
                Vector3 dir = trans.forward;
                trans.position += dir * Time.deltaTime * moveSpeed;
                mAttackPositions.Add(trans.position);
            }
        }
    }
}

/// <summary>
/// Builds a flat circular sector mesh once at Init and leaves it where the GameObject is. It makes
/// no instances and ends after duration.
/// </summary>
public class IcEffectFan : IcEffectBase
{
    /// <summary>
    /// Apex of the sector in this object's local space, because mesh vertices are local.
    /// </summary>
    public Vector3 position;
    public float radius = 1.0f;
    public float angle = 90.0f;
    public Quaternion rotation;
    public float duration = 5.0f;
    public Material material = null;
    private Mesh mesh;
    private Transform targetTrans;
    private Transform quadTrans;
    private Vector3 lastPosition;

    protected override void Init()
    {
        if (material == null)
        {
            material = mAsset as Material;
        }

        if (material != null)
        {
            MeshFilter mesh_filter = gameObject.GetComponent<MeshFilter>();
            if (mesh_filter == null)
            {
                mesh_filter = gameObject.AddComponent<MeshFilter>();
            }

            mesh = mesh_filter.mesh;
            Renderer mesh_renderer = gameObject.GetComponent<Renderer>();
            if (mesh_renderer == null)
            {
                mesh_renderer = gameObject.AddComponent<MeshRenderer>();
            }
            mesh_renderer.sharedMaterial = material;

            mesh_renderer.castShadows = false;
            mesh_renderer.receiveShadows = false;
        }

        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;
        CreateMesh();
    }

    public override bool IsAlive()
    {
        float time = Time.time - mStartTime;
        return time < duration;
    }

    /// <summary>
    /// Vertex 0 is the apex with UV (0.5, 0). 19 rim vertices follow, 18 equal steps across angle
    /// centred on the rotated forward, with u running 0 to 1 along the rim and v 1. With angle 90
    /// the rim runs from -45 to +45 degrees in 5 degree steps.
    /// </summary>
    private void CreateMesh()
    {
        if (mesh == null)
        {
            return;
        }

        List<Vector3> verrs = new List<Vector3>();
        List<Vector3> normas = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> trianles = new List<int>();

        verrs.Add(position);
        normas.Add(Vector3.up);
        uvs.Add(new Vector2(0.5f, 0));

        int length = 18;
        float halfAngle = angle / 2;
        float preAngle = angle / length;
        // rotation is applied first and then the half-angle turn about world Y, so the sector is
        // centred on rotation's forward at length radius.
        Vector3 dir = Quaternion.Euler(0, -1 * halfAngle, 0) * rotation * (Vector3.forward * radius);

        for (int i = 0; i <= length; i++)
        {
            Vector3 v = dir;
            if (i != 0)
            {
                v = Quaternion.Euler(0, preAngle * i, 0) * dir;

            }

            verrs.Add(position + v);
            normas.Add(Vector3.up);
            float scale = (float)i / (float)length;
            uvs.Add(new Vector2(scale, 1.0f));

            // Rim step i sits at vertex index i + 1, so triangle (0, i, i + 1) joins the apex to
            // rim steps i - 1 and i, giving 18 triangles.
            if (i > 0)
            {
                trianles.Add(0);
                trianles.Add(i);
                trianles.Add(i + 1);
            }
        }

        mesh.Clear();
        mesh.vertices = verrs.ToArray();
        mesh.triangles = trianles.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.normals = normas.ToArray();
    }

    /// <summary>
    /// Empty because the sector never moves after Init.
    /// </summary>
    protected override void UpdatePosition()
    {
    }
}

/// <summary>
/// Spawns one prefab clone at a fixed position and rotation. It stays until duration passes on a
/// pausable timer or the effect is forced out.
/// </summary>
public class IcEffectFixPosition : IcEffectBase
{
    public Vector3 position;
    public Quaternion rotation;
    /// <summary>
    /// Defaults to float.MaxValue, so without a set duration only forceDelete or a failed clone
    /// ends the effect.
    /// </summary>
    public float duration = float.MaxValue;

    protected override void Init()
    {
        Transform instance = GenerateInstance(mAsset);
        if (instance != null)
        {
            mEffectInstances.Add(instance);
        }
        mCachedTransform.position = position;
        mCachedTransform.rotation = rotation;
        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;
        // The timer measures lifetime in place of Time.time so PauseEffect can stop the clock.
        // IsAlive falls back to Time.time only when no timer exists.
        mTimer = new IcTimer();
        mTimer.Start();

        UpdateEffectSpeed();
    }

    public override bool IsAlive()
    {
        if (mEffectInstances.Count < 1)
        {
            return false;
        }

        float time = Time.time - mStartTime;
        if (mTimer != null)
        {
            time = mTimer.GetTime();
        }
        return time < duration;
    }

    protected override void UpdatePosition()
    {
    }

    /// <summary>
    /// Freezes both the effect components and the lifetime clock, so a paused effect does not
    /// expire.
    /// </summary>
    public override void PauseEffect()
    {
        PauseNcEffectBehaviour();

        if (mTimer != null)
        {
            mTimer.Pause();
        }
    }

    public override void ResumeEffect()
    {
        ResumeNcEffectBehaviour();

        if (mTimer != null)
        {
            mTimer.Resume();
        }
    }
}

/// <summary>
/// Spawns one prefab clone that tracks target each LateUpdate, optionally copying its rotation. It
/// ends when target is gone, the clone is missing or duration elapses on a pausable timer.
/// </summary>
public class IcEffectFollow : IcEffectBase
{
    public Transform target;
    public Vector3 targetPos;
    public float duration = 5.0f;
    public bool bRotate = true;

    protected override void Init()
    {
        Transform eft = GenerateInstance(mAsset);
        if (eft != null)
        {
            mEffectInstances.Add(eft);
        }

        if (target != null)
        {
            // Init puts the effect on the target without offset; the offset is added from the
            // first UpdatePosition.
            mCachedTransform.position = target.position;
        }
        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;

        // The load callback fires once with its parameters and is then dropped, so a later Init
        // cannot fire it again.
        if (onLoadedCB != null)
        {
            if (onLoadedCB.onEffectLoad != null)
            {
                onLoadedCB.onEffectLoad(onLoadedCB.parameters);
            }
            onLoadedCB = null;
        }

        mTimer = new IcTimer();
        mTimer.Start();

        UpdateEffectSpeed();
    }

    public override bool IsAlive()
    {
        if (mEffectInstances.Count < 1)
        {
            return false;
        }

        // Losing the target ends the effect at the next check, with a fade if fadeOut is set.
        if (target == null)
        {
            return false;
        }
        float time = Time.time - mStartTime;
        if (mTimer != null)
        {
            time = mTimer.GetTime();
        }
        return time < duration;
    }

    protected override void UpdatePosition()
    {
        if (target != null)
        {
            mCachedTransform.position = target.position + offset;
            if (bRotate)
            {
                mCachedTransform.rotation = target.rotation;
            }
        }
    }

    public override void PauseEffect()
    {
        PauseNcEffectBehaviour();

        if (mTimer != null)
        {
            mTimer.Pause();
        }
    }

    public override void ResumeEffect()
    {
        ResumeNcEffectBehaviour();

        if (mTimer != null)
        {
            mTimer.Resume();
        }
    }
}
