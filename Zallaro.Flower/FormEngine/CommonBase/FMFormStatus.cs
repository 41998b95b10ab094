namespace Zallaro.Flower.FormEngine.CommonBase
{
	/// <summary>
	/// 定义表单状态，表单状态为字符型，增加一状态在这里增加
	/// </summary>
	public class FMFormStatus
	{
		/// <summary>
		/// Status codes are stored as short strings. New states are added as new fields.
		/// </summary>
		public FMFormStatus()
		{
		}
		/// <summary>
		/// The values are static strings, not constants, so code compares them by value.
		/// </summary>
		public static string NOT_COMPLETE = "NC";	//填写中
		public static string SAVE = "SA";			//已保存
        public static string PAUSE = "PU";              //暂停
        public static string WAITING_APPROVE = "WA";		//待审批
		public static string UNDER_APPROVE = "UA";			//审批中
		public static string WAITING_PROCESS = "WP";		//等待处理
		public static string ACCOMPLISH_PROCESS = "AP";		//处理完成
		public static string REJECTED = "RJ";			//已拒绝
		/// <summary>
		/// REFUSE is set when an assignment ("D") record is refused. REJECTED covers ordinary
		/// rejections.
		/// </summary>
		public static string REFUSE = "RF";				//已拒接
		public static string RECALL="RC";             //已召回
        public static string IN_MODIFY = "IM";      // 修正中
        public static string CLOSE_FILE = "CL";     // 已归档
		public static string HISTORY = "HT";        // 已历史
    }
}
