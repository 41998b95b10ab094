namespace Zallaro.Flower.Model.SolutionPack
{
    /// <summary>
    /// A customer's storage quota (CUSTOMER_SPACE); UsedPercent is a whole percentage.
    /// </summary>
    public class CustomerSpaceInfo
    {
        public string CustomerID { get; set; }

        public decimal TotalSpaceSize { get; set; }

        public decimal UsedSpaceSize { get; set; }

        public decimal FreeSpaceSize { get; set; }

        public decimal UsedPercent { get; set; }
    }
}
