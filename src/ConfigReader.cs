/*
 * Turns text from XML config files into typed values and evaluates simple arithmetic strings.
 * ReadConfig loads a TextAsset through Resources and parses it into an XmlDocument. The bool, int
 * and float parsers fall back to false or 0 for empty input and log, rather than throw, on
 * malformed input. The composite parsers split on commas and reuse the scalar parsers, and
 * ConvertStringToVector2 passes each component to EvaluateSimpleexpression_r so a size can be
 * written as an expression over the screen size. The evaluator is an operator-precedence parser
 * with one operand stack and one operator stack, and keeps no state between calls.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using UnityEngine;

public sealed class ConfigReader
{
	/// <summary>
	/// Appended to every expression as a terminator; reading it flushes all pending operators and
	/// is the only point where the result is stored.
	/// </summary>
	const char EndChar = ';';
	
	// "#", 真正的符号是"-", 因为加减乘除都有用到
	const char Inter_Minus = '#';
	
	// "$", 因为"*"无优先级之分, ';'的特殊作用, 故引入此符号
	const char FlagChar = '$';
	
	public static XmlDocument ReadConfig(string strPath)
	{
		XmlDocument xml = new XmlDocument();
		// Stops the parser from fetching external resources such as DTDs while loading.
		xml.XmlResolver = null;
		// The first 40 characters of the asset text are dropped before parsing.
		xml.LoadXml((Resources.Load(strPath) as TextAsset).text.Substring(40));
		return xml;
	}
	
	/// <summary>
	/// 转译"\\n"为"\n"，因为xml读取出来的"\n"在程序中变成了"\\n"
	/// </summary>
	public static string ConvertEscapeCharacter(string str)
	{
		// Only the two-character sequence backslash-n becomes a real newline; other backslash
		// sequences are left as they are.
		return str.Replace("\\n", "\n");
	}
	
	/// <summary>
	/// 将字符串转换为bool变量
	/// </summary>
	public static bool ConvertStringToBool(string str)
	{
		// Null or empty gives false without logging; otherwise TryParse accepts true or false in
		// any letter case and leaves b false on failure, so a bad value logs and returns false.
		if (str == null || str == string.Empty)
		{
			return false;
		}
		
		bool b = false;
		if (!bool.TryParse(str, out b))
		{
			UnityEngine.Debug.Log("UI config format error in ConvertStringToBool: " + str);	
		}
		
		return b;
	}
	
	/// <summary>
	/// 将字符串转换为int变量
	/// </summary>
	public static int ConvertStringToInt(string str)
	{
		// Same pattern as the bool parser: empty gives 0 silently, and a value int.TryParse
		// rejects, including one outside the int range, logs and gives 0.
		if (str == null || str == string.Empty)
		{
			return 0;
		}
		
		int i = 0;
		if (!int.TryParse(str, out i))
		{
			UnityEngine.Debug.Log("UI config format error in ConvertStringToInt: " + str);	
		}
		
		return i;
	}

	/// <summary>
	/// 将字符串转换为float变量
	/// </summary>
	public static float ConvertStringToFloat(string str)
	{
		if (str == null || str == string.Empty)
		{
			return 0;
		}
		
		// An exact match of screen.width or screen.height in any letter case yields the current
		// screen size in pixels; text such as screen.width/2 falls through to the number parse.
		if(string.Compare (str,"screen.width",true) == 0)
			return Screen.width;
		
		if(string.Compare (str,"screen.height",true) == 0)
			return Screen.height;

		float f = 0f;
		// The invariant culture keeps the decimal separator a dot whatever the device locale;
		// thousands separators are accepted, so 1,000.5 gives 1000.5.
		if (!float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f))
		{
			UnityEngine.Debug.Log("UI config format error in ConvertStringToFloat: " + str);	
		}
		return f;
	}

	/// <summary>
	/// 将字符串转换为Vector3变量
	/// </summary>
	public static Vector3 ConvertStringToVector3(string str)
	{
		// Needs at least three comma-separated parts and ignores any beyond them; unlike the
		// scalar parsers, a missing part or an unparsable number throws instead of logging.
		string[] strArray = str.Split(new char[]{','});

		return new Vector3(float.Parse(strArray[0], CultureInfo.InvariantCulture),float.Parse(strArray[1], CultureInfo.InvariantCulture),float.Parse(strArray[2], CultureInfo.InvariantCulture));
	}
	
	/// <summary>
	/// 将字符串转换为Vector2变量
	/// </summary>
	public static Vector2 ConvertStringToVector2(string str)
	{
		string[] strArray = str.Split(new char[]{','});
		// Anything other than exactly two parts gives (0, 0).
		if(strArray.Length != 2)
		{
			return new Vector2();	
		}
		
		// Screen.width and Screen.height are replaced case-sensitively by pixel values before
		// evaluation, so on an 800-pixel-wide screen "Screen.width/2" becomes "800/2" and
		// evaluates to 400.
		string newStrX = strArray[0].Replace("Screen.width",Screen.width.ToString());
		newStrX = newStrX.Replace("Screen.height",Screen.height.ToString());
		string newStrY = strArray[1].Replace("Screen.width",Screen.width.ToString());
		newStrY = newStrY.Replace("Screen.height",Screen.height.ToString());

		float x = EvaluateSimpleexpression_r(newStrX);
		float y = EvaluateSimpleexpression_r(newStrY);	
		
		return new Vector2(x,y);
	}

	/// <summary>
	/// 将字符串转换为RectOffset变量
	/// </summary>
	public static RectOffset ConvertStringToRectOffset(string str)
	{
		string[] strArray = str.Split(new char[]{','});
		// Parts are read in Unity's left, right, top, bottom order; any count other than four
		// gives all zeros.
		if (strArray.Length != 4)
		{
			return new RectOffset(0, 0, 0, 0);
		}

		return new RectOffset(ConvertStringToInt(strArray[0]), ConvertStringToInt(strArray[1])
			, ConvertStringToInt(strArray[2]), ConvertStringToInt(strArray[3]));
	}

	/// <summary>
	/// 将字符串转换为Color变量
	/// </summary>
	public static Color ConvertStringToColor(string str)
	{
		string[] strArray = str.Split(new char[]{','});
		// Four parts are read as r, g, b, a; any other count gives a color with every channel 0.
		if(strArray.Length != 4)
		{
			return new Color();	
		}
		
		return new Color(ConvertStringToFloat(strArray[0]),ConvertStringToFloat(strArray[1])
			,ConvertStringToFloat(strArray[2]),ConvertStringToFloat(strArray[3]));
	}
	
	/// <summary>
	/// 将字符串转换为TextAnchor变量
	/// </summary>
	public static TextAnchor ConvertStringToTextAnchor(string str)
	{
		// Only the horizontal alignment is chosen and vertical is always middle; unmatched text,
		// including null, also ends up as MiddleCenter.
		if(string.Compare(str, "left", true) == 0)
		{
			return TextAnchor.MiddleLeft;
		}
		else if(string.Compare(str, "right", true) == 0)
		{
			return TextAnchor.MiddleRight;
		}
		else if(string.Compare(str, "center", true) == 0)
		{
			return TextAnchor.MiddleCenter;
		}
		
		// 未知情况暂设为居中
		return TextAnchor.MiddleCenter;
	}
	
	/// <summary>
	/// 将字符串转换为MethodInfo变量
	/// </summary>
	public static MethodInfo ConvertStringToMethod(string str)
	{
		// Text before the last dot is the type name and text after it is the method name, as in
		// "Game.Menu.OnStart"; with no dot, or a dot only at position 0, null is returned.
		int index = str.LastIndexOf('.');
		if (index > 0)
		{
			Type type = Type.GetType(str.Substring(0, index));
			return type.GetMethod(str.Substring(index + 1));
		}
		return null;
	}
	
	/// <summary>
	/// 将字符串转换为MethodInfo变量
	/// </summary>
	public static List<MethodInfo> ConvertStringToMethods(string str)
	{
		List<MethodInfo> methodList = new List<MethodInfo>();
		
		// Each comma-separated entry becomes one list element in the same order, so an entry with
		// no dot contributes a null.
		string[] strArray = str.Split(new char[]{','});
		
		for (int i = 0; i < strArray.Length; ++i)
		{
			methodList.Add(ConvertStringToMethod(strArray[i]));
		}
		
		return methodList;
	}
	
	/// <summary>
	/// 将字符串转换为string[]
	/// </summary>
	public static string[] ConvertStringToStringArray(string str)
	{		
		// Entries are neither trimmed nor dropped when empty, so "a,,b" gives three elements.
		return str.Split(new char[]{','});
	}	
	
	////////////////////////////////////////
	
	// 直接使用递归计算简单的数学表达式
	private static readonly char[] Symbols_Simple = new char[] { '*', '/', '+', '-', EndChar };
	
	/// <summary>
	/// 直接使用递归计算简单的数学表达式
	/// 不加括号
	/// </summary>
	public static float EvaluateSimpleexpression_r(string expression)
	{
		// Computes a float from an infix expression with + - * / and no brackets. A pending * or /
		// is applied as soon as any later operator arrives, while a pending + or - waits if * or /
		// follows, so products run first and equal priorities run left to right.
		float result = 0f;
		float tmp = 0f;
		
		string beforeSymbol;
		char nextSymbol;
		char lastSymbol;
		
		int index;
		
		ArrayList numbers = new ArrayList();
		ArrayList symbols = new ArrayList();
		
		expression += EndChar;
		
		// 处理开头是负数问题
		if (expression[0] == '-' || expression[0] == '+')
		{
			// A leading sign becomes a binary operation on zero, so "-3" is evaluated as "0-3".
			expression = "0" + expression;
		}
		
		// Each pass consumes either the number in front of the next operator (index above 0) or
		// the operator itself (index 0), shortening the string until nothing is left.
		while ((index = expression.IndexOfAny(Symbols_Simple)) != -1)
		{
			if (index != 0)
			{
				try
				{
					beforeSymbol = expression.Substring(0, index);
					// A number token starting with # is read as negative, which lets a negative
					// operand follow an operator: "2*#3" gives 2 * -3 = -6.
					if (beforeSymbol[0] == Inter_Minus)
					{
						beforeSymbol = "-" + beforeSymbol.Remove(0, 1);
					}
					
					float f = 0f;		
					// The TryParse result is not checked, so a token that does not parse is pushed
					// as 0.
					float.TryParse(beforeSymbol, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f);
					tmp = f;
					
					numbers.Add(tmp);
					
					expression = expression.Substring(index, expression.Length - index);
				}
				catch (System.Exception exc)
				{
					throw new System.Exception("表达式: " + expression + " 中有不能识别的字符。", exc);
				}
			}
			else
			{
				try
				{
					// nextSymbol = 将要放进去的运算符
					nextSymbol = expression[index];
					
					if (symbols.Count == 0)
					{
						// With no operator pending, the terminator means the expression was a
						// single number, which becomes the result; for an empty expression no
						// number was stored, the read fails and is rethrown as the wrapped
						// exception.
						if (nextSymbol == EndChar)
						{
							result = (float)numbers[numbers.Count - 1];
						}
						else
						{
							symbols.Add(nextSymbol);
						}
					}
					else
					{
						lastSymbol = (char)symbols[symbols.Count - 1];
						
						// Reduce while the top operator ranks at least as high as the incoming
						// one; the $ sentinel set when the stack empties ends the loop. Trace for
						// "2+3*4": at * the pending + waits; at the terminator 3*4 gives 12, then
						// 2+12 gives 14.
						while (lastSymbol == Symbols_Simple[0] || lastSymbol == Symbols_Simple[1] ||
								((lastSymbol == Symbols_Simple[2] || lastSymbol == Symbols_Simple[3])) &&
								(nextSymbol != Symbols_Simple[0] && nextSymbol != Symbols_Simple[1] ||
								nextSymbol == EndChar) && lastSymbol != FlagChar)
						{
							switch (lastSymbol)
							{
							case '+':
								tmp = (float)numbers[numbers.Count - 2] + (float)numbers[numbers.Count - 1];
								break;
							case '-':
								tmp = (float)numbers[numbers.Count - 2] - (float)numbers[numbers.Count - 1];
								break;
							case '*':
								tmp = (float)numbers[numbers.Count - 2] * (float)numbers[numbers.Count - 1];
								break;
							case '/':
								tmp = (float)numbers[numbers.Count - 2] / (float)numbers[numbers.Count - 1];
								break;
							}
							
							// The two operands are replaced by their result, so there is always
							// one more operand than pending operators.
							numbers.RemoveAt(numbers.Count - 1);
							numbers.RemoveAt(numbers.Count - 1);
							numbers.Add(tmp);
							
							symbols.RemoveAt(symbols.Count - 1);
							
							if (symbols.Count == 0)
							{
								lastSymbol = FlagChar; 
							}
							else
							{
								lastSymbol = (char)symbols[symbols.Count - 1];
							}
						}
						
						if (nextSymbol == EndChar)
						{
							result = (float)numbers[numbers.Count - 1];
						}
						else
						{
							symbols.Add(nextSymbol);
						}
					}
					
					// Drops the processed operator; once the terminator is dropped the string is
					// empty and the outer loop ends.
					expression = expression.Substring(index + 1, expression.Length - index - 1);
				}
				catch (Exception exc)
				{
					throw new Exception("非法的表达式。", exc);
				}
			}
		}
		
		
		
		return result;
	}
	
	
}
