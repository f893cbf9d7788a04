using System;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// A parser that verifies the syntax of a directive line and extracts the argument to the
    /// instantiator command on that line.
    /// </summary>
    public class Parser
    {
        /// <summary>Holds the command found on the last parsed line.</summary>
        private CommandType command;
        /// <summary>Holds the argument of the command, or an error message.</summary>
        private string argument;
        /// <summary>Holds the error status of the last parse.</summary>
        private ErrorStatus error;

        /// <summary>
        /// The command found on the last parsed line.
        /// </summary>
        public CommandType Command
        {
            get
            {
                return command;
            }
        }

        /// <summary>
        /// The argument of the command, or an error message.
        /// </summary>
        public string Argument
        {
            get
            {
                return argument;
            }
        }

        /// <summary>
        /// The error status of the last parse.
        /// </summary>
        public ErrorStatus Error
        {
            get
            {
                return error;
            }
        }

        /// <summary>
        /// Create a parser with no command.
        /// </summary>
        public Parser()
        {
            // Error defaults to None and Argument to null until the first Parse.
            command = CommandType.None;
        }

        /// <summary>
        /// Create a parser and parse the given line.
        /// </summary>
        /// <param name="input">Line to parse.</param>
        public Parser(string input)
        {
            command = CommandType.None;
            Parse(input);
        }

        /// <summary>
        /// Parse a line and extract its command and argument.
        /// </summary>
        /// <param name="input">Line to parse.</param>
        public void Parse(string input)
        {
            // State is reset on every call, so one Parser can be reused line by line. Argument
            // doubles as the error message when Error is set.
            command = CommandType.None;
            error = ErrorStatus.None;
            argument = null;

            // Lines without '%%' are ordinary text: Command stays None and no error is set. A null
            // input throws NullReferenceException here.
            if (input.IndexOf("%%") < 0)
            {
                return;
            }

            // The greedy 'before' group makes this pick the last '%%word' on the line. If '%%' is
            // not followed by a word character the match fails, every group reads as empty, and
            // the line falls to the default branch as an invalid command.
            Match m = anyCommand.Match(input);
            // Any non-whitespace before the command's '%%' is an error. This also rejects a line
            // holding two commands, since the first one lands in 'before'.
            if (Regex.IsMatch(m.Groups["before"].ToString(), @"\S+"))
            {
                error = ErrorStatus.Error;
                argument = "command must start as first nonwhite space";
                return;
            }

            string cmd = m.Groups["cmd"].ToString();
            // Command names are matched exactly and case-sensitively. Because \w+ takes the whole
            // word, '%%ifx' is not treated as 'if'.
            switch (cmd)
            {
                case "if":
                    // Command is set before the argument is checked, so Command can be If or
                    // Define while Error is set, as the tests expect.
                    command = CommandType.If;
                    ProcessArg(m.Groups["after"].ToString());
                    break;
                case "else":
                    command = CommandType.Else;
                    // 'else' and 'endif' take no argument; only whitespace or a '//' comment may
                    // follow.
                    if (!validEnding.IsMatch(m.Groups["after"].ToString()))
                    {
                        error = ErrorStatus.Error;
                        argument = "command must be followed by white space or a comment";
                    }
                    break;
                case "endif":
                    command = CommandType.Endif;
                    if (!validEnding.IsMatch(m.Groups["after"].ToString()))
                    {
                        error = ErrorStatus.Error;
                        argument = "command must be followed by white space or a comment";
                    }
                    break;
                case "define":
                    command = CommandType.Define;
                    ProcessArg(m.Groups["after"].ToString());
                    break;
                default:
                    error = ErrorStatus.Error;
                    argument = String.Format("invalid command '{0}'", cmd);
                    break;
            }
        }

        /// <summary>
        /// Extract the parenthesized argument that follows a command.
        /// </summary>
        /// <param name="after">Text following the command.</param>
        private void ProcessArg(string after)
        {
            // Trimming lets spaces sit between the command and '(', as in '%%if    ('.
            string arg = after.Trim();

            // The argument must open with '(', so '%%if asdf()' is rejected.
            if (!Regex.IsMatch(arg, @"^\("))
            {
                error = ErrorStatus.Error;
                argument = "invalid command format";
                return;
            }

            int beginIndex = 0, endIndex = arg.Length;
            int parenCount = 0;

            // Unlike DefinedReplacer, the scan runs to the end of the text, so a stray ')' after
            // the group is caught: '%%if (12) ) ' ends at -1 and reports a missing '('.
            for (int i = 0; i < arg.Length; ++i)
            {
                if (arg[i] == '(')
                {
                    if (parenCount == 0)
                    {
                        // beginIndex and endIndex follow each top-level group, so with several
                        // groups they end on the last one.
                        beginIndex = i;
                    }
                    ++parenCount;
                }
                if (arg[i] == ')')
                {
                    --parenCount;
                    if (parenCount == 0)
                    {
                        endIndex = i;
                    }
                }
            }

            // A positive count means an unclosed '(': '( 12 ( 13' ends at 2 and reports a missing
            // ')'.
            if (parenCount != 0)
            {
                error = ErrorStatus.Error;
                argument = "unmatched parenthesis : missing ";
                argument += parenCount < 0 ? "'('" : "')'";
            }
            else if (!validEnding.IsMatch(arg.Substring(endIndex + 1)))
            {
                // Only whitespace or a '//' comment may follow the closing ')'.
                error = ErrorStatus.Error;
                argument = "command must be followed by white space or a comment";
            }
            else
            {
                // The argument is the raw text between the outer parentheses, untrimmed and with
                // inner parentheses kept: '(this is the (arg))' gives 'this is the (arg)', and
                // '(one, 1)' gives 'one, 1'.
                argument = arg.Substring(beginIndex + 1, endIndex - beginIndex - 1);
            }
        }

        /// <summary>
        /// A regular expresssion for finding any directive command on a line.
        /// </summary>
        static Regex anyCommand = new Regex(@"
            (?<before>.*)           # anything
            %%                      # literal '%%'
            (?<cmd>\w+)             # any word
            (?<after>.*)            # anything
            ",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// A regular expresssion for determining if the ending of a line is valid within the instantiator syntax.
        /// </summary>
        static Regex validEnding = new Regex(@"
            ^                       # beginning of line
            \s*                     # optional whitespace
            (//.*                   # either a comment
            |                       # OR
            $)                      # end of line
            ",
            RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        #region: Nested test fixture class *

        [TestFixture]
        public class ParserTextFixture
        {
            /// <summary>
            /// One Parser serves every test, which relies on Parse resetting its state on each
            /// call.
            /// </summary>
            Parser p = new Parser();

            [SetUpAttribute]
            public void Init()
            {
            }

            /// <summary>
            /// Test for 'if' directive and space in 'if('.
            /// </summary>
            [Test]
            public void ParseIf()
            {
                // Verify correct 'if' directive.
                p.Parse("%%if(12)");
                Assert.AreEqual(CommandType.If, p.Command);

                p.Parse("%%if    (");
                Assert.AreEqual(CommandType.If, p.Command);
            }

            /// <summary>
            /// Errors for "If"
            /// </summary>
            [Test]
            public void ParseIfFail()
            {
                //This is an invalid command.
                p.Parse("%%badcommand");
                Assert.AreEqual(CommandType.None, p.Command);
                Assert.AreEqual("invalid command 'badcommand'", p.Argument);

                // This is an invalid 'if' format.
                p.Parse("%%if asdf()");
                Assert.AreEqual(CommandType.If, p.Command);
                Assert.AreEqual("invalid command format", p.Argument);

                // This is an invalid 'if' format.
                p.Parse("%%if asdf");
                Assert.AreEqual(CommandType.If, p.Command);
                Assert.AreEqual("invalid command format", p.Argument);
            }

            /// <summary>
            /// Test for 'else' directive.
            /// </summary>
            [Test]
            public void ParseElse()
            {
                // This is an invalid 'else' format.
                p.Parse("%%else#/jka jfjdk aks");
                Assert.AreEqual(CommandType.Else, p.Command);
                Assert.AreEqual("command must be followed by white space or a comment", p.Argument);
            }

            /// <summary>
            /// Test for checking whitespace before command.
            /// </summary>
            [Test]
            public void NoneWhitespace()
            {
                p.Parse("non-whitespace %%whatever");
                Assert.AreEqual(Parser.ErrorStatus.Error, p.Error);
                Assert.AreEqual("command must start as first nonwhite space", p.Argument);
            }

            /// <summary>
            /// Test for mismatched parenthesizes.
            /// </summary>
            [Test]
            public void Mismatch()
            {
                p.Parse("%%if ( 12 ( 13");
                Assert.AreEqual(CommandType.If, p.Command);
                Assert.AreEqual(Parser.ErrorStatus.Error, p.Error);
                Assert.AreEqual("unmatched parenthesis : missing ')'", p.Argument);

                p.Parse("%%if (12) ) ");
                Assert.AreEqual(CommandType.If, p.Command);
                Assert.AreEqual(Parser.ErrorStatus.Error, p.Error);
                Assert.AreEqual("unmatched parenthesis : missing '('", p.Argument);

            }

            /// <summary>
            /// Test for parenthetical expression as an 'if' argument.
            /// </summary>
            [Test]
            public void IfArg()
            {
                p.Parse("%%if (this is the (arg))");
                Assert.AreEqual(CommandType.If, p.Command);
                Assert.AreEqual("this is the (arg)", p.Argument);
            }

            /// <summary>
            /// Test for 'define' that is added to instantiator syntax for testing.
            /// </summary>
            [Test]
            public void ParseDefineCommand()
            {
                p.Parse("%%define(one, 1)");
                Assert.AreEqual(CommandType.Define, p.Command);
            }

            /// <summary>
            /// Test for arguments to 'define'.
            /// </summary>
            [Test]
            public void ParseDefineArgument()
            {
                p.Parse("%%define(one, 1)");
                Assert.AreEqual("one, 1", p.Argument);
            }

        }

        #endregion

        /// <summary>
        /// The directive commands known to the parser.
        /// </summary>
        public enum CommandType
        {
            /// <summary>No command.</summary>
            None,
            /// <summary>The 'if' command.</summary>
            If,
            /// <summary>The 'else' command.</summary>
            Else,
            /// <summary>The 'endif' command.</summary>
            Endif,
            /// <summary>The 'define' command.</summary>
            Define
        }

        /// <summary>
        /// The possible parse errors.
        /// </summary>
        public enum ErrorStatus
        {
            /// <summary>No error.</summary>
            None,
            /// <summary>The line is not valid.</summary>
            Error
        }
    }
}
