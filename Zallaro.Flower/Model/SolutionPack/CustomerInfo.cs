namespace Zallaro.Flower.Model.SolutionPack
{
    /// <summary>
    /// A customer of the online edition (CUSTOMER). Active is "Y" or "N".
    /// </summary>
    public class CustomerInfo
    {
        public string CustomerID { get; set; }

        public string CustomerName { get; set; }

        public string Active { get; set; }
    }
}
