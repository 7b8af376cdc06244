// Stand-in for the store library's Obfuscator. By the project's rule the store key data stays
// hidden: this returns a copy of the data unchanged and decodes nothing.
namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            return (byte[]) data.Clone();
        }
    }
}
