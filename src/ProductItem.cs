/*
 * Shows one shop product's price and runs its purchase, which starts with a rewarded video on
 * Android. OnClick_Purchase records the clicked product's ID and data on InGameTimeManager, makes
 * this row the static instance, and asks the Android activity to show a video. Reward then calls
 * Purchase, which reads those stored values rather than this row's field. IDs 123 to 127 add
 * peanuts directly through CallBack, and other IDs go through ProductDataManager.Buy, whose result
 * OnResult_Buy turns into popups or a refresh through the SetPurchasable hook.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.resource;
using tangent.callerel.sound;
using tangent.callerel.ui.popup;

public class ProductItem : MonoBehaviour
{
    /// <summary>
    /// Every row's Awake overwrites this, so after loading it points at whichever row woke last
    /// until a click reassigns it.
    /// </summary>
    public static ProductItem instance;

    public Image i_imgCurrencyIcon;
    public Text i_txtPrice;
    public ProductData m_objProductData;
    /// <summary>
    /// Index from 0 to 4 chosen in Purchase and passed to CallBack as a string; it keeps its last
    /// value between calls.
    /// </summary>
    int purchase;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        Debug.Log("ProductItem_OnEnable=============");
        // Refreshes only once product data is assigned; SetPurchasable is empty here and does
        // something only if a subclass overrides it.
        if (m_objProductData != null)
            this.SetPurchasable();
    }

    protected void SetPrice()
    {
        Debug.Log("ProductItem_SetPrice=============");
        // Cash products show the CashPrice text and hide the icon; any other payment type uses its
        // numeric value as the icon index and shows the numeric Price.
        if (m_objProductData.PaymentType == ITEM_PREDEFINED_ID.CASH)
        {
            this.i_imgCurrencyIcon.enabled = false;
            this.i_txtPrice.text = this.m_objProductData.CashPrice;
        }
        else
        {
            this.i_imgCurrencyIcon.sprite = ResourceManager.Instance.GetIcon((int)this.m_objProductData.PaymentType);
            this.i_txtPrice.text = this.m_objProductData.Price.ToString();
        }

    }

    public virtual void OnClick_Purchase()
    {
        Debug.Log("OnClick_Purchase=========" + transform.name);
        Debug.Log(m_objProductData.ID);

        // The video's Reward comes back to the row that was clicked.
        instance = this;
        // Purchase reads these two values, not m_objProductData, so they must be set before Reward
        // runs.
        InGameTimeManager.Instance.id = m_objProductData.ID;
        InGameTimeManager.Instance.product = m_objProductData;
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only requests the video; no purchase or grant happens until Reward is called.
                activityObject.Call("ShowVideo", "Shop");
            }
        }
    }

    public void Reward()
    {
        this.Purchase(OnResult_Buy);
    }

    public void Purchase(Action<BUY_RESULT_TYPE> fnOnBuyResult)
    {
        // IDs 123 to 127 skip the store and map in order to indexes 0 to 4 for CallBack; for
        // example 125 gives 2, which CallBack turns into 1200 peanuts, and no result callback
        // fires. Any other ID is bought through ProductDataManager, which reports to
        // fnOnBuyResult.
        if (InGameTimeManager.Instance.id == 123 || InGameTimeManager.Instance.id == 124 || InGameTimeManager.Instance.id == 125 || InGameTimeManager.Instance.id == 126 || InGameTimeManager.Instance.id == 127)
        {
            if (InGameTimeManager.Instance.id == 123)
            {
                purchase = 0;
            }
            else if (InGameTimeManager.Instance.id == 124)
            {
                purchase = 1;
            }
            else if (InGameTimeManager.Instance.id == 125)
            {
                purchase = 2;
            }
            else if (InGameTimeManager.Instance.id == 126)
            {
                purchase = 3;
            }
            else if (InGameTimeManager.Instance.id == 127)
            {
                purchase = 4;
            }
            CallBack(purchase.ToString());
        }
        else
        {
            ProductDataManager.Instance.Buy(InGameTimeManager.Instance.product, fnOnBuyResult);
        }
        Debug.Log("OnClick_Purchase----==" + m_objProductData.ID);
    }

    public void OnResult_Buy(BUY_RESULT_TYPE eResultType)
    {
        Debug.Log("ProductItem_OnResult_Buy=============");
        // The billing popup closes for every result, including values that have no case below.
        PopupManager.Instance.i_objConnectBilling.Close();
        switch (eResultType)
        {
            case BUY_RESULT_TYPE.SUCCESS:
                Debug.LogWarning("Success to purchase");
                this.OnSuccess_Purchase();
                break;
            // Invalid arguments only close the popup.
            case BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT:
                break;
            case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:
                Debug.LogWarning("金币不足");
                // Opens the shortage popup for this row's product, then overwrites the text of
                // each child Text named Text_Description with a fixed message.
                PopupManager.Instance.i_objNotEnoughAsset.Open(this.m_objProductData);
                foreach (Text iter in PopupManager.Instance.i_objNotEnoughAsset.GetComponentsInChildren<Text>())
                {
                    if (iter.name == "Text_Description")
                    {
                        iter.text = "金币不足！";
                    }
                }
                break;
            case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:
                Debug.LogWarning("Not enough keys");
                PopupManager.Instance.i_objNotEnoughAsset.Open(this.m_objProductData);
                foreach (Text iter in PopupManager.Instance.i_objNotEnoughAsset.GetComponentsInChildren<Text>())
                {
                    Debug.Log(iter.text + "=======--------=======" + iter.name);
                    if ("Text_Description" == iter.name)
                    {
                        iter.text = "钻石不足！";
                    }
                }
                break;
            case BUY_RESULT_TYPE.FAIL_BILLING_PROCESS_FAIL:
                Debug.LogWarning("Fail billing process");
                break;
            case BUY_RESULT_TYPE.FAIL_BILLING_CANCELED:
                Debug.LogWarning("Cancel billing");
                break;
        }
    }

    public void OnSuccess_Purchase()
    {
        this.SetPurchasable();
    }

    public virtual void SetPurchasable() { }

    public void CallBack(string type)
    {
        Debug.Log("PurchaseCallBack===" + type);
        // The amounts rise with the index from 300 to 3900; any string other than 0 to 4 adds
        // nothing.
        if (type == "0")
        {
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 300);
        }
        else if (type == "1")
        {
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 550);
        }
        else if (type == "2")
        {
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 1200);
        }
        else if (type == "3")
        {
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 2500);
        }
        else if (type == "4")
        {
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 3900);
        }
    }
}
