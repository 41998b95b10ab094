/*
 * Describes one operator for the expression evaluator: its symbol, how many operands it takes and
 * its priority. The constructor doesn't assign ID, so it stays 0 unless set directly.
 */
using System;

namespace Zallaro.Flower.FMCondition
{
    class OperSymbol
    {
        //类属性
        /// <summary>
        /// ID
        /// 
        /// </summary>
        public int ID;

        /// <summary>
        /// 符号
        /// 
        /// </summary>
        public string Symbol;

        /// <summary>
        /// 操作个数
        /// 
        /// </summary>
        public int OperDataCount;

        /// <summary>
        /// 优先级
        /// 
        /// </summary>
        public int Priority;

        public OperSymbol(String p_Symbol, int p_OperDataCount, int p_Priority)
        {
            this.Symbol = p_Symbol;
            this.OperDataCount = p_OperDataCount;
            this.Priority = p_Priority;
        }
    }
}
