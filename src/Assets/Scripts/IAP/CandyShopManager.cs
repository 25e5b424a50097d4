/*
 * Loads the store's billing products on start and credits candy when a purchase finishes. Both
 * results arrive through billing events that are subscribed in OnEnable and removed in OnDisable,
 * so the handlers run only while this component is enabled. OnDidFinishProductsRequest caches the
 * product list and marks the shop ready. OnDidFinishTransaction matches a purchased transaction
 * back to that list, reads the candy amount from the product name, saves the new balance, flags
 * the shop screen for reload and reports the sale. Sale status and buy-before status both depend
 * only on whether "transaction_num" exists.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class CandyShopManager : MonoBehaviour
{
    private BillingProduct[] regProductsList;
    private bool isReady = false;
    public bool reloadCandyShopScreen;
    public BillingProduct billingProductToBuy;

    void Start()
    {
        RequestBillingProducts();
    }

    public void RequestBillingProducts()
    {
        NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
        Debug.Log("retreiving candy store items");
    }

    void OnEnable()
    {
        Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
    }

    void OnDisable()
    {
        Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
    }

    private void OnDidFinishProductsRequest(BillingProduct[] _regProductsList, string _error)
    {
        // A null error means success. On failure, the cached list and isReady keep their earlier
        // values.
        if (_error == null)
        {
            regProductsList = _regProductsList;
            isReady = true;
            Debug.Log("retreived candy store items");
        }
        else
        {
            Debug.Log("ERROR retreiving candy store items: " + _error);
        }
    }

    public bool GetIsReady()
    {
        return isReady;
    }

    public bool GetIsSaleOn()
    {
        // The sale shows until a "transaction_num" key exists; GetHasBoughtBefore returns the
        // opposite.
        if (PlayerPrefs.HasKey("transaction_num"))
        {
            return false;
        }
        return true;
    }

    public bool GetHasBoughtBefore()
    {
        if (PlayerPrefs.HasKey("transaction_num"))
        {
            return true;
        }
        return false;
    }

    public BillingProduct[] GetProducts()
    {
        // Null until a product request has succeeded.
        return regProductsList;
    }

    public void BuyItem(BillingProduct _product)
    {
        // A product already marked as purchased is not bought again; the call only logs.
        if (NPBinding.Billing.IsProductPurchased(_product))
        {
            Debug.Log("item is already purchased");
        }
        else
        {
            NPBinding.Billing.BuyProduct(_product);
        }
    }

    private void OnDidFinishTransaction(BillingTransaction _transaction)
    {
        // Cleared on every transaction result, whether or not it succeeded.
        billingProductToBuy = null;
        if (_transaction != null
        && _transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS
        && _transaction.TransactionState == eBillingTransactionState.PURCHASED)
        {
            // Relies on the list from an earlier product request. The transaction is credited
            // through the entry whose identifier matches.
            for (int i = 0; i < regProductsList.Length; i++)
            {
                if (regProductsList[i].ProductIdentifier == _transaction.ProductIdentifier)
                {
                    Debug.Log("item purchased: " + regProductsList[i].ProductIdentifier + " regProductsList[i].Name:" + regProductsList[i].Name);
                    int candiesInWallet = PlayerPrefs.GetInt("Candy");

                    // The first space-separated word of the product name is the candy count. A
                    // product named "100 Candies" adds 100.
                    string[] productvalues = regProductsList[i].Name.Split(new char[] { ' ' });

                    candiesInWallet += int.Parse(productvalues[0]);
                    PlayerPrefs.SetInt("Candy", candiesInWallet);
                    PlayerPrefs.Save();
                    reloadCandyShopScreen = true;
                    //reward the user something, based on the product they purchased
                    byte[] rawbyteArray = System.Text.Encoding.UTF8.GetBytes(_transaction.RawPurchaseData);
                    string postdata = System.Convert.ToBase64String(rawbyteArray);
                    AppManager.instance.GetAnalyticsManager().ReportInAppPurchase("Candy", regProductsList[i].Price, regProductsList[i].ProductIdentifier, int.Parse(productvalues[0]), regProductsList[i].CurrencyCode, postdata, _transaction.TransactionReceipt);

                    // After a purchase, tries to sign in to game services if they are available
                    // and the local user is not authenticated.
                    bool gameServicesAvailable = NPBinding.GameServices.IsAvailable();
                    if (gameServicesAvailable)
                    {
                        Debug.Log("GameServices available");
                        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
                        {
                            AppManager.instance.SignInGameServices();
                        }
                    }
                }
            }
        }
    }

}

public class RawPurchaseData
{
    public string purchaseToken = string.Empty;
}
