/*
 * Declares the data steps of form archiving. It fetches a batch of queued forms, bounded by a
 * count and a failure limit. It marks forms as in process or failed, resets a status, deletes
 * entries, and reads each form's uploaded files and authors.
 */
using System.Collections.Generic;
using Zallaro.Flower.Model.Service.FormArchive;

namespace Zallaro.Flower.DataRepositor.Service
{
    /// <summary>
    /// Form archiving jobs; the Batis implementation is FormArchiveRepository.
    /// </summary>
    public interface IFormArchiveRepository
    {
        IList<StackFetchFormArchive> StackFetchFormArchive(int topCount, int maxFailTimes);

        void MarkProcess(string formKind, string formNo, string archiveStatus);

        void MarkFail(string formKind, string formNo, string archiveStatus);

        void QuitProcess(string archiveStatus, string archiveStatusOld);

        void Delete(string formKind, string formNo);

        IList<StackFetchUploadFile> StackFetchUploadFile(string formKind, string formNo);

        IList<FormAuthor> GetCurrentAuthor(string formKind, string formNo);

        IList<FormAuthor> GetHistoryAuthor(string formKind, string formNo);

        /// <summary>
        /// Takes the employee list as one string, not as a collection.
        /// </summary>
        IList<FormAuthor> GetAllAuthorEmpNo(string sqlEmployeeeList);

        /// <summary>
        /// Returns an int count, not a bool.
        /// </summary>
        int CheckTablesExists();
    }
}
