/*
 * Defines the participant models that turn a model-definition id into an ApproverList for one
 * form. Each model receives the form kind and number in its constructor and uses a
 * participant-model data-access object for its queries. Every model offers two GetApprover
 * overloads: the one-argument form starts from the definition alone, and the two-argument form
 * also receives the approvers found by the previous link of a chain. MDAmount looks up approvers
 * by form person, amount and currency, and MDAppTable reads rows returned for the definition.
 * MDField reads ids stored in a form field, MDFormPerson returns the applyer, the filler or their
 * department, and MDDeptManager maps department ids to their managers.
 */
using System.Collections;

using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.ApproveModel;
using Zallaro.Flower.SystemFramework.Table;
using DB = Zallaro.Flower.DataAccessLayer.Engine;

namespace Zallaro.Flower.Participant.ParticipantModel
{
    /// <summary>
    /// IParticipantModel ,参与者模型的集合
    /// </summary>
    public abstract class FMModel
    {
        /// <summary>
        /// Form kind and form number shared by subclasses. The data-access object is created once
        /// per model and reused for every query it makes.
        /// </summary>
        protected string m_strFormKind;
        protected int m_intFormNo;
        protected DB.ParticipantModel m_ParticipantModeDal;
        /// <summary>
        /// 得到参与者列表
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <returns></returns>
        public abstract ApproverList GetApprover(string p_strModelDefineId);
        /// <summary>
        /// Overload for a later link of a chain, with listSource holding the previous link's
        /// approvers. MDAmount and MDDeptManager read its ApproverId values, MDAppTable and MDField
        /// ignore it, and MDFormPerson returns an empty list.
        /// </summary>
        public abstract ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource);

        /// <summary>
        /// 构造函数，在其中设置表单类型以及单据单号
        /// </summary>
        public FMModel(string p_strFormKind, int p_intFormNo)
        {
            this.m_strFormKind = p_strFormKind;
            this.m_intFormNo = p_intFormNo;
            this.m_ParticipantModeDal = new DB.ParticipantModel();
        }
    }
    /// <summary>
    /// MD_AMOUNT(Model Define Amount 审核金额模型定义表)的数据
    /// </summary>
    public class MDAmount : FMModel
    {
        /// <summary>
        /// IS_APPLYER value that turns the applyer flag on. It is compared exactly, so "y", "" or
        /// null all count as false.
        /// </summary>
        private const string ALLOW_APPLYER_IS_APPROVER = "Y";

        public MDAmount(string p_strFormKind, int p_intFormNo)
            : base(p_strFormKind, p_intFormNo)
        {
        }

        /// <summary>
        /// 取得参与者列表
        /// </summary>
        public override ApproverList GetApprover(string p_strModelDefineId)
        {
            // Reads only the first row of the first table of the amount record; a null definition
            // id or no rows give an empty list.
            ApproverList list = new ApproverList();
            if (p_strModelDefineId == null)
            {
                return list;
            }
            ////通过p_strModelDefine找到MDAmount表中的一条记录
            System.Data.DataSet sd = this.m_ParticipantModeDal.GetMDAmount(p_strModelDefineId);
            if (sd == null)
            {
                return list;
            }
            System.Data.DataTableCollection List = sd.Tables;
            if (List == null)
            {
                return list;
            }
            int rowCount = List[0].Rows.Count;
            if (rowCount == 0)
            {
                return list;
            }
            try
            {
                // The source id names which person on the form starts the lookup, and LevelSource
                // resolves it to an id.
                string sourceId = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.SOURCE_ID);
                string fieldName = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.FIELD_NAME);
                string tableName = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.TABLE_NAME);
                string isApplyer = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.IS_APPLYER);
                int classId = TableFieldsHelper.GetIntValue(List, 0, 0, FM_MDAmount.CLASS_ID, -1);
                string currencyFieldName = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.CURRENCY_FIELD_NAME);
                string currencyTableName = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.CURRENCY_TABLE_NAME);
                ////得到单据上相应的签核申请人
                IList listSourceList = this.LevelSource(sourceId);
                // LevelSource yields at most one id, so this loop runs zero times or once.
                int levelCount = listSourceList.Count;
                for (int p_i = 0; p_i < levelCount; p_i++)
                {
                    string strLevelSource = (string)listSourceList[p_i];
                    // Amount and currency are read from the form fields named by the record,
                    // queried again on each pass.
                    IList listAMApprover = AMGetApprover.GetApprover(strLevelSource, this.m_strFormKind, GetMoneyAmount(tableName, fieldName), this.ApproveLevelIsApplyer(isApplyer), classId, GetMoneyCurrency(currencyTableName, currencyFieldName));
                    // Returning here gives an empty list, since nothing has been added on the only
                    // pass.
                    if (listAMApprover.Count == 0)
                    {
                        return list;
                    }


                    ////从专用签核列表中获取签核人
                    int AMApproverCount;
                    AMApprover approver;

                    for (AMApproverCount = 0; AMApproverCount < listAMApprover.Count; AMApproverCount++)
                    {
                        // Each AMApprover supplies its id and name through AMEmployee, plus its
                        // level name and sequence. AddBySerial appends, so order follows
                        // AMGetApprover's result.
                        approver = (AMApprover)listAMApprover[AMApproverCount];
                        ////最终获取签核人
                        list.AddBySerial(new Approver(((AMEmployee)approver).ID, ((AMEmployee)approver).EmpName, approver.LevelName, approver.Sequence));
                    }
                }
            }
            catch
            {
                throw;
            }
            return list;
        }

        /// <summary>
        /// 取得参与者列表
        /// </summary>
        public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
        {
            // Reads the record the same way as the one-argument overload, but the starting ids
            // come from listSource instead of the form.
            ApproverList list = new ApproverList();
            if (p_strModelDefineId == null)
            {
                return list;
            }
            ////通过p_strModelDefine找到MDAmount表中的一条记录
            System.Data.DataSet sd = this.m_ParticipantModeDal.GetMDAmount(p_strModelDefineId);
            if (sd == null)
            {
                return list;
            }
            System.Data.DataTableCollection List = sd.Tables;
            if (List == null)
            {
                return list;
            }
            int rowCount = List[0].Rows.Count;
            if (rowCount == 0)
            {
                return list;
            }
            try
            {
                string sourceId = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.SOURCE_ID);
                string fieldName = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.FIELD_NAME);
                string tableName = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.TABLE_NAME);
                string isApplyer = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.IS_APPLYER);
                int classId = TableFieldsHelper.GetIntValue(List, 0, 0, FM_MDAmount.CLASS_ID, -1);
                string currencyFieldName = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.CURRENCY_FIELD_NAME);
                string currencyTableName = TableFieldsHelper.GetStringValue(List, 0, 0, FM_MDAmount.CURRENCY_TABLE_NAME);
                // listSource must not be null. Each previous approver id is a separate starting
                // point, and results are concatenated in source order.
                int levelCount = listSource.Count;
                for (int p_i = 0; p_i < levelCount; p_i++)
                {
                    string strLevelSource = listSource[p_i].ApproverId;
                    IList listAMApprover = AMGetApprover.GetApprover(strLevelSource, this.m_strFormKind, GetMoneyAmount(tableName, fieldName), this.ApproveLevelIsApplyer(isApplyer), classId, GetMoneyCurrency(currencyTableName, currencyFieldName));
                    // A source with no approvers is skipped rather than ending the method, unlike
                    // the one-argument overload.
                    if (listAMApprover.Count == 0)
                    {
                        continue;
                    }


                    ////从专用签核列表中获取签核人
                    int AMApproverCount;
                    AMApprover approver;

                    for (AMApproverCount = 0; AMApproverCount < listAMApprover.Count; AMApproverCount++)
                    {
                        approver = (AMApprover)listAMApprover[AMApproverCount];
                        ////最终获取签核人
                        list.AddBySerial(new Approver(((AMEmployee)approver).ID, ((AMEmployee)approver).EmpName, approver.LevelName, approver.Sequence));
                    }
                }
            }
            catch
            {
                throw;
            }
            return list;
        }

        ////以FORM根据p_strSourceId取得签核人
        /// <summary>
        /// 在单据上发起签核申请的人员列表
        /// </summary>
        /// <returns></returns>
        private IList LevelSource(string strSourceId)
        {
            // Returns a one-item list with the form's applyer or filler id when strSourceId is
            // APPLYER or FILLER. Any other id makes GetFormPerson return an empty string, which is
            // not added, so the list stays empty.
            System.Collections.ArrayList aryList = new System.Collections.ArrayList();
            ////直接获取单据上的申请人，在FORM中获取
            MDFormPerson p = new MDFormPerson(this.m_strFormKind, this.m_intFormNo);
            string strSource = p.GetFormPerson(strSourceId);
            if (strSource != string.Empty)
            {
                aryList.Add(strSource);
            }
            return aryList;
        }
        private bool ApproveLevelIsApplyer(string p_strIsApplyer)
        {
            if (p_strIsApplyer == ALLOW_APPLYER_IS_APPROVER)
            {
                return true;
            }
            return false;
        }
        ////得到某个字段的金额
        private float GetMoneyAmount(string p_strTableName, string p_strFieldName)
        {
            // Converts the form's amount field to float according to the column's database type.
            float flmoney = 0;
            ////设置字段类型的基数，以避免同一个表中相同的字段有不同的类型
            int indexFieldType = 0;
            // The value is taken from row 0 of the first table; "No record." is raised only when
            // the result has no tables at all.
            System.Data.DataSet sd = this.m_ParticipantModeDal.GetFieldValue(p_strTableName, p_strFieldName, this.m_intFormNo);
            System.Data.DataTableCollection si = sd.Tables;
            int count = si.Count;
            if (count == 0)
            {
                throw new System.ApplicationException("No record.");
            }
            // Type names are upper-cased and folded into STRING, INTEGER or FLOAT. For example,
            // "nvarchar" becomes STRING and "decimal" becomes FLOAT, while a type such as DATETIME
            // matches none of them.
            string fieldType = this.GetFieldType(this.m_strFormKind, p_strFieldName, p_strTableName).ToUpper();
            switch (fieldType)
            {
                case "CHAR":
                case "NCHAR":
                case "VARCHAR":
                case "NVARCHAR":
                case "VARCHAR2":
                case "NVARCHAR2":
                    fieldType = "STRING";
                    break;
                case "INT":
                case "BIGINT":
                case "SMALLINT":
                case "TINYINT":
                    fieldType = "INTEGER";
                    break;
                case "MONEY":
                case "SMALLMONEY":
                case "REAL":
                case "DECIMAL":
                case "NUMERIC":
                case "NUMBER":
                    fieldType = "FLOAT";
                    break;
                default:
                    break;
            }
            if (fieldType == "STRING")
            {
                string strValue = TableFieldsHelper.GetStringValue(si, 0, 0, p_strFieldName);
                flmoney = (float)System.Convert.ToDouble(strValue);
                indexFieldType++;
            }
            if (fieldType == "FLOAT")
            {
                float floatValue = TableFieldsHelper.GetFloatValue(si, 0, 0, p_strFieldName);
                flmoney = floatValue;
                indexFieldType++;
            }
            if (fieldType == "INTEGER")
            {
                int intValue = TableFieldsHelper.GetIntValue(si, 0, 0, p_strFieldName);
                flmoney = (float)intValue;
                indexFieldType++;
            }
            // indexFieldType counts matched branches. It stays 0 only when the type fell into none
            // of the three groups, and that raises "value Type is error".
            if (indexFieldType == 0)
            {
                throw new System.ApplicationException("value Type is error");
            }
            return flmoney;
        }

        ////得到某个字段的币种
        private string GetMoneyCurrency(string p_strTableName, string p_strFieldName)
        {
            // Defaults to "*" when the record names no currency table or field, so no query is
            // made in that case.
            string currency = "*";
            if (string.IsNullOrWhiteSpace(p_strTableName) || string.IsNullOrWhiteSpace(p_strFieldName))
            {
                return currency;
            }
            ////设置字段类型的基数，以避免同一个表中相同的字段有不同的类型
            bool isStringField = false;
            System.Data.DataSet sd = this.m_ParticipantModeDal.GetFieldValue(p_strTableName, p_strFieldName, this.m_intFormNo);
            System.Data.DataTableCollection si = sd.Tables;
            int count = si.Count;
            if (count == 0)
            {
                throw new System.ApplicationException("No record.");
            }
            // Uses the same type folding as GetMoneyAmount, but only a text column is accepted;
            // INTEGER or FLOAT columns also raise "value Type is error".
            string fieldType = this.GetFieldType(this.m_strFormKind, p_strFieldName, p_strTableName).ToUpper();
            switch (fieldType)
            {
                case "CHAR":
                case "NCHAR":
                case "VARCHAR":
                case "NVARCHAR":
                case "VARCHAR2":
                case "NVARCHAR2":
                    fieldType = "STRING";
                    break;
                case "INT":
                case "BIGINT":
                case "SMALLINT":
                case "TINYINT":
                    fieldType = "INTEGER";
                    break;
                case "MONEY":
                case "SMALLMONEY":
                case "REAL":
                case "DECIMAL":
                case "NUMERIC":
                case "NUMBER":
                    fieldType = "FLOAT";
                    break;
                default:
                    break;
            }
            if (fieldType == "STRING")
            {
                isStringField = true;
                currency = TableFieldsHelper.GetStringValue(si, 0, 0, p_strFieldName);
                // A blank currency value on the form also falls back to "*".
                currency = string.IsNullOrWhiteSpace(currency) ? "*" : currency;
            }
            if (!isStringField)
            {
                throw new System.ApplicationException("value Type is error");
            }
            return currency;
        }

        //读取单据组件类型
        private string GetFieldType(string p_strFormKind, string p_strFieldName, string p_strTableName)
        {
            // The DAL takes table, field and form kind, so the arguments are passed in a different
            // order from this method's signature.
            return this.m_ParticipantModeDal.GetFieldType(p_strTableName, p_strFieldName, p_strFormKind);
        }
    }
    /// <summary>
    /// Loads approvers from the rows returned for the definition, form kind and form number; the
    /// previous link's list is not used.
    /// </summary>
    public class MDAppTable : FMModel
    {
        private const string SP_PARTICIPANT_GETAPPTABLEAPPROVER = "sp_Participant_GetAppTableApprover";
        public MDAppTable(string p_strFormKind, int p_intFormNo)
            : base(p_strFormKind, p_intFormNo)
        {

        }

        /// <summary>
        /// 取得参与者列表
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string p_strModelDefineId)
        {
            ApproverList list = new ApproverList();
            // Every row of every returned table becomes an approver, in table-then-row order.
            // SEQUENCE_NO and APPROVER_ROLE are read with 0 and "" passed as fallbacks.
            System.Data.DataSet sd = this.m_ParticipantModeDal.GetAppTableApprover(p_strModelDefineId, this.m_strFormKind, this.m_intFormNo);
            System.Data.DataTableCollection table = sd.Tables;
            int count = table.Count;
            for (int p_i = 0; p_i < count; p_i++)
            {
                int rowCount = table[p_i].Rows.Count;
                for (int p_j = 0; p_j < rowCount; p_j++)
                {
                    Approver Approver = new Approver();
                    Approver.ApproverId = TableFieldsHelper.GetStringValue(table, p_i, p_j, "APPROVER_ID").ToString();
                    Approver.SequenceNo = TableFieldsHelper.GetIntValue(table, p_i, p_j, "SEQUENCE_NO", 0);
                    Approver.ApproveRole = TableFieldsHelper.GetStringValue(table, p_i, p_j, "APPROVER_ROLE", "");
                    list.Add(Approver);
                }
            }
            return list;
        }

        /// <summary>
        /// 取得参与者列表
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
        {
            // Ignores listSource, so this model gives the same result at any position in a chain.
            return this.GetApprover(p_strModelDefineId);
        }
    }
    /// <summary>
    /// 直接获取签核人的类，此类的数据成员来自表FMMDField，
    /// FORM_MD_FIELD(Form Info Model Define Field) 的数据成员，
    /// 获取签核人的前提是单据的对应表中需要有签核人对应的字段
    /// 从单据上的某个字段获取串联的签核人
    /// 随着整个系统的不断使用，可能以后再也用不到此类，
    /// 因为此方式是从单据中直接取得签核人，而现在直接用系统签核的参与者
    /// 的业务对系统的依赖性太多，列如要记录表名，要记录字段名，以后如果从事务上修
    /// 改了，那么在这里就要做相应的改变，如果这里在对应的项目中被用了，那么这里改了，
    /// 对应的项目也可能要跟着改。
    /// </summary>
    public class MDField : FMModel
    {
        public MDField(string p_strFormKind, int p_intFormNo)
            : base(p_strFormKind, p_intFormNo)
        {
        }

        /// <summary>
        /// 得到参与价列表
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string p_strModelDefineId)
        {
            // Here a null definition id, a missing record, a null table or field name, or a failed
            // schema check all return null rather than an empty list.
            if (p_strModelDefineId == null)
            {
                return null;
            }
            ApproverList list = new ApproverList();
            ////通过p_strModelDefine找到MDField表中的一条记录
            System.Data.DataSet sd = this.m_ParticipantModeDal.GetMDField(p_strModelDefineId);
            System.Data.DataTableCollection sdl = sd.Tables;
            int count = sdl.Count;
            if (count == 0)
            {
                return null;
            }
            if (sdl[0].Rows.Count == 0)
            {
                return null;
            }

            ////保存表名，重用此变量
            string strFieldName = null;
            string strTableName = null;
            ////取得字段名
            if (sdl[0].Rows[0][FM_MDField.FIELD_NAME] == System.DBNull.Value)
            {
                return null;
            }
            // The column is cast to string, so the record must hold the names as text.
            strFieldName = (string)sdl[0].Rows[0][FM_MDField.FIELD_NAME];
            //此字段确保单据中有此字段，否则就没有意义了。
            if (sdl[0].Rows[0][FM_MDField.TABLE_NAME] == System.DBNull.Value)
            {
                return null;
            }
            strTableName = (string)sdl[0].Rows[0][FM_MDField.TABLE_NAME];
            //验证修改后的参与者参数是否存在
            //对修改后的参数进行验证
            //确定strTableName是一个表明，而strFieldName是一个字段名
            if (!this.ExistTheTable(strTableName)
                || !this.ExistTheField(strFieldName, strTableName)
                || !this.ExistTheField("FORM_NO", strTableName))
            {
                return null;
            }
            ////通过表名，字段名以及主键获取相应的字段名

            System.Data.DataSet si = this.m_ParticipantModeDal.GetFieldValue(strTableName, strFieldName, this.m_intFormNo);

            // Every table and row returned for this form number is scanned.
            System.Data.DataTableCollection sil = si.Tables;
            int intTableCount = sil.Count;
            for (int p_i = 0; p_i < intTableCount; p_i++)
            {
                int intRowCount = sil[p_i].Rows.Count;
                for (int p_j = 0; p_j < intRowCount; p_j++)
                {
                    // Only column 0 is read, and DBNull is skipped. A text value is split on ';',
                    // so "E1;E2" gives approvers E1 and E2, while an empty string adds nobody. A
                    // non-text value, such as a number, becomes one approver through ToString.
                    if (sil[p_i].Rows[p_j][0] != System.DBNull.Value)
                    {
                        if (sil[p_i].Rows[p_j][0].GetType() == typeof(string))
                        {
                            if (sil[p_i].Rows[p_j][0].ToString() != "")
                            {
                                string[] strSource = sil[p_i].Rows[p_j][0].ToString().Split(';');
                                for (int i = 0; i < strSource.Length; i++)
                                {
                                    Approver Approver = new Approver();
                                    Approver.ApproverId = strSource[i];
                                    list.Add(Approver);
                                }
                            }
                        }
                        else
                        {
                            Approver Approver = new Approver();
                            Approver.ApproverId = sil[p_i].Rows[p_j][0].ToString();
                            list.Add(Approver);
                        }
                        ////目前只允许一个签核级别，当签核级别的签核人为用分号隔开的几个工号的时候，
                        ////就不会出问题了
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 得到参与价列表
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
        {
            // Ignores listSource and rereads the field, whatever the previous link found.
            return this.GetApprover(p_strModelDefineId);
        }

        /// <summary>
        /// 检测表是否存在
        /// </summary>
        /// <param name="p_strTableName">表名</param>
        /// <returns></returns>
        private bool ExistTheTable(string p_strTableName)
        {
            if (p_strTableName == null)
            {
                return false;
            }
            return this.m_ParticipantModeDal.CheckTableExistent(p_strTableName);
        }
        /// <summary>
        /// 检查字段是否存在
        /// </summary>
        /// <param name="p_strFieldName">字段签</param>
        /// <param name="p_strTableName">表名</param>
        /// <returns></returns>
        private bool ExistTheField(string p_strFieldName, string p_strTableName)
        {
            if (p_strFieldName == null)
            {
                return false;
            }
            if (p_strTableName == null)
            {
                return false;
            }
            return this.m_ParticipantModeDal.CheckFieldExistent(p_strFieldName, p_strTableName);
        }
    }

    /// <summary>
    /// 固定签核列表的方式，从主单据的固定签核人上或固定部门上取得相应的签核人
    /// </summary>
    public class MDFormPerson : FMModel
    {

        /// <summary>
        /// Relation values: the first two are accepted by GetFormPerson, and all four by
        /// GetApprover.
        /// </summary>
        public const string FORM_APPLYER = "APPLYER";
        public const string FORM_FILLER = "FILLER";
        public const string FORM_APPLYER_DEPT = "APPLYER_DEPT";
        public const string FORM_FILLER_DEPT = "FILLER_DEPT";
        private DB.Form m_FormDal;
        public MDFormPerson(string p_strFormKind, int p_intFormNo)
            : base(p_strFormKind, p_intFormNo)
        {
            // Form DAL for applyer and filler lookups, kept separate from the participant-model
            // DAL in the base class.
            this.m_FormDal = new DB.Form();
        }

        ////取得制单人
        private string GetFormApplyer(string p_strFormKind, int p_intFormNo)
        {
            return this.m_FormDal.GetFormApplyer(p_strFormKind, p_intFormNo);
        }

        ////取得当前登录系统者
        private string GetFormFiller(string p_strFormKind, int p_intFormNo)
        {
            return this.m_FormDal.GetFormFiller(p_strFormKind, p_intFormNo);
        }

        ////以FORM根据p_strSourceId取得签核人
        public string GetFormPerson(string p_strSourceId)
        {
            // Only APPLYER and FILLER resolve to a person; any other id, including null or empty,
            // returns an empty string.
            string strFormPerson = string.Empty;
            if (p_strSourceId == null || p_strSourceId == "")
            {
                return string.Empty;
            }
            if (p_strSourceId == FORM_APPLYER)
            {
                //直接获取单据上的申请人，在FORM中获取 
                strFormPerson = this.GetFormApplyer(this.m_strFormKind, this.m_intFormNo);
            }
            if (p_strSourceId == FORM_FILLER)
            {
                strFormPerson = this.GetFormFiller(this.m_strFormKind, this.m_intFormNo);
            }
            return strFormPerson;
        }

        /// <summary>
        /// 取得关系方式
        /// </summary>
        /// <param name="p_strModelDefineId">模型定义id</param>
        /// <param name="p_strCategory">类别</param>
        /// <returns>单据关系</returns>
        private string GetFormRelationType(string p_strModelDefineId, out string p_strCategory)
        {
            // Returns the relation for the model definition; the category comes back through the
            // out parameter, and GetApprover does not use it further.
            string strRelation = "";
            string strCategory = "";
            this.m_ParticipantModeDal.GetFormRelation(p_strModelDefineId, out strRelation, out strCategory);
            p_strCategory = strCategory;
            return strRelation;
        }
        /// <summary>
        /// 通过模型定义去获取签核人列表。
        /// 用此方法的时候，应该先处理部门主管中的专用签核列表
        /// 获取签核类别。
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string p_strModelDefineId)
        {
            ApproverList list = new ApproverList();
            string strCategory = "";
            // At most one branch matches, so the list holds zero or one approver; a blank applyer
            // or filler leaves it empty.
            string strCategoryOption = this.GetFormRelationType(p_strModelDefineId, out strCategory);
            if (strCategoryOption == FORM_APPLYER)
            {
                string applyer = this.GetFormApplyer(this.m_strFormKind, this.m_intFormNo);
                if (applyer != null && applyer != string.Empty)
                {
                    Approver Approver = new Approver();
                    Approver.ApproverId = applyer;
                    list.Add(Approver);
                }
            }
            if (strCategoryOption == FORM_FILLER)
            {
                string filler = this.GetFormFiller(this.m_strFormKind, this.m_intFormNo);
                if (filler != null && filler != string.Empty)
                {
                    Approver Approver = new Approver();
                    Approver.ApproverId = filler;
                    list.Add(Approver);
                }
            }
            if (strCategoryOption == FORM_APPLYER_DEPT)
            {
                string applyer = this.GetFormApplyer(this.m_strFormKind, this.m_intFormNo);
                if (applyer != null && applyer != string.Empty)
                {
                    Approver Approver = new Approver();
                    // For the DEPT variants, ApproverId holds the person's department id rather
                    // than a staff id, which a following MDDeptManager link can turn into that
                    // department's manager.
                    Approver.ApproverId = new AMEmployee(applyer).DepartId;
                    list.Add(Approver);
                }
            }
            if (strCategoryOption == FORM_FILLER_DEPT)
            {
                string filler = this.GetFormFiller(this.m_strFormKind, this.m_intFormNo);
                if (filler != null && filler != string.Empty)
                {
                    Approver Approver = new Approver();
                    Approver.ApproverId = new AMEmployee(filler).DepartId;
                    list.Add(Approver);
                }
            }
            return list;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <param name="listSource"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
        {
            // Always empty, so this model contributes nobody when it is not the first link of a
            // chain.
            return new ApproverList();
        }
    }





    /// <summary>
    /// 从单据上获取的部门主管数据
    /// </summary>
    public class MDDeptManager : FMModel
    {
        public MDDeptManager(string p_strFormKind, int p_intFormNo)
            : base(p_strFormKind, p_intFormNo)
        {

        }
        /// <summary>
        /// 以某个单据上的部门为条件获取相应的部门主管。
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string p_strModelDefineId)
        {
            // This model needs department ids from a previous link, so as a first link it returns
            // an empty list.
            ApproverList list = new ApproverList();
            return list;
        }

        /// <summary>
        /// 以某个单据上的部门为条件获取相应的部门主管。
        /// </summary>
        /// <param name="p_strModelDefineId"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
        {
            ApproverList list = new ApproverList();
            if (p_strModelDefineId == null)
            {
                return list;
            }
            // listSource must not be null, and each entry's ApproverId is treated as a department
            // id.
            int count = listSource.Count;
            Zallaro.Flower.DataAccessLayer.ApproveModel.Organize objOrganize = new Zallaro.Flower.DataAccessLayer.ApproveModel.Organize();
            string strId = string.Empty;
            for (int p_i = 0; p_i < count; p_i++)
            {
                strId = listSource[p_i].ApproverId;
                // Single quotes in the id are doubled so it stays inside the SQL literal, e.g. O'B
                // becomes A.id = 'O''B'. A null id searches for ''.
                System.Data.DataSet sd = objOrganize.QueryDept("A.id = '" + (strId ?? string.Empty).Replace("'", "''") + "'", "");
                if (sd != null && sd.Tables.Count > 0 && sd.Tables[0].Rows.Count > 0)
                {
                    // The MANAGER column of the first matching row becomes the approver; a
                    // department without a manager adds nobody.
                    string strApproverId = TableFieldsHelper.GetStringValue(sd.Tables, 0, 0, "MANAGER");
                    Approver objApprover = new Approver();
                    objApprover.ApproverId = strApproverId;
                    if (!string.IsNullOrEmpty(objApprover.ApproverId))
                    {
                        list.Add(objApprover);
                    }
                }
            }
            //对签核人排序
            list.Sort(new ReverserClass(new Approver().GetType(), "SequenceNo", "ASC"));
            // The list has just been sorted ascending by SequenceNo through ReverserClass.
            return list;
        }
    }
}
