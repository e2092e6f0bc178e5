/*
 * Builds a separate display copy of the owner role's model under a holder GameObject named after
 * the owner. SetOwner must be called first. CreateShow either clones the owner's existing model in
 * a coroutine or loads the model asset through an IcLoader. That loader's callback, ShowLoaded,
 * instantiates the asset and parents it under the holder. DestroyShow tears down the show, the
 * coroutine and the holder, and UpdateShow rebuilds with the same copy mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcRoleShow
{
	private Transform m_goShow;
	private IcRole m_owner;
	private IcCoroutine m_copyShowHandler;
	private GameObject m_gameObject;
	private bool m_bCopy;

	public IcRoleShow ()
	{
	}

	public void SetOwner(IcRole owner)
	{
		m_owner = owner;
	}
	
	public void CreateShow(bool bCopy)
	{
		// While a show or holder exists, a second call does nothing; use UpdateShow to rebuild.
		if (m_goShow != null || m_gameObject != null) 
		{
			return;
		}
		if (m_owner == null) 
		{
			return;
		}

		m_gameObject = new GameObject(m_owner.GetLogName() + "_show");
		m_bCopy = bCopy;
		
		if (m_bCopy)
		{
			m_copyShowHandler = new IcCoroutine(CopyShow(), true);
		}
		else
		{
			// The holder has already been created at this point. Without model data it stays empty
			// and m_goShow remains null.
			if (m_owner.GetModelShowData () == null || m_owner.GetModelShowData ().model == null) 
			{
				return;
			}
			
			string fullPath = string.Format("{0}{1}", m_owner.GetModelShowData ().model.path, m_owner.GetModelShowData ().model.modelName);

			IcLoader loader = m_gameObject.AddComponent<IcLoader>();
			loader.SetAssetPath(fullPath);
			loader.SetLoadedCallback(new IcLoader.LoadedCB(ShowLoaded));
		}

	}

	public void UpdateShow()
	{
		DestroyShow();
		CreateShow(m_bCopy);
	}

	public void DestroyShow()
	{
		if (m_goShow != null) 
		{
			CUtil.Destroy(m_goShow.gameObject);
			m_goShow = null;
			// The holder is cleared here; a holder with no show yet is destroyed below.
			m_gameObject = null;
		}
		
		if (m_copyShowHandler != null) 
		{
			m_copyShowHandler.Stop();
			m_copyShowHandler = null;
		}

		if (m_gameObject != null)
		{
			CUtil.Destroy(m_gameObject);
			m_gameObject = null;
		}
	}
	
	public Transform GetShow()
	{
		return m_goShow;
	}
	
	private IEnumerator CopyShow()
	{
		if(m_owner == null)
		{
			yield break;
		}
		// Waits frame by frame until the owner exists. It then polls equipment at most 10 times,
		// 0.2 s apart, so the copy goes ahead after about 2 s even if equipment is still loading.
		while(!m_owner.IsExist())
		{
			yield return null;
		}
		
		int times = 0;
		while(!m_owner.IsAllEquipmentLoaded() && times < 10)
		{
			times ++;
			yield return new WaitForSeconds(0.2f);
		}

		if (m_gameObject != null)
		{
			m_goShow = m_gameObject.transform;
			CUtil.AddChild(m_goShow, m_owner.CopyExistRoleShow(), true);
		}
		else
		{
			m_goShow = m_owner.CopyExistRoleShow();
		}
	}
	
	public void ShowLoaded(UnityEngine.Object asset)
	{
		if (asset == null)
		{
			return;
		}

		GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
		if(go != null)
		{
			// Strips the CharacterController and IcAssetBundle components from the instance before
			// it is parented.
			CUtil.Destroy(go.GetComponent<CharacterController>());
			CUtil.Destroy(go.GetComponent<IcAssetBundle>());
			if (m_gameObject != null)
			{
				m_goShow = m_gameObject.transform;
				CUtil.AddChild(m_goShow, go.transform, true);
			}
			else
			{
				m_goShow = go.transform;
			}
		}
		else
		{
			IcLog.LogWarning(string.Format("{0}, instantiate asset failed.", m_owner == null ? string.Empty : m_owner.GetLogName() + "_show"), null);
		}
	}
}
