/*
 * Runs a case-insensitive regular expression over an input string and flattens the matches into
 * strings in one of four shapes. These are every group of every match, group 1 of every match,
 * group 1 of the first match, or every group of the first match. All four go through GetMatch,
 * which returns null when nothing matches. A null or empty input gives null, while a failed match
 * gives an empty array or an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sunny.Lib
{
    /// <summary>
    /// 正则表达式助手
    /// </summary>
    public class RegexHelper
    {
        /// <summary>
        /// 获取字符串匹配结果
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="input"></param>
        /// <returns>返回集合里的全部结果</returns>
        public static string[] GetMatches_All(string pattern, string input)
        {
            List<string> ret = new List<string>();
            if (string.IsNullOrEmpty(input))
            {
                // Empty input yields null here, but a pattern that finds nothing falls through to
                // an empty array.
                return null;
            }
            MatchCollection result = GetMatch(pattern, input, RegexOptions.IgnoreCase);
            if (result != null && result.Count > 0)
            {
                foreach (Match match in result)
                {
                    if (match.Groups != null)
                    {
                        GroupCollection groups = match.Groups;
                        foreach (Group one in groups)
                        {
                            // Group 0 is the whole match, so each match contributes its full text
                            // followed by each capture group. For example, the pattern (a)(b) on
                            // "abab" gives ab, a, b, ab, a, b.
                            ret.Add(one.Value);// 添加表达式1/3/5的正则匹配的值
                        }
                    }
                }
            }
            return ret.ToArray();
        }
        /// <summary>
        /// 获取字符串匹配结果
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="input"></param>
        /// <returns>只返回我想要的第二个</returns>
        public static string[] GetMatches_All_JustWantedOne(string pattern, string input)
        {
            List<string> ret = new List<string>();
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            MatchCollection result = GetMatch(pattern, input, RegexOptions.IgnoreCase);
            if (result != null && result.Count > 0)
            {
                foreach (Match match in result)
                {
                    if (match.Groups != null)
                    {
                        GroupCollection groups = match.Groups;
                        // Index 1 is the first capture group. With a pattern that has no groups,
                        // the indexer returns a failed group whose Value is "", so each match adds
                        // an empty string.
                        ret.Add(groups[1].Value);
                    }
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// 获取字符串匹配结果
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="input"></param>
        /// <returns>只返回集合里的第一个结果</returns>
        public static string GetMatches_First_JustWantedOne(string pattern, string input)
        {
            string ret = string.Empty;
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            MatchCollection result = GetMatch(pattern, input, RegexOptions.IgnoreCase);
            if (result != null && result.Count > 0)
            {
                if (result[0].Groups != null)
                {
                    GroupCollection groups = result[0].Groups;
                    // Count reaches 2 only when the pattern has at least one capture group;
                    // otherwise the empty string is kept.
                    if (groups.Count >= 2)
                    {
                        ret = groups[1].Value;
                    }
                    
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取字符串匹配结果
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="input"></param>
        /// <returns>返回匹配集合的第一个结果全部</returns>
        public static string[] GetMatches_First(string pattern, string input)
        {
            List<string> ret = new List<string>();
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            MatchCollection result = GetMatch(pattern, input, RegexOptions.IgnoreCase);
            if (result != null && result.Count > 0)
            {
                if (result[0].Groups != null)
                {
                    GroupCollection groups = result[0].Groups;
                    foreach (Group one in groups)
                    {
                        // Only the first match's groups are added, starting with its whole text as
                        // group 0.
                        ret.Add(one.Value);// 添加表达式1/3/5的正则匹配的值
                    }
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// 获取字符串匹配结果
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="input"></param>
        /// <param name="regexOptions">正则匹配类型</param>
        /// <returns>返回匹配集合</returns>
        private static MatchCollection GetMatch(string pattern, string input, RegexOptions regexOptions = RegexOptions.IgnoreCase)
        {
            // A null pattern or an invalid pattern throws here, before any input is examined.
            Regex regex = new Regex(pattern, regexOptions);
            // The IsMatch check turns "no match" into null, which every caller tests before
            // reading Count.
            if (regex.IsMatch(input))
            {
                return regex.Matches(input);
            }

            return null;
        }
    }
}
