/*
 * Fetches the table definitions for one form kind in one language. The two strings go into a
 * Hashtable, which is wrapped together with the current database type in a BatisQueryParam and
 * passed to Form.SelectByFormKind.
 */
using System.Collections.Generic;
using IBatisNet.Common;
using IBatisNet.DataMapper;
using Zallaro.Flower.DataRepositor.Form;
using Zallaro.Flower.Model.Form;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model;
using Zallaro.Flower.SystemFramework;
using System.Collections;

namespace Zallaro.Flower.DataRepositor.Batis.Form
{
    public class FormTableRepository : IFormTableRepository
    {
        public IList<FormTableInfo> Select(string p_FormKind, string p_LanguageType)
        {
            Hashtable hashTable = new Hashtable();
            hashTable.Add("FormKind", p_FormKind);
            hashTable.Add("LanguageType", p_LanguageType);

            var sqlId = Mapper.GetSqlId("Form.SelectByFormKind");

            // Data holds the filter values and CurrentDatabaseType names the database in use. The
            // statement reads both from this single parameter object.
            var parameter = new BatisQueryParam<Hashtable>
            {
                Data = hashTable,
                CurrentDatabaseType = Mapper.CurrentDataBaseType
            };

            var result = Mapper.Instance().QueryForList<FormTableInfo>(sqlId, parameter);
            return result;
        }
    }
}
