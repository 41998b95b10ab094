namespace Zallaro.Flower.SystemFramework
{
    /// <summary>
    /// Decrypts the stored connection strings, with the framework's EncryptHelper.
    /// </summary>
    public static class DBSecuritHelper
    {
        public static string DecryptString(string cipherText)
        {
            return SydaDor.GAIA.EncryptHelper.DecryptString(cipherText);
        }
    }
}
