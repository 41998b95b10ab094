namespace Zallaro.Flower.UtilityShell
{
    /// <summary>
    /// Makes the default implementations the facades wire in (repositories and the like).
    /// </summary>
    public static class FactoryHelper
    {
        public static T Create<T>() where T : new()
        {
            return new T();
        }
    }
}
