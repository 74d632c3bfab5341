/*
 * Evaluates arithmetic expressions with +, -, *, /, parentheses, numbers with an optional unit
 * suffix and named variables. Calculate scans the text once and uses an operator stack to turn
 * infix into a postfix string of tokens separated by '|'. CalculateParenthesesExpressionEx then
 * evaluates that string with a value stack, e.g. "2+3*4" becomes "2|3|4|*|+" and gives 14.
 * Variable names are replaced by their dictionary values during the scan and reported in varnames,
 * while GetVarNames runs the same scan only to collect names. Unreadable characters, bad numbers
 * and unknown variables come back through errMsg with a false result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ClientUtil.Comm
{
    /// 算式计算的静态类
    /// 支持如15+2-8/(9-1)*(4+5)+5*5*(41-1)*3这样格式的计算
    public class CalcExpression
    {
        /// <summary>
        /// Full-width parentheses, × and ÷ are first mapped to ASCII, and spaces and newlines are
        /// removed. Each pass of the loop tries, in order, a number, a name, '(', ')' and an
        /// operator, so one pass can consume several tokens.
        /// </summary>
        public static bool Calculate(string Expression, Dictionary<string, double> variables, out List<string> varnames, out double result, out string errMsg)
        {
            result = 0;
            errMsg = "";
            varnames = new List<string>();
            Expression = Expression.Replace("\n", "").Replace('（', '(').Replace('）', ')').Replace('×', '*').Replace('÷', '/');
            ArrayList parenthesesCharList = new ArrayList();
            string c;
            string WillReturnExpression = "";
            Expression = Expression.Replace(" ", "");
            string cc;
            string Expression_Former = "";
            while (Expression.Length > 0)
            {
                // Comparing with the text left by the previous pass detects a pass that consumed
                // nothing; e.g. "2$3" stops with an error naming '$'.
                if (Expression == Expression_Former)//解析长度和上次没有同伴变化
                {
                    errMsg=string.Format("错误字符[{0}]",Expression[0]);
                    return false;
                }
                Expression_Former = Expression;

                cc = "";
                double value;
                if (System.Char.IsNumber(Expression[0]))
                {
                    // The break on empty text keeps Expression[0] from being read past the end;
                    // digits and dots are collected into one token.
                    while (System.Char.IsNumber(Expression[0]) || Expression[0] == '.')
                    {
                        cc = cc + Expression[0].ToString();
                        Expression = Expression.Substring(1);
                        if (Expression == "")
                        {
                            break;
                        }
                    }
                    // A token that double cannot parse, e.g. "1.2.3", stops with an error naming
                    // it.
                    if (!double.TryParse(cc, out value))
                    { 
                        errMsg=string.Format("错误浮点数[{0}]",cc);
                        return false; 
                    }
                    // A unit right after a number scales it, e.g. "5万" becomes 50000 and "50%"
                    // becomes 0.5.
                    if ((Expression.Length > 0) && IsUnit(Expression[0]))
                    {
                        cc = TransUnit(cc, Expression[0]);
                        Expression = Expression.Substring(1);
                    }
                    // Every output token is followed by '|', so "12+3" first outputs "12|" and
                    // then "3|".
                    WillReturnExpression = WillReturnExpression + cc + "|";
                }

                // A name is a run of letters, digits, '_' and '.' that does not start with a
                // digit, because digit runs are taken by the branch above. Its value goes into the
                // postfix string and the name goes into varnames, duplicates included.
                if (Expression.Length > 0 &&
                    (Char.IsLetterOrDigit(Expression[0]) || Expression[0] == '_' || Expression[0] == '.'))
                {
                    cc = "";
                    while (Char.IsLetterOrDigit(Expression[0]) || Expression[0] == '_' || Expression[0] == '.')
                    {
                        cc = cc + Expression[0].ToString();
                        Expression = Expression.Substring(1);
                        if (Expression == "")
                        {
                            break;
                        }
                    }
                    // An unknown name fails with an error naming it, and so does any name when
                    // variables is null.
                    if (variables == null || !variables.ContainsKey(cc))
                    {
                        errMsg = "不存在变量[" + cc + "]";
                        return false;
                    }
                    varnames.Add(cc);
                    
                    // An expression that is just one name returns that name's value directly, e.g.
                    // "price" with price = 3 gives 3.
                    if (string.IsNullOrEmpty(Expression) && string.IsNullOrEmpty(WillReturnExpression))
                    {
                        result = variables[cc];
                        return true;
                    }

                    // The value's text enters the output like a number token, so "a*2" with a =
                    // 1.5 becomes "1.5|2|*" = 3.
                    WillReturnExpression = WillReturnExpression + variables[cc].ToString() + "|";

                }

                // '(' is pushed on the operator stack as a marker for the matching ')'.
                if (Expression.Length > 0 && Expression[0].ToString() == "(")
                {
                    parenthesesCharList.Add("(");
                    Expression = Expression.Substring(1);
                }

                cc = "";
                if (Expression.Length > 0 && Expression[0].ToString() == ")")
                {
                    // ')' moves stacked operators to the output down to the nearest '(' and drops
                    // that marker; e.g. "(1+2)*3" outputs "1|2|+|" at the ')' and ends as
                    // "1|2|+|3|*" = 9.
                    while (true)
                    {
                        if (parenthesesCharList[parenthesesCharList.Count - 1].ToString() != "(")
                        {
                            cc = cc + parenthesesCharList[parenthesesCharList.Count - 1].ToString() + "|";
                            parenthesesCharList.RemoveAt(parenthesesCharList.Count - 1);
                        }
                        else
                        {
                            parenthesesCharList.RemoveAt(parenthesesCharList.Count - 1);
                            break;                                                            
                        }
                    }
                    WillReturnExpression = WillReturnExpression + cc;

                    Expression = Expression.Substring(1);
                }

                cc = "";
                // An operator is pushed when the stack is empty, when the top is '(' or when it
                // binds tighter than the top. Otherwise stacked operators are output first, down to
                // '(' or a looser one, so equal precedence evaluates left to right: "8-2-1" gives "8|2|-|1|-" = 5.
                if (Expression.Length > 0 && IsOperat(Expression[0]))
                {
                    c = Expression[0].ToString();
                    // A leading minus has no left operand, so 0 is output before it: "-5+3" is "0-5+3".
                    if (c == "-" && WillReturnExpression == "") WillReturnExpression = "0|";

                    if (parenthesesCharList.Count > 0)
                    {
                        if (parenthesesCharList[parenthesesCharList.Count - 1].ToString() == "(" ||
                            verifyOperatorPriority(c,
                                parenthesesCharList[parenthesesCharList.Count - 1].ToString()) == true)
                        {
                            parenthesesCharList.Add(c);
                        }
                        else
                        {
                            while (parenthesesCharList.Count > 0 &&
                                parenthesesCharList[parenthesesCharList.Count - 1].ToString() != "(" &&
                                verifyOperatorPriority(c, parenthesesCharList[parenthesesCharList.Count - 1].ToString()) == false)
                            {
                                cc = cc + parenthesesCharList[parenthesesCharList.Count - 1].ToString() + "|";
                                parenthesesCharList.RemoveAt(parenthesesCharList.Count - 1);
                            }
                            parenthesesCharList.Add(c);
                            WillReturnExpression = WillReturnExpression + cc;
                        }
                    }
                    else
                    {
                        parenthesesCharList.Add(c);
                    }
                    Expression = Expression.Substring(1);
                }
            }

            cc = "";
            // At the end each operator still stacked is output, top first. The final '|' is
            // dropped because Split would otherwise yield an empty token, and Char.IsNumber on an
            // empty string throws.
            while (parenthesesCharList.Count != 0)
            {
                cc = cc + parenthesesCharList[parenthesesCharList.Count - 1].ToString() + "|";
                parenthesesCharList.RemoveAt(parenthesesCharList.Count - 1);
            }
            if (cc.Length > 0)
                WillReturnExpression = WillReturnExpression + cc.Substring(0, cc.Length - 1);
            else
                WillReturnExpression = WillReturnExpression.TrimEnd('|');
            // The postfix string is evaluated and its text result is parsed back to a double.
            result= double.Parse(CalculateParenthesesExpressionEx(WillReturnExpression));
            return true;
        }

        /// <summary>
        /// Evaluates a '|'-separated postfix string. A token starting with a digit, or longer than one character, is an operand.
        /// Any other token pops two values, the later-pushed one being the right operand, and
        /// pushes the result as text.
        /// </summary>
        private static string CalculateParenthesesExpressionEx(string Expression)
        {
            ArrayList parenthesesValueList = new ArrayList();
            Expression = Expression.Replace(" ", "");


            double operand1, operand2;

            string[] strList = Expression.Split(Convert.ToChar("|"));
            for (int count = 0; count < strList.Length; count++)
            {
                // A variable value such as "-2.5" starts with '-' but is longer than one
                // character, so it is still taken as an operand; only single-character non-digit
                // tokens are applied as operators.
                if (Char.IsNumber(strList[count], 0) || strList[count].Length > 1)
                {
                    parenthesesValueList.Add(strList[count]);
                }
                else
                {
                    operand2 = Convert.ToDouble(parenthesesValueList[parenthesesValueList.Count - 1]);
                    parenthesesValueList.RemoveAt(parenthesesValueList.Count - 1);
                    operand1 = Convert.ToDouble(parenthesesValueList[parenthesesValueList.Count - 1]);
                    parenthesesValueList.RemoveAt(parenthesesValueList.Count - 1);
                    parenthesesValueList.Add(calculate(operand1, operand2, strList[count]).ToString());
                }
            }
            // The first value left on the stack is returned as the result.
            return parenthesesValueList[0].ToString();
        }


        /// <summary>
        /// Returns true only when Operator1 binds tighter than Operator2, that is * or / over + or
        /// -. All other pairs, including equal precedence, give false.
        /// </summary>
        private static bool verifyOperatorPriority(string Operator1, string Operator2)
        {
            if (Operator1 == "*" && Operator2 == "+") return true;
            if (Operator1 == "*" && Operator2 == "-") return true;
            if (Operator1 == "/" && Operator2 == "+") return true;
            if (Operator1 == "/" && Operator2 == "-") return true;

            return false;
        }

        /// <summary>
        /// Applies operator2 with operand1 on the left and operand2 on the right; an unknown
        /// operator returns operand1 unchanged.
        /// </summary>
        private static double calculate(double operand1, double operand2, string operator2)
        {
            switch (operator2)
            {
                case "*":
                    operand1 = operand1 * operand2;
                    break;
                case "/":
                    // Division by zero yields 0, not infinity or NaN, e.g. "4/(2-2)" gives 0.
                    if (operand2 == (double)0) return (double)0;
                    operand1 = operand1 / operand2;
                    break;
                case "+":
                    operand1 = operand1 + operand2;
                    break;
                case "-":
                    operand1 = operand1 - operand2;
                    break;
            }
            return operand1;
        }

        /// <summary>
        /// 判断是否为运算符
        /// </summary>
        /// <param name="opr"></param>
        /// <returns></returns>
        public static bool IsOperat(char opr)
        {
            return opr == '*' || opr == '/' || opr == '+' || opr == '-';
        }

        /// <summary>
        /// 判断是否为单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool IsUnit(char unit)
        {
            return unit == '千' || unit == '万' || unit == '亿' || unit == '%';
        }

        /// <summary>
        /// Scales the parsed number by the unit and returns it as text; a character that is not a
        /// unit leaves the value unchanged.
        /// </summary>
        public static string TransUnit(string text,char unit)
        {
            double f=double.Parse(text);
            switch (unit)
            {
                case '%':
                    return (f * 0.01).ToString();
                case '千':
                    return (f * 1000).ToString();
                case '万':
                    return (f * 10000).ToString();
                case '亿':
                    return (f * 100000000).ToString();
            }
            return f.ToString();
        }


        /// <summary>
        /// Runs the same scan as Calculate but does not look names up, so the variables need not
        /// exist. It lists the names in order of appearance with duplicates kept. It returns false
        /// only for an unreadable character or a number that cannot be parsed.
        /// </summary>
        public static bool GetVarNames(string Expression, out List<string> varnames, out string errMsg)
        {
            errMsg = "";
            varnames = new List<string>();
            Expression = Expression.Replace("\n", "").Replace('（', '(').Replace('）', ')').Replace('×', '*').Replace('÷', '/');
            ArrayList parenthesesCharList = new ArrayList();
            string c;
            string WillReturnExpression = "";
            Expression = Expression.Replace(" ", "");
            string cc;
            string Expression_Former = "";
            while (Expression.Length > 0)
            {
                if (Expression == Expression_Former)//解析长度和上次没有同伴变化
                {
                    errMsg = string.Format("错误字符[{0}]", Expression[0]);
                    return false;
                }
                Expression_Former = Expression;

                cc = "";
                double value;
                if (System.Char.IsNumber(Expression[0]))
                {
                    while (System.Char.IsNumber(Expression[0]) || Expression[0] == '.')
                    {
                        cc = cc + Expression[0].ToString();
                        Expression = Expression.Substring(1);
                        if (Expression == "")
                        {
                            break;
                        }
                    }
                    if (!double.TryParse(cc, out value))
                    {
                        errMsg = string.Format("错误浮点数[{0}]", cc);
                        return false;
                    }
                    if ((Expression.Length > 0) && IsUnit(Expression[0]))
                    {
                        cc = TransUnit(cc, Expression[0]);
                        Expression = Expression.Substring(1);
                    }
                    WillReturnExpression = WillReturnExpression + cc + "|";
                }

                if (Expression.Length > 0 &&
                    (Char.IsLetterOrDigit(Expression[0]) || Expression[0] == '_' || Expression[0] == '.'))
                {
                    cc = "";
                    while (Char.IsLetterOrDigit(Expression[0]) || Expression[0] == '_' || Expression[0] == '.')
                    {
                        cc = cc + Expression[0].ToString();
                        Expression = Expression.Substring(1);
                        if (Expression == "")
                        {
                            break;
                        }
                    }
                    varnames.Add(cc);

                    // A lone name returns at once, with that name in varnames.
                    if (string.IsNullOrEmpty(Expression) && string.IsNullOrEmpty(WillReturnExpression))
                    {
                        return true;
                    }

                    WillReturnExpression = WillReturnExpression + "0" + "|";

                }

                if (Expression.Length > 0 && Expression[0].ToString() == "(")
                {
                    parenthesesCharList.Add("(");
                    Expression = Expression.Substring(1);
                }

                cc = "";
                if (Expression.Length > 0 && Expression[0].ToString() == ")")
                {
                    while (true)
                    {
                        if (parenthesesCharList[parenthesesCharList.Count - 1].ToString() != "(")
                        {
                            cc = cc + parenthesesCharList[parenthesesCharList.Count - 1].ToString() + "|";
                            parenthesesCharList.RemoveAt(parenthesesCharList.Count - 1);
                        }
                        else
                        {
                            parenthesesCharList.RemoveAt(parenthesesCharList.Count - 1);
                            break;
                        }
                    }
                    WillReturnExpression = WillReturnExpression + cc;

                    Expression = Expression.Substring(1);
                }

                cc = "";
                if (Expression.Length > 0 && IsOperat(Expression[0]))
                {
                    c = Expression[0].ToString();

                    if (parenthesesCharList.Count > 0)
                    {
                        if (parenthesesCharList[parenthesesCharList.Count - 1].ToString() == "(" ||
                            verifyOperatorPriority(c,
                                parenthesesCharList[parenthesesCharList.Count - 1].ToString()) == true)
                        {
                            parenthesesCharList.Add(c);
                        }
                        else
                        {
                            cc = cc + parenthesesCharList[parenthesesCharList.Count - 1].ToString() + "|";
                            parenthesesCharList.RemoveAt(parenthesesCharList.Count - 1);
                            parenthesesCharList.Add(c);
                            WillReturnExpression = WillReturnExpression + cc;
                        }
                    }
                    else
                    {
                        parenthesesCharList.Add(c);
                    }
                    Expression = Expression.Substring(1);
                }
            }

            cc = "";
            while (parenthesesCharList.Count != 0)
            {
                cc = cc + parenthesesCharList[parenthesesCharList.Count - 1].ToString() + "|";
                parenthesesCharList.RemoveAt(parenthesesCharList.Count - 1);
            }
            if (cc.Length > 0)
                WillReturnExpression = WillReturnExpression + cc.Substring(0, cc.Length - 1);
            return true;
        }
    }  //	带有变量的计算
}
