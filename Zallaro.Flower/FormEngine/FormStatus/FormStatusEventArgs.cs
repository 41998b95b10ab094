/*
 * Carries the form kind, form number and applicant of one form through three settable
 * auto-properties; the class declares no behavior and no base type.
 */
namespace Zallaro.Flower.FormEngine.FormStatus
{
    class FormStatusEventArgs
    {
        /// <summary>
        /// 表单种类
        /// </summary>
        public string FormKind
        {
            get;
            set;
        }  

        /// <summary>
        /// 表单单号
        /// </summary>
        public int FormNo
        {
            get;
            set;
        }

        /// <summary>
        /// 单号申请人
        /// </summary>
        public string Applyer
        {
            get;
            set;
        }
    }
}
