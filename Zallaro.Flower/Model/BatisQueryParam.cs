namespace Zallaro.Flower.Model
{
    /// <summary>
    /// A statement parameter that carries the current database type and language beside its
    /// data, so a map can branch on them.
    /// </summary>
    public class BatisQueryParam<T>
    {
        public T Data { get; set; }

        public string CurrentDatabaseType { get; set; }

        public string LanguageType { get; set; }
    }
}
