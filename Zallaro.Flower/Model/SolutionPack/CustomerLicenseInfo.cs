namespace Zallaro.Flower.Model.SolutionPack
{
    /// <summary>
    /// A customer's licence of a solution pack (CUSTOMER_LICENSE); PackName comes from
    /// SOLUTION_PACK.
    /// </summary>
    public class CustomerLicenseInfo
    {
        public string CustomerID { get; set; }

        public string SolutionPack { get; set; }

        public string PackName { get; set; }

        public string Status { get; set; }

        public System.DateTime? StartDate { get; set; }

        public System.DateTime? EndDate { get; set; }

        public string IsvService { get; set; }
    }
}
