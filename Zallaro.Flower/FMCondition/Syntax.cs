/*
 * Provides lexical helpers for condition expressions. Given a position in a string, they decide
 * whether an identifier or a constant starts there and return its text, and they classify two
 * operand strings by data type. Identifiers start with an ASCII letter or underscore and continue
 * with letters, digits or underscores. Constants are the lower-case words true and false, numbers
 * with an optional sign, and literals delimited by ' for strings or # for dates. The data-type
 * check takes a bit mask, so a caller can ask about several types in one call.
 */
namespace Zallaro.Flower.FMCondition
{
    public class Syntax
    {

        /// <summary>
        /// Decides whether a character can start an identifier; only ASCII letters and underscore
        /// qualify, so digits and non-ASCII letters are rejected.
        /// </summary>
        public static bool checkVariant(char p_First)
        {
            if (p_First >= 'a' && p_First <= 'z')
            {
                return true;
            }
            if (p_First >= 'A' && p_First <= 'Z')
            {
                return true;
            }
            if (p_First == '_')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether a character can continue an identifier: the same set as checkVariant
        /// plus the digits 0-9.
        /// </summary>
        public static bool checkVariant2(char p_Content)
        {
            if (p_Content >= 'a' && p_Content <= 'z')
            {
                return true;
            }
            if (p_Content >= 'A' && p_Content <= 'Z')
            {
                return true;
            }
            if (p_Content == '_')
            {
                return true;
            }
            if (p_Content >= '0' && p_Content <= '9')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches "false" first, then "true", at p_Pos, comparing case-sensitively. A match counts
        /// only when the word ends the string or the next character can't continue an identifier.
        /// So "true &amp;&amp; x" at 0 gives true, "trueValue" gives false, and "TRUE" gives false.
        /// p_Pos may equal the length, which gives false.
        /// </summary>
        public static bool checkConstBoolean(string p_Const, int p_Pos)
        {
            // l_Len is the index just past the word, not its length.
            int l_Len = BOOL_FALSE.Length + p_Pos;

            if (l_Len <= p_Const.Length)
            {
                if (BOOL_FALSE.CompareTo(p_Const.Substring(p_Pos, l_Len - p_Pos)) == 0)
                {
                    if (p_Const.Length > l_Len)
                    {
                        if (checkVariant2(p_Const[l_Len]) == false)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            l_Len = BOOL_TRUE.Length + p_Pos;
            if (l_Len <= p_Const.Length)
            {
                if (BOOL_TRUE.CompareTo(p_Const.Substring(p_Pos, l_Len - p_Pos)) == 0)
                {
                    if (p_Const.Length > l_Len)
                    {
                        if (checkVariant2(p_Const[l_Len]) == false)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether a constant starts at p_Pos; p_Pos must be below the string length. A
        /// sign counts only when a digit follows, so "-5" qualifies and "-x" doesn't. A leading '.'
        /// doesn't qualify, so ".5" isn't a constant here.
        /// </summary>
        public static bool checkConst(string p_Const, int p_Pos)
        {
            if (checkConstBoolean(p_Const, p_Pos) == true)
            {
                return true;
            }

            if (p_Const[p_Pos] == '+' || p_Const[p_Pos] == '-')
            {
                if (p_Pos + 1 < p_Const.Length)
                {
                    if (p_Const[p_Pos + 1] >= '0' && p_Const[p_Pos + 1] <= '9')
                    {
                        return true;
                    }
                }
            }
            if (p_Const[p_Pos] >= '0' && p_Const[p_Pos] <= '9')
            {
                return true;
            }

            if (p_Const[p_Pos] == '\'' || p_Const[p_Pos] == '#')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text of the constant at p_FromPos, or null when none starts there or a
        /// delimited literal isn't closed. String and date literals are returned with their
        /// delimiters and any doubled delimiters kept as written.
        /// </summary>
        public static string findFirstConstFromPos(string p_Buffer, int p_FromPos)
        {
            int l_Pos = p_FromPos;

            if (checkConst(p_Buffer, l_Pos))
            {
                if (checkConstBoolean(p_Buffer, p_FromPos))
                {
                    string l_ShorterBoolean = null;
                    string l_LongerBoolean = null;

                    // The shorter word is tried first. The Substring is in range because one of
                    // the words already matched, and "false", which needs five characters, covers
                    // the four that "true" needs.
                    if (BOOL_FALSE.Length >= BOOL_TRUE.Length)
                    {
                        l_ShorterBoolean = BOOL_TRUE;
                        l_LongerBoolean = BOOL_FALSE;
                    }
                    else
                    {
                        l_ShorterBoolean = BOOL_FALSE;
                        l_LongerBoolean = BOOL_TRUE;
                    }

                    if (l_ShorterBoolean.CompareTo(p_Buffer.Substring(p_FromPos, l_ShorterBoolean.Length)) == 0)
                    {
                        return l_ShorterBoolean;
                    }
                    else
                    {
                        return l_LongerBoolean;
                    }
                }
                else
                {
                    // A space here marks a number; otherwise the opening ' or # is the delimiter
                    // the scan looks for.
                    char l_Divide = ' ';

                    if (p_Buffer[l_Pos] == DIVIDE_STRING || p_Buffer[l_Pos] == DIVIDE_DATETIME)
                    {
                        l_Divide = p_Buffer[l_Pos];
                    }

                    l_Pos++;

                    // A one-character number at the very end, such as the 5 in "x > 5", is
                    // returned at once.
                    if (l_Divide == ' ' && l_Pos == p_Buffer.Length)
                    {
                        return p_Buffer.Substring(p_FromPos, l_Pos - p_FromPos);
                    }

                    bool l_isFinished = false;
                    while (l_Pos < p_Buffer.Length && l_isFinished == false)
                    {
                        if (l_Divide != ' ')
                        {
                            // A doubled delimiter is an escape and is stepped over. For "'it''s'
                            // == a" from 0, the pair at 3 and 4 is skipped and the quote at 6
                            // closes the literal, giving "'it''s'". "'abc" never closes and gives
                            // null.
                            if (p_Buffer[l_Pos] == l_Divide)
                            {
                                if (l_Pos < p_Buffer.Length - 1)
                                {
                                    if (p_Buffer[l_Pos + 1] != l_Divide)
                                    {
                                        l_isFinished = true;
                                    }
                                    else
                                    {
                                        l_Pos++;
                                    }
                                }
                                else
                                {
                                    l_isFinished = true;
                                }
                            }
                        }
                        else
                        {
                            // Numbers run over digits and dots and stop just before the first
                            // other character. For example, "-12.5)" from 0 steps back from ')' at
                            // index 5 to 4 and returns "-12.5". A number that reaches the end of
                            // the string is returned whole.
                            if ((p_Buffer[l_Pos] < '0' || p_Buffer[l_Pos] > '9') && p_Buffer[l_Pos] != '.')
                            {
                                l_Pos--;

                                l_isFinished = true;
                            }
                            else
                            {
                                if (l_Pos == p_Buffer.Length - 1)
                                {
                                    l_isFinished = true;
                                }
                            }
                        }

                        if (l_isFinished == false)
                        {
                            l_Pos++;
                        }
                    }

                    if (l_isFinished)
                    {
                        return p_Buffer.Substring(p_FromPos, l_Pos + 1 - p_FromPos);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the identifier starting at p_FromPos, which must be below the string length.
        /// Null is returned when no identifier starts there, or when the identifier is exactly true
        /// or false, so those words are read as constants instead. "True" is still returned as an
        /// identifier.
        /// </summary>
        public static string findFirstVariantFromPos(string p_Buffer, int p_FromPos)
        {
            int l_Pos = p_FromPos;

            if (checkVariant(p_Buffer[l_Pos]))
            {
                l_Pos++;

                while (l_Pos < p_Buffer.Length)
                {
                    if (checkVariant2(p_Buffer[l_Pos]))
                    {
                        l_Pos++;
                    }
                    else
                    {
                        break;
                    }
                }

                string l_Ret = p_Buffer.Substring(p_FromPos, l_Pos - p_FromPos);

                if (l_Ret.CompareTo(BOOL_FALSE) != 0 && l_Ret.CompareTo(BOOL_TRUE) != 0)
                {
                    return l_Ret;
                }
            }

            return null;
        }


        public const string BOOL_TRUE = "true";
        public const string BOOL_FALSE = "false";
        public const char DIVIDE_STRING = '\'';
        public const char DIVIDE_DATETIME = '#';
        /// <summary>
        /// The DATATYPE values are distinct bits, so callers can OR them into p_flag.
        /// </summary>
        public const int DATATYPE_DATETIME = 1;
        public const int DATATYPE_NUMBER = 2;
        public const int DATATYPE_STRING = 4;
        public const int DATATYPE_BOOL = 8;
        /// <summary>
        /// Returns the requested type that both operands share, or 0 when either is null or no
        /// requested type fits. Both operands must be non-empty because their first characters are
        /// read. At most one check can match: datetime and string need both operands to start with
        /// '#' or '\'' respectively, bool needs both to be the exact words, and number rules out
        /// quotes, the words and identifier starts. For example, ("'a'", "'b'", 6) gives 4, and
        /// ("5", "x", 2) gives 0.
        /// </summary>
        public static int ValidSameDataType(string p_Data1, string p_Data2, int p_flag)
        {
            int l_RetDataType = 0;

            if (p_Data1 == null || p_Data2 == null)
            {
                return l_RetDataType;
            }

            if ((DATATYPE_DATETIME & p_flag) != 0)
            {
                if (p_Data1[0] == DIVIDE_DATETIME && p_Data2[0] == DIVIDE_DATETIME)
                {
                    l_RetDataType = DATATYPE_DATETIME;
                }
            }

            if ((DATATYPE_STRING & p_flag) != 0)
            {
                if (p_Data1[0] == DIVIDE_STRING && p_Data2[0] == DIVIDE_STRING)
                {
                    l_RetDataType = DATATYPE_STRING;
                }
            }

            if ((DATATYPE_BOOL & p_flag) != 0)
            {
                if (p_Data1.CompareTo(BOOL_FALSE) == 0 || p_Data1.CompareTo(BOOL_TRUE) == 0)
                {
                    if (p_Data2.CompareTo(BOOL_FALSE) == 0 || p_Data2.CompareTo(BOOL_TRUE) == 0)
                    {
                        l_RetDataType = DATATYPE_BOOL;
                    }
                }
            }

            if ((DATATYPE_NUMBER & p_flag) != 0)
            {
                if (p_Data1[0] != DIVIDE_STRING && p_Data1[0] != DIVIDE_DATETIME && p_Data2[0] != DIVIDE_STRING && p_Data2[0] != DIVIDE_DATETIME)
                {
                    if (p_Data1.CompareTo(BOOL_FALSE) != 0 && p_Data1.CompareTo(BOOL_TRUE) != 0 && p_Data2.CompareTo(BOOL_FALSE) != 0 && p_Data2.CompareTo(BOOL_TRUE) != 0)
                    {
                        // Only the first character is checked, so "-3" and "12.5" count as numbers
                        // and nothing further validates the rest.
                        if (checkVariant(p_Data1[0]) == false && checkVariant(p_Data2[0]) == false)
                        {
                            l_RetDataType = DATATYPE_NUMBER;
                        }
                    }
                }
            }
            return l_RetDataType;
        }
    }


}
