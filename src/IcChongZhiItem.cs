/*
 * Fills one entry of the recharge list and starts payment when it is clicked. UpdateInfo sets the
 * icon, bonus-diamond text and base amount, and stores the data for the click handler. It then
 * picks a layout: month packages and growth plans use format0 with their own title and tip, and
 * all other types use format1. The price is drawn digit by digit with sprites. A click blocks a
 * second growth-plan purchase and otherwise passes the product code to the SDK's doPay.
 */
using UnityEngine;

public class IcChongZhiItem : MonoBehaviour {
	[SerializeField]
	UISprite m_title;

	[SerializeField]
	UISprite[] m_chargeRMB0;
	[SerializeField]
	UISprite[] m_chargeRMB1;

	[SerializeField]
	UILabel m_getDiamond;
	[SerializeField]
	UILabel m_awardDiamond;

	[SerializeField]
	UILabel m_tip;

	[SerializeField]
	UISprite m_icon;
	[SerializeField]
	UISprite m_give;

	[SerializeField]
	GameObject m_format0;
	[SerializeField]
	GameObject m_format1;
	[SerializeField]
	UISprite m_rmb0;
	[SerializeField]
	UISprite m_rmb1;

	[SerializeField]
	GameObject m_chargeButtonGo;
	[SerializeField]
	UIButton m_chargeButton;
	stVipChargeData m_pCharge;

    [SerializeField]
    UISprite m_sprite_k;

	void Awake()
	{
		if( null != m_chargeButtonGo )
		{
			UIEventListener.Get( m_chargeButtonGo ).onClick = OnClickCharge;
		}
	}

	void OnClickCharge( GameObject go )
	{
		//当购买成长计划时 
		int growth = CGameWorld.MainRole().GetPlayerVar( (int)EPlayerVar.EPV_GrowthPlanBought );
		// Type 5 is the growth plan. Once the player variable shows it was bought, payment is
		// refused with a message.
		if (m_pCharge.m_iType == 5 && growth >= 1)
		{
			IcMessageQueue.PushMessage( Language.Get( "HaveBoughtGrowthPlans" ) );
			return;
		}
		CGameWorld.GetSDKManager().doPay( m_pCharge.m_strPCode );
	}

	/// <summary>
	/// Draws the price one digit sprite at a time and hides the unused sprites. For 128, three
	/// sprites show num_1, num_2 and num_8. m_sprite_k is placed at the first digit's x plus 13 per
	/// digit plus 15, so 54 further right here. Digits beyond the array length are not drawn.
	/// </summary>
	void SetChargeRMB( int rmb, bool format0 = false )
	{
		UISprite[] rmbSprites = format0 ? m_chargeRMB0 : m_chargeRMB1;
		UISprite rmbNum = format0 ? m_rmb0 : m_rmb1;

		if( null == rmbSprites ){
			return;
		}

		string strRMB = rmb.ToString();
		int strLen = strRMB.Length;
		
		for( int i = 0; i < strLen && i < rmbSprites.Length; ++i )
		{
			rmbSprites[i].enabled = true;

			rmbSprites[i].spriteName = string.Format( "num_{0}", strRMB[ i ] );
		}
		
		for( int i = strLen; i < rmbSprites.Length; ++i )
		{
			rmbSprites[i].enabled = false;
		}
        
        if (null != m_sprite_k && null != rmbSprites && null != rmbSprites[0])
        {
            Vector3 pos = rmbSprites[0].cachedTransform.localPosition;
            pos.x += 13 * strLen + 15;
            m_sprite_k.cachedTransform.localPosition = pos;
        }
	}

	void UpdateMonthPackage( stVipChargeData pInfo )
	{
		if( null != m_format0 )
		{
			m_format0.SetActive( true );
		}

		if( null != m_format1 )
		{
			m_format1.SetActive( false );
		}
		
		if( null != m_title )
		{
			m_title.spriteName = "monthPackage";
		}
		
		SetChargeRMB( pInfo.m_iPrice, true );
		
		if( null != m_tip )
		{
			m_tip.text = Language.Get( "MonthPackageTip" );
		}
	}

	void UpdateGrownthPlan( stVipChargeData pInfo )
	{
		if( null != m_format0 )
		{
			m_format0.SetActive( true );
		}
		
		if( null != m_format1 )
		{
			m_format1.SetActive( false );
		}
		
		SetChargeRMB( pInfo.m_iPrice, true );
		
		if( null != m_tip )
		{
			m_tip.text = Language.Get( "GrowthPlanTip" );
		}
	}

	public void UpdateInfo( stVipChargeData pInfo )
	{
		if ( null == pInfo ) {
			return ;	
		}

		if( null != m_icon )
		{
			// icon
			m_icon.spriteName = string.Format( "diamond_{0}", pInfo.m_iPId - 1 );
		}

		// 是否首充
		bool isFirstCharge = CGameWorld.MainRole().IsFirstCharge( pInfo.m_iPId );
		if( null != m_give )
		{
			// Bonus is the first-charge amount (or the regular diamond amount) minus the base. For
			// example, base 60 and first 120 shows 60 with the "award" sprite. A bonus of zero or
			// less hides the bonus sprite and label.
			int awardGem = isFirstCharge ? pInfo.m_iFirst - pInfo.m_iBase : pInfo.m_iDiamond - pInfo.m_iBase;
			if( awardGem > 0 )
			{
				// sprite char
				m_give.spriteName = isFirstCharge ? "award" : "song";
				m_give.MakePixelPerfect();
				if( null != m_awardDiamond )
				{
					m_awardDiamond.text = string.Format( Language.Get( "FormatDiamond" ), awardGem );
				}
			}
			else {
				m_give.enabled = false;
				if( null != m_awardDiamond )
				{
					m_awardDiamond.enabled = false;
				}
			}
		}

		if( null != m_getDiamond )
		{
			m_getDiamond.text = string.Format( Language.Get( "FormatGet" ), pInfo.m_iBase );
		}

		// Stored before the layout branch, so every layout's click handler has the data.
		m_pCharge = pInfo;

		/////////////////////////////////////////////////////
		// format0
		if( pInfo.m_iType == (int)EMaterialDefault.EMD_YueKaPackage )
		{
			UpdateMonthPackage( pInfo );
			return;
		}
		
		if( pInfo.m_iType == (int)EMaterialDefault.EMD_GrowthPlan )
		{
			UpdateGrownthPlan( pInfo );
			if( null != m_chargeButton )
			{
				// The growth-plan button stays enabled only while IsFirstCharge holds for its
				// product id.
				m_chargeButton.isEnabled = isFirstCharge;
			}
			return;
		}
		/////////////////////////////////////////////////////

		// format1
		if( null != m_format0 )
		{
			m_format0.SetActive( false );
		}
		if( null != m_format1 )
		{
			m_format1.SetActive( true );
		}
		SetChargeRMB( pInfo.m_iPrice, false );
	}
}
