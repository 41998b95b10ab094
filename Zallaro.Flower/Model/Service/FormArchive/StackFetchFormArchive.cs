namespace Zallaro.Flower.Model.Service.FormArchive
{
    /// <summary>
    /// A form waiting to be archived (FM_FORM_ARCHIVE).
    /// </summary>
    public class StackFetchFormArchive
    {
        public string FormKind { get; set; }

        public string FormNo { get; set; }

        public string ArchiveStatus { get; set; }

        public int FailTimes { get; set; }
    }
}
