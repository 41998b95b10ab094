namespace Zallaro.Flower.Model.Service.FormArchive
{
    /// <summary>
    /// A file uploaded to a form (FM_UPLOAD_FILE).
    /// </summary>
    public class StackFetchUploadFile
    {
        public string FileName { get; set; }

        public string FilePath { get; set; }
    }
}
