/*
 * Evaluates condition strings built from comparisons, boolean logic and arithmetic over literals
 * and named variants, and gives a three-way answer. parseAllToVector splits the text into string
 * tokens. getValue0 replaces each variant token with a value the caller supplies, either a string
 * or an ArrayList. It then evaluates the tokens with two stacks: OperSymbol entries taken from the
 * static m_ReservedKeySet table, and a data stack that holds strings and lists. Every operator
 * push calls caculate, which reduces the pending operators through helpers: each helper ending in
 * 0 works on one pair of strings, and its wrapper unwraps lists or, for comparisons, counts
 * matching pairs against a threshold. Intermediate values are strings such as "true", "false",
 * numbers or quoted literals, and null stands for an unknown result that the logical operators
 * carry forward.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;

namespace Zallaro.Flower.FMCondition
{
	/// <summary>
	/// All members are static. The only shared state is the operator table; each evaluation keeps
	/// its token list and both stacks in local variables.
	/// </summary>
	public class Condition
	{
		/// <summary>
		/// Built once when the type loads. Each entry's position must equal its RESERVED_* ID,
		/// because findReservedKey returns the array position and parseAllToVector compares that
		/// position with RESERVED_BRACKET_RIGHT.
		/// </summary>
		private static OperSymbol[] m_ReservedKeySet=LoadOperSymbol();
		/// <summary>
		/// caculate switches on these IDs, and each value is also the entry's index in
		/// m_ReservedKeySet.
		/// </summary>
		private const int RESERVED_ADD=0;
		private const int RESERVED_SUB=1;
		private const int RESERVED_MUL=2;
		private const int RESERVED_DIV=3;
		private const int RESERVED_BRACKET_LEFT=4;
		private const int RESERVED_BRACKET_RIGHT=5;
		private const int RESERVED_GREAT=6;	//>
		private const int RESERVED_GEQUAL=7;//>=
		private const int RESERVED_EQUAL=8;	//==
		private const int RESERVED_SEQUAL=9;//<=
		private const int RESERVED_SMALL=10;//<
		private const int RESERVED_NEQUAL=11;//!=
		private const int RESERVED_NOT=12;	//!
		private const int RESERVED_AND=13;	//&&
		private const int RESERVED_OR=14;	//||
		private const int RESERVED_TAG=15;	//@
		private const int RESERVED_IN=16; //<>
		private const int RESERVED_MATCH=17;//=*
		/// <summary>
		/// Every type test in this class compares GetType().FullName with these names. A subclass
		/// of ArrayList, or any other collection, is therefore not treated as a list.
		/// </summary>
		private const string ARRAYLIST_TYPE_NAME="System.Collections.ArrayList";
		private const string STRING_TYPE_NAME="System.String";
		/// <summary>
		/// The longest operator text. findFirstReservedKeyFromPos looks at most this many
		/// characters ahead, which is how "&gt;=" wins over "&gt;" and "&lt;&gt;" wins over "&lt;".
		/// </summary>
		private const int RESERVEDKEY_LEN_MAX=2;
		/// <summary>
		/// Builds the 18 entries in the same order as the RESERVED_* values. Adding an operator
		/// needs a larger array, a new ID equal to its position, and a case in caculate. An
		/// operator longer than two characters would also need RESERVEDKEY_LEN_MAX raised.
		/// </summary>
		private static OperSymbol[] LoadOperSymbol()
		{
			// The array size must match the number of entries filled in below, or an index will
			// fall outside the array.
			OperSymbol[] operSymbols=new OperSymbol[18];
			int i=0;
			operSymbols[i]=new OperSymbol("+",2,40);
			operSymbols[i].ID=RESERVED_ADD;
			i++;
			operSymbols[i]=new OperSymbol("-",2,40);
			operSymbols[i].ID=RESERVED_SUB;
			i++;
			operSymbols[i]=new OperSymbol("*",2,60);
			operSymbols[i].ID=RESERVED_MUL;
			i++;
			operSymbols[i]=new OperSymbol("/",2,60);
			operSymbols[i].ID=RESERVED_DIV;
			i++;
			operSymbols[i]=new OperSymbol("(",0,100);
			operSymbols[i].ID=RESERVED_BRACKET_LEFT;
			i++;
			operSymbols[i]=new OperSymbol(")",1,1);
			operSymbols[i].ID=RESERVED_BRACKET_RIGHT;
			i++;
			operSymbols[i]=new OperSymbol(">",3,30);
			operSymbols[i].ID=RESERVED_GREAT;
			i++;
			operSymbols[i]=new OperSymbol(">=",3,30);
			operSymbols[i].ID=RESERVED_GEQUAL;
			i++;
			operSymbols[i]=new OperSymbol("==",3,30);
			operSymbols[i].ID=RESERVED_EQUAL;
			i++;
			operSymbols[i]=new OperSymbol("<=",3,30);
			operSymbols[i].ID=RESERVED_SEQUAL;
			i++;
			operSymbols[i]=new OperSymbol("<",3,30);
			operSymbols[i].ID=RESERVED_SMALL;
			i++;
			operSymbols[i]=new OperSymbol("!=",3,30);
			operSymbols[i].ID=RESERVED_NEQUAL;
			i++;
			operSymbols[i]=new OperSymbol("!",1,50);
			operSymbols[i].ID=RESERVED_NOT;
			i++;
			operSymbols[i]=new OperSymbol("&&",2,20);
			operSymbols[i].ID=RESERVED_AND;
			i++;
			operSymbols[i]=new OperSymbol("||",2,10);
			operSymbols[i].ID=RESERVED_OR;
			i++;
			// "@" is the sentinel that getValue0 pushes at both ends of the operator stack.
			// caculate stops when two of them become adjacent.
			operSymbols[i]=new OperSymbol("@",0,0);
			operSymbols[i].ID=RESERVED_TAG;
			i++;
			operSymbols[i]=new OperSymbol("<>",3,30);
			operSymbols[i].ID=RESERVED_IN;
			i++;
			operSymbols[i]=new OperSymbol("=*",3,30);
			operSymbols[i].ID=RESERVED_MATCH;
			return operSymbols;
		}
		/// <summary>
		/// Returns the distinct variant names in order of first appearance. It returns null when
		/// the condition is null, empty, or has no names. Callers can use the names to build the
		/// name/value list for getValue.
		/// </summary>
		public static ArrayList getVariants(string p_Condition)
		{
			return parseVariantToVector(p_Condition);
		}
		/// <summary>
		/// p_vectorVariantValue must alternate a string name with a string or ArrayList value. The
		/// result is 1 for "true", 0 for "false", and -1 when the single result is null (unknown).
		/// It is -2 for a parse or evaluation failure, or for a result that is not boolean.
		/// </summary>
		public static int getValue(string p_Condition
                                  ,ArrayList p_vectorVariantValue
                                  ,ArrayList p_Return)
		{
			return getValue0(p_Condition
				            ,p_vectorVariantValue
							,p_Return
							,false);
		}
		/// <summary>
		/// Debug mode prints each reduction to the console. The public entry points always pass
		/// false.
		/// </summary>
		private static int getValue0(string p_Condition
			                         ,ArrayList p_vectorVariantValue
			                         ,ArrayList p_Return
			                         ,bool p_Debug)
		{
			// This is null for a null or empty condition. The vector.Count read inside the try
			// below then throws, and the method returns -2.
			ArrayList vector=parseAllToVector(p_Condition);
			ArrayList vectorOper=new ArrayList();
			ArrayList vectorOperData=new ArrayList();
			int i=0,n=0;
			string str=null;
			//////////// process VariantValue //////////
			if(p_vectorVariantValue!=null)
			{
				// Steps two at a time over the name/value pairs. Every occurrence of each name is
				// replaced, not only the first.
				for(
					;
					i<p_vectorVariantValue.Count
					;
					i+=2
					)
				{
					str=(string)p_vectorVariantValue[i];
					// findVariant matches only string tokens, so a list inserted earlier is never
					// matched again.
					n=findVariant(vector,str);
					while(n>=0)
					{
						vector.RemoveAt(n);
						if(p_vectorVariantValue[i+1].GetType().FullName==ARRAYLIST_TYPE_NAME)
						{
							ArrayList vectorValue=(ArrayList)p_vectorVariantValue[i+1];
							// A one-element list is unwrapped into its string so that later
							// operators treat it as a scalar. For example, {"5"} becomes the token
							// "5", while {"5","6"} stays a list and turns a comparison into
							// pairwise counting.
							if(vectorValue.Count==1)
							{
								vector.Insert(n,(string)vectorValue[0]);
							}
							else
							{
								vector.Insert(n,p_vectorVariantValue[i+1]);
							}
						}
						else
						{
							vector.Insert(n,p_vectorVariantValue[i+1]);
						}
						// Searches again from the start to find the next occurrence of the same
						// name.
						n=findVariant(vector,str);
					}
				}
			}
			////////////////////////////////////////
			try
			{
				// The bottom sentinel gives the first real operator something to compare with, and
				// it stops reductions from running off the stack.
				OperSymbol tagSymbol=new OperSymbol("@",0,0);
				tagSymbol.ID=RESERVED_TAG;
				vectorOper.Add(tagSymbol);
				for(
					i=0
					;
					i<vector.Count
					;
					i++
				   )
				{
					// If one token throws, the exception is swallowed and that token is skipped.
					// An unknown operator text is one case: it gives index -1 into the table.
					try
					{
						if(vector[i].GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
						{
							string runVar=(string)vector[i];
							if(runVar==null)
							{
								return -2;
							}
							// Tokens that start with a variant character (names left
							// unsubstituted) and constants go to the data stack. Any other text is
							// looked up as an operator.
							if(Syntax.checkVariant(runVar[0]))
							{
								vectorOperData.Add(runVar);
							}
							else if(Syntax.checkConst(runVar
								                      ,0))
							{
								vectorOperData.Add(runVar);
							}
							else
							{
								// Each operator is pushed first, then reduced as far as its
								// priority allows. An operator stays on the stack until a later
								// one of lower or equal priority arrives.
								vectorOper.Add(m_ReservedKeySet[findReservedKey(runVar)]);
								caculate(vectorOper
									    ,vectorOperData
									    ,p_Debug);
							} 
						}
						else
						{
							// Substituted lists go to the data stack unchanged.
							vectorOperData.Add(vector[i]);
						}
					}
					catch
					{
					}
				}
				// The closing sentinel forces every operator still pending to reduce.
				vectorOper.Add(tagSymbol);
				caculate(vectorOper
					    ,vectorOperData
                        ,p_Debug);
				// A well-formed expression leaves exactly one data value. Any other count returns
				// -2 without adding to p_Return.
				if(vectorOperData.Count==1 )
				{
					// The substituted expression text is added before the result is checked, so it
					// is recorded even when -1 or -2 follows.
					p_Return.Add(getExpress(vector));
					// If the single value left is a list, this cast throws and the outer catch
					// returns -2.
					string strReturn=(string)vectorOperData[0];
					if(strReturn==null)
					{
						return -1;
					}//else
					if(strReturn.CompareTo("false")==0)
					{
						return 0;
					}
					if(strReturn.CompareTo("true")==0)
					{
						return 1;
					}
					//else
					return -2;
 				}
				//else
				return -2;
			}
			catch
			{
				return -2;
			}
		}
		/// <summary>
		/// Evaluates with no substitutions and treats only -2 as invalid. A condition whose result
		/// is unknown (-1) still counts as valid.
		/// </summary>
		public static bool isValid(string p_Condition)
		{
			if(getValue0(p_Condition
				        ,new ArrayList()
						,new ArrayList()
						,false)==-2)
			{
				return false;
			}
			//else
			return true;
		}

		/// <summary>
		/// Runs right after a new operator is pushed. op is the new top and opNext is the entry
		/// below it. While op's priority is not above opNext's, opNext is applied to the top of
		/// p_OperationData and removed, and the next entry down becomes opNext. The loop ends when
		/// op outranks opNext, when two "@" sentinels meet, or when opNext is "(". op itself is
		/// never applied here; it waits for a later call.
		/// </summary>
		private static void caculate(ArrayList p_Operation
                                    ,ArrayList p_OperationData
                                    ,bool p_debug)
		{
			// With only the opening sentinel there is nothing to compare against.
			if(p_Operation.Count>1)
			{
				OperSymbol op,opNext;
				object opData1,opData2,opData3;
				string runVar=null;
				op=(OperSymbol)p_Operation[p_Operation.Count-1];
				opNext=(OperSymbol)p_Operation[p_Operation.Count-2];
				while(p_Operation.Count>1)
				{
					// Two adjacent sentinels mean that every operator between them has been
					// reduced.
					if(op.ID==opNext.ID
						&& op.ID==RESERVED_TAG)
					{
						return ;
					}//else
					if(op.Priority<=opNext.Priority)
					{
						switch(opNext.ID)
						{
							case RESERVED_ADD:
								// Binary operators take the two top data values, with the left
								// operand below the right. Removing at Count-2 twice drops both,
								// because the first removal shifts the right operand down into
								// that slot.
								opData1=p_OperationData[p_OperationData.Count-2];
								opData2=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=add(opData1,opData2);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo2(opNext.Symbol,opData1,opData2);
								}
								break;
							case RESERVED_SUB:
								opData1=p_OperationData[p_OperationData.Count-2];
								opData2=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=sub(opData1,opData2);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo2(opNext.Symbol,opData1,opData2);
								}
								break;
							case RESERVED_MUL:
								opData1=p_OperationData[p_OperationData.Count-2];
								opData2=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=mul(opData1,opData2);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo2(opNext.Symbol,opData1,opData2);
								}
								break;
							case RESERVED_DIV:
								opData1=p_OperationData[p_OperationData.Count-2];
								opData2=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=div(opData1,opData2);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo2(opNext.Symbol,opData1,opData2);
								}
								break;
							case RESERVED_GREAT:
								// Comparisons take three data values: left, right, and a threshold
								// that is read only when either side is a list. Count shrinks
								// after each removal, so Count-3, Count-2 and Count-1 all name the
								// same slot; with five values, all three calls remove index 2.
								opData1=p_OperationData[p_OperationData.Count-3];
								opData2=p_OperationData[p_OperationData.Count-2];
								opData3=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-3);
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=great(opData1,opData2,opData3);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo3(opNext.Symbol,opData1,opData2,opData3);
								}
								break;
							case RESERVED_GEQUAL:
								opData1=p_OperationData[p_OperationData.Count-3];
								opData2=p_OperationData[p_OperationData.Count-2];
								opData3=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-3);
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=gequal(opData1,opData2,opData3);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo3(opNext.Symbol,opData1,opData2,opData3);
								}
								break;
							case RESERVED_EQUAL:
								opData1=p_OperationData[p_OperationData.Count-3];
								opData2=p_OperationData[p_OperationData.Count-2];
								opData3=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-3);
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								// The operator ID is passed on so that equal0 can tell "==" from
								// "<>".
								runVar=equal(opData1,opData2,opData3,opNext.ID);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo3(opNext.Symbol,opData1,opData2,opData3);
								}
								break;
							case RESERVED_IN:
								opData1=p_OperationData[p_OperationData.Count-3];
								opData2=p_OperationData[p_OperationData.Count-2];
								opData3=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-3);
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								// "<>" shares equal. With string operands, equal0 switches to
								// testing membership in a comma-separated list.
								runVar=equal(opData1,opData2,opData3,opNext.ID);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo3(opNext.Symbol,opData1,opData2,opData3);
								}
								break;
							case RESERVED_MATCH:
								opData1=p_OperationData[p_OperationData.Count-3];
								opData2=p_OperationData[p_OperationData.Count-2];
								opData3=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-3);
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=match(opData1,opData2,opData3);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo3(opNext.Symbol,opData1,opData2,opData3);
								}
								break;
							case RESERVED_SEQUAL:
								opData1=p_OperationData[p_OperationData.Count-3];
								opData2=p_OperationData[p_OperationData.Count-2];
								opData3=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-3);
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=sequal(opData1,opData2,opData3);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo3(opNext.Symbol,opData1,opData2,opData3);
								}
								break;
							case RESERVED_SMALL:
								opData1=p_OperationData[p_OperationData.Count-3];
								opData2=p_OperationData[p_OperationData.Count-2];
								opData3=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-3);
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=small(opData1,opData2,opData3);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo3(opNext.Symbol,opData1,opData2,opData3);
								}
								break;
							case RESERVED_NEQUAL:
								opData1=p_OperationData[p_OperationData.Count-3];
								opData2=p_OperationData[p_OperationData.Count-2];
								opData3=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-3);
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=nequal(opData1,opData2,opData3);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo3(opNext.Symbol,opData1,opData2,opData3);
								}
								break;
							case RESERVED_NOT:
								// "!" is unary and takes only the top data value.
								opData1=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=not(opData1);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo1(opNext.Symbol,opData1);
								}
								break;
							case RESERVED_AND:
								opData1=p_OperationData[p_OperationData.Count-2];
								opData2=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=and(opData1,opData2);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo2(opNext.Symbol,opData1,opData2);
								}
								break;
							case RESERVED_OR:
								opData1=p_OperationData[p_OperationData.Count-2];
								opData2=p_OperationData[p_OperationData.Count-1];
								p_OperationData.RemoveAt(p_OperationData.Count-2);
								p_OperationData.RemoveAt(p_OperationData.Count-1);
								runVar=or(opData1,opData2);
								p_OperationData.Add(runVar);
								if(p_debug)
								{
									printInfo2(opNext.Symbol,opData1,opData2);
								}
								break;
							// Brackets and "@" change nothing on the data stack; they go straight
							// to the operator-stack bookkeeping below.
							default:
								break;
						}
						// Once an operator has been applied it is removed, and the entry below it
						// is compared with op on the next pass.
						if(opNext.ID!=RESERVED_BRACKET_LEFT)
						{
							p_Operation.RemoveAt(p_Operation.Count-2);
							opNext=(OperSymbol)p_Operation[p_Operation.Count-2];
						}
						else 
						{
							// A ")" that meets "(" removes both, which closes the bracket group.
							// Any other op stays above the "(" so that the bracket contents keep
							// grouping.
							if(op.ID==RESERVED_BRACKET_RIGHT)
							{
								p_Operation.RemoveAt(p_Operation.Count-2);
								p_Operation.RemoveAt(p_Operation.Count-1);
							}
							// else do nothing
							return ;
						}
						////////////////////////////////////////
					}//else
					else 
					{
						// op outranks opNext, so op stays on the stack for a later operator to
						// reduce.
						return ;
					}	
				}
			}//else do nothing
		}
		//@@
		//@+
		//@-
		//@*
		//@/
		//@(
		//@)
		//@>
		//@>=
		//@==
		//@<=
		//@<
		//@!=
		//@!
		//@&&
		//@||
		//@<>
		//@=*
		private static string or(object p_Data1,object p_Data2)
		{
			if(p_Data1==null && p_Data2==null)
			{
				return null;
			}
			if(p_Data1==null)
			{
				// Reuses the scalar rule with a false left side to test whether p_Data2 is true on
				// its own.
				if(or("false",p_Data2).CompareTo("false")==0)
				{
					return null;
				}
				return "true";
			}
			if(p_Data2==null)
			{
				if(or(p_Data1,"false").CompareTo("false")==0)
				{
					return null;
				}
				return "true";
			}
			
			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=or0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}
				// Both sides are reduced to their first elements, so the other elements of a list
				// take no part.
				runVar=or0((string)p_Data1Vector[0],(string)p_Data2Vector[0]);
			}
			return runVar;
		}
		/// <summary>
		/// The same three-valued OR applied to two strings.
		/// </summary>
		private static string or0(string p_Data1,string p_Data2)
		{
			if(p_Data1==null && p_Data2==null)
			{
				return null;
			}
			if(p_Data1==null)
			{
				if(or0("false",p_Data2).CompareTo("false")==0)
				{
					return null;
				}
				return "true";
			}
			if(p_Data2==null)
			{
				if(or0(p_Data1,"false").CompareTo("false")==0)
				{
					return null;
				}
				return "true";
			}
			// A zero type means the pair did not pass as two booleans. In that case a lone boolean
			// "true" on either side still decides the result: "true" || "5" gives "true", while
			// "false" || "5" gives null.
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_BOOL);
			if(type==0)
			{
				string trueData=null;
				if(Syntax.checkConstBoolean(p_Data1,0))
				{
					trueData=p_Data1;
				}
				if(Syntax.checkConstBoolean(p_Data2,0))
				{
					trueData=p_Data2;
				}
				if(trueData!=null && trueData.CompareTo("true")==0)
				{
					return "true";
				}
				return null;
			}
			else
			{
				// Both operands are booleans here: the result is "true" if either of them is
				// "true".
				if(p_Data1.CompareTo("true")==0
					|| p_Data2.CompareTo("true")==0)
				{
					return "true";
				}
				return "false";
			}
		}
		/// <summary>
		/// Three-valued AND, with null meaning unknown. When one side is null, the result is
		/// "false" if the other side forces false, and null otherwise: and(null,"false") gives
		/// "false", and(null,"true") gives null. When either side is a list, only its first element
		/// is used.
		/// </summary>
		private static string and(object p_Data1,object p_Data2)
		{
			if(p_Data1==null && p_Data2==null)
			{
				return null;
			}
			if(p_Data1==null)
			{
				// Reuses the scalar rule with a true left side to test whether p_Data2 forces
				// false by itself.
				if(and("true",p_Data2).CompareTo("true")==0)
				{
					return null;
				}
				return "false";
			}
			if(p_Data2==null)
			{
				if(and(p_Data1,"true").CompareTo("true")==0)
				{
					return null;
				}
				return "false";
			}
			
			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=and0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}
				runVar=and0((string)p_Data1Vector[0],(string)p_Data2Vector[0]);
			}
			return runVar;
		}
		/// <summary>
		/// The same three-valued AND applied to two strings.
		/// </summary>
		private static string and0(string p_Data1,string p_Data2)
		{
			if(p_Data1==null && p_Data2==null)
			{
				return null;
			}
			if(p_Data1==null)
			{
				if(and0("true",p_Data2).CompareTo("true")==0)
				{
					return null;
				}
				return "false";
			}
			if(p_Data2==null)
			{
				if(and0(p_Data1,"true").CompareTo("true")==0)
				{
					return null;
				}
				return "false";
			}
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_BOOL);
			// The pair did not pass as two booleans. A lone "false" still forces "false": "false"
			// && "5" gives "false", while "true" && "5" gives null.
			if(type==0)
			{
				string falseData=null;
				if(Syntax.checkConstBoolean(p_Data1,0))
				{
					falseData=p_Data1;
				}
				if(Syntax.checkConstBoolean(p_Data2,0))
				{
					falseData=p_Data2;
				}
				if(falseData!=null && falseData.CompareTo("false")==0)
				{
					return "false";
				}
				return null;
			}	
			else
			{
				// Both operands are booleans here: the result is "true" only when both are "true".
				if(p_Data1.CompareTo("true")==0
					&& p_Data2.CompareTo("true")==0)
				{
					return "true";
				}
                return "false";
			}
		}
		/// <summary>
		/// Negates a single value. A list contributes only its first element, and null stays null.
		/// </summary>
		private static string not(object p_Data1)
		{
			if(p_Data1==null)
			{
				return null;
			}
			
			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=not0((string)p_Data1);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				p_Data1Vector=(ArrayList)p_Data1;
				runVar=not0((string)p_Data1Vector[0]);
			}
			return runVar;
		}
		/// <summary>
		/// Text that does not pass as a boolean gives null. Any boolean other than "true" negates
		/// to "true".
		/// </summary>
		private static string not0(string p_Data1)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data1,Syntax.DATATYPE_BOOL);
			if(type==0)
			{
				return null;
			}
			else 
			{
				if(p_Data1.CompareTo("true")==0)
				{
					return "false";
				}
				return "true";
			}
		}
		/// <summary>
		/// Compares one pair of values of the same kind. Dates, strings and booleans are compared
		/// as text with string.CompareTo, and numbers by their double value, so "1.0" != "1" gives
		/// "false". A type mismatch, or a type outside the mask, gives null.
		/// </summary>
		private static string nequal0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_DATETIME|Syntax.DATATYPE_NUMBER|Syntax.DATATYPE_STRING|Syntax.DATATYPE_BOOL);
			if(type==0)
			{
				return null;
			}
			else if(((type & Syntax.DATATYPE_DATETIME)!=0)
				|| ((type & Syntax.DATATYPE_STRING)!=0)
				||((type & Syntax.DATATYPE_BOOL)!=0))
			{
				if(p_Data1.CompareTo(p_Data2)!=0)
				{
					return "true";
				}
				return "false";
			}
			else 
			{
				if(Double.Parse(p_Data1)!=Double.Parse(p_Data2))
				{
					return "true";
				}
				return "false";
			}
		}
		/// <summary>
		/// Less-than comparison: dates and strings as text, numbers as doubles. A right operand of
		/// exactly two characters, such as an empty quoted literal, counts as the smallest value,
		/// so nothing is below it and the result is "false".
		/// </summary>
		private static string small0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_DATETIME|Syntax.DATATYPE_NUMBER|Syntax.DATATYPE_STRING);
			if(type==0)
			{
				return null;
			}
			else if(((type & Syntax.DATATYPE_DATETIME)!=0)
				||((type & Syntax.DATATYPE_STRING)!=0))
			{
				if(p_Data2.Length==2)//char '' or boolean false
				{
					return "false";
				}
				if(p_Data1.CompareTo(p_Data2)>=0)
				{
					return "false";
				}
				return "true";
			}
			else 
			{
				// The numeric branch parses both texts with the current culture.
				if(!(Double.Parse(p_Data1)<Double.Parse(p_Data2)))
				{
					return "false";
				}
				return "true";
			}
		}
		/// <summary>
		/// Less-or-equal comparison with the same type rules as small0. When the right operand has
		/// two characters, the result is "true" only if the left operand is no longer than two
		/// characters.
		/// </summary>
		private static string sequal0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_DATETIME|Syntax.DATATYPE_NUMBER|Syntax.DATATYPE_STRING);
			if(type==0)
			{
				return null;
			}
			else if(((type & Syntax.DATATYPE_DATETIME)!=0)
				||((type & Syntax.DATATYPE_STRING)!=0))
			{
				if(p_Data2.Length==2)//char '' or boolean false
				{
					if(p_Data1.Length>2)
					{
						return "false";
					}
					return "true";
				}
				if(p_Data1.CompareTo(p_Data2)>0)
				{
					return "false";
				}
				return "true";
			}
			else 
			{
				if(!(Double.Parse(p_Data1)<=Double.Parse(p_Data2)))
				{
					return "false";
				}
				return "true";
			}
		}
		/// <summary>
		/// p_Type tells "==" from "&lt;&gt;". "==" and all pairs that are not strings use plain
		/// equality; numbers compare as doubles, so "2" == "2.0" gives "true".
		/// </summary>
		private static string equal0(string p_Data1,string p_Data2,int p_Type)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_DATETIME|Syntax.DATATYPE_NUMBER|Syntax.DATATYPE_STRING|Syntax.DATATYPE_BOOL);
			if(type==0)
			{
				return null;
			}
			else 
			{
				if(((type & Syntax.DATATYPE_DATETIME)!=0)
					||((type & Syntax.DATATYPE_STRING)!=0)
					||((type & Syntax.DATATYPE_BOOL)!=0))
				{
					if( ((type & Syntax.DATATYPE_STRING)!=0)
						&& p_Type==RESERVED_IN)
					{
						// For "<>", both quoted strings lose their outer quotes, and the right one
						// is split on commas with each item trimmed. For example, 'b' <> 'a, b, c'
						// checks "b" against "a", "b" and "c" and returns "true".
						p_Data1=p_Data1.Substring(1,p_Data1.Length-2);
						p_Data2=p_Data2.Substring(1,p_Data2.Length-2);
						string[] strArr=p_Data2.Split(',');
						bool isSame=false;
						for(int i=0;i<strArr.Length;i++)
						{
							isSame=isSame||(p_Data1.CompareTo(strArr[i].Trim())==0);
							if(isSame)
							{
								break;
							}
						}
						if(!isSame)
						{
							return "false";
						}
						return "true";
					}
					if(p_Data1.CompareTo(p_Data2)!=0)
					{
						return "false";
					}
					return "true";
				}
				else 
				{
					if(Double.Parse(p_Data1)!=Double.Parse(p_Data2))
					{
						return "false";
					}
					return "true";
				}
			}
		}
		/// <summary>
		/// Greater-or-equal comparison, the mirror of sequal0. A two-character left operand is
		/// "true" only if the right operand is no longer than two characters.
		/// </summary>
		private static string gequal0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_DATETIME|Syntax.DATATYPE_NUMBER|Syntax.DATATYPE_STRING);
			if(type==0)
			{
				return null;
			}
			else if(((type & Syntax.DATATYPE_DATETIME)!=0)
				||((type & Syntax.DATATYPE_STRING)!=0))
			{
				if(p_Data1.Length==2)//char '' or boolean false
				{
					if(p_Data2.Length>2)
					{
						return "false";
					}
					return "true";
				}
				if(p_Data1.CompareTo(p_Data2)<0)
				{
					return "false";
				}
				return "true";
			}
			else 
			{
				if(!(Double.Parse(p_Data1)>=Double.Parse(p_Data2)))
				{
					return "false";
				}
				return "true";
			}
		}
		/// <summary>
		/// Greater-than comparison, the mirror of small0. A two-character left operand is never
		/// greater than anything.
		/// </summary>
		private static string great0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_DATETIME|Syntax.DATATYPE_NUMBER|Syntax.DATATYPE_STRING);
			if(type==0)
			{
				return null;
			}
			else if(((type & Syntax.DATATYPE_DATETIME)!=0)
				||((type & Syntax.DATATYPE_STRING)!=0))
			{
				if(p_Data1.Length==2)//char '' or boolean false
				{
					return "false";
				}
				if(p_Data1.CompareTo(p_Data2)<=0)
				{
					return "false";
				}
				return "true";
			}
			else 
			{
				if(!(Double.Parse(p_Data1)>Double.Parse(p_Data2)))
				{
					return "false";
				}
				return "true";
			}
		}
		/// <summary>
		/// All three operands must be non-null. When both sides are strings, p_Data3 is ignored and
		/// nequal0 decides. Otherwise a scalar side is wrapped as a one-element list and every
		/// left/right pair is compared; a null result for any pair makes the whole result null.
		/// With no true pair the result is "false"; otherwise p_Data3 decides.
		/// </summary>
		private static string nequal(object p_Data1,object p_Data2,object p_Data3)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			if(p_Data3==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=nequal0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				string opData3=null;
				// A threshold given as a list contributes only its first element.
				if(p_Data3.GetType().FullName.CompareTo(STRING_TYPE_NAME)!=0)
				{
					opData3=(string)((ArrayList)p_Data3)[0];
				}
				else 
				{
					opData3=(string)p_Data3;
				}
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}

				int index1=0;
				int index2=0;
				int nCount=0;
				// An empty list on either side gives null.
				if(p_Data1Vector.Count==0 || p_Data2Vector.Count==0)
				{
					return null;
				}
				for(index1=0
					;
					index1<p_Data1Vector.Count
					;
					index1++
				   )
				{
					for(index2=0
						;
						index2<p_Data2Vector.Count
						;
						index2++
					   )
					{
						runVar=nequal0((string)p_Data1Vector[index1]
							,(string)p_Data2Vector[index2]);
						if(runVar==null)
						{
							return null;
						}
						if(runVar.CompareTo("true")==0)
						{
							nCount++;
						}
					}
				}
				if(nCount==0)
				{
					runVar="false";
				}
				else 
				{
					// A threshold containing "." is a rate between 0 and 0.9999 that the share of
					// true pairs must reach. A rate outside that range gives null.
					if(opData3.IndexOf(".")>=0)//float
					{
						double rate=Double.Parse(opData3);
						if(rate>0.9999 || rate<0)
						{
							return null;
						}
						else 
						{
							// For example, 2 left and 3 right values give 6 pairs. With 4 true
							// pairs and a rate of 0.5, the share is 4/6 ≈ 0.67, so the result is
							// "true".
							if(((double)nCount/((double)(p_Data1Vector.Count*p_Data2Vector.Count)))>=rate)
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
					else
					{
                        if(int.Parse(opData3)<0)
						{
							return null;
						}
						else 
						{
							// A whole-number threshold is a count that the true pairs must
							// strictly exceed. With threshold "1", one true pair gives "false" and
							// two give "true".
							if(nCount>int.Parse(opData3))
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
				}
			}
			return runVar;
		}
		/// <summary>
		/// Less-than with the same list and threshold rules as nequal, applied pair by pair with
		/// small0.
		/// </summary>
		private static string small(object p_Data1,object p_Data2,object p_Data3)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			if(p_Data3==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=small0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				string opData3=null;
				if(p_Data3.GetType().FullName.CompareTo(STRING_TYPE_NAME)!=0)
				{
					opData3=(string)((ArrayList)p_Data3)[0];
				}
				else 
				{
					opData3=(string)p_Data3;
				}
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}

				int index1=0;
				int index2=0;
				int nCount=0;
				if(p_Data1Vector.Count==0 || p_Data2Vector.Count==0)
				{
					return null;
				}
				for(index1=0
					;
					index1<p_Data1Vector.Count
					;
					index1++
					)
				{
					for(index2=0
						;
						index2<p_Data2Vector.Count
						;
						index2++
						)
					{
						runVar=small0((string)p_Data1Vector[index1]
							,(string)p_Data2Vector[index2]);
						if(runVar==null)
						{
							return null;
						}
						if(runVar.CompareTo("true")==0)
						{
							nCount++;
						}
					}
				}
				if(nCount==0)
				{
					runVar="false";
				}
				else 
				{
					if(opData3.IndexOf(".")>=0)//float
					{
						double rate=Double.Parse(opData3);
						if(rate>0.9999 || rate<0)
						{
							return null;
						}
						else 
						{
							if(((double)nCount/((double)(p_Data1Vector.Count*p_Data2Vector.Count)))>=rate)
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
					else
					{
						if(int.Parse(opData3)<0)
						{
							return null;
						}
						else 
						{
							if(nCount>int.Parse(opData3))
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
				}
			}
			return runVar;
		}
		/// <summary>
		/// Less-or-equal with the same list and threshold rules as nequal, applied pair by pair
		/// with sequal0.
		/// </summary>
		private static string sequal(object p_Data1,object p_Data2,object p_Data3)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			if(p_Data3==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=sequal0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				string opData3=null;
				if(p_Data3.GetType().FullName.CompareTo(STRING_TYPE_NAME)!=0)
				{
					opData3=(string)((ArrayList)p_Data3)[0];
				}
				else 
				{
					opData3=(string)p_Data3;
				}
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}

				int index1=0;
				int index2=0;
				int nCount=0;
				if(p_Data1Vector.Count==0 || p_Data2Vector.Count==0)
				{
					return null;
				}
				for(index1=0
					;
					index1<p_Data1Vector.Count
					;
					index1++
					)
				{
					for(index2=0
						;
						index2<p_Data2Vector.Count
						;
						index2++
						)
					{
						runVar=sequal0((string)p_Data1Vector[index1]
							,(string)p_Data2Vector[index2]);
						if(runVar==null)
						{
							return null;
						}
						if(runVar.CompareTo("true")==0)
						{
							nCount++;
						}
					}
				}
				if(nCount==0)
				{
					runVar="false";
				}
				else 
				{
					if(opData3.IndexOf(".")>=0)//float
					{
						double rate=Double.Parse(opData3);
						if(rate>0.9999 || rate<0)
						{
							return null;
						}
						else 
						{
							if(((double)nCount/((double)(p_Data1Vector.Count*p_Data2Vector.Count)))>=rate)
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
					else
					{
						if(int.Parse(opData3)<0)
						{
							return null;
						}
						else 
						{
							if(nCount>int.Parse(opData3))
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
				}
			}
			return runVar;
		}
		/// <summary>
		/// A regular-expression test that accepts strings only. Both operands lose their outer
		/// quotes, and the left text is searched using the right text as the pattern; any match
		/// gives "true". For example, 'abc' =* 'b.' matches "bc". Types other than string give
		/// null.
		/// </summary>
		private static string match0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_DATETIME|Syntax.DATATYPE_NUMBER|Syntax.DATATYPE_STRING|Syntax.DATATYPE_BOOL);
			if(type==0)
			{
				return null;
			}
			else if(((type & Syntax.DATATYPE_STRING)!=0))
			{
				p_Data1=p_Data1.Substring(1,p_Data1.Length-2);
				p_Data2=p_Data2.Substring(1,p_Data2.Length-2);
				MatchCollection matches=Regex.Matches(p_Data1
					,p_Data2); 
				if(matches.Count>0)
				{
					return "true";
				}
				return "false";
			}
			else 
			{
				return null;
			}
		}
		/// <summary>
		/// Pattern matching with the same list and threshold rules as nequal. With lists, every
		/// left value is tested against every right pattern.
		/// </summary>
		private static string match(object p_Data1,object p_Data2,object p_Data3)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			if(p_Data3==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{

				runVar=match0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				string opData3=null;
				if(p_Data3.GetType().FullName.CompareTo(STRING_TYPE_NAME)!=0)
				{
					opData3=(string)((ArrayList)p_Data3)[0];
				}
				else 
				{
					opData3=(string)p_Data3;
				}
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}

				int index1=0;
				int index2=0;
				int nCount=0;
				if(p_Data1Vector.Count==0 || p_Data2Vector.Count==0)
				{
					return null;
				}
				for(index1=0
					;
					index1<p_Data1Vector.Count
					;
					index1++
					)
				{
					for(index2=0
						;
						index2<p_Data2Vector.Count
						;
						index2++
						)
					{
						runVar=match0((string)p_Data1Vector[index1]
							,(string)p_Data2Vector[index2]);
						if(runVar==null)
						{
							return null;
						}
						if(runVar.CompareTo("true")==0)
						{
							nCount++;
						}
					}
				}
				if(nCount==0)
				{
					runVar="false";
				}
				else 
				{
					if(opData3.IndexOf(".")>=0)//float
					{
						double rate=Double.Parse(opData3);
						if(rate>0.9999 || rate<0)
						{
							return null;
						}
						else 
						{
							if(((double)nCount/((double)(p_Data1Vector.Count*p_Data2Vector.Count)))>=rate)
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
					else
					{
						if(int.Parse(opData3)<0)
						{
							return null;
						}
						else 
						{
							if(nCount>int.Parse(opData3))
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
				}
			}
			return runVar;
		}
		/// <summary>
		/// Equality and membership with the same list and threshold rules as nequal. p_Type is
		/// passed through to equal0 for every pair.
		/// </summary>
		private static string equal(object p_Data1,object p_Data2,object p_Data3,int p_Type)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			if(p_Data3==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=equal0((string)p_Data1,(string)p_Data2,p_Type);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				string opData3=null;
				if(p_Data3.GetType().FullName.CompareTo(STRING_TYPE_NAME)!=0)
				{
					opData3=(string)((ArrayList)p_Data3)[0];
				}
				else 
				{
					opData3=(string)p_Data3;
				}
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}

				int index1=0;
				int index2=0;
				int nCount=0;
				if(p_Data1Vector.Count==0 || p_Data2Vector.Count==0)
				{
					return null;
				}
				for(index1=0
					;
					index1<p_Data1Vector.Count
					;
					index1++
					)
				{
					for(index2=0
						;
						index2<p_Data2Vector.Count
						;
						index2++
						)
					{
						runVar=equal0((string)p_Data1Vector[index1]
							,(string)p_Data2Vector[index2]
							,p_Type);
						if(runVar==null)
						{
							return null;
						}
						if(runVar.CompareTo("true")==0)
						{
							nCount++;
						}
					}
				}
				if(nCount==0)
				{
					runVar="false";
				}
				else 
				{
					if(opData3.IndexOf(".")>=0)//float
					{
						double rate=Double.Parse(opData3);
						if(rate>0.9999 || rate<0)
						{
							return null;
						}
						else 
						{
							if(((double)nCount/((double)(p_Data1Vector.Count*p_Data2Vector.Count)))>=rate)
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
					else
					{
						if(int.Parse(opData3)<0)
						{
							return null;
						}
						else 
						{
							if(nCount>int.Parse(opData3))
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
				}
			}
			return runVar;
		}
		/// <summary>
		/// Greater-or-equal with the same list and threshold rules as nequal, applied pair by pair
		/// with gequal0.
		/// </summary>
		private static string gequal(object p_Data1,object p_Data2,object p_Data3)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			if(p_Data3==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=gequal0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				string opData3=null;
				if(p_Data3.GetType().FullName.CompareTo(STRING_TYPE_NAME)!=0)
				{
					opData3=(string)((ArrayList)p_Data3)[0];
				}
				else 
				{
					opData3=(string)p_Data3;
				}
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}

				int index1=0;
				int index2=0;
				int nCount=0;
				if(p_Data1Vector.Count==0 || p_Data2Vector.Count==0)
				{
					return null;
				}
				for(index1=0
					;
					index1<p_Data1Vector.Count
					;
					index1++
					)
				{
					for(index2=0
						;
						index2<p_Data2Vector.Count
						;
						index2++
						)
					{
						runVar=gequal0((string)p_Data1Vector[index1]
							,(string)p_Data2Vector[index2]);
						if(runVar==null)
						{
							return null;
						}
						if(runVar.CompareTo("true")==0)
						{
							nCount++;
						}
					}
				}
				if(nCount==0)
				{
					runVar="false";
				}
				else 
				{
					if(opData3.IndexOf(".")>=0)//float
					{
						double rate=Double.Parse(opData3);
						if(rate>0.9999 || rate<0)
						{
							return null;
						}
						else 
						{
							if(((double)nCount/((double)(p_Data1Vector.Count*p_Data2Vector.Count)))>=rate)
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
					else
					{
						if(int.Parse(opData3)<0)
						{
							return null;
						}
						else 
						{
							if(nCount>int.Parse(opData3))
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
				}
			}
			return runVar;
		}
		/// <summary>
		/// Greater-than with the same list and threshold rules as nequal, applied pair by pair with
		/// great0.
		/// </summary>
		private static string great(object p_Data1,object p_Data2,object p_Data3)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			if(p_Data3==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=great0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				string opData3=null;
				if(p_Data3.GetType().FullName.CompareTo(STRING_TYPE_NAME)!=0)
				{
					opData3=(string)((ArrayList)p_Data3)[0];
				}
				else 
				{
					opData3=(string)p_Data3;
				}
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}

				int index1=0;
				int index2=0;
				int nCount=0;
				if(p_Data1Vector.Count==0 || p_Data2Vector.Count==0)
				{
					return null;
				}
				for(index1=0
					;
					index1<p_Data1Vector.Count
					;
					index1++
					)
				{
					for(index2=0
						;
						index2<p_Data2Vector.Count
						;
						index2++
						)
					{
						runVar=great0((string)p_Data1Vector[index1]
							,(string)p_Data2Vector[index2]);
						if(runVar==null)
						{
							return null;
						}
						if(runVar.CompareTo("true")==0)
						{
							nCount++;
						}
					}
				}
				if(nCount==0)
				{
					runVar="false";
				}
				else 
				{
					if(opData3.IndexOf(".")>=0)//float
					{
						double rate=Double.Parse(opData3);
						if(rate>0.9999 || rate<0)
						{
							return null;
						}
						else 
						{
							if(((double)nCount/((double)(p_Data1Vector.Count*p_Data2Vector.Count)))>=rate)
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
					else
					{
						if(int.Parse(opData3)<0)
						{
							return null;
						}
						else 
						{
							if(nCount>int.Parse(opData3))
							{
								runVar="true";
							}
							else 
							{
								runVar="false";
							}
						}
					}
				}
			}
			return runVar;
		}
		/// <summary>
		/// Null on either side gives null. A list contributes only its first element.
		/// </summary>
		private static string div(object p_Data1,object p_Data2)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=div0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}
				runVar=div0((string)p_Data1Vector[0],(string)p_Data2Vector[0]);
			}
			return runVar;
		}
		/// <summary>
		/// Accepts numbers only and always divides as doubles, so "7" / "2" gives "3.5". A zero
		/// divisor gives the double text for infinity or NaN instead of an exception.
		/// </summary>
		private static string div0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_NUMBER);
			if(type==0)
			{
				return null;
			}
			return (Double.Parse(p_Data1)/Double.Parse(p_Data2)).ToString();
		}
		/// <summary>
		/// Null on either side gives null. A list contributes only its first element.
		/// </summary>
		private static string mul(object p_Data1,object p_Data2)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=mul0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}
				runVar=mul0((string)p_Data1Vector[0],(string)p_Data2Vector[0]);
			}
			return runVar;
		}
		/// <summary>
		/// Multiplies as long unless either text contains ".", in which case it multiplies as
		/// double. For example, "2" * "3" gives "6" through long, and "2.5" * "2" gives "5" through
		/// double. Long arithmetic runs unchecked here, so an overflow wraps around.
		/// </summary>
		private static string mul0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_NUMBER);
			if(type==0)
			{
				return null;
			}
			if(p_Data1.IndexOf(".")>=0
				|| p_Data2.IndexOf(".")>=0)
			{
				return (Double.Parse(p_Data1)*Double.Parse(p_Data2)).ToString();
			}
			return (long.Parse(p_Data1)*long.Parse(p_Data2)).ToString();
		}
		/// <summary>
		/// Null on either side gives null. A list contributes only its first element.
		/// </summary>
		private static string sub(object p_Data1,object p_Data2)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=sub0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}
				runVar=sub0((string)p_Data1Vector[0],(string)p_Data2Vector[0]);
			}
			return runVar;
		}
		/// <summary>
		/// Subtracts as long unless either text contains ".". For example, "5" - "7" gives "-2",
		/// and "1.5" - "1" gives "0.5".
		/// </summary>
		private static string sub0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_NUMBER);
			if(type==0)
			{
				return null;
			}
			if(p_Data1.IndexOf(".")>=0
				|| p_Data2.IndexOf(".")>=0)
			{
				return (Double.Parse(p_Data1)-Double.Parse(p_Data2)).ToString();
			}
			return (long.Parse(p_Data1)-long.Parse(p_Data2)).ToString();
		}
		/// <summary>
		/// Null on either side gives null. A list contributes only its first element.
		/// </summary>
		private static string add(object p_Data1,object p_Data2)
		{
			if(p_Data1==null)
			{
				return null;
			}

			if(p_Data2==null)
			{
				return null;
			}

			string runVar=null;
			if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0
					&& p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				runVar=add0((string)p_Data1,(string)p_Data2);
			}
			else 
			{
				ArrayList p_Data1Vector=null;
				ArrayList p_Data2Vector=null;
				if(p_Data1.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data1Vector=(ArrayList)p_Data1;
				}
				else 
				{
					p_Data1Vector=new ArrayList();
					p_Data1Vector.Add(p_Data1);
				}
				if(p_Data2.GetType().FullName.CompareTo(ARRAYLIST_TYPE_NAME)==0)
				{
					p_Data2Vector=(ArrayList)p_Data2;
				}
				else 
				{
					p_Data2Vector=new ArrayList();
					p_Data2Vector.Add(p_Data2);
				}
				runVar=add0((string)p_Data1Vector[0],(string)p_Data2Vector[0]);
			}
			return runVar;
		}
		/// <summary>
		/// Adds numbers, or joins strings. Numbers follow the long/double rule of mul0. Two quoted
		/// strings are joined inside a single pair of quotes, so 'ab' + 'cd' gives 'abcd'.
		/// </summary>
		private static string add0(string p_Data1,string p_Data2)
		{
			int type=Syntax.ValidSameDataType(p_Data1,p_Data2,Syntax.DATATYPE_NUMBER|Syntax.DATATYPE_STRING);
			if(type==0)
			{
				return null;
			}
			if((type & Syntax.DATATYPE_STRING)!=0)
			{
				// Substring(1, Length-1-1) drops both the opening and the closing quote of each
				// operand before they are joined.
				return "'"+p_Data1.Substring(1,p_Data1.Length-1-1)+p_Data2.Substring(1,p_Data2.Length-1-1)+"'";
			}

			if(p_Data1.IndexOf(".")>=0
				|| p_Data2.IndexOf(".")>=0)
			{
				return (Double.Parse(p_Data1)+Double.Parse(p_Data2)).ToString();
			}
			return (long.Parse(p_Data1)+long.Parse(p_Data2)).ToString();
		}
		/*	find first element include ReservedKeyString or Variant or ConstString
		 *  returns: ReservedKeyString or Variant or ConstString
		 *  if not find return null
		 */
		private static string findFirstElementFromPos(string p_Buffer,int p_FromPos)
		{
			if(p_FromPos>=p_Buffer.Length)
			{
				return null;
			}
			// Operator text is tried first, so a constant or a name never begins with operator
			// characters. Constants are checked before names.
			string rStr=findFirstReservedKeyFromPos(p_Buffer,p_FromPos);
			if(rStr!=null)
			{
				return rStr;
			}
			if(Syntax.checkConst(p_Buffer,p_FromPos))
			{
				return Syntax.findFirstConstFromPos(p_Buffer,p_FromPos);
			}
			return Syntax.findFirstVariantFromPos(p_Buffer,p_FromPos);
		}
		
		//@@
		//@+
		//@-
		//@*
		//@/
		//@(
		//@)
		//@>
		//@>=
		//@==
		//@<=
		//@<
		//@!=
		//@!
		//@&&
		//@||
		//@<>
		//@=*
		private static string getExpress(ArrayList p_Tokens)
		{
			string rStr="";
			for(int i=0;i<p_Tokens.Count;i++)
			{
				if(p_Tokens[i].GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
				{
					rStr=rStr+" "+(string)p_Tokens[i];
				}
				else 
				{
					rStr+=" [";
					ArrayList vectorData=(ArrayList)p_Tokens[i];
					int j=0;
					// An empty list prints as " []".
					if(j<vectorData.Count)
					{
						rStr+=((string)vectorData[j]);
					}
					j++;
					for(
						;
						j<vectorData.Count
						;
						j++
						)
					{
						rStr=rStr+","+(string)vectorData[j];
					}
					rStr+="]";
				}
			} 
			return rStr;
		}
		/*parse default string to detail vector
		 *returns vector 
		 *exp filter and then return string Vector
		 */
		public static ArrayList parseAllToVector(string p_Condition)
		{

			if(p_Condition==null)
			{
				return null;
			}
			if(p_Condition.Length==0)
			{
				return null;
			}

			ArrayList vectorStr=new ArrayList();
			// After trimming, the buffer never ends with a space.
			string bufferString=p_Condition.Trim();
			int bufferpos=0;
			string element;
			bool isFind=false;
			while(bufferpos<bufferString.Length)
			{
				isFind=false;
				while(!isFind)
				{
					if(bufferString[bufferpos]==' ')	//ignore ' ' 
					{
						bufferpos++;
						// Stops at the end of the buffer. Because of the trim this never happens,
						// but it guards the index read.
						if(bufferpos>=bufferString.Length)
						{
							break;
						}
					}else
					{
						isFind=true;
					}
				}
				if(bufferpos>=bufferString.Length)
				{
					break;
				}
				// The cursor advances by the length of the matched text. A null result means
				// nothing recognisable starts here, and the whole parse fails.
				element=findFirstElementFromPos(bufferString,bufferpos);
				if(element==null)
				{
					return null;
				}
				// A leading "+" or "-", or one right after another operator other than ")", is
				// unary. It is rewritten as "( 0 op 1 ) *" before the operand, so -5 becomes
				// ( 0 - 1 ) * 5, while in (A) - 1 the minus stays binary.
				if(element.CompareTo("+")==0
					|| element.CompareTo("-")==0)
				{
					if(vectorStr.Count==0)
					{
						vectorStr.Add("(");
						vectorStr.Add("0");
						//char and boolean do not use
						vectorStr.Add(element);
						vectorStr.Add("1");
						vectorStr.Add(")");
						vectorStr.Add("*");
					}
					else if(findReservedKey((string)vectorStr[vectorStr.Count-1])>=0
						&& findReservedKey((string)vectorStr[vectorStr.Count-1])!=RESERVED_BRACKET_RIGHT)
					{
						vectorStr.Add("(");
						vectorStr.Add("0");
						//char and boolean do not use
						vectorStr.Add(element);
						vectorStr.Add("1");
						vectorStr.Add(")");
						vectorStr.Add("*");
					}
					else 
					{
						vectorStr.Add(element);
					}
				}
				else 
				{
					vectorStr.Add(element);
				}
				// Reserved keys come back trimmed, so the cursor stops right after the operator
				// and any following space is skipped on the next pass.
				bufferpos+=element.Length;
			}
			return vectorStr;
		}

		/*	parse default string to parameters vector
		 *  returns vector 
		 *  delete ReservedKeyString then return Variant Vector(removing duplicate)
		 */
		private static ArrayList parseVariantToVector(string p_Condition)
		{
			if(p_Condition==null)
			{
				return null;
			}
			if(p_Condition.Length==0)
			{
				return null;
			}

			ArrayList vectorStr=new ArrayList();
			string bufferString=p_Condition.Trim();
			int bufferpos=0;
			string element;
			bool isFind=false;
			while(bufferpos<bufferString.Length)
			{
				isFind=false;
				// No bounds check is needed here: the buffer was trimmed, so a non-space character
				// always follows any run of spaces.
				while(!isFind)
				{
					if(bufferString[bufferpos]==' ')	//ignore ' ' 
					{
						bufferpos++;
					}else
					{
						isFind=true;
					}
				}
				element=findFirstElementFromPos(bufferString,bufferpos);
				if(element==null)
				{
					return null;
				}
				// Keeps only tokens that start with a variant character, leaves out the literals
				// true and false, and ignores repeats. For example, "A > 1 && A < B" yields A and
				// B.
				if(element.Length>0
					&& Syntax.checkVariant(bufferString[bufferpos])
					&& element.CompareTo("false")!=0
					&& element.CompareTo("true")!=0
					&& findVariant(vectorStr,element)<0)
				{
					vectorStr.Add(element);
				}
				bufferpos+=element.Length;
			}
			if(vectorStr.Count>0)
			{
				return vectorStr;
			}
			// Returns null instead of an empty list when no names are found.
			return null;
		}
		/*	find variant
		 *  returns: the index of find element
		 *  if not find return -1
		 */
		private static int findVariant(ArrayList p_Vector,string p_VariantName)
		{
			if(p_Vector==null)
			{
				return -1;
			}
			int i=0;
			string buffer=p_VariantName.Trim();
			string element;
			for(
				;
				i<p_Vector.Count
				;
				i++
				)
			{
				//get one word with buffer pointer
				if(p_Vector[i].GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
				{
					element=(string)p_Vector[i];
					if(buffer.CompareTo(element)==0)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/*  find first RerversedKey from a String position
		 *  returns: null
		 *  if found String return buffer which included in RerversedKeySet(use A-B*C)
		 *  though p_FromPos value will not be changed
		 *  if not find return null
		 */

		private static string findFirstReservedKeyFromPos(string p_Buffer,int p_FromPos)
		{
			if(p_FromPos>=p_Buffer.Length)
			{
				return null;
			}
			int i=p_FromPos;
			i+=RESERVEDKEY_LEN_MAX;
			if(i>=p_Buffer.Length)
			{
				// Near the end of the buffer, the window is cut to the characters that remain.
				i=p_Buffer.Length;
			}
			string element=null;
			// The loop header does all the work. Each step cuts a candidate of length i -
			// p_FromPos, checks it, and then decrements i; the loop ends on a hit or when the
			// window is empty.
			for(
				;
				i>p_FromPos && element==null
				;
				element=p_Buffer.Substring(p_FromPos,i-p_FromPos)
					,element=getReservedKey(element)
					,i--
				);
			if(i<p_FromPos)
			{
				element=null;
			}
			return element;
		}
		/*  test same to RerversedKeySet
		 *  returns: null
		 *  if hit return RerversedKey
		 *  if miss return null
		 */
		private static string getReservedKey(string p_KeyString)
		{
			if(m_ReservedKeySet==null)
			{
				m_ReservedKeySet=LoadOperSymbol();
			}
			// Trimming lets a window such as "> " match ">". The caller advances by the returned
			// length, so the cursor lands right after the operator.
			string str=p_KeyString.Trim();
			int i=0;
			for(
				;
				i<m_ReservedKeySet.Length 
				   &&
				   m_ReservedKeySet[i].Symbol.CompareTo(str)!=0
				;
				i++)
			{
			}
			if(i<m_ReservedKeySet.Length)
			{
				return str;
			}
			return null;
		}
		/*  find RerversedKeySet
		 *  returns: -1
		 *  if find return the index
		 *  if not find return -1
		 */
		private static int findReservedKey(string p_KeyString)
		{
			string str=p_KeyString.Trim();
			int i=0;
			for(
				;
				i<m_ReservedKeySet.Length 
				   &&
				   m_ReservedKeySet[i].Symbol.CompareTo(str)!=0
				;
				i++)
			{
			}
			if(i<m_ReservedKeySet.Length)
			{
				return i;
			}
			return -1;
		}
		/// <summary>
		/// Debug output for a unary reduction, printed as the operator followed by its operand,
		/// e.g. "![true]". A list prints as comma-separated values inside brackets.
		/// </summary>
		private static void printInfo1(string p_Oper,object p_Data1)
		{
			string buf="";
			if(p_Data1==null)
			{
				buf="[null]";
			}
			else if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				buf="["+(string)p_Data1+"]";
			}
			else 
			{
				buf="[";
				ArrayList vectorData=(ArrayList)p_Data1;
				int j=0;
				if(j<vectorData.Count)
				{
					buf+=((string)vectorData[j]);
				}
				j++;
				for(
					;
					j<vectorData.Count
					;
					j++
					)
				{
					buf=buf+","+(string)vectorData[j];
				}
				buf+="]";
			}
			Console.Out.WriteLine(p_Oper+buf);
		}
		/// <summary>
		/// Debug output for a binary reduction in the form "[left] op [right]". Null operands print
		/// as [null].
		/// </summary>
		private static void printInfo2(string p_Oper,object p_Data1,object p_Data2)
		{
			string buf="";
			if(p_Data1==null)
			{
				buf="[null]";
			}
			else if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				buf="["+(string)p_Data1+"]";
			}
			else 
			{
				buf="[";
				ArrayList vectorData=(ArrayList)p_Data1;
				int j=0;
				if(j<vectorData.Count)
				{
					buf+=((string)vectorData[j]);
				}
				j++;
				for(
					;
					j<vectorData.Count
					;
					j++
					)
				{
					buf=buf+","+(string)vectorData[j];
				}
				buf+="]";
			}
			// Write keeps the left operand and the operator on the same line; the WriteLine below
			// ends the line.
			Console.Out.Write(buf);
			Console.Out.Write(" "+p_Oper);
			
			if(p_Data2==null)
			{
				buf="[null]";
			}
			else if(p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				buf="["+(string)p_Data2+"]";
			}
			else 
			{
				buf="[";
				ArrayList vectorData=(ArrayList)p_Data2;
				int j=0;
				if(j<vectorData.Count)
				{
					buf+=((string)vectorData[j]);
				}
				j++;
				for(
					;
					j<vectorData.Count
					;
					j++
					)
				{
					buf=buf+","+(string)vectorData[j];
				}
				buf+="]";
			}
			Console.Out.WriteLine(" "+buf);
		}

		/// <summary>
		/// Debug output for a comparison in the form "[left] op [right] % [threshold]", with the
		/// threshold operand printed last.
		/// </summary>
		private static void printInfo3(string p_Oper,object p_Data1,object p_Data2,object p_Data3)
		{
			string buf="";
			if(p_Data1==null)
			{
				buf="[null]";
			}
			else if(p_Data1.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				buf="["+(string)p_Data1+"]";
			}
			else 
			{
				buf="[";
				ArrayList vectorData=(ArrayList)p_Data1;
				int j=0;
				if(j<vectorData.Count)
				{
					buf+=((string)vectorData[j]);
				}
				j++;
				for(
					;
					j<vectorData.Count
					;
					j++
					)
				{
					buf=buf+","+(string)vectorData[j];
				}
				buf+="]";
			}
			Console.Out.Write(buf);
			Console.Out.Write(" "+p_Oper);
			
			if(p_Data2==null)
			{
				buf="[null]";
			}
			else if(p_Data2.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				buf="["+(string)p_Data2+"]";
			}
			else 
			{
				buf="[";
				ArrayList vectorData=(ArrayList)p_Data2;
				int j=0;
				if(j<vectorData.Count)
				{
					buf+=((string)vectorData[j]);
				}
				j++;
				for(
					;
					j<vectorData.Count
					;
					j++
					)
				{
					buf=buf+","+(string)vectorData[j];
				}
				buf+="]";
			}
			Console.Out.Write(" "+buf);

			if(p_Data3==null)
			{
				buf="[null]";
			}
			else if(p_Data3.GetType().FullName.CompareTo(STRING_TYPE_NAME)==0)
			{
				buf="["+(string)p_Data3+"]";
			}
			else 
			{
				buf="[";
				ArrayList vectorData=(ArrayList)p_Data3;
				int j=0;
				if(j<vectorData.Count)
				{
					buf+=((string)vectorData[j]);
				}
				j++;
				for(
					;
					j<vectorData.Count
					;
					j++
					)
				{
					buf=buf+","+(string)vectorData[j];
				}
				buf+="]";
			}
			// The "%" separator marks the third operand, which only matters when either side is a
			// list.
			Console.Out.WriteLine(" % "+buf);
		}
	}
}
