namespace Zallaro.Flower.Model.Form
{
    /// <summary>
    /// A table of a form's design (FM_DESIGN_TABLE), its label in the asked language.
    /// </summary>
    public class FormTableInfo
    {
        public string FormKind { get; set; }

        public string TableName { get; set; }

        public string TableLabel { get; set; }

        public string TableType { get; set; }
    }
}
