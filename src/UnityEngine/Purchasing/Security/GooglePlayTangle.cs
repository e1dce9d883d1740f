/*
 * Same layout as AppleTangle, but for Google Play: Data() passes the embedded bytes, order table
 * and key to the same helper, and ProcessPurchase gives the result to CrossPlatformValidator as
 * its first argument.
 */
using System;
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        // [RTSET]
        private static byte[] data = System.Convert.FromBase64String("d/T69cV39P/3d/T09WQIyrMfb5gXIOKYCNPqzMS3tqPsIQCifWnTVC9aFeN/dJ0AafYRWph0+eEad8QUCF8kfHz7/QVASjui25YmYcIFRwUUEz3bB5CYO+X3/jh7uWnakACEV4MJaUfdDgxYvXrWnBOxH5xyd1OFgdFJ2zV638PpcAy8t52vVBz7byGpNcboUpziDWkkdctSrWgo/S5bLqXu1HdVYVaGxfMeMN9D7Y2LjIejNYGCNZbZnflpqA1krQvzBLzeISfjEWJSTr5ltz1TVXlKXb7fQsGkyLMgM7UctJSBa1JCPosNjqh7ZpD9+RugShijzvtHXqYzHFZsP1FRnJjFd/TXxfjz/N9zvXMC+PT09PD19ht+WIWODXVdAvf29PX0");
        private static int[] order = new int[] { 1,5,2,11,4,6,13,8,11,11,10,12,12,13,14 };
        private static int key = 245;
            
        public static byte[] Data() {
        	return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
