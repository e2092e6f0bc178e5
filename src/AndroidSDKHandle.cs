/*
 * Keeps one static queue of store purchases whose crediting on the server is not yet confirmed,
 * and sends each purchase to the map server. AddNewOrder queues a purchase, purchaseProductInfo
 * sends it, and purchaseCheckResult drops the oldest queued order through RemoveOrder when the
 * reply reports success. PayLostOrder resends every queued order, so an order stays queued until a
 * success reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

    class AndroidSDKHandle
    {
        /// <summary>
        /// 充值ok 但是服务器充值请求出错 保存订单
        /// </summary>
        public static List<stOrder> m_oLostOrder = new List<stOrder>();


        public static void AddNewOrder(string id, string content, string plattform,string sku ,int iPayId = 0)
		{
			// Duplicates are judged by iPayId alone, so while one order with the default payId 0
			// is stored, further orders left at 0 are not added.
			if(!ContainOrder(iPayId))
			{
                stOrder newOrder = new stOrder();
				newOrder.id = id;
				newOrder.content = content;
                newOrder.strPlatform = plattform;
                newOrder.sku = sku;
                newOrder.iPayId = iPayId;
				m_oLostOrder.Add(newOrder);
			}
            IcLog.LogError(string.Format("添加count:{0}", m_oLostOrder.Count));
		}

		public static bool ContainOrder(int id)
		{
			for(int i = 0; i < m_oLostOrder.Count; i++)
			{
                stOrder oOrder = m_oLostOrder[i];
				if(oOrder.iPayId == id)
					return true;
			}
			return false;
		}


        public static void RemoveOrder()
		{
			stOrder oOrder = new stOrder();
			// Only the oldest order is removed; on an empty list nothing is removed and only the
			// log lines run.
			if(m_oLostOrder.Count > 0)
            {
                oOrder = m_oLostOrder[0];
                m_oLostOrder.RemoveAt(0);
                IcLog.LogError(string.Format("移除count:{0}", m_oLostOrder.Count));
            }
            int iPayOderId = oOrder.iPayId;
            IcLog.LogError("payId:" + iPayOderId);
		}

        public static void purchaseProductInfo(string data, string sign, string plattform) {
            sbyte iPlatform = 0;
            switch (plattform)
            {
                case "google":
                    iPlatform = (sbyte)p_platform_no.p_platform_google;
                    break;
                case "ios":
                    iPlatform = (sbyte)p_platform_no.p_platform_ios;
                    break;
                default:
                    break;
            }
			// When MapNet is null nothing is sent, and the order stays in the queue for a later
			// resend.
			CNet net = CGameWorld.GetApp().MapNet;
			if(net != null)
			{
				// Packet layout: command id, platform byte, a zero short, purchase data,
				// signature, then the package name.
				CG_CmdPacket packet = net.BeginWrite();
				packet.WriteShort((short)ServiceCmdId.service_none_sale_product_send);
				packet.WriteByte((sbyte)p_platform_no.p_platform_google); 
				packet.WriteShort(0);
				packet.WriteString(data);
				packet.WriteString(sign); 

                 packet.WriteString(CGameWorld.GetSDKManager().m_packageName);
				bool result = net.Send(packet);
			}
            IcLog.LogError("Send Server");
		}

        public static void purchaseCheckResult(CG_CmdPacket pPacket) {
            if (pPacket == null)
                return;
			// The SDK-pay wait is closed for any non-null reply, even when no order is queued and
			// the flag is never read.
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);

			stOrder oOrder = new stOrder();
			if(m_oLostOrder.Count > 0)
			{
                oOrder = m_oLostOrder[0];
                int iPayId = oOrder.iPayId;
				stVipChargeData goods = null;

				// Only flag 1 removes an order; any other value leaves the queue unchanged for a
				// later resend.
				sbyte flag = pPacket.ReadSByte();
                IcLog.LogError("flag:" + flag);
				//0正在请求中 1成功
				if(flag == 1)
				{
					string productId = oOrder.sku;
					// The packet read here carries only the flag, so the head of the queue is the
					// order that gets removed.
					RemoveOrder();
                    IcLog.LogError("flag sku = " + productId);
					if ((UnityEngine.Object)IcCommonUIManager.Instance.ChargeManage != (UnityEngine.Object)null)
					{
						IcCommonUIManager.Instance.ChargeManage.UpdateCharge();
					}
				}
			}
        }

        public static void PayLostOrder()
        {
            IcLog.LogError(string.Format("断线重连count:{0}", m_oLostOrder.Count));
            if (m_oLostOrder.Count < 1)
            { return; }

            IcLog.LogError("丢失订单充值处理。。。");
            // Each queued order is resent as a google purchase, with id as the data and content as
            // the signature; none is removed here, so removal waits for success replies.
            for (int i = 0; i < m_oLostOrder.Count; i++)
            {
                stOrder oOrder = m_oLostOrder[i];
                purchaseProductInfo(oOrder.id, oOrder.content, "google");
            }
            IcLog.LogError("丢失订单充值处理。。。end");
        }

        /// <summary>
        /// 服务器充值请求
        /// </summary>
        public static void oldPayLostOrder()
        {
            IcLog.LogError(string.Format("断线重连count:{0}", m_oLostOrder.Count));
            if (m_oLostOrder.Count < 1)
            { return; }

            IcLog.AddLogText("丢失订单充值处理。。。");
            stOrder oOrder = m_oLostOrder[0];
        }
    }
