/*
 * Rewrites a string by replacing each "%%prop(name)" command with the value stored under name in a
 * string table, or each "%%prop(name, offset)" command with that value plus an integer offset.
 * Replace finds every command start with a compiled regex and copies the text between commands
 * into Result. It hands the rest of the input, from each command on, to ReplaceProp, which parses
 * the parenthesised arguments, appends the replacement and returns how many characters it
 * consumed. A command that fails stays in Result as written and adds a note to ErrorMessage.
 * Result, Error and ErrorMessage are instance fields reset on each Replace call, so they describe
 * only the most recent call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using System.Text.RegularExpressions;

namespace CalteZa.Jaltetro
{
    public class PropReplacer
    {
        /// <summary>
        /// None means every command in the last Replace call was replaced; otherwise this is the
        /// status of the last command that failed.
        /// </summary>
        public enum ErrorStatus { None, InvalidFormat, UndefinedProperty };

        /// <summary>
        /// Null until Replace runs; afterwards it holds the input with each successful command
        /// replaced.
        /// </summary>
        public string Result
        {
            get { return result; }
        }
        /// <summary>
        /// Keys are compared with the trimmed first argument, so a key may contain inner spaces
        /// such as "nine hundred"; when an offset is given, the value must parse as an int.
        /// </summary>
        public Dictionary<string, string> PropTable
        {
            get { return propTable; }
            set { propTable = value; }
        }
        /// <summary>
        /// Holds one message per failed command, in input order and joined by ", "; null when no
        /// command failed.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
        }
        public ErrorStatus Error
        {
            get { return error; }
        }

        private ErrorStatus error;
        private string errorMessage;
        private Dictionary<string, string> propTable;
        private string result;
        /// <summary>
        /// Marks how far the input has been copied or consumed into result; Replace advances it by
        /// the count that ReplaceProp returns.
        /// </summary>
        private int currentIndex;

        public PropReplacer()
        {
            propTable = new Dictionary<string, string>();
            error = ErrorStatus.None;
            currentIndex = 0;
        }

        /// <summary>
        /// Throws ArgumentNullException on null; an empty input has no matches, so Result becomes
        /// "".
        /// </summary>
        public void Replace(string input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Clearing this state keeps output and messages from an earlier call out of this one;
            // string += on a null result behaves as appending to "".
            result = null;
            error = ErrorStatus.None;
            errorMessage = null;
            currentIndex = 0;

            MatchCollection propMatches = propCommand.Matches(input);

            if (propMatches.Count == 0)
            {
                result = input;
                return;
            }

            // On failure ReplaceProp returns 0, so currentIndex stays at the command start and the
            // next copy carries the command text into result as written; in "what %%prop(wrong)
            // and", the tail copy from index 5 keeps "%%prop(wrong) and".
            foreach (Match m in propMatches)
            {
                // copy the characters between the empty content and the current command
                if (currentIndex < m.Index)
                    result += input.Substring(currentIndex, m.Index - currentIndex);

                currentIndex = m.Index;
                string current = input.Substring(m.Index);

                // add#current index is here end of command
                currentIndex += ReplaceProp(current, m.Groups["cmd"].ToString());
            }
            
            // Copies whatever follows the last consumed command, which includes any failed command
            // text.
            if (currentIndex < input.Length)
                result += input.Substring(currentIndex, input.Length - currentIndex);           
        }

        /// <summary>
        /// input : expected from beginning of command
        /// </summary>
        /// <param name="input"></param>
        /// <param name="command"></param>
        /// <returns>current parsed index</returns>
        private int ReplaceProp(string input, string command)
        {
            // get start of content
            string content = input.Remove(0, String.Format("%%{0}", command).Length);
            
            // Only whitespace may sit between "prop" and the opening parenthesis; "%%prop blah ("
            // fails here and returns 0, so the command stays as written.
            if (! Regex.IsMatch(content, @"^\s*\("))
            {
                error = ErrorStatus.InvalidFormat;
                errorMessage += (errorMessage == null ? String.Empty : ", ") + String.Format("invalid '{0}' command format", command);
                return 0;
            }

            // find '(', ')', ignoring pairs inside encircling '(', ')'

            int startRequest = 0;
            // endRequest indexes content, which lacks the six-character "%%prop" prefix, so the
            // final return adds that prefix length plus one to step past ')'; for "%%prop (one)"
            // endRequest is 5 and the return is 12, the whole command.
            int endRequest = content.Length;
            int level = 0;
            // Spaces before the outer '(' are skipped, that '(' sets startRequest, inner pairs
            // only move level, and the loop stops when level drops back to zero at the matching
            // ')'; for " (one)" startRequest is 1 and endRequest is 5.
            for (int i = 0; i < content.Length; i++)
            {
                if (content[i] == '(')
                {
                    if (level == 0)
                        startRequest = i;
                    level++;
                }
                else if (content[i] == ')')
                {
                    level--;

                    if (level == 0)
                        endRequest = i;
                }
                else if (content[i] == ' ')
                {
                    // skip till '(' found
                    continue;
                }

                // first enclose pair
                if (level == 0)
                    break;
            }

            // A positive level means the text ended before the outer parenthesis closed; " (
            // (nine hundred)" leaves level at 1 and reports a missing ')'.
            if (level != 0)
            {
                error = ErrorStatus.InvalidFormat;
                errorMessage += (errorMessage == null ? String.Empty : ", ") + "unmatched parenthesis : missing ";
                errorMessage += (level < 0 ? "'('" : "')'");
                return 0;
            }

            // Takes the text between the outer pair; "  (two ,  -99  )" yields "two ,  -99", which
            // the split below turns into "two " and "  -99".
            string requestString = content.Substring(startRequest + 1, endRequest - startRequest - 1).Trim();
            string[] words = requestString.Split(',');

            string resPropValue;
            // The name is trimmed before lookup; an unknown name sets UndefinedProperty and
            // returns 0, so nothing is appended.
            if (! propTable.TryGetValue(words[0].Trim(), out resPropValue))
            {
                error = ErrorStatus.UndefinedProperty;
                errorMessage += (errorMessage == null ? String.Empty : ", ") + String.Format("undefined property : '{0}'", words[0].Trim());
                return 0;
            }

            // Without a comma the stored value is appended as text and is not parsed.
            if (words.Length < 2)
            {
                result += resPropValue;
            }
            else
            {
                int resPropValueInt;

                // Only words[0] and words[1] are read; int.Parse accepts surrounding whitespace
                // and a sign, so "  -99" parses and 2 + -99 gives -97, while an empty offset, as
                // in "(one ,)", throws FormatException.
                try
                {
                    resPropValueInt = int.Parse(resPropValue);
                    int offset = int.Parse(words[1]);
                    result += (resPropValueInt + offset).ToString();
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                    error = ErrorStatus.InvalidFormat;
                    errorMessage += (errorMessage == null ? String.Empty : ", ") + String.Format("arguments must be integers : ({0}, {1})", resPropValue, words[1].Trim());
                    return 0;
                }
            }

            // move past %%prop(...)
            return ("%%" + command).Length + endRequest + 1;
        }

        /// <summary>
        /// Matches only lowercase "%%prop"; IgnorePatternWhitespace drops the pattern's spaces and
        /// # comments, leaving %%(?&lt;cmd&gt;prop), and the cmd group lets ReplaceProp measure the
        /// prefix length.
        /// </summary>
        static Regex propCommand = new Regex(
            @"
            %%                              # '%%'
            (?<cmd>prop)                    # literal 'prop'
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Nested NUnit fixture whose tests go through the public members only.
        /// </summary>
        [TestFixture]
        public class PropReplacerTestFixture
        {
            PropReplacer pr;

            [SetUp]
            public void Init()
            {
                // SetUp runs before every test, so each test gets a fresh instance holding these
                // three entries.
                pr = new PropReplacer();
                pr.PropTable.Add("one", "1");
                pr.PropTable.Add("two", "2");
                pr.PropTable.Add("nine hundred", "900");
            }

            [Test]
            public void Replace()
            {
                // Shows that spaces between "prop" and '(' and inside the parentheses are
                // tolerated.
                pr.Replace("before first %%prop (one) between %%prop  (   two) afterwards!");
                Assert.AreEqual("before first 1 between 2 afterwards!", pr.Result);
            }

            [Test]
            public void ReplaceWithOffset()
            {
                pr.Replace("first %%prop (one, 3) between %%prop  (two ,  -99  ) afterwards!");
                Assert.AreEqual("first 4 between -97 afterwards!", pr.Result);
            }

            [Test]
            public void ReplaceWithOffset2()
            {
                pr.Replace("%%prop (nine hundred , 99) afterwards!");
                Assert.AreEqual("999 afterwards!", pr.Result);
            }

            [Test]
            public void ReplaceWithOffset3()
            {
                pr.Replace("first %%prop (one, 36) then %%prop   (two ,  40  )!");
                Assert.AreEqual(PropReplacer.ErrorStatus.None, pr.Error);
                Assert.AreEqual("first 37 then 42!", pr.Result);
            }

            [Test]
            public void InvalidWithOffset()
            {
                pr.Replace("%%prop (one ,) afterwards!");
                Assert.AreEqual(PropReplacer.ErrorStatus.InvalidFormat, pr.Error);
                Assert.AreEqual("arguments must be integers : (1, )", pr.ErrorMessage);
            }

            [Test]
            public void InvalidNotInteger()
            {
                pr.Replace("%%prop (one , two)");
                Assert.AreEqual(PropReplacer.ErrorStatus.InvalidFormat, pr.Error);
                Assert.AreEqual("arguments must be integers : (1, two)", pr.ErrorMessage);
            }

            [Test]
            public void Undefined1()
            {
                // A success followed by a failure: the first command is replaced and the second
                // stays as written.
                pr.Replace("I know %%prop (  nine hundred) but not %%prop  ( cheese  )?");
                Assert.AreEqual("I know 900 but not %%prop  ( cheese  )?", pr.Result);
                Assert.AreEqual(PropReplacer.ErrorStatus.UndefinedProperty, pr.Error);
                Assert.AreEqual("undefined property : 'cheese'", pr.ErrorMessage);
            }

            [Test]
            public void Undefined2()
            {
                pr.Replace("what %%prop(wrong) and no %%prop(cheese)");
                Assert.AreEqual("what %%prop(wrong) and no %%prop(cheese)", pr.Result);
                Assert.AreEqual(PropReplacer.ErrorStatus.UndefinedProperty, pr.Error);
                // Messages build up in input order, separated by ", ".
                Assert.AreEqual("undefined property : 'wrong', undefined property : 'cheese'", pr.ErrorMessage);
            }

            [Test]
            public void UndefinedWithOffset()
            {
                pr.Replace("I know %%prop (  nine hundred) but not %%prop  ( cheese,  )?");
                Assert.AreEqual("I know 900 but not %%prop  ( cheese,  )?", pr.Result);
                Assert.AreEqual(PropReplacer.ErrorStatus.UndefinedProperty, pr.Error);
                Assert.AreEqual("undefined property : 'cheese'", pr.ErrorMessage);
            }

            [Test]
            public void Mismatch()
            {
                pr.Replace("Weird %%prop (  (nine hundred)");
                Assert.AreEqual("Weird %%prop (  (nine hundred)", pr.Result);
                Assert.AreEqual(PropReplacer.ErrorStatus.InvalidFormat, pr.Error);
               Assert.AreEqual("unmatched parenthesis : missing ')'", pr.ErrorMessage);
            }

            [Test]
            public void Invalid()
            {
                pr.Replace("Weird %%prop blah (  (nine hundred) difficult");
                Assert.AreEqual("Weird %%prop blah (  (nine hundred) difficult", pr.Result);
                Assert.AreEqual(PropReplacer.ErrorStatus.InvalidFormat, pr.Error);
                Assert.AreEqual("invalid 'prop' command format", pr.ErrorMessage);
            }

            [Test]
            public void InvalidAndUndefined()
            {
                pr.Replace("%%prop invalid () %%prop(none)");
                Assert.AreEqual("%%prop invalid () %%prop(none)", pr.Result);
                // Error holds the status of the last failure while ErrorMessage lists both
                // failures.
                Assert.AreEqual(PropReplacer.ErrorStatus.UndefinedProperty, pr.Error);
                Assert.AreEqual("invalid 'prop' command format, undefined property : 'none'", pr.ErrorMessage);
            }
        }
    }
}
