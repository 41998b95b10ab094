/*
 * Condition.getValue evaluates a text expression against variables supplied as alternating
 * name/value entries. The asserts show its result codes: 1 true, 0 false, -1 undecided, -2 syntax
 * error. Comparisons carry a trailing threshold, which matters when a variable holds a list of
 * values. FormConditionParse.ConditoinParse, tested last, returns a plain bool for a phase rule.
 */
using System.Collections;
using Xunit;
using Zallaro.Flower.FMCondition;

namespace Zallaro.Flower.Tests
{
    public class ConditionTests
    {
        /// <summary>Evaluates an expression with name/value pairs; a value is text or a list of texts.</summary>
        private static int Eval(string expression, params object[] pairs)
        {
            // getValue expects a flat list of name, value, name, value. A string[] is wrapped in
            // an ArrayList so the evaluator sees a list value rather than an array.
            ArrayList values = new ArrayList();
            foreach (object item in pairs)
            {
                values.Add(item is string[] ? new ArrayList((string[])item) : item);
            }
            return Condition.getValue(expression, values, new ArrayList());
        }

        [Theory]
        [InlineData("A > 10 1", 1)]     // two of three values are over 10: more than 1
        [InlineData("A > 10 2", 0)]     // but not more than 2
        [InlineData("A > 10 0.6", 1)]   // a share of 2/3 reaches 0.6
        [InlineData("A > 10 0.7", 0)]   // but not 0.7
        public void ComparisonOfAListHoldsByCountOrShareOfTheThreshold(string expression, int expected)
        {
            // Of 5, 20 and 30, two values exceed 10. Whole thresholds such as 1 and 2 act as a
            // count the matches must exceed. Fractions such as 0.6 act as a share the matches must
            // reach: 2/3 is about 0.667.
            Assert.Equal(expected, Eval(expression, "A", new[] { "5", "20", "30" }));
        }

        [Theory]
        [InlineData("S <> 'DRAFT, APPROVING' 0", "'APPROVING'", 1)]
        [InlineData("S <> 'DRAFT, APPROVING' 0", "'DONE'", 0)]
        [InlineData("S =* '^D1[0-9]+$' 0", "'D100'", 1)]
        [InlineData("S =* '^D1[0-9]+$' 0", "'X100'", 0)]
        [InlineData("S + '-01' == 'D100-01' 0", "'D100'", 1)]
        [InlineData("S > #2024-01-05# 0 && S < #2024-12-31# 0", "#2024-02-01#", 1)]
        public void TextOperatorsTestMembershipPatternConcatenationAndDates(string expression, string value, int expected)
        {
            // Text values are quoted with single quotes and dates with #. In the asserted cases,
            // <> against a quoted comma list gives 1 when the value is one of its items, and =*
            // matches a regular expression.
            Assert.Equal(expected, Eval(expression, "S", value));
        }

        [Fact]
        public void UnboundVariableLeavesTheResultUndecidedUnlessTheOtherSideDecides()
        {
            // C2 is never bound. With && the result stays -1, because C2 could still decide it.
            Assert.Equal(-1, Eval("C1 && C2", "C1", "true"));
            // || gives 1, because the bound true side already decides the result. Likewise, &&
            // with a false side gives 0 whatever C2 would be.
            Assert.Equal(1, Eval("C1 || C2", "C1", "true"));
            Assert.Equal(0, Eval("C1 && C2", "C1", "false"));
        }

        [Theory]
        [InlineData("A > 1000")]        // a comparison needs its threshold
        [InlineData("A >\t1000 0")]     // only spaces separate tokens
        public void SyntaxErrorGivesMinusTwo(string expression)
        {
            // Both expressions yield -2 rather than throwing.
            Assert.Equal(-2, Eval(expression, "A", "1200"));
        }

        [Fact]
        public void MinusAfterAClosingBracketIsBinaryAndALeadingMinusUnary()
        {
            // After ")" a minus is binary: 5 - 1 = 4. At the start of an expression it is unary:
            // -5 + 10 = 5. After "*" it is unary too: 5 * -2 = -10.
            Assert.Equal(1, Eval("(A) - 1 == 4 0", "A", "5"));
            Assert.Equal(1, Eval("-A + 10 == 5 0", "A", "5"));
            Assert.Equal(1, Eval("A * -2 == (-10) 0", "A", "5"));
        }

        [Theory]
        [InlineData("true && !false", true)]   // no identifiers: getVariants gives null
        [InlineData("C1 C2", false)]           // syntax error: no substituted expression
        public void PhaseRuleWithoutSubConditionsIsEvaluatedAsItStands(string expression, bool expected)
        {
            // A syntax error gives false rather than an exception.
            Assert.Equal(expected, new FormConditionParse().ConditoinParse(expression));
        }
    }
}
