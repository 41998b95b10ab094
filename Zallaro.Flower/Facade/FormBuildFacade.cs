/*
 * Wraps the form-design data layer: generating and deleting form versions, building form tables,
 * and reading tables, elements, element states, phases and glossary entries. Most calls go to the
 * FormBuild or DesignForm objects created in the constructor. The glossary, element-title and
 * field-picker lookups instead create a fresh data object on each call. Removing a version has two
 * separate halves. DeleteFormVersion drops the design records through the data layer, and
 * DeleteFormVersionDirectory deletes the generated files on disk under the application base
 * directory.
 */
using Zallaro.Flower.DataAccessLayer.FormDesign;
using Zallaro.Flower.Facade.Interface;
using SydaDor.GAIA.BPM.Common.Utility;
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace Zallaro.Flower.Facade
{
    /// <summary>
    /// FormBuildFacade 的摘要说明。
    /// </summary>
    public class FormBuildFacade : IFormBuildFacade
    {
        private FormBuild m_FormBuildDal;
        private DesignForm m_DesignFormDal;
        #region Constructors

        /// <summary>
        /// Both data objects are created once per facade instance and shared by every method that
        /// uses the fields.
        /// </summary>
        public FormBuildFacade()
        {
            m_FormBuildDal = new FormBuild();
            m_DesignFormDal = new DesignForm();
        }
        #endregion

        /// <summary>
        /// 生成表单
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="description"></param>
        /// <param name="creator"></param>
        /// <param name="version">版本为0时生成最新版本</param>
        public decimal GenerateForm(string formKind, string description, string creator, decimal version = 0)
        {
            return m_DesignFormDal.FormDesignGenerate(formKind, description, creator, version);
        }


        /// <summary>
        /// 删除一个表单
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="version"></param>
        public void DeleteFormVersion(string formKind, decimal version)
        {
            m_DesignFormDal.FormDesignDeleteVersion(formKind, version);
        }


        /// <summary>
        /// 删除生成文件中的目录
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="version"></param>
        public void DeleteFormVersionDirectory(string formKind, decimal version)
        {
            // Generated folders are located relative to the application's base directory, not the
            // current working directory.
            string appPath = AppDomain.CurrentDomain.BaseDirectory;

            // The folder segment is the form kind with dots removed and upper-cased, followed by a
            // V-prefixed version. For example, form kind "hr.leave" with version 3 gives
            // "HRLEAVE\V3\".
            string pathExt = string.Format("{0}\\V{1}\\", formKind.Replace(".", string.Empty).ToUpper(), version);
            // Neither piece is rooted, so Path.Combine joins them under the base directory, for
            // example giving ...\SydaDor.GAIA.BPM.BuildForms\OriginalBuildForms\HRLEAVE\V3\.
            string generatePath = Path.Combine(appPath, "SydaDor.GAIA.BPM.BuildForms\\OriginalBuildForms\\", pathExt);

            // The same folder segment is removed from three trees in turn: the original build
            // output, the runtime build output, and the generated views.
            DirectoryHelper.DeleteDirectory(generatePath, true, false);

            generatePath = Path.Combine(appPath, "SydaDor.GAIA.BPM.BuildForms\\RuntimeBuildForms\\", pathExt);
            DirectoryHelper.DeleteDirectory(generatePath, true, false);

            generatePath = Path.Combine(appPath, "Views\\BPM\\Forms\\", pathExt);
            DirectoryHelper.DeleteDirectory(generatePath, true, false);
        }


        /// <summary>
        /// 更新中属性页面
        /// </summary>
        /// <param name="formKind"></param>
        public void UpdateInlineElementNotReadonly(string formKind)
        {
            m_FormBuildDal.UpdateInlineElementNotReadonly(formKind);
        }

        /// <summary>
        /// 取得表格清单
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public DataSet GetTableList(string formKind, decimal version)
        {
            return m_FormBuildDal.GetTables(formKind, version);
        }

        /// <summary>
        /// 取得表格元素清单
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="version"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public DataSet GetElements(string formKind, decimal version, string tableName, string language)
        {
            return m_FormBuildDal.GetElements(formKind, version, tableName, language);
        }
        /// <summary>
        /// 获取表格元素状态
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="version"></param>
        /// <param name="pageKind"></param>
        /// <param name="formPhase"></param>
        /// <returns></returns>
        public DataSet GetElementStateList(string formKind, decimal version, string pageKind, string formPhase)
        {
            return m_FormBuildDal.GetElementStates(formKind, version, pageKind, formPhase);
        }

        /// <summary>
        /// 取得表单阶段
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public IList GetPhases(string formKind, string pageKind, decimal version)
        {
            IList phaseList = new ArrayList();
            DataSet ds = m_FormBuildDal.GetPhases(formKind, pageKind, version);

            // Only the first table of the result is read. Each row contributes its PHASE_ID as a
            // string, in the order the data layer returns them, so a result with no rows gives an
            // empty list rather than null.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                phaseList.Add(dr["PHASE_ID"].ToString());
            }

            return phaseList;
        }

        /// <summary>
        /// 生成表格
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="version"></param>
        public string BuildFormTable(string formKind, decimal version)
        {
            return m_FormBuildDal.BuildFormTable(formKind, version);
        }

        /// <summary>
        /// 取得表单名称术语字典
        /// </summary>
        /// <returns></returns>
        public DataSet GetGlossaryByKind(string formKind)
        {
            // A new FormBuild is created for this call instead of reusing m_FormBuildDal; its
            // DataSet is returned as is.
            FormBuild formBuild = new FormBuild();
            return formBuild.GetGlossaryByKind(formKind);
        }

        /// <summary>
        /// 取得元素名称术语字典
        /// </summary>
        /// <param name="titles"></param>
        /// <returns></returns>
        public DataSet GetTableElementTitles(string titles)
        {
            FormBuild formBuild = new FormBuild();
            return formBuild.GetTableElementTitles(titles);
        }

        /// <summary>
        /// 取得字段设计选择器设置
        /// </summary>
        /// <param name="formKind"></param>
        /// <returns></returns>
        public DataTable GetFieldDesignPickerSetting(string formKind)
        {
            DesignField dh = new DesignField();
            // Passes an empty string as the second argument and returns only the first table of
            // the resulting DataSet.
            return dh.GetFieldDesignPickerSetting(formKind, "").Tables[0];
        }
    }
}
