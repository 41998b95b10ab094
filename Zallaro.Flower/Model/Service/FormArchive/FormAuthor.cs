namespace Zallaro.Flower.Model.Service.FormArchive
{
    /// <summary>
    /// An employee who took part in a form: its applicant, filler or an approver.
    /// </summary>
    public class FormAuthor
    {
        public string EmpID { get; set; }

        public string EmpNo { get; set; }
    }
}
