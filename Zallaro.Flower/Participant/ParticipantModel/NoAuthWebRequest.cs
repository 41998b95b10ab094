/*
 * Builds a web-service request from GetWSUrl with no credentials and no extra headers.
 * WebRequestFactory uses it for NONE and for any unrecognised authentication type.
 */
using System.Net;
using SydaDor.GAIA;
using System.Data;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 类型"无验证信息模式"构造类
	/// </summary>
	public class NoAuthWebRequest:IWebRequest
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
				string strWebServiceUrl = MDWebService.GetWSUrl(p_dsWSInfo);
				WebRequest request = WebRequest.Create(strWebServiceUrl);
				return request;
			}
			catch{throw;}
		}
	}
}
