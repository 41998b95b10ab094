namespace Zallaro.Flower.Model.SolutionPack
{
    /// <summary>
    /// A right on a solution pack (CUSTOMER_AUTHORIZE): Type "EMPLOYEE" with the employee id as
    /// Value and Operate "USE" lets that employee use the pack's forms.
    /// </summary>
    public class CustomerAuthorizeInfo
    {
        public string SolutionPack { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }

        public string Operate { get; set; }
    }
}
