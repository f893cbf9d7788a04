//------------------------------------------------------------------------------
//
// Summary:      Extracts Named and Unnamed switches from the command-line
//               arguments provided.
//
//------------------------------------------------------------------------------

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

using NUnit.Framework;
using CalteZa.Common;

namespace CalteZa.Common
{
    /// <summary>
    /// Splits command-line arguments into switches and plain values. The constructor joins every
    /// argument with single spaces and walks each match of one static regex over that string, so
    /// tokens are split on spaces and quotes rather than on array boundaries. Tokens starting with
    /// /, - or -- become named switches, optionally with a value after : or =. Every other token
    /// goes to the ordered unnamed list, and the two properties return these same collections after
    /// construction.
    /// </summary>
    public class Arguments
    {
        /// <summary>
        /// Unnamed tokens in the order they appear, duplicates kept; the 5 is only an initial
        /// capacity.
        /// </summary>
        private ArrayList unnamed = new ArrayList(5);
        /// <summary>
        /// Maps switch name to value; a switch given without a value maps to an empty string, and
        /// StringDictionary compares keys without regard to case.
        /// </summary>
        private StringDictionary named = new StringDictionary();
        public Arguments(string[] args)
        {
            char[] quoteChars = new char[] { '"', '\'' };
            // Because of the join, an unquoted argument such as "two files" yields two tokens,
            // while a quoted one stays whole.
            string joined = String.Join(" ", args);
            SDS_Debug.Print("Argument: {0}", joined);
            for (Match match = nameValueRegex.Match(joined);
                 match.Success; match = match.NextMatch())
            {
                // Each match fills only one alternative of the regex, and a group that did not
                // take part returns an empty Value, so only one of these branches runs per match.
                if (match.Groups["unnamed"].Value != "")
                {
                    // names can be either bare or surrounded with quotes
                    String name = match.Groups["unnamed"].Value.Trim(quoteChars);
                    SDS_Debug.Print("Unnamed switch: {0}", name);
                    unnamed.Add(name);
                }
                if (match.Groups["named"].Value != "")
                {
                    // values can be either bare or surrounded with quotes
                    String name  = match.Groups["named"].Value;
                    String value = match.Groups["value"].Value.Trim(quoteChars);
                    SDS_Debug.Print("Named switch: {0}={1}", name, value);
                    // A repeated switch overwrites the earlier value, so the last one wins:
                    // "/input=foo /input=bar" leaves "bar".
                    if (named.ContainsKey(name))
                    {
                        named[name] = value;
                    }
                    else
                    {
                        named.Add(name, value);
                    }
                }
            }
        }

        /// <summary>
        /// The named alternative is tried first, so "/help" becomes a switch, not an unnamed token.
        /// Quoted forms are tried before \S+, so spaces inside quotes survive; for example,
        /// /input="test   .pfw" keeps its three spaces. The quoted unnamed form captures its
        /// quotes, which the constructor trims.
        /// </summary>
        private static Regex nameValueRegex = new Regex(@"
            ([/-]|--)						                        # switches start with either -, --, or /
			(?<named>\w+)						                    # name of a switch
			([:=]((['|""](?<value>[^'|""]+)['|""]) | (?<value>\S+)))?	# optionally followed by :value or =value
			|
			(?<unnamed>['|""][^'|""]+['|""]) | (?<unnamed>\S+)          # capture an unnamed switch (such as a filename)
            ",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace
        );


		public ArrayList Unnamed
		{
			get {
				return unnamed;
			}
		}
		public StringDictionary Named
		{
			get {
				return named;
			}
		}

	/// <summary>
	/// Checks switches, plain tokens, mixed strings, quoted spaces and duplicates through the
	/// public properties.
	/// </summary>
	[TestFixture]
	public class ArgumentsTestFixture
	{
		[Test]
		public void TestNamedSwitches()
		{
			string[] arguments = new string[] {
				"/input:diagram.file", "-debug", "/help",
				"/output:some.code", "--anotherFlag", "--one='This can be anything!'"
			};
			Arguments sw = new Arguments(arguments);

			Assert.AreEqual("diagram.file", sw.Named["input"]);
			Assert.IsTrue(sw.Named.ContainsKey("debug"));
			Assert.IsTrue(sw.Named.ContainsKey("help"));
			Assert.AreEqual("some.code", sw.Named["output"]);
			Assert.IsTrue(sw.Named.ContainsKey("anotherFlag"));
			Assert.AreEqual("This can be anything!", sw.Named["one"]);
		}

		[Test]
		public void TestUnnamedSwitches()
		{
			string[] arguments = new string[] { "onefile", "two files", "now", "'file.txt'", "three.four",
				"\"Name with Spaces\"" };
			Arguments sw = new Arguments(arguments);

			Assert.AreEqual("onefile", sw.Unnamed[0]);
			Assert.AreEqual("two", sw.Unnamed[1]);
			Assert.AreEqual("files", sw.Unnamed[2]);
			Assert.AreEqual("now", sw.Unnamed[3]);
			Assert.AreEqual("file.txt", sw.Unnamed[4]);
			Assert.AreEqual("three.four", sw.Unnamed[5]);
			Assert.AreEqual("Name with Spaces", sw.Unnamed[6]);
		}

		[Test]
		public void TestMixedSwitches()
		{
			// One argument can hold several tokens: "/sw3=goodbye file2" yields a named switch and
			// an unnamed token.
			string[] arguments = new string[] { "-sw1=hello -sw2=world", "file1", "/sw3=goodbye file2", "--sw4=\"two names\"" };
			Arguments sw = new Arguments(arguments);

			Assert.AreEqual("file1", sw.Unnamed[0]);
			Assert.AreEqual("file2", sw.Unnamed[1]);
			Assert.AreEqual("hello", sw.Named["sw1"]);
			Assert.AreEqual("world", sw.Named["sw2"]);
			Assert.AreEqual("goodbye", sw.Named["sw3"]);
			Assert.IsTrue(sw.Named.ContainsKey("sw4"));
			Assert.AreEqual("two names", sw.Named["sw4"]);
		}

        [Test]
        public void FilenameWithSpacesTest()
        {
            string[] arguments = new string[] {"/input=\"test   .pfw\""};
            Arguments sw = new Arguments(arguments);

            Assert.AreEqual("test   .pfw", sw.Named["input"]);
        }

        [Test]
        public void DuplicateNamedSwitchesTest()
        {
            string[] arguments = new string[] { "/input=foo /input=bar" };
            Arguments sw = new Arguments(arguments);

            Assert.IsTrue(sw.Named.ContainsKey("input"));
            Assert.AreEqual("bar", sw.Named["input"]);
        }

        [Test]
        public void DuplicateUnnamedSwitchesTest()
        {
            string[] arguments = new string[] { "debug debug" };
            Arguments sw = new Arguments(arguments);

            Assert.AreEqual("debug", sw.Unnamed[0]);
            Assert.AreEqual("debug", sw.Unnamed[1]);
        }
    }
	}
}
