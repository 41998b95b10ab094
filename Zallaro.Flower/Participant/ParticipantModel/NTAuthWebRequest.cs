using System;
using System.Net;
using SydaDor.GAIA;
using System.Data;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 类型"有Windows验证信息模式"构造类
	/// </summary>
	public class NTAuthWebRequest:IWebRequest
	{
		/// <summary>
		/// 返回WebRequest
		/// </summary>
		/// <param name="p_dsWSInfo"></param>
		/// <returns></returns>
		public WebRequest GetWebRequest(DataSet p_dsWSInfo)
		{
			try
			{
				// The third table's first row holds the credentials.
				string strName = p_dsWSInfo.Tables[2].Rows[0]["NAME"].ToString();
				string strPwd = p_dsWSInfo.Tables[2].Rows[0]["PASSWORD"].ToString();

				//解除加密函数
				strPwd = EncryptHelper.DecryptString(strPwd);
				string strDomain = strName.Split('\\').GetValue(0).ToString();
				strName = strName.Split('\\').GetValue(1).ToString();
				string strWebServiceUrl = MDWebService.GetWSUrl(p_dsWSInfo);
				WebRequest request = WebRequest.Create(strWebServiceUrl);
				// The decrypted password is set as Windows credentials, not as headers.
				NetworkCredential myNetworkCredential = new NetworkCredential(strName,strPwd,strDomain);
				request.Credentials = myNetworkCredential;
				return request;
			}
			catch{throw;}
		}
	}
}
