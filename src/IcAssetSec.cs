/*
 * Tracks the loading of one asset by relative path, with its dependencies and WWW download, and
 * drives that load by stepping the asset manager's LoadAsync iterator inside a coroutine. Progress
 * is the average of this asset's download and each dependency's progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IcAssetSec {
    public string relativePath {get;private set;}
    public Object mainAsset{get;internal set;}
    public WWW www {get;internal set;}
    public List<IcAssetSec> dependencies;
    public bool isDone {get;internal set;}

    public IcAssetSec (string relPath) {
        relativePath = relPath;
    }

    public float progress {
        get {
            if (this.isDone) {
                return 1;
            }
            
            // One share for this asset plus one per dependency; e.g. two dependencies give 3, so
            // www at 0.6 and both dependencies done gives (0.6 + 2) / 3 ≈ 0.87.
            var count = 1.0f + (dependencies == null ? 0 : dependencies.Count);
            float p = www == null ? 0 : www.progress;
            if (dependencies != null) {
                p += dependencies.Aggregate(0.0f, (sum, res) => sum + res.progress);
            }
            return p / count;
        }
    }

    public void Load () {
        if (!this.isDone) {
            CGameWorld.GetCoroutineManager().StartCoroutine(Wait());
        }
    }

    public IEnumerator Wait () {
        if (isDone) {
            yield break;
        }

        var iter = IcAssetManagerSec.LoadAsync(this);

        // Nested IEnumerator values are pushed and stepped on this stack instead of being yielded;
        // a finished iterator is popped so its parent resumes.
        var stack = new System.Collections.Generic.Stack<IEnumerator>();
        stack.Push(iter);
        while (stack.Count > 0) {
            var t = stack.Peek();
            if (t.MoveNext()) {
                while (t.Current is IEnumerator) {
                    stack.Push(t.Current as IEnumerator);
                    t = stack.Peek();
                }
                yield return t.Current;
            }
            else {
                stack.Pop();
            }
        }
    }
}
