// Stand-in for Unity IAP (UnityEngine.Purchasing): the store is not reached. A purchase button asks it for its
// product and it answers unpaid; only a test's own call (AnswerPaid, internal to the tests) makes it answer paid.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PaymentDeclined }

    public class Product
    {
        public string id;
    }

    public static class Store
    {
        static bool paid;
        internal static void AnswerPaid(bool value) { paid = value; }

        internal static bool Purchase(Product product)
        {
            System.Console.WriteLine("store: " + product.id + (paid ? " paid" : " not paid"));
            return paid;
        }
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();
        public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new UnityEvent<Product, PurchaseFailureReason>();

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
        }

        public void PurchaseProduct()
        {
            var product = new Product { id = productId };
            if (Store.Purchase(product))
                onPurchaseComplete.Invoke(product);
            else
                onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
