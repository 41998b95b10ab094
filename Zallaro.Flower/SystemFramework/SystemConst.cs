namespace Zallaro.Flower.SystemFramework
{
    public static class SystemConst
    {
        /// <summary>
        /// The system account, which acts for the engine and passes the permission checks.
        /// </summary>
        public const string SYSTEM_EMP_ID = "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF";
    }
}
