/*
 * Resolves approvers for the web-service mode. It reads the service configuration through GetMDWS
 * and picks a request builder by AUTHENTICATION_TYPE via WebRequestFactory. It sends the request,
 * reads the reply as UTF-8, takes the FlowER fragment, validates it against a schema built once by
 * GenerateSchema, and maps each Approver element to an Approver. Request, send and receive are
 * logged under one generated id so the entries can be matched. Any failure is logged with the form
 * details and rethrown.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Data;
using System.Xml;
using System.Xml.Schema;
using System.Text.RegularExpressions;
using SydaDor.GAIA;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;
using Zallaro.Flower.UtilityShell;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 审批者模式：WebService审批.
	/// </summary>
	public class MDWebService : FMModel
	{
		private const string LOG_NAME = "ApproveModel_WsInfo";

		/// <summary>
		/// Built once when the type is initialised and shared by every instance.
		/// </summary>
		private static XmlSchema schemaApprovers = GenerateSchema();

		public MDWebService(string p_strFormKind, int p_intFormNo) : base(p_strFormKind, p_intFormNo){}

		/// <summary>
		/// The source list is ignored and an empty list is returned.
		/// </summary>
		public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
		{
			// 源 标准版 V2.2（0.0.4）中这个方法无意义
			return new ApproverList();
		}
	    
		public override ApproverList GetApprover(string p_strModelDefineId)
		{
			try
			{
				#region *记录调用WS日志（Request/Response DateTime、Array XML格式的WS穿入参数）
				// This id links the three info log entries and also appears in the "no Approvers"
				// error message.
				string wsID = IdHelper.New();
				string strLogContent = String.Format(
					"<FormInfo FormKind={0} FormNo={1} ModelDefineID={2} Id={3}/>",
					m_strFormKind, m_intFormNo, p_strModelDefineId, wsID);
				BPMLogHelper.Info(BPMSubModule.LOGIC, GetType().FullName, wsID, strLogContent);
				#endregion
                
				DataSet dsWsInfo = m_ParticipantModeDal.GetMDWS(p_strModelDefineId, m_strFormKind, m_intFormNo);
				string strAuthenticationType = dsWsInfo.Tables[0].Rows[0]["AUTHENTICATION_TYPE"].ToString();
				// Parsing ignores case; an unknown name throws, and the catch below logs and
				// rethrows it.
				AuthenticationType authType = (AuthenticationType) Enum.Parse(typeof(AuthenticationType), strAuthenticationType, true);
				IWebRequest webRequest = WebRequestFactory.Factory(authType);
				WebRequest request = webRequest.GetWebRequest(dsWsInfo);
				// The configuration is no longer needed once the request is built.
				dsWsInfo.Dispose();

				#region *记录调用WS日志（Request/Response DateTime、Array XML格式的WS穿出参数）
				//取得请求的URL
				string url = request.RequestUri.ToString();
				strLogContent = String.Format(
					"<SendPackage Id={0} BeginTime={1}><SendData><![CDATA[{2}]]></SendData></SendPackage>",
					wsID,
					SystemTime.Now(),
					url);
				BPMLogHelper.Info(BPMSubModule.LOGIC, GetType().FullName, wsID, strLogContent);
				#endregion 
            
				WebResponse response = request.GetResponse();
				Stream s = response.GetResponseStream();
				// The body is decoded as UTF-8 whatever the response declares.
				Encoding Enc = System.Text.Encoding.GetEncoding("utf-8");//解码类型
				StreamReader strRead = new StreamReader(s ,Enc);
				//取得调用WS后返回值
				string approvalList = strRead.ReadToEnd();

				//解码（调用WS的过程中对XML中的<进行&lt;转换，在这里需要颠倒转换回来）
				approvalList = approvalList.Replace("&lt;", "<").Replace("&gt;", ">");
				s.Close();

				#region *记录调用WS日志（Request/Response DateTime、Array XML格式的WS穿出参数）
				strLogContent = String.Format(
					"<ReceivePackage Id={0} EndTime={1}><ReceiveData><![CDATA[{2}]]></ReceiveData></ReceivePackage>",
					wsID,
					SystemTime.Now(),
					approvalList);
				BPMLogHelper.Info(BPMSubModule.LOGIC, GetType().FullName, wsID, strLogContent);
				#endregion

				//从响应中抽取配置于WS端的ApprovingList的XPath内容
				string regExp = @"<FlowER>.+</FlowER>";
				Regex matchGetXMLDocument = new Regex(regExp, RegexOptions.Singleline | RegexOptions.IgnoreCase);
				Match m = matchGetXMLDocument.Match(approvalList);
				if(m.Success)
				{
					approvalList = m.Value;
				}
				else
				{
					// With no match the text is empty, which then fails to parse, so the call ends
					// in the catch below.
					approvalList = "";
				}

				//对被匹配的XML进行Shema验证
				XmlTextReader reader = new XmlTextReader(new StringReader(approvalList));
				XmlValidatingReader validator = new XmlValidatingReader(reader); 
				validator.ValidationType = ValidationType.Schema;
				validator.Schemas.Add(schemaApprovers);    
				// Reading to the end performs the validation; with no ValidationEventHandler
				// attached, a schema violation throws.
				while (validator.Read()){}
				reader.Close();

				#region 收集XML格式的Approver List并做成ApproverList对象
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(approvalList);
				// The schema allows either Approvers or ErrorDesc; a reply carrying ErrorDesc has
				// no Approvers node and is reported as an error.
				XmlNodeList nodeListRoot = xmlDoc.SelectNodes("//Approvers");
				if(nodeListRoot.Count == 0)
				{
					throw new Exception("WS Return Error,Please Reference wsInfoLog(ID:" + wsID + ")");
				}

				XmlNodeList nodeList = xmlDoc.SelectNodes("//Approver");
				ApproverList approvalUserList = new ApproverList();
				for (int i = 0; i < nodeList.Count; i++)
				{
					Approver approver = new Approver();
					// Children are read by position, matching the schema's sequence: id, sequence
					// number, role. Sequence_No is typed int in the schema, so int.Parse gets
					// validated text.
					approver.ApproverId = nodeList[i].ChildNodes[0].InnerText;
					approver.SequenceNo = int.Parse(nodeList[i].ChildNodes[1].InnerText);
					approver.ApproveRole = nodeList[i].ChildNodes[2].InnerText;
					approvalUserList.Add(approver);
				}
				return approvalUserList;     
				#endregion
			}
			catch(Exception ex)
			{
				string strLog = String.Format(
					"<FormInfo FormKind={0} FormNo={1} ModelDefineID={2}/>",
					m_strFormKind, m_intFormNo, p_strModelDefineId);
				BPMLogHelper.Error(BPMSubModule.LOGIC, GetType().FullName, strLog+ex.ToString());
				throw;
			}
		}
		
		/// <summary>
		/// 抽取webserviceUrl
		/// </summary>
		/// <param name="p_dsWSInfo">WebService信息</param>
		/// <returns>webserviceUrl</returns>
		public static String GetWSUrl(DataSet p_dsWSInfo)
		{
			// Builds URL, then "/METHOD" if METHOD is non-empty, then "?" followed by name=value&
			// for each row of table 1. Example: URL "U", METHOD "M" and parameters a=1 and b=2
			// give "U/M?a=1&b=2&". Values are appended as stored, without encoding, and the
			// trailing & is kept.
			try
			{
				string strWebServiceUrl = p_dsWSInfo.Tables[0].Rows[0]["URL"].ToString();
				string strMethod = p_dsWSInfo.Tables[0].Rows[0]["METHOD"].ToString();
				string strExp = "";
				string strParaName = "";
				string strParaValue = "";

				for (int i = 0; i < p_dsWSInfo.Tables[1].Rows.Count; i++)
				{
					strParaName = p_dsWSInfo.Tables[1].Rows[i]["PARA_NAME"].ToString();
					strParaValue = p_dsWSInfo.Tables[1].Rows[i]["PARA_VALUE"].ToString();
					strExp = strExp + strParaName + "=" + strParaValue + "&";
				}
			
				if (strMethod != "")
				{
					strWebServiceUrl = strWebServiceUrl +"/"+ strMethod;
				}
				if (strExp != "")
				{
					strWebServiceUrl = strWebServiceUrl +"?"+ strExp;
				}
				return strWebServiceUrl;
			}
			catch{throw;}
		}

		/// <summary>
		/// 动态生成XSD(xml scheme define)数据对象
		/// </summary>
		/// <returns>XSD(xml scheme define)数据对象</returns>
		private static XmlSchema GenerateSchema()
		{
			try
			{
				// The schema has no target namespace, so the reply's elements must be unqualified.
				// Root FlowER holds a choice of Approvers (zero or more Approver elements of
				// ApproverType) or a single ErrorDesc string.
				XmlSchema schema = new XmlSchema();

				//生成ApproverType复杂类型
				XmlSchemaComplexType complexTypeApprover = new XmlSchemaComplexType();
				complexTypeApprover.Name = "ApproverType";

				// ApproverType is an ordered sequence: Approver_ID string, Sequence_No int,
				// Approver_Role string.
				XmlSchemaSequence sequenceApprover = new XmlSchemaSequence();
				complexTypeApprover.Particle = sequenceApprover;  
			    
				//生成ApproverType复杂类型的Approver_ID节点
				XmlSchemaElement elementApproverId = new XmlSchemaElement();
				elementApproverId.Name = "Approver_ID";
				elementApproverId.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
				sequenceApprover.Items.Add(elementApproverId);

				//生成ApproverType复杂类型的Sequence_No节点
				XmlSchemaElement elementSequenceNo = new XmlSchemaElement();
				elementSequenceNo.Name = "Sequence_No";
				elementSequenceNo.SchemaTypeName = new XmlQualifiedName("int", "http://www.w3.org/2001/XMLSchema");
				sequenceApprover.Items.Add(elementSequenceNo);

				//生成ApproverType复杂类型的Approver_Role节点
				XmlSchemaElement elementApproveRole = new XmlSchemaElement();
				elementApproveRole.Name = "Approver_Role";
				elementApproveRole.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
				sequenceApprover.Items.Add(elementApproveRole);

				//生成ApproversList复杂类型
				XmlSchemaElement elementApprovers = new XmlSchemaElement();
				elementApprovers.Name = "FlowER";
				XmlSchemaComplexType complexTypeApprovers = new XmlSchemaComplexType();
					
				XmlSchemaChoice approversList = new XmlSchemaChoice();
			
				//生成ApproversList复杂类型的Approvers列表节点
				XmlSchemaElement elementApproverList = new XmlSchemaElement();
				elementApproverList.Name = "Approvers";
				XmlSchemaComplexType complexTypeApproverList = new XmlSchemaComplexType();
				XmlSchemaSequence sequenceApproverList = new XmlSchemaSequence();
				sequenceApproverList.MinOccurs = 0;
				sequenceApproverList.MaxOccursString = "unbounded";
				XmlSchemaElement elementApprover = new XmlSchemaElement();
				elementApprover.Name = "Approver";
				elementApprover.SchemaTypeName = new XmlQualifiedName("ApproverType");
				sequenceApproverList.Items.Add(elementApprover);
				complexTypeApproverList.Particle = sequenceApproverList;  
				elementApproverList.SchemaType = complexTypeApproverList;


				//生成ApproversList复杂类型的ErrorDesc列表节点
				XmlSchemaElement elementErrorDescList = new XmlSchemaElement();
				elementErrorDescList.Name = "ErrorDesc";
				elementErrorDescList.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");

				approversList.Items.Add(elementApproverList);
				approversList.Items.Add(elementErrorDescList);
				
				complexTypeApprovers.Particle = approversList;
				elementApprovers.SchemaType = complexTypeApprovers;

				schema.Items.Add(complexTypeApprover);
				schema.Items.Add(elementApprovers);

				return schema;  
			}
			catch{throw;}
		}
	}
}
