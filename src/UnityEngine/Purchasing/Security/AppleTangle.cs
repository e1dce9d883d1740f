/*
 * Holds Apple receipt-validation data as a base64-encoded byte string together with an integer
 * order table and a key. The byte string is decoded from base64 when the static fields are
 * initialized. Data() passes all three fields to a helper in the same namespace and returns its
 * result, which ProcessPurchase gives to CrossPlatformValidator as the Apple input. The three
 * fields only work together and are used nowhere else in this class.
 */
using System;
namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        // [RTSET]
        private static byte[] data = System.Convert.FromBase64String("W0hKXUBKTAlaXUhdTERMR11aBxnwH1bornzwjrCQG2vS8fxYt1eIe0tFTAlaXUhHTUhbTQldTFtEWglIqT0C+UBuvV8g191CpAdpj95uZFaYGXHFcy0bpUGapjT3TFrWTndMlV5eB0hZWUVMB0pGRAZIWVlFTEpIDxkNLyp8LSI6NGhZWUVMCWpMW12mWqhJ7zJyIAa7m9FtYdlJEbc83BwbGB0ZGh9zPiQaHBkbGRAbGB0ZGastkhmrKoqJKisoKysoKxkkLyCiMKD30GJF3C6CCxkrwTEX0Xkg+ia0FNoCYAEz4dfnnJAn8Hc1/+IUR00JSkZHTUBdQEZHWglGTwlcWkxdQUZbQF1QGD8ZPS8qfC0qOiRoWQdpj95uZFYhdxk2Lyp8NAotMRk/4DBb3HQn/FZ2stsMKpN8pmR0JNi8t1MljW6icv0/Hhri7SZk5z1A+J4ylLprDTsD7iY0n2S1d0rhYqk+H7BlBFGexKWy9dpesttf+14ZZuhg8V+2Gj1MiF694AQrKigpKIqrKC0vOit8ehg6GTgvKnwtIzojaFlZ6UoaXt4TLgV/wvMmCCfzk1owZpwsKSqrKCYpGasoIyurKCgpzbiAIFMZqyhfGScvKnw0Jigo1i0tKisocI4sIFU+aX84N136nqIKEm6K/EYJamgZqygLGSQvIAOvYa/eJCgoKFAJSFpaXERMWglISkpMWV1IR0pMIQIvKCwsLisoPzdBXV1ZWhMGBl42rKqsMrAUbh7bgLJppwX9mLk78VZogbHQ+ONPtQ1COPmKks0yA+o2IXcZqyg4Lyp8NAktqyghGasoLRkaH3MZSxgiGSAvKnwtLzorfHoYOi7FVBCqonoJ+hHtmJazZiNC1gLVJC8gA69hr94kKCgsLCkqqygoKXVsVzZlQnm/aKDtXUsiOaporhqjqBQPTgmjGkPeJKvm98KKBtB6Q3JNCUhHTQlKTFtdQE9ASkhdQEZHCVkGGajqLyECLygsLC4rKxmonzOomkBPQEpIXUBGRwloXF1BRltAXVAYXUBPQEpIXUwJS1AJSEdQCVlIW10JRk8JXUFMCV1BTEcJSFlZRUBKSKsoKS8gA69hr95KTSwoGajbGQMvA69hr94kKCgsLCkZSxgiGSAvKnxZRUwJakxbXUBPQEpIXUBGRwloXJwThN0mJym7IpgIPwdd/BUk8ks/NrjyN255wizEd1CtBMIfi35lfMV7TEVASEdKTAlGRwldQUBaCUpMW5fdWrLH+00m4lBmHfGLF9BR1kLhLxkmLyp8NDooKNYtLBkqKCjWGTQ/GT0vKnwtKjokaFlZRUwJe0ZGXS8qfDQnLT8tPQL5QG69XyDX3UKkGTgvKnwtIzojaFlZRUwJYEdKBxiCili7bnp86IYGaJrR0spZ5M+KZU0cCjxiPHA0mr3e37W35nmT6HF5gfVXCxzjDPzwJv9C/YsNCjjeiIVZRUwJe0ZGXQlqaBk3PiQZHxkdG06mIZ0J3uKFBQlGWZ8WKBmlnmrmBQlKTFtdQE9ASkhdTAlZRkVASlANy8L4nln2JmzIDuPYRFHEzpw+PkVMCWBHSgcYDxkNLyp8LSI6NGhZeYOj/PPN1fkgLh6ZXFwI");
        /// <summary>
        /// Passed to the helper unchanged, along with key; neither is used anywhere else here.
        /// </summary>
        private static int[] order = new int[] { 46,58,42,32,26,36,10,55,55,46,16,22,43,36,31,19,18,59,48,27,42,57,31,28,52,36,40,35,49,59,33,55,51,47,36,56,45,37,55,39,41,45,58,45,49,56,55,50,59,56,50,55,52,58,54,59,57,57,58,59,60 };
        private static int key = 41;
            
        /// <summary>
        /// Runs the helper on each call, and ProcessPurchase calls it each time it builds a
        /// validator.
        /// </summary>
        public static byte[] Data() {
        	return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
