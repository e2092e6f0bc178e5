/*
 * Tracks one WWW download with the Resources it depends on, reporting completion and averaged
 * progress, and offers a coroutine that drives ResourceManager.LoadAsync.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Resource {
	internal WWW www;
	internal List<Resource> dependencies;
	internal AssetBundle mainAsset;

	public string RelativePath { get; internal set; }
	public bool IsLoading { get; internal set; }
	
	/// <summary>
	/// False until www is set; with dependencies, it also waits for each of them, recursively.
	/// </summary>
	public bool IsDone {
		get {
			if (dependencies == null) {
				return www == null ? false : www.isDone;
			} else {
				return dependencies.All(x => x.IsDone) &&
					(www == null ? false : www.isDone);
			}
		}
	}
	
	/// <summary>
	/// E.g. own progress 0.5 and two dependencies at 1 and 0 give (0.5 + 1 + 0) / 3 = 0.5.
	/// </summary>
	public float Progress {
		get {
			float max = 1;
			float val = www.progress;
			if (dependencies != null) {
				max += dependencies.Count;
				val += dependencies.Aggregate(0f, (sum, res) => sum + res.Progress);
			}
			
			return val / max;
		}
	}
	
	public WWW MainWWW {
		get { return www; }
	}
	
	/// <summary>
	/// 异步load这个AssetBundle
	/// <example>
	/// ex:
	/// StartCoroutine(res.Wait());
	/// </example>
	/// </summary>
	public IEnumerator Wait()
    {
        // A stack stands in for recursion. A yielded IEnumerator is pushed and driven in place of
        // the one that yielded it. Other values pass to the caller, and a finished enumerator is
        // popped so its parent resumes.
        var enumerator = ResourceManager.LoadAsync(this);
        //使用Stack来模拟递归调用
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        stack.Push(enumerator);
        while (stack.Count > 0)
        {
            IEnumerator topEnumerator = stack.Peek();
            if (topEnumerator.MoveNext())
            {
                while (topEnumerator.Current is IEnumerator)
                {
                    stack.Push((IEnumerator)topEnumerator.Current);
                    topEnumerator = stack.Peek();
                }
                yield return topEnumerator.Current;
            }
            else
            {
                stack.Pop();
            }
        }
	}
}
