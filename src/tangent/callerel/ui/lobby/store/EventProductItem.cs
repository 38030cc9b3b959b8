/*
 * Shows one time-limited set product in the store: its name, icon, price, one slot per package
 * item and a countdown. SetData stores the product, draws it, then calls SetPurchasable, which
 * hides the row once the player owns the product or its time has run out. Expiry is measured from
 * EventProductList's stored register time plus ExpireTime in minutes, so EventProductList.SetData
 * must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.gamelib.localization;
using tangent.callerel.resource;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.popup;
namespace tangent.callerel.ui.lobby.store
{
    public class EventProductItem : ProductItem
    {
        public Image i_imgIcon;
        public Text i_txtName;
        public GameObject i_objTime;
        public Text i_txtTime;

        public GameObject i_objPackage;
        public List<EventProductPackageItem> i_listPackageItem;

	    private TimeSpan ts_remainTime;

        private SetProductData m_objSetProductData;

        public void SetData(SetProductData objData)
        {
            // The same object goes into the base field and into the typed field that the drawing
            // methods here read.
            m_objProductData = objData;
            m_objSetProductData = objData;
            SetProductData();
            SetPurchasable();
        }

        void SetProductData()
        {
            this.i_txtName.text = m_objSetProductData.DisplayString;
            int nSetItemCount = m_objSetProductData.ItemCount;

            for(int i=0; i<this.i_listPackageItem.Count; i++)
            {
                // Slots beyond the product's item count are hidden: with four slots and ItemCount
                // 2, slots 0 and 1 are filled and slots 2 and 3 are deactivated.
                bool bValid = (i < nSetItemCount);
                SetPackageItem(i, bValid);
            }

            SetIcon();
            SetPrice();
        }


       void SetPackageItem(int nIndex, bool bValid)
        {
            EventProductPackageItem objPackageItem = this.i_listPackageItem[nIndex];
            objPackageItem.gameObject.SetActive(bValid);

            if(bValid)
            {
                objPackageItem.i_imgIcon.sprite = m_objSetProductData.ItemDataList[nIndex].IconSprite;
                // The shown count is base plus bonus, so 10 plus 5 reads as 15.
                objPackageItem.i_txtCount.text  = (m_objSetProductData.CountList[nIndex] + m_objSetProductData.BonusCountList[nIndex]).ToString();
            }
        }

        void SetIcon()
        {
            this.i_imgIcon.sprite = m_objSetProductData.IconSprite;
        }


        IEnumerator UpdateRemainTime()
        {
            DateTime expireDate = EventProductList.EventProductRegisterDateTime.AddMinutes(m_objSetProductData.ExpireTime);
			float fSec = 0.0f;

			MonoBehaviour.print ("UTCNOW : " + DateTime.UtcNow);
            ts_remainTime = expireDate - DateTime.UtcNow;
			while(0 < ts_remainTime.TotalSeconds)
            {
			    if(ts_remainTime.TotalHours > 1.0)
				{
						// Above one hour the label shows days and hours and waits until the next
						// whole hour: with 2h 15m 30s left it waits 15*60 + 30 + 1 = 931 seconds.
						// Under an hour it ticks every second and shows minutes and seconds.
						fSec = ts_remainTime.Minutes * 60 + ts_remainTime.Seconds +1;
						this.i_txtTime.text = string.Format("{0}D {1}H", ts_remainTime.Days,ts_remainTime.Hours);
				}
				else
				{
						fSec = 1;
						this.i_txtTime.text = string.Format("{0}M {1}S", ts_remainTime.Minutes,ts_remainTime.Seconds);
				}

				TLog.Log ("nextEventUpdateSec: " + fSec);
				yield return new WaitForSeconds(fSec);
				ts_remainTime = expireDate - DateTime.UtcNow;
            }

            gameObject.SetActive(false);

            yield return null;
        }

        public override void SetPurchasable()
        {
            bool bHas = Inventory.Instance.HasEventProduct(m_objSetProductData.ID);

            bool bExpire = (m_objSetProductData.ExpireTime > 0) ? true : false;
            this.i_objTime.SetActive( bExpire );

            if ( bExpire )
            {
                // Stopping by name first keeps repeated SetPurchasable calls from stacking
                // countdowns.
                StopCoroutine("UpdateRemainTime");
                StartCoroutine("UpdateRemainTime");
            }

            // StartCoroutine runs the coroutine up to its first yield before returning, so
            // ts_remainTime already holds the current remaining time here.
            bool bTimeOut = bExpire && (ts_remainTime.TotalSeconds <= 0.0f);

            base.gameObject.SetActive(!bHas && !bTimeOut);
        }
    }
}
