namespace Zallaro.Flower.Model.Form
{
    /// <summary>
    /// A form kind (FM_FORM_LIST) and the solution pack it belongs to, if any.
    /// </summary>
    public class FormListInfo
    {
        public string FormKind { get; set; }

        public string FormName { get; set; }

        public string SolutionPack { get; set; }
    }
}
