using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Create a new 'defined' object, create a dictionary for properties and values,
    /// and pass a text input to 'Replace' to replace all the occurences of 'defined'
    /// with either 1 or 0.
    /// </summary>
    public class DefinedReplacer
    {
        /// <summary>A regular expression to find occurences of '%%defined'.</summary>
        private static Regex defCommand = new Regex(@"
            %%                              # '%%'
            (?<cmd>defined)                    # literal 'defined'
            ",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>Holds a 'defined' error.</summary>
        private DefinedReplacer.ErrorStatus error;
        /// <summary>Holds a 'defined' error message.</summary>
        private string errorMessage;
        /// <summary>Holds a table of property names and their values.</summary>
        private Dictionary<string, string> propTable;
        /// <summary>Holds the result of a 'defined' call.</summary>
        private string result;
        /// <summary>Holds the current index of the input.</summary>
        private int currentIndex;

        /// <summary>
        /// Holds the result of a 'defined' call.
        /// </summary>
        public string Result
        {
            get
            {
                return result;
            }
        }

        /// <summary>
        /// Holds a table of property names and their values.
        /// </summary>
        public Dictionary<string, string> PropTable
        {
            get
            {
                return propTable;
            }
            set
            {
                propTable = value;
            }
        }

        /// <summary>
        /// Holds a 'defined' error message.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
        }

        /// <summary>
        /// Holds a 'defined' error.
        /// </summary>
        public DefinedReplacer.ErrorStatus Error
        {
            get
            {
                return error;
            }
        }

        /// <summary>
        /// Create a new Defined object with an empty dictionary of properties and None
        /// as the error status.
        /// </summary>
        public DefinedReplacer()
        {
            // The default comparer makes property lookups ordinal and case-sensitive. A table
            // assigned through PropTable brings its own comparer.
            propTable = new Dictionary<string, string>();
            error = ErrorStatus.None;

            // Make sure the 'currentIndex' is zero to start the replacement for the first time.
            currentIndex = 0;
        }

        /// <summary>
        /// Replace all occurences of 'defined' in the string input with either 1 or 0 according
        /// to (scheme) dictionary.
        /// </summary>
        /// <param name="input">Text input for replacing occurences of 'defined'.</param>
        public void Replace(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(input);
            }
            
            // State is reset on every call so a result or error from a previous Replace never
            // carries into this one. Result starts as null and is built with +=, which treats null
            // as empty.
            result = null;
            error = ErrorStatus.None;
            errorMessage = null;

            // Before beginning replacement, we have to make sure the currentIndex is 0.
            currentIndex = 0;

            MatchCollection cmds = defCommand.Matches(input);
            // With no match the input is returned unchanged and no error is set.
            if (cmds.Count == 0)
            {
                result = input;
            }
            else
            {
                foreach (Match m in cmds)
                {
                    // Copy the literal text between the end of the previous command and this one.
                    if (currentIndex < m.Index)
                    {
                        result += input.Substring(currentIndex, m.Index - currentIndex);

                    }
                    // ReplaceDefined returns how many characters from m.Index it consumed: 17 for
                    // '%%defined (test1)', which is 9 for '%%defined' plus 7 + 1 to step past the
                    // ')' at index 7 of ' (test1)'. On a format error it returns 0, so the command
                    // text is picked up by the gap or tail copy and appears unchanged in Result.
                    currentIndex = m.Index;
                    string in2 = input.Substring(m.Index);
                    currentIndex += ReplaceDefined(in2, m.Groups["cmd"].ToString());
                }

                // Append whatever follows the last consumed command.
                if (currentIndex < input.Length)
                {
                    result += input.Substring(currentIndex, input.Length - currentIndex);
                }
            }
        }

        /// <summary>
        /// Replace all occurences of "defined" in the specified command with either 1 or 0 depending
        /// on if a property is defined or not.
        /// </summary>
        /// <param name="input">String input.</param>
        /// <param name="command">Command input.</param>
        /// <returns></returns>
        private int ReplaceDefined(string input, string command)
        {
            // Remove non-argument parts of command
            string after = input.Remove(0, ("%%" + command).Length);

            // Only whitespace may sit between 'defined' and '('.
            if (!Regex.IsMatch(after, @"^\s*\("))
            {
                error = ErrorStatus.InvalidFormat;
                // Messages from several bad commands in one Replace call are joined with ', '.
                errorMessage = errorMessage + (errorMessage == null ? "" : ", ") +
                    String.Format("invalid '{0}' command format", command);

                // Zero consumed characters leaves the command in the output as literal text.
                return 0;
            }

            int beginIndex = 0, endIndex = after.Length;
            int parenCount = 0;

            // Find the indexes of the beginning and end of the arguments to %%defined.
            for (int i = 0; i < after.Length; ++i)
            {
                if (after[i] == '(')
                {
                    // Only the outermost '(' marks the start of the argument.
                    if (parenCount == 0)
                    {
                        beginIndex = i;
                    }
                    ++parenCount;
                }
                else if (after[i] == ')')
                {
                    --parenCount;
                    if (parenCount == 0)// goes from 1 to 0
                    {
                        endIndex = i;
                    }
                }
                else if (char.IsWhiteSpace(after[i]))
                {
                    // spaces do not end the search
                    continue;
                }

                // Whitespace skips this check through the continue above. Without that, the spaces
                // before '(' would end the scan while parenCount is still 0. The scan stops at the
                // ')' that closes the first '(', so any text after it is never examined.
                if (parenCount == 0)
                {
                    break;
                }
            }

            // A positive count means the text ended inside the parentheses: '%%defined((test1)'
            // ends at 1 and reports a missing ')'.
            if (parenCount != 0)
            {
                error = ErrorStatus.InvalidFormat;
                errorMessage = errorMessage + (errorMessage == null ? "" : ", ") +
                    "unmatched parenthesis : missing ";
                errorMessage += parenCount < 0 ? "'('" : "')'";
                return 0;
            }

            /* Extract the arguments, ignoring everything before the first '(' and
            everything after the first closing  ')'.  The part that is ignored may
            contain more arguments, so we ignore it. */
            string args = after.Substring(beginIndex + 1, endIndex - beginIndex - 1).Trim();

            // Only the first comma-separated item is looked up; any further items are ignored.
            string[] propertyArg = args.Split(new char[] { ','} );

            // if 'propTable' contains the only element in the property
            if (!propTable.TryGetValue(propertyArg[0].Trim(), out args))
            {
                // Only the presence of the trimmed name matters; its value is never used.
                result += "0";
            }
            else
            {
                result += "1";
            }

            // return the index of the location of the character after the closing parenthesis
            return ("%%" + command).Length + endIndex + 1;
        }

        /// <summary>
        /// Test fixture for the DefinedReplacer class.
        /// </summary>
        [TestFixture]
        public class DefinedReplacerTestFixture
        {
            DefinedReplacer dr;
            /// <summary>
            /// Initialize a Defined object and populate properties.
            /// </summary>
            [SetUp]
            public void Init()
            {
                dr = new DefinedReplacer();
                dr.PropTable.Add("test1", "1");
                dr.PropTable.Add("test2", "2");
                dr.PropTable.Add("nine hundred", "900");
            }

            /// <summary>
            /// Test some valid occasions when using Defined to replace with '1'.
            /// </summary>
            [Test]
            public void ReplaceDefinedTrue()
            {
                dr.Replace("test1 is %%defined (test1) and test2 is %%defined  (   test2)!");
                Assert.AreEqual("test1 is 1 and test2 is 1!", dr.Result);
            }

            /// <summary>
            /// Test some valid occasions when using Defined to replace with '0'.
            /// </summary>
            [Test]
            public void ReplaceDefinedFalse()
            {
                dr.Replace("test3 is %%defined (test3) and test4 is %%defined  (   test4)!");
                Assert.AreEqual("test3 is 0 and test4 is 0!", dr.Result);
            }

            /// <summary>
            /// Test case where the arguments of the Defined are not a valid format.
            /// </summary>
            [Test]
            public void Invalid()
            {
                // 'Defined' contains no parenthesized list.
                dr.Replace("%%defined");

                // A failed command stays in Result verbatim, and the error is reported alongside
                // it.
                Assert.AreEqual("%%defined", dr.Result);
                Assert.AreEqual(ErrorStatus.InvalidFormat, dr.Error);
                Assert.AreEqual(@"invalid 'defined' command format", dr.ErrorMessage);
            }

            /// <summary>
            /// Test case where arguments of the Defined are not properly parenthesized.
            /// </summary>
            [Test]
            public void InvalidMismatch()
            {
                dr.Replace("test1 is %%defined((test1)");
                Assert.AreEqual(@"test1 is %%defined((test1)", dr.Result);
                Assert.AreEqual(ErrorStatus.InvalidFormat, dr.Error);
                Assert.AreEqual(@"unmatched parenthesis : missing ')'", dr.ErrorMessage);
            }

        }

        /// <summary>
        /// Holds the possible defined errors.
        /// </summary>
        public enum ErrorStatus
        {
            /// <summary>No error.</summary>
            None,
            /// <summary>Invalid format for the defined.</summary>
            InvalidFormat,
            /// <summary>The property is not defined.</summary>
            UndefinedProperty
        }
    }
}
