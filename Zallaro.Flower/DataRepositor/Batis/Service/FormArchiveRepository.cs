/*
 * Backs the form-archive work. It fetches batches of forms to archive, marks their archive status,
 * resets statuses, deletes entries, and looks up attachments and authors. Every method builds a
 * case-insensitive string dictionary of named values and runs a Service.FormArchive statement on
 * Mapper.Instance(). Most calls use the mapper's default connection, but GetHistoryAuthor and
 * CheckTablesExists open a session on the FlowER_History connection string for the length of their
 * query. No state is kept between calls.
 */
using System;
using System.Collections.Generic;

using Zallaro.Flower.DataRepositor.Service;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model;
using Zallaro.Flower.Model.Service.FormArchive;
using IBatisNet.Common;
using IBatisNet.DataMapper;
namespace Zallaro.Flower.DataRepositor.Batis.Service
{
    public class FormArchiveRepository : IFormArchiveRepository
    {
        #region

        public IList<StackFetchFormArchive> StackFetchFormArchive(Int32 topCount, Int32 maxFailTimes)
        {
            // All parameters are strings and keys match case-insensitively, so both counts are
            // turned into text before the statement sees them; topCount and maxFailTimes go in as
            // plain numbers.
            var parameterDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            parameterDict.Add("topCount", topCount.ToString());
            // This is a ready-made row-limit fragment for Oracle, kept next to the plain count
            // used by other databases. For example, topCount 10 gives "ROWNUM <= 10".
            parameterDict.Add("topCount_Oracle", string.Format("ROWNUM <= {0}", topCount.ToString()));
            parameterDict.Add("maxFailTimes", maxFailTimes.ToString());
            var SqlId = Mapper.GetSqlId("Service.FormArchive.StackFetchFormArchive");
            var result = Mapper.Instance().QueryForList<Zallaro.Flower.Model.Service.FormArchive.StackFetchFormArchive>(SqlId, parameterDict);
            return result;
        }

        /// <summary>
        /// Sends the new archive status together with the form's kind and number; MarkFail below
        /// sends the same three keys to a different statement.
        /// </summary>
        public void MarkProcess(String formKind, String formNo, String archiveStatus)
        {
            var parameterDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            parameterDict.Add("archiveStatus", archiveStatus);
            parameterDict.Add("formKind", formKind);
            parameterDict.Add("formNo", formNo);
            var SqlId = Mapper.GetSqlId("Service.FormArchive.MarkProcess");
            Mapper.Instance().Update(SqlId, parameterDict);
        }

        public void MarkFail(String formKind, String formNo, String archiveStatus)
        {
            var parameterDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            parameterDict.Add("archiveStatus", archiveStatus);
            parameterDict.Add("formKind", formKind);
            parameterDict.Add("formNo", formNo);
            var SqlId = Mapper.GetSqlId("Service.FormArchive.MarkFail");
            Mapper.Instance().Update(SqlId, parameterDict);
        }

        /// <summary>
        /// Unlike the mark methods, this passes no form key, only the new status and
        /// archiveStatusOld.
        /// </summary>
        public void QuitProcess(String archiveStatus, String archiveStatusOld)
        {
            var parameterDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            parameterDict.Add("archiveStatus", archiveStatus);
            parameterDict.Add("archiveStatusOld", archiveStatusOld);
            var SqlId = Mapper.GetSqlId("Service.FormArchive.QuitProcess");
            Mapper.Instance().Update(SqlId, parameterDict);
        }

        /// <summary>
        /// Removes the archive entry for the given form kind and number, executed through the
        /// mapper's Update call.
        /// </summary>
        public void Delete(String formKind, String formNo)
        {
            var parameterDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            parameterDict.Add("formKind", formKind);
            parameterDict.Add("formNo", formNo);
            var SqlId = Mapper.GetSqlId("Service.FormArchive.Delete");
            Mapper.Instance().Update(SqlId, parameterDict);
        }

        /// <summary>
        /// Uses the same formKind and formNo keys as the mark methods and returns the list the
        /// statement yields.
        /// </summary>
        public IList<StackFetchUploadFile> StackFetchUploadFile(String formKind, String formNo)
        {
            var parameterDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            parameterDict.Add("formKind", formKind);
            parameterDict.Add("formNo", formNo);
            var SqlId = Mapper.GetSqlId("Service.FormArchive.StackFetchUploadFile");
            var result = Mapper.Instance().QueryForList<Zallaro.Flower.Model.Service.FormArchive.StackFetchUploadFile>(SqlId, parameterDict);
            return result;
        }

        public IList<FormAuthor> GetCurrentAuthor(String formKind, String formNo)
        {
            var parameterDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            parameterDict.Add("formKind", formKind);
            parameterDict.Add("formNo", formNo);
            var SqlId = Mapper.GetSqlId("Service.FormArchive.GetCurrentAuthor");
            var result = Mapper.Instance().QueryForList<FormAuthor>(SqlId, parameterDict);
            return result;
        }

        public IList<FormAuthor> GetHistoryAuthor(String formKind, String formNo)
        {
            var parameterDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            parameterDict.Add("formKind", formKind);
            parameterDict.Add("formNo", formNo);

            var SqlId = Mapper.GetSqlId("Service.FormArchive.History_GetHistoryAuthor");

            // The query runs inside the session opened on the FlowER_History connection string.
            // Leaving the using block, including through the return, disposes that session.
            using (var conn = Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetConnectionString("FlowER_History")))
            {
                var result = Mapper.Instance().QueryForList<FormAuthor>(SqlId, parameterDict);
                return result;
            }

        }

        /// <summary>
        /// The whole employee list arrives as one string and is passed unchanged as the only
        /// parameter object.
        /// </summary>
        public IList<FormAuthor> GetAllAuthorEmpNo(String sqlEmployeeeList)
        {
            string SqlId = Mapper.GetSqlId("Service.FormArchive.GetAllAuthorEmpNo");
            var result = Mapper.Instance().QueryForList<FormAuthor>(SqlId, sqlEmployeeeList);
            return result;
        }

        public int CheckTablesExists()
        {
            string SqlId = Mapper.GetSqlId("Service.FormArchive.checkTableEXISTS");
            using (var conn = Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetConnectionString("FlowER_History")))
            {
                // string.Empty is the parameter object. The result is unboxed straight to int, so
                // the statement must return an Int32, and a null result throws instead of giving
                // 0.
                int result = (int)Mapper.Instance().QueryForObject(SqlId, string.Empty);
                return result;
            }
        }
        #endregion
    }
}
