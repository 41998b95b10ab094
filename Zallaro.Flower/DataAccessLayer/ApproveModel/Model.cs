/*
 * Asks the database for an approver list in four ways, one for each GetApprover overload: from an
 * employee with a level range, from a department with a level range, from an employee with an
 * amount and class, and from a role with two type values. Each overload fills a fresh SqlParameter
 * array that holds one NVarChar(4000) output slot. It runs a procedure through a new Connection
 * and then reads the approver text back from that same parameter object by its array index.
 * Nothing is shared between calls. The index read at the end must stay in step with where the
 * output sits in the array, which is 6, 4, 5 and 4 across the overloads.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.ApproveModel
{
    public class Model
    {
        public string GetApprover(string baseEmployeeId
            , string formKind
            , int formLevel
            , int toLevel
            , bool isAbsoluteLevel
            , bool isIncludeBaseEmployee
            , string isUpgrade
            , string matrixModelType
            , int formNo
            , string filterType
            , int absoluteMaxLevel
            , string cultureCode = null)
        {
            SqlParameter[] parameters = new SqlParameter[13];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strApplyerID";
            parameters[0].Direction = ParameterDirection.Input;
            // No SqlDbType is set, so ADO.NET infers the type from the value; a string gives
            // NVarChar.
            parameters[0].Value = baseEmployeeId;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strFormKind";
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Size = 30;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].Value = formKind;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@intMinLevelNum";
            parameters[2].SqlDbType = SqlDbType.Int;
            // Size is ignored for fixed-length types such as Int, so the 4 here and on the other
            // Int parameters does not change what is sent.
            parameters[2].Size = 4;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].Value = formLevel;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@intMaxLevelNum";
            parameters[3].SqlDbType = SqlDbType.Int;
            parameters[3].Size = 4;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].Value = toLevel;
            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@strIsAbsoluteLevel";
            parameters[4].SqlDbType = SqlDbType.VarChar;
            parameters[4].Size = 5;
            parameters[4].Direction = ParameterDirection.Input;
            // bool.ToString() gives "True" or "False", and "False" is exactly 5 characters, so
            // VarChar(5) holds either; @strIsApplyer below works the same way.
            parameters[4].Value = isAbsoluteLevel.ToString();
            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@strIsApplyer";
            parameters[5].SqlDbType = SqlDbType.VarChar;
            parameters[5].Size = 5;
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].Value = isIncludeBaseEmployee.ToString();
            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@strApprover";
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Size = 4000;
            // Output only, with no Value set; the 4000-character size bounds how much approver
            // text can come back.
            parameters[6].Direction = ParameterDirection.Output;

            parameters[7] = new SqlParameter();
            parameters[7].ParameterName = "@strIsUpgrade";
            parameters[7].SqlDbType = SqlDbType.VarChar;
            // With Size 1, a longer isUpgrade string is cut to its first character when sent.
            parameters[7].Size = 1;
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].Value = isUpgrade;

            parameters[8] = new SqlParameter();
            parameters[8].ParameterName = "@strMatrixModelType";
            parameters[8].SqlDbType = SqlDbType.NVarChar;
            parameters[8].Size = 36;
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].Value = matrixModelType;

            parameters[9] = new SqlParameter();
            parameters[9].ParameterName = "@intFormNo";
            parameters[9].SqlDbType = SqlDbType.Int;
            parameters[9].Size = 4;
            parameters[9].Direction = ParameterDirection.Input;
            parameters[9].Value = formNo;

            parameters[10] = new SqlParameter();
            parameters[10].ParameterName = "@strFilterType";
            parameters[10].SqlDbType = SqlDbType.NVarChar;
            parameters[10].Size = 10;
            parameters[10].Direction = ParameterDirection.Input;
            parameters[10].Value = filterType;
            parameters[11] = new SqlParameter();
            parameters[11].ParameterName = "@intAbsoluteMaxLevel";
            parameters[11].SqlDbType = SqlDbType.Int;
            parameters[11].Size = 4;
            parameters[11].Direction = ParameterDirection.Input;
            parameters[11].Value = absoluteMaxLevel;
            parameters[12] = new SqlParameter();
            parameters[12].ParameterName = "@strCultureCode";
            parameters[12].SqlDbType = SqlDbType.NVarChar;
            parameters[12].Size = 10;
            parameters[12].Direction = ParameterDirection.Input;
            parameters[12].Value = cultureCode;

            Connection con = new Connection(DatabaseType.SQLServer);
            // The bool from the call is ignored; only the output parameter is used.
            con.ExecuteStoreProcedureNonQuery("sp_ApproveModel_Model_Level_GetApprover", parameters);
            // Index 6 is @strApprover. Reordering the array means changing this index too.
            return parameters[6].Value.ToString();
        }

        /// <summary>
        /// Department-based level lookup with snake_case parameter names and a different procedure.
        /// matrixModelType and cultureCode default to null when omitted.
        /// </summary>
        public string GetApprover(string deptId
            , int formLevel
            , int toLevel
            , string isUpSearch
            , int maxLevel
            , string filterType
            , string matrixModelType = null
            , string cultureCode = null)
        {
            SqlParameter[] parameters = new SqlParameter[9];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@dept_Id";
            parameters[0].Direction = ParameterDirection.Input;
            // Type is inferred from deptId, as with the employee ID in the first overload.
            parameters[0].Value = deptId;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@from_level";
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Size = 4;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].Value = formLevel;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@to_level";
            parameters[2].SqlDbType = SqlDbType.Int;
            parameters[2].Size = 4;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].Value = toLevel;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@is_upper_search";
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            // isUpSearch is limited to one character, like @strIsUpgrade, but goes as NVarChar.
            parameters[3].Size = 1;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].Value = isUpSearch;
            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@approvers";
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Size = 4000;
            // This output sits at index 4, between inputs, and is the value the method returns.
            parameters[4].Direction = ParameterDirection.Output;


            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@max_level";
            parameters[5].SqlDbType = SqlDbType.Int;
            parameters[5].Size = 4;
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].Value = maxLevel;
            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@filter_type";
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Size = 50;
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].Value = filterType;
            parameters[7] = new SqlParameter();
            parameters[7].ParameterName = "@matrix_model_type";
            parameters[7].SqlDbType = SqlDbType.NVarChar;
            parameters[7].Size = 50;
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].Value = matrixModelType;
            parameters[8] = new SqlParameter();
            parameters[8].ParameterName = "@culture_code";
            parameters[8].SqlDbType = SqlDbType.NVarChar;
            parameters[8].Size = 10;
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].Value = cultureCode;
            Connection con = new Connection(DatabaseType.SQLServer);
            con.ExecuteStoreProcedureNonQuery("usp_ApproveModel_Model_Dept_GetApprover", parameters);
            // Returns @approvers as text; a NULL output gives an empty string.
            return parameters[4].Value.ToString();
        }

        /// <summary>
        /// Amount-based lookup for an employee within a class. currency defaults to "*", the same
        /// default GrantAmount uses for its currency parameter. amount is a C# float sent under
        /// SqlDbType.Float, which on SQL Server is the 8-byte floating type.
        /// </summary>
        public string GetApprover(string baseEmployeeId
            , string formKind
            , float amount
            , bool isIncludeBaseEmployee
            , int classId
            , string currency = "*" )
        {
            SqlParameter[] parameters = new SqlParameter[7];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strApplyerID";
            parameters[0].SqlDbType = SqlDbType.VarChar;
            parameters[0].Size = 36;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].Value = baseEmployeeId;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strFormKind";
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Size = 30;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].Value = formKind;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@fltAmount";
            parameters[2].SqlDbType = SqlDbType.Float;
            parameters[2].Size = 8;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].Value = amount;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@strIsApplyer";
            parameters[3].SqlDbType = SqlDbType.VarChar;
            parameters[3].Size = 5;
            parameters[3].Direction = ParameterDirection.Input;
            // In this overload the only bool-to-text flag is this one; there are no level inputs.
            parameters[3].Value = isIncludeBaseEmployee.ToString();
            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@intClassID";
            parameters[4].SqlDbType = SqlDbType.Int;
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].Value = classId;
            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@strApprover";
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Size = 4000;
            parameters[5].Direction = ParameterDirection.Output;
            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@strCurrency";
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Size = 30;
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].Value = currency;
            Connection con = new Connection(DatabaseType.SQLServer);
            con.ExecuteStoreProcedureNonQuery("sp_ApproveModel_Model_Amount_GetApprover", parameters);
            // Index 5 is @strApprover for this overload.
            return parameters[5].Value.ToString();
        }

        /// <summary>
        /// Role-based lookup. Every string argument is trimmed before sending, so " Leave " goes as
        /// "Leave". Passing null for any argument throws NullReferenceException from Trim before
        /// the database is touched.
        /// </summary>
        public string GetApprover(string formKind, string roleName, string type1, string type2, string muid)
        {
            SqlParameter[] parameters = new SqlParameter[6];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strFormKind";
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].Value = formKind.Trim();
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strRoleName";
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Size = 30;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].Value = roleName.Trim();
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@strType1";
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Size = 30;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].Value = type1.Trim();
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@strType2";
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Size = 30;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].Value = type2.Trim(); ;
            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@strApprover";
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Size = 4000;
            parameters[4].Direction = ParameterDirection.Output;

            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@strMuid";
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Size = 36;
            parameters[5].Direction = ParameterDirection.Input;
            // muid is trimmed like the others and capped at 36 characters.
            parameters[5].Value = muid.Trim();
            Connection con = new Connection(DatabaseType.SQLServer);
            con.ExecuteStoreProcedureNonQuery("sp_ApproveModel_Model_Role_GetApprover", parameters);
            // Index 4 is the output here; muid follows it at index 5, so the output is not the
            // last entry.
            return parameters[4].Value.ToString();
        }
    }
}
