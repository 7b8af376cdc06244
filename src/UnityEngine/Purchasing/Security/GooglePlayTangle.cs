/*
 * Follows the same layout as AppleTangle: a Base64 payload, an order array and a key, which Data
 * passes to the same static helper, returning null only if IsPopulated is false.
 */
using System;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        public static byte[] Data() {
        	if (!IsPopulated) {
        	    return null;
            }
            return Obfuscator.DeObfuscate(data, order, key);
        }
        private static byte[] data = System.Convert.FromBase64String("0GWPpgmlfTYt0SLpFwLDS+9e6RAE2b916nc1UiLqwSzxpZpssBW1KZcbtkYW/50Gp7H5qvaSO89ZiY77nRc8vyGtKtF5iyt9Bn0mip1vBG/sHopARPtvf+85CBj/F0VKQ7ZHmr4Mj6y+g4iHpAjGCHmDj4+Pi46NDI+Bjr4Mj4SMDI+PjjokpdB/29GC9zrASUMAyP+5utTK15LFoONdVTSKgxSHYbpX3KzanVoc7Y9EfXGsRDFwP3WkTATKkSgVMdYRLTeltItgcgbEl+l9Ze1AouFxP6+z+AodYiReNlI8PVPxmvqiqK+ipF2/G66rkVZ0HV10L2Q8A0zb0Hc/WPJNtnzEo+U1QPgSspdmmMF/2fAer6c0eTrfMVMbwwIGa4yNj46P");
        /// <summary>
        /// Each class passes only its own data, order and key, so these three fields belong
        /// together.
        /// </summary>
        private static int[] order = new int[] { 10,11,12,6,6,10,11,8,8,9,12,12,12,13,14 };
        private static int key = 142;

        public static readonly bool IsPopulated = true;
    }
}
