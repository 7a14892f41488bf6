/*
 * Sets up Unity IAP for one consumable product and buys it when the assigned button is clicked.
 * Start registers the product and calls UnityPurchasing.Initialize with this object as listener.
 * The store answers through OnInitialized or OnInitializeFailed; BuyProduct and ReSotre do nothing
 * until OnInitialized has stored the controller and extension provider. Purchase results come back
 * through ProcessPurchase or OnPurchaseFailed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class IapTools : MonoBehaviour, IStoreListener
{
    private IStoreController mStoreController;//控制器
    private IExtensionProvider mExtensionProvider;//扩展器
    private ConfigurationBuilder builder;
    /// <summary>
    /// The store product ID, used both when registering the product and when matching purchases.
    /// </summary>
    private string consumable = "test_id_199"; //商品ID
    public Button mButton;
    // Use this for initialization
    void Start()
    {
        if (mStoreController == null)
        {
            InitPurchasing();
            // mButton must be assigned in the inspector, or this line throws.
            mButton.onClick.AddListener(ButtonClick);
        }
    }
    public void ButtonClick()
    {
        BuyProduct();
    }
    #region 初始化
    //初始化查询配置
    //也就是要你在平台配置了哪些商品 算是一个查询吧 相当于创建初始化
    public void InitPurchasing()
    {
        if (IsInitialized())  //加入判断 判断一下有没有初始化过 防止多次初始化
        {
            return;//如果已经初始化过 就返回
        }
        //配置builder
        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());//开启
        //在这里面添加商品
        builder.AddProduct(consumable, ProductType.Consumable);//第一个参数 咱们以后需要买的商品的ID名 第二个参数是商品类型
                                                                //添加完商品后 把builder配置 传给它 它会知道你有哪些商品 有没有问题 UnityPurchasing会返回构造结果给你
                                                                //监听这个东西返回的结果  注在初始化时已调用
        UnityPurchasing.Initialize(this, builder);//初始化完成

    }

    #endregion

    #region  重写的方法 监听的方法
    //已经初始化完毕
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        //存储初始化的东西
        this.mStoreController = controller;
        this.mExtensionProvider = extensions;
        Debug.Log("初始化成功");
    }

    //初始化失败
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("初始化失败了：" + error);
    }

    //购买失败时会调用
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("购买失败" + i.definition.id + "\n" + p);
    }

    //购买成功
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        //消耗型
        if (string.Equals(e.purchasedProduct.definition.id, consumable, System.StringComparison.Ordinal))  
        {
            Debug.Log("price:" + e.purchasedProduct.metadata.localizedPriceString);
            Debug.Log(e.purchasedProduct.metadata.localizedTitle + e.purchasedProduct.metadata.localizedDescription);
            Debug.Log("storeSpecificId:" + e.purchasedProduct.definition.storeSpecificId);
            Debug.Log("receipt:" + e.purchasedProduct.receipt);
            Debug.Log("transactionID:" + e.purchasedProduct.transactionID);
            Debug.Log("成功了！！！！");
        }
        // Complete is returned for every product ID, matching or not, telling the store no
        // purchase is left pending.
        return PurchaseProcessingResult.Complete;
    }
    #endregion


    //购买产品的时候 外界调用的方法
    public void BuyProduct()
    {

        // Calls made before OnInitialized has run are silently ignored.
        if (IsInitialized())//判断有没初始化 
        {
            //得到这个对象
            Product product = mStoreController.products.WithID(consumable);
            //判断这个对象有没有 并且是否可用
            if (product != null && product.availableToPurchase)
            {
                //拉起手机的购买
                mStoreController.InitiatePurchase(product);              
                Debug.Log(product.metadata.localizedPrice);
            }
            else
            {
                // Reached when the ID is unknown to the store or the product cannot be bought
                // right now.
                Debug.Log("fail");
            }
        }

    }

    //恢复内购
    public void ReSotre()
    {
        if (!IsInitialized())
        {
            return;//判断有没有初始化
        }
        if (mExtensionProvider != null)
        {
            //只有ios才有恢复的 安卓没有
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                IAppleExtensions appleEx = mExtensionProvider.GetExtension<IAppleExtensions>();//相当于扩展器中的扩展
                // The callback's result is not used.
                appleEx.RestoreTransactions((result) =>
                {
                });
            }
        }
    }

    //判断初始化还是失败
    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so either one being null means
        // initialization has not succeeded.
        return mStoreController != null && mExtensionProvider != null;
    }
}
