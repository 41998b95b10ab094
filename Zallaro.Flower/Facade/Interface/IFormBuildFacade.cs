/*
 * Declares the form designer's operations: generating a form version, deleting that version or its
 * directory, and building its table. It also reads the version's tables, elements, element states,
 * phases, glossary and picker settings.
 */
using System.Collections;
using System.Data;

namespace Zallaro.Flower.Facade.Interface
{
    /// <summary>
    /// The public members of FormBuildFacade.
    /// </summary>
    public interface IFormBuildFacade
    {
        /// <summary>
        /// version defaults to 0. The decimal result is of the same type the other members take as
        /// version.
        /// </summary>
        decimal GenerateForm(string formKind, string description, string creator, decimal version = 0);
        void DeleteFormVersion(string formKind, decimal version);
        void DeleteFormVersionDirectory(string formKind, decimal version);
        void UpdateInlineElementNotReadonly(string formKind);
        DataSet GetTableList(string formKind, decimal version);
        DataSet GetElements(string formKind, decimal version, string tableName, string language);
        DataSet GetElementStateList(string formKind, decimal version, string pageKind, string formPhase);
        IList GetPhases(string formKind, string pageKind, decimal version);
        string BuildFormTable(string formKind, decimal version);
        DataSet GetGlossaryByKind(string formKind);
        DataSet GetTableElementTitles(string titles);
        DataTable GetFieldDesignPickerSetting(string formKind);
    }
}
