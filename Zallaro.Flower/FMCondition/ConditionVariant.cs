/*
 * Holds one condition variable: its code, declared type, kind, field expression and source, plus
 * the list of literal strings collected for it. A value provider fills the list through AddValue
 * and then sets GotValue. VariantParse.Analyser returns a variant unchanged once GotValue is true,
 * so a variant is normally resolved only once. The same instance is kept both in VariantParse's
 * definition list and in the parser's variable cache.
 */
using System;
using System.Collections;

namespace Zallaro.Flower.FMCondition
{   
	public class ConditionVariant
	{
		/// <summary>
		/// Only the five-argument constructor creates this list; the parameterless constructor
		/// leaves it null. Entries are already wrapped in ' or # by the provider when the
		/// variable's type calls for it.
		/// </summary>
		private ArrayList m_listValue = null;
        private string m_strVariantCode = null;
        private object m_objValue = null;
        private string m_strType = null;
		private string m_strKind = null;
		private string m_strFieldValue = null;
		/// <summary>
		/// Set by the providers after they add values, even when no value was found.
		/// </summary>
		private bool m_boolGotValue = false;
        private string m_strSource = null;
		public ConditionVariant(string p_strVariantCode,string p_strType,string p_strKind,string p_strFieldValue,string p_strSource)
		{
			m_listValue = new ArrayList();
			m_strVariantCode = p_strVariantCode;			
			m_strType = p_strType;
			m_strKind = p_strKind;
			m_strFieldValue = p_strFieldValue;
            m_strSource = p_strSource;
		}

        public ConditionVariant()
        {
        }
        
        public string VariantCode
        {
            get
            {
                return m_strVariantCode;
            }
        }

        public bool GotValue
        {
            get {return m_boolGotValue;} 
            set {m_boolGotValue = value;}
        }

        public string VariantType
        {
            get { return m_strType; }
            set { m_strType = value; }
        }
		
        public string VariantKind
        {
			get{return m_strKind;}
			set{m_strKind = value;}
		}

        public string FieldValue
        {
			get{return m_strFieldValue;}
			set{m_strFieldValue = value;}
		}

        public object VariantResult
        {
			get{return m_objValue;}
            set { m_objValue = value; }
        }

        public string Source
        {
            get { return m_strSource; }
            set { m_strSource = value; }
        }

		public ArrayList ListValue
		{
			get{return m_listValue;}
		}

        /// <summary>
        /// Appends without checking for duplicates or GotValue, so each call adds one more
        /// candidate value.
        /// </summary>
        public void AddValue(String p_strValue)
        {
            m_listValue.Add(p_strValue);
		}
	}
}
