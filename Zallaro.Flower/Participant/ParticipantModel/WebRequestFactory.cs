/*
 * Chooses the request builder for an authentication type. NT maps to NTAuthWebRequest, NORMAL to
 * NormalAuthWebRequest, and NONE or any other value to NoAuthWebRequest. A new builder is created
 * on each call.
 */
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.SystemFramework.Table;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// WebRequest工厂类
	/// </summary>
	public class WebRequestFactory
	{
		/// <summary>
		/// WebRequest工厂
		/// </summary>
		/// <param name="p_AuthenticationType"></param>
		/// <returns></returns>
		public static IWebRequest Factory(AuthenticationType p_AuthenticationType)
		{
			IWebRequest iWebRequest;
			try
			{
				switch (p_AuthenticationType)//服务器是否需要身份验证
				{
					case AuthenticationType.NT://NT验证模式
						iWebRequest = new NTAuthWebRequest();
						break;
					case AuthenticationType.NORMAL://基本验证模式
						iWebRequest = new NormalAuthWebRequest();
						break;
					case AuthenticationType.NONE://无验证模式
						iWebRequest = new NoAuthWebRequest();
						break;
					default://无验证模式
						iWebRequest = new NoAuthWebRequest();
						break;
				}
				return iWebRequest;
			}
			catch{throw;}
		}
	}
}
