/*
 * Builds a web-service request that sends credentials as two custom HTTP headers. A NAME of the
 * form "header:value" gives the header name and value; without a colon the header is "name".
 * PASSWORD works the same way, with default header "password", and only its value part is
 * decrypted. Example: NAME "user:u1" adds header user with value u1. Text after a second colon is
 * dropped.
 */
using System;
using System.Net;
using SydaDor.GAIA;
using System.Data;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 有普通验证信息模式构造类
	/// </summary>
	public class NormalAuthWebRequest:IWebRequest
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
				string strParaName = "";
				string strParaValue = "";
				string strNmae = "";
				string strPwd = "";
				string strNmae_auth = p_dsWSInfo.Tables[2].Rows[0]["NAME"].ToString();
				if(strNmae_auth.IndexOf(":") != -1)
				{
					strParaName = strNmae_auth.Split(':').GetValue(0).ToString();
					strParaValue = strNmae_auth.Split(':').GetValue(1).ToString();
				}
				else
				{
					strParaName = "name";
					strParaValue = strNmae_auth;
				}
            
				string strPwd_auth = p_dsWSInfo.Tables[2].Rows[0]["PASSWORD"].ToString();
				if(strPwd_auth.IndexOf(":") != -1)
				{
					strNmae = strPwd_auth.Split(':').GetValue(0).ToString();
					strPwd = strPwd_auth.Split(':').GetValue(1).ToString();
				}
				else
				{
					strNmae = "password";
					strPwd = strPwd_auth;
				}

               
				string strWebServiceUrl = MDWebService.GetWSUrl(p_dsWSInfo);   
               
				WebRequest request = WebRequest.Create(strWebServiceUrl);
               
				request.Headers.Add(strParaName,strParaValue);

				//解除加密函数
				strPwd = EncryptHelper.DecryptString(strPwd);
				request.Headers.Add(strNmae,strPwd);
				return request;
			}
			catch{throw;}
		}
	}
}
