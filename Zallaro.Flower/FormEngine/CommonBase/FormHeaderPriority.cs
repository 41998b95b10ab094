/*
 * Holds the three one-letter form priority codes, H, C and L, as static string fields.
 */
namespace Zallaro.Flower.FormEngine.CommonBase
{
    /// <summary>
    /// 表单优先级
    /// </summary>
    public class FormHeaderPriority
    {
        public FormHeaderPriority()
        {
        }
        public static string HIGH = "H";
        public static string COMMON = "C";
        public static string LOW = "L";
    }
}
