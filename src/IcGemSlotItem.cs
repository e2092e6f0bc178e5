/*
 * Displays one gem slot of a servant's equipment part and reacts to clicks on it. setSlotInfo
 * stores the slot record and sets the lock, icon and level display from its state. OnClickSlot
 * then reads that stored record: it offers a paid opening of a locked hole, shows a level notice,
 * or asks a parent to show the gem list. confirmOpen runs when the player confirms the message box
 * and sends the open-hole request.
 */
using UnityEngine;
public class IcGemSlotItem : MonoBehaviour 
{
	[SerializeField]UISprite icon;
	[SerializeField]UISprite lock_icon;
	[SerializeField]UISprite select_icon;
	[SerializeField]GameObject m_lvlInfo;
	[SerializeField]UILabel m_gemLvl;
		public void ShowSelect(bool isShow)
	{
		select_icon.enabled = isShow;
	}

	
	/// <summary>
	/// Stays null until setSlotInfo runs, so clicks before that do nothing.
	/// </summary>
	RoleGemSlotInfo slotInfo = null;

	void Start () 
	{
		UIEventListener.Get(gameObject).onClick += OnClickSlot;
	}
		public void setSlotInfo(RoleGemSlotInfo info)
		{
		slotInfo = info;

		if(slotInfo.state == GemSlotState.GemSlotState_unOpen)
		{
			lock_icon.enabled = true;
			icon.enabled = false;
			m_lvlInfo.SetActive(false);
		}
		else if(slotInfo.state == GemSlotState.GemSlotState_Open)
		{
			lock_icon.enabled = false;
			icon.enabled = false;
			m_lvlInfo.SetActive(false);
		}
		else
		{
			lock_icon.enabled = false;
			icon.enabled = true;
			m_lvlInfo.SetActive(true);
			
			CIsItem item = CGameWorld.GetItemManager().Search(info.gemID);
			if(item != null)
			{
				m_gemLvl.text = item.m_iSmithingLvl+"";
				// With select_icon assigned, the item's own sprite is used. Otherwise a sprite is
				// picked by m_iVNum1, and any value not listed keeps the previous sprite.
				if(select_icon != null)
				{
					icon.spriteName = item.IconSprite;
				}
				else
				{
					switch(item.m_iVNum1)
					{
					case 20:
					case 21:
						icon.spriteName = "bigred";
						break;
						case 2:
						icon.spriteName = "bigyellow";
						break;
					case 4:
						icon.spriteName = "bigorange";
						break;
					case 1:
						icon.spriteName = "biggreen";
						break;
					case 3:
						icon.spriteName = "bigpruple";
						break;
					case 5:
						icon.spriteName = "bigbule";
						break;
					}
				}
			}
		}
	}

	private void OnClickSlot(GameObject go)
	{
		if(slotInfo != null)
		{
			if(slotInfo.state == GemSlotState.GemSlotState_unOpen)
			{
				GemSlotInfo gemInfo = null;
				
				IcRole role = CGameWorld.MainRole().GetServantByDataId(slotInfo.serventId);
				EquipPartGemInfo info =  role.gemInfo[slotInfo.parttype];
				// Takes the first locked slot among the part's four, which may not be the clicked
				// slot.
				for(int i=0;i<4;i++)
				{
					if(info.equipInfo[i].state == GemSlotState.GemSlotState_unOpen)
					{
						gemInfo =  CGameWorld.GetItemManager().getGemHoleInfo(info.equipInfo[i].parttype,info.equipInfo[i].slotIndex);
						break;
					}
				}
				if(gemInfo != null && role != null)
				{
					// Attribute 22 must reach the hole's needLevel. Otherwise only a notice is
					// queued.
					if(role.GetAttr(22)>=gemInfo.needLevel)
					{
						// gemInfo.slotIndex is the extra argument and reaches confirmOpen as
						// parsm[0].
						IcMessageBox.ShowMessage(string.Format(Language.Get("UseMoney_OpenHole"),gemInfo.cost),Language.Get("OK"),Language.Get("Cancel"),confirmOpen,null,gemInfo.slotIndex);
					}
					else
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Level_To_UnLock"),gemInfo.needLevel));
					}
				}
			}
			else if(slotInfo.state == GemSlotState.GemSlotState_Open)
			{
				GemSlotInfo gemInfo =  CGameWorld.GetItemManager().getGemHoleInfo(slotInfo.parttype,slotInfo.slotIndex);
				IcRole role = CGameWorld.MainRole().GetServantByDataId(slotInfo.serventId);
				if(role.GetAttr(22)<gemInfo.needLevel)
				{
					IcMessageQueue.PushMessage(string.Format(Language.Get("Level_To_UnLock"),gemInfo.needLevel));
					return;
				}
				// Parents receive ShowGemsList with this slot record, and this slot is then marked
				// as selected.
				SendMessageUpwards("ShowGemsList",slotInfo);
				ShowSelect(true);
			}
			else if(slotInfo.state == GemSlotState.GemSlotState_equipped)
			{
				SendMessageUpwards("ShowGemsList",slotInfo);
				ShowSelect(true);
			}
		}

	}
	private void confirmOpen(object[] parsm)
	{
		CNet net = CGameWorld.GetApp().MapNet;
		if (net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				int slotindex = (int)parsm[0];
				packet.WriteShort(1025); //协议号
				packet.WriteByte(91); //字段id
				// After the two header values come the servant id, the part type and the hole
				// index.
				packet.WriteInt((int)slotInfo.serventId);
				packet.WriteByte((sbyte)slotInfo.parttype);
				packet.WriteByte((sbyte)slotindex);
				
				if (net.Send(packet))
				{                                   
				}
			}
		}
	}

	void Update () {
	
	}
}
