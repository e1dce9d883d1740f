// Stands in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security). A plain stand-in
// written for this project: the validator accepts only receipts that the store stand-in issued for
// the same bundle id; the Obfuscator decodes nothing and hands the bytes on unchanged.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
        DateTime purchaseDate { get; }
    }

    /// <summary>A receipt the store stand-in issued, and what validating it reads back.</summary>
    class IssuedReceipt : IPurchaseReceipt
    {
        internal readonly string store, bundleId, text;
        public string productID { get; }
        public string transactionID { get; } = Guid.NewGuid().ToString();
        public DateTime purchaseDate { get; } = DateTime.UtcNow;

        internal IssuedReceipt(string store, string productID, string bundleId)
        {
            this.store = store; this.productID = productID; this.bundleId = bundleId;
            text = "{\"Store\":\"" + store + "\",\"TransactionID\":\"" + transactionID + "\",\"Payload\":\"" + productID
                + "\",\"IssuedBy\":\"UnityPurchasing stand-in for " + bundleId + "\"}";
        }
    }

    public class CrossPlatformValidator
    {
        readonly string bundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { bundleId = appBundleId; }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            IssuedReceipt r = UnityPurchasing.issued.Find(x => x.text == unityIAPReceipt);
            if (r == null) throw new IAPSecurityException("receipt not issued by the store");
            if (r.bundleId != bundleId) throw new IAPSecurityException("receipt issued for " + r.bundleId + ", not " + bundleId);
            return new IPurchaseReceipt[] { r };
        }
    }

    public static class Obfuscator
    {
        // Decodes nothing: returns the same bytes, as a fresh array.
        public static byte[] DeObfuscate(byte[] data, int[] order, int key) => (byte[])data.Clone();
    }
}
