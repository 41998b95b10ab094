/*
 * Maps customer authorization records to named SQL statements in the "SolutionPack" namespace.
 * Each statement id is resolved through Mapper.GetSqlId and run on the shared Mapper.Instance().
 * Queries take a CustomerAuthorizeInfo as the parameter object and return a list of the same type.
 * Writes that carry more than one object wrap them in a Hashtable under the key
 * "CustomerAuthorizeInfoList" for the mapped statement to read.
 */
using System.Collections;
using System.Collections.Generic;

using Zallaro.Flower.DataRepositor.SolutionPack;
using Zallaro.Flower.Model.SolutionPack;

namespace Zallaro.Flower.DataRepositor.Batis.SolutionPack
{
    public class CustomerAuthorizeRepository : ICustomerAuthorizeRepository
    {
        public IList<CustomerAuthorizeInfo> Select(CustomerAuthorizeInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.SelectCustomerAuthorize");
            return DBUtility.Database.Mapper.Instance().QueryForList<CustomerAuthorizeInfo>(sqlmap, info);
        }

        public IList<CustomerAuthorizeInfo> FuzzySelect(CustomerAuthorizeInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.FuzzySelectCustomerAuthorize");
            return DBUtility.Database.Mapper.Instance().QueryForList<CustomerAuthorizeInfo>(sqlmap, info);
        }

        public void Insert(CustomerAuthorizeInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.InsertCustomerAuthorize");
            DBUtility.Database.Mapper.Instance().Insert(sqlmap, info);
        }

        /// <summary>
        /// Replaces a group of authorizations: it first deletes rows matching the first item's
        /// SolutionPack, Type and Operate, then inserts the whole list. Only the first item's three
        /// values drive the delete, so items with other values are inserted without their old rows
        /// being removed. An empty list throws ArgumentOutOfRangeException at infoList[0] before
        /// any SQL runs.
        /// </summary>
        public void BatchInsert(List<CustomerAuthorizeInfo> infoList)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("CustomerAuthorizeInfoList", infoList);
            CustomerAuthorizeInfo deleteInfo = new CustomerAuthorizeInfo();
            deleteInfo.SolutionPack = infoList[0].SolutionPack;
            deleteInfo.Type = infoList[0].Type;
            deleteInfo.Operate = infoList[0].Operate;
            // The delete has to come before the insert, or the rows just inserted would match the
            // same filter and be removed.
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.DeleteCustomerAuthorize");
            DBUtility.Database.Mapper.Instance().Delete(sqlmap, deleteInfo);
            sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.BatchInsertCustomerAuthorize");
            DBUtility.Database.Mapper.Instance().Insert(sqlmap, hashtable);
        }
        public void Delete(CustomerAuthorizeInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.DeleteCustomerAuthorize");
            DBUtility.Database.Mapper.Instance().Delete(sqlmap, info);
        }

        /// <summary>
        /// Packs the new values and the filter into one list, with info at index 0 and whereInfo at
        /// index 1, under the same key that BatchInsert uses. The mapped statement receives them in
        /// that order.
        /// </summary>
        public void Update(CustomerAuthorizeInfo info, CustomerAuthorizeInfo whereInfo)
        {
            Hashtable ht = new Hashtable();
            List<CustomerAuthorizeInfo> list = new List<CustomerAuthorizeInfo>();
            list.Add(info);
            list.Add(whereInfo);
            ht.Add("CustomerAuthorizeInfoList", list);
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.UpdateCustomerAuthorize");
            DBUtility.Database.Mapper.Instance().Update(sqlmap, ht);
        }
        public IList<CustomerAuthorizeInfo> SelectForEmployee(CustomerAuthorizeInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.SelectCustomerAuthorizeForEmployee");
            return DBUtility.Database.Mapper.Instance().QueryForList<CustomerAuthorizeInfo>(sqlmap, info);
        }
    }
}
