using System.Data;
using System.Net;

using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.Participant;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.Participant.ParticipantModel
{
    /// <summary>
    /// AuthenticationType.
    /// </summary>
    public enum AuthenticationType
    {
        /// <summary>
        /// NONE.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// NORMAL.
        /// </summary>
        NORMAL = 1,
        /// <summary>
        /// NT.
        /// </summary>
        NT = 2
    }
    
    /// <summary>
    /// IWebRequest.
    /// </summary>
    public interface IWebRequest
    {
        /// <summary>
        /// GetWebRequest.
        /// </summary>
        /// <param name="p_dsWSInfo"></param>
        /// <returns></returns>
        WebRequest GetWebRequest(DataSet p_dsWSInfo);
    }
}
