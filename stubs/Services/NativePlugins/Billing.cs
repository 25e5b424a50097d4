// Stand-in for VoxelBusters NativePlugins billing (in-app purchases): returns the products asked for and answers every purchase unpaid unless a test called PayNextPurchase.
using System;
using System.Globalization;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState { PURCHASED, FAILED }

    public enum eBillingTransactionVerificationState { NOT_CHECKED, SUCCESS }

    public class BillingProduct
    {
        public BillingProduct(string name, string productIdentifier, float price, string currencyCode)
        {
            Name = name;
            ProductIdentifier = productIdentifier;
            Price = price;
            CurrencyCode = currencyCode;
            LocalizedPrice = price.ToString("0.00", CultureInfo.InvariantCulture) + " " + currencyCode;
        }

        public string Name { get; set; }
        public string ProductIdentifier { get; set; }
        public float Price { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; internal set; }
        public eBillingTransactionState TransactionState { get; internal set; }
        public eBillingTransactionVerificationState VerificationState { get; internal set; }
        public string TransactionReceipt { get; internal set; }
        public string RawPurchaseData { get; internal set; }
    }

    public class Billing
    {
        public delegate void RequestForBillingProductsCompletion(BillingProduct[] _regProductsList, string _error);
        public delegate void ProductPurchaseCompletion(BillingTransaction _transaction);

        public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
        public static event ProductPurchaseCompletion DidFinishProductPurchaseEvent;

        private bool payNextPurchase;

        public void PayNextPurchase() { payNextPurchase = true; }

        public void RequestForBillingProducts(BillingProduct[] _products)
        {
            if (_products == null || _products.Length == 0)
                DidFinishRequestForBillingProductsEvent?.Invoke(null, "No products to request.");
            else
                DidFinishRequestForBillingProductsEvent?.Invoke((BillingProduct[])_products.Clone(), null);
        }

        // Every product is consumable: none stays owned once bought.
        public bool IsProductPurchased(BillingProduct _product)
        {
            return false;
        }

        public void BuyProduct(BillingProduct _product)
        {
            bool paid = payNextPurchase;
            payNextPurchase = false;
            var transaction = new BillingTransaction { ProductIdentifier = _product.ProductIdentifier };
            if (paid)
            {
                transaction.TransactionState = eBillingTransactionState.PURCHASED;
                transaction.VerificationState = eBillingTransactionVerificationState.SUCCESS;
                transaction.RawPurchaseData = "{\"orderId\":\"" + Guid.NewGuid().ToString("N") + "\",\"productId\":\"" + _product.ProductIdentifier
                    + "\",\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}";
                transaction.TransactionReceipt = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            }
            else
            {
                transaction.TransactionState = eBillingTransactionState.FAILED;
                transaction.VerificationState = eBillingTransactionVerificationState.NOT_CHECKED;
            }
            Debug.Log("Billing: " + _product.ProductIdentifier + " " + transaction.TransactionState);
            DidFinishProductPurchaseEvent?.Invoke(transaction);
        }

        internal void Reset()
        {
            payNextPurchase = false;
            DidFinishRequestForBillingProductsEvent = null;
            DidFinishProductPurchaseEvent = null;
        }
    }
}
