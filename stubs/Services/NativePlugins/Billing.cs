// Stand-in for VoxelBusters NativePlugins billing (in-app purchases): returns the products asked for and answers every purchase unpaid unless a test called PayNextPurchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED, REFUNDED }

    public enum eBillingTransactionVerificationState { NOT_CHECKED, SUCCESS, FAILED }

    public class BillingProduct
    {
        public BillingProduct(string name, string productIdentifier, float price, string currencyCode, bool isConsumable = true)
        {
            Name = name;
            ProductIdentifier = productIdentifier;
            Price = price;
            CurrencyCode = currencyCode;
            LocalizedPrice = price.ToString("0.00", CultureInfo.InvariantCulture) + " " + currencyCode;
            IsConsumable = isConsumable;
        }

        public string Name { get; set; }
        public string ProductIdentifier { get; set; }
        public float Price { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
        public bool IsConsumable { get; set; }
    }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; internal set; }
        public eBillingTransactionState TransactionState { get; internal set; }
        public eBillingTransactionVerificationState VerificationState { get; internal set; }
        public string TransactionIdentifier { get; internal set; }
        public string TransactionReceipt { get; internal set; }
        public string RawPurchaseData { get; internal set; }
        public string Error { get; internal set; }
    }

    public class Billing
    {
        public delegate void RequestForBillingProductsCompletion(BillingProduct[] _regProductsList, string _error);
        public delegate void ProductPurchaseCompletion(BillingTransaction _transaction);

        public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
        public static event ProductPurchaseCompletion DidFinishProductPurchaseEvent;

        private readonly HashSet<string> ownedProducts = new HashSet<string>();
        private bool payNextPurchase;

        public void PayNextPurchase() { payNextPurchase = true; }

        public void RequestForBillingProducts(BillingProduct[] _products)
        {
            if (_products == null || _products.Length == 0)
                DidFinishRequestForBillingProductsEvent?.Invoke(null, "No products to request.");
            else
                DidFinishRequestForBillingProductsEvent?.Invoke((BillingProduct[])_products.Clone(), null);
        }

        public bool IsProductPurchased(BillingProduct _product)
        {
            return !_product.IsConsumable && ownedProducts.Contains(_product.ProductIdentifier);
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
                transaction.TransactionIdentifier = Guid.NewGuid().ToString("N");
                transaction.RawPurchaseData = "{\"orderId\":\"" + transaction.TransactionIdentifier + "\",\"productId\":\"" + _product.ProductIdentifier
                    + "\",\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}";
                transaction.TransactionReceipt = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
                if (!_product.IsConsumable) ownedProducts.Add(_product.ProductIdentifier);
            }
            else
            {
                transaction.TransactionState = eBillingTransactionState.FAILED;
                transaction.VerificationState = eBillingTransactionVerificationState.NOT_CHECKED;
                transaction.Error = "Payment not made.";
            }
            Debug.Log("Billing: " + _product.ProductIdentifier + " " + transaction.TransactionState);
            DidFinishProductPurchaseEvent?.Invoke(transaction);
        }

        internal void Reset()
        {
            ownedProducts.Clear();
            payNextPurchase = false;
            DidFinishRequestForBillingProductsEvent = null;
            DidFinishProductPurchaseEvent = null;
        }
    }
}
