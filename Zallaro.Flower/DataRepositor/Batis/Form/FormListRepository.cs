/*
 * Stores and queries form-list entries with iBATIS statements named under Form. Select and
 * FuzzySelect pass the FormListInfo as the filter, and Insert and Delete pass it as the row.
 * BatchInsert and Update put a list into a Hashtable under FormListInfoList. Nothing is cached
 * between calls, and all work runs on the mapper's default connection.
 */
using System.Collections.Generic;
using IBatisNet.Common;
using IBatisNet.DataMapper;
using Zallaro.Flower.DataRepositor.Form;
using Zallaro.Flower.Model.Form;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model;
using System.Collections;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.DataRepositor.Batis.Form
{
    public class FormListRepository : IFormListRepository
    {
        #region 构造函数
        public FormListRepository()
        {
        }
        #endregion

        #region IFormListRepository成员

        public IList<FormListInfo> Select(FormListInfo info)
        {
            string sqlId = Mapper.GetSqlId("Form.SelectFormList");
            return Mapper.Instance().QueryForList<FormListInfo>(sqlId, info);
        }

        public IList<FormListInfo> FuzzySelect(FormListInfo info)
        {
            string sqlId = Mapper.GetSqlId("Form.FuzzySelectFormList");
            return Mapper.Instance().QueryForList<FormListInfo>(sqlId, info);
        }

        public void Insert(FormListInfo info)
        {
            string sqlId = Mapper.GetSqlId("Form.InsertFormList");
            Mapper.Instance().Insert(sqlId, info);
        }

        public void BatchInsert(List<FormListInfo> infoList)
        {
            // One Insert call sends the whole list, which the statement finds by the
            // FormListInfoList key.
            Hashtable hashTable = new Hashtable();
            hashTable.Add("FormListInfoList", infoList);
            string sqlId = Mapper.GetSqlId("Form.BatchInsertFormList");
            Mapper.Instance().Insert(sqlId, hashTable);
        }

        public void Delete(FormListInfo info)
        {
            string sqlId = Mapper.GetSqlId("Form.DeleteFormList");
            Mapper.Instance().Delete(sqlId, info);
        }

        public void Update(FormListInfo info, FormListInfo whereInfo)
        {
            // The two-item list holds the new values first and the condition second, so the order
            // of the arguments decides which row is changed and what it becomes.
            Hashtable hashTable = new Hashtable();
            List<FormListInfo> infoList = new List<FormListInfo>();
            infoList.Add(info);
            infoList.Add(whereInfo);
            hashTable.Add("FormListInfoList", infoList);
            string sqlId = Mapper.GetSqlId("Form.UpdateFormList");
            Mapper.Instance().Update(sqlId, hashTable);
        }

        #endregion
    }
}
