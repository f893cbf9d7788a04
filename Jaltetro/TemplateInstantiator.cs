/*
 * Expands a text template against a table of named property values taken from a structure node. It
 * works line by line and collects output, error text and warning text in three separate writers.
 * Init, when called, fills the shared property table from the node's design, I2C and runtime
 * properties plus fixed rate and target entries. Instantiate then strips comments, substitutes
 * %%prop and %%defined references, and obeys %%if, %%else, %%endif and %%define directives, using
 * a stack of booleans to decide which lines reach the output. Because %%define writes into the
 * same table that substitution reads, a definition takes effect from the next line on. After the
 * last line, Instantiate scans the produced text for pipe-separated instruction lines and warns
 * when the last such line stores to memory or writes MC or MD.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace CalteZa.Jaltetro {
    /// <summary>
    /// Holds the state for one instantiation. The property table, the conditional stack, the three
    /// writers and the two counters are fields that Init and Instantiate share. Nothing clears them
    /// between calls, so text and counts accumulate if Instantiate runs more than once on the same
    /// instance.
    /// </summary>
    public class TemplateInstantiator
    {
        /// <summary>
        /// Holds one entry per open %%if level plus a base entry pushed by Instantiate. A line is
        /// emitted only if every entry is true, so a false outer %%if hides its whole body whatever
        /// the inner conditions are.
        /// </summary>
        private Stack<bool>           doProcess;
        /// <summary>
        /// Maps property names to their final string values, with enum values already turned into
        /// numbers. Runtime properties that carry per-rate values also appear under name:rate keys.
        /// %%define adds to or overwrites this same table while Instantiate runs.
        /// </summary>
        private Dictionary<string, string> instanceProperties;
        /// <summary>
        /// Collects the emitted lines, and is also the text that the end-of-template pipe scan
        /// reads.
        /// </summary>
        private StringWriter            result;
        private StringWriter            errors;
        private StringWriter            warnings;
        /// <summary>
        /// Incremented next to every message written to errors, so callers can test for failure
        /// without parsing the error text; numWarnings does the same for warnings.
        /// </summary>
        private int                   numErrors;
        private int                   numWarnings;
        /// <summary>
        /// Used only as the prefix of error and warning messages. When it is unset, string.Format
        /// renders it as an empty string, which is why some tests expect messages that begin
        /// directly with the bracketed number.
        /// </summary>
        private string                templateName;
        /// <summary>
        /// When set, Instantiate copies the template verbatim instead of processing it line by
        /// line.
        /// </summary>
        private bool                  noSubstitution;
                
        public TemplateInstantiator()
        {
            doProcess          = new Stack<bool>();
            instanceProperties = new Dictionary<string, string>();
            result             = new StringWriter();
            errors             = new StringWriter();
            warnings           = new StringWriter();
            // Generated code and messages keep CRLF line ends on every platform.
            result.NewLine = errors.NewLine = warnings.NewLine = "\r\n";
            numErrors          = 0;
            numWarnings        = 0;
        }

        public string Result
        {
            // Each read builds a new string from everything written so far, so it can be read
            // part-way through or after several Instantiate calls.
            get { return result.ToString(); }
        }

        public string Errors
        {
            get { return errors.ToString(); }
        }

        public string Warnings
        {
            get { return warnings.ToString(); }
        }

        public int NumWarnings
        {
            get { return numWarnings; }
        }

        public int NumErrors
        {
            get { return numErrors; }
        }

        public string TemplateName
        {
            get { return templateName; }
            set { templateName = value; }
        }

        public bool NoSubstitution
        {
            get { return noSubstitution; }
            set { noSubstitution = value; }
        }


        /// <summary>
        /// Turns an %%if argument, after substitution has run, into the value pushed on the
        /// conditional stack. The tests pass forms such as 0, 1, 12 ==12 and comparisons against
        /// true.
        /// </summary>
        private static bool EvaluateString( string str )
        {
            return Evaluator.EvalToBool( str );
        }

        /// <summary>
        /// Fills the table in a fixed order: design, then I2C, then runtime properties, then the
        /// seven rate flags and the target. A duplicate name in the checked groups writes one error
        /// and returns at once. The table then keeps only the entries added before the duplicate,
        /// and the rate and target keys are missing.
        /// </summary>
        public void Init(StructureNode node)
        {
            // The node's current rate decides which per-rate value a runtime property exposes
            // under its plain name.
            Property.SampleRate displayRate = node.CurrentRate;
            Property.SampleRate rate;
            string value;

            // Generate property list of design properties
            foreach (Property p in node.DesignProperties)
            {
                // All groups share one key space, so a design property and an I2C property with
                // the same name also count as duplicates.
                if (instanceProperties.ContainsKey(p.Name))
                {
                    errors.WriteLine(string.Format("Duplicate property ({0}) given in {1} structure node...aborting.", p.Name, node.ComponentId));
                    numErrors++;
                    return;
                }

                // Replace value with enum value if it is an enum
                value = p.Value;
                if (p.Type == Property.PropType.Enum)
                {
                    // Enum values are stored as their number. For example, in ReplacingEnum the
                    // item Ch1, declared with 1, becomes the text 1.
                    value = p.GetEnumValue(value).ToString();
                }

                instanceProperties.Add(p.Name, value);
            }

            // Generate table of I2C properties
            foreach (Property p in node.I2CProperties)
            {
                if (instanceProperties.ContainsKey(p.Name))
                {
                    errors.WriteLine(string.Format("Duplicate property ({0}) given in {1} structure node...aborting.", p.Name, node.ComponentId));
                    numErrors++;
                    return;
                }

                // Replace value with enum value if it is an enum
                value = p.Value;
                if (p.Type == Property.PropType.Enum)
                {
                    value = p.GetEnumValue(value).ToString();
                }

                instanceProperties.Add(p.Name, value);
            }

            // Generate property list of runtime properties
            foreach (Property p in node.RuntimeProperties)
            {
                // A runtime property that has a Default-rate value is stored once under its name.
                // Otherwise it is stored once per rate.
                if (p.GetValue(Property.SampleRate.Default) != null)
                {
                    if (instanceProperties.ContainsKey(p.Name))
                    {
                        errors.WriteLine(string.Format("Duplicate property ({0}) given in {1} structure node...aborting.", p.Name, node.ComponentId));
                        numErrors++;
                        return;
                    }

                    // Replace value with enum value if it is an enum
                    value = p.GetValue(Property.SampleRate.Default);
                    if (p.Type == Property.PropType.Enum)
                    {
                        value = p.GetEnumValue(value).ToString();
                    }

                    instanceProperties.Add(p.Name, value);
                }
                else
                {
                    // add "regular" rate
                    value = p.GetValue(displayRate);
                    if (p.Type == Property.PropType.Enum)
                    {
                        value = p.GetEnumValue(value).ToString();
                    }
                    // Example from the fixture: Awesomeness has values only for Rate96 and
                    // Rate176, and the node's current rate is Rate176. The plain key Awesomeness
                    // therefore receives 50, which is what MatchRate expects.
                    instanceProperties.Add(p.Name, value);

                    // add properties for other rates
                    foreach (object otherRate in p.SupportedRates)
                    {
                        // SupportedRates is enumerated as plain objects, hence the cast back to
                        // the rate type before the lookup.
                        rate = (Property.SampleRate)otherRate;
                        value = p.GetValue(rate);
                        if (p.Type == Property.PropType.Enum)
                        {
                            value = p.GetEnumValue(value).ToString();
                        }
                        // Each supported rate also gets its own key: the name, a colon and the
                        // rate's string form. These keys sit beside the plain one, so a template
                        // can read a value other than the current rate's.
                        instanceProperties.Add(p.Name + ":" + rate, value);
                    }
                }

            }

            // These names are reserved. Dictionary.Add throws ArgumentException if any node
            // property already used one of them. The values are stored as their ToString text.
            instanceProperties.Add("rate32", node.Rate32.ToString());
            instanceProperties.Add("rate44", node.Rate44.ToString());
            instanceProperties.Add("rate48", node.Rate48.ToString());
            instanceProperties.Add("rate88", node.Rate88.ToString());
            instanceProperties.Add("rate96", node.Rate96.ToString());
            instanceProperties.Add("rate176", node.Rate176.ToString());
            instanceProperties.Add("rate192", node.Rate192.ToString());

            instanceProperties.Add("CurrentTarget", node.CurrentTarget.ToString());
           
        }

        private bool OkToProcess()
        {
            // ANDs every stack entry, so the result is false as soon as any enclosing level is
            // false. For example, entries true, true, false give false. An empty stack yields
            // true.
            bool result = true;
            foreach (bool b in doProcess)
            {
                result = result && b;
            }
            return result;
        }

        //this method outputs the substituted template to result and various errors or warnings it may have found.
        public void Instantiate(TextReader text)
        { 

            // Failures are handled in two ways. A substitution error, an unexpected %%else or an
            // unexpected %%endif stops processing at once and skips the end-of-template checks. A
            // malformed directive is only logged, and the loop goes on with the next line.
            string             line;
            int                lineCount = 1;
            // The three helpers live for the whole call, while a new parser is built for every
            // line.
            PropReplacer       propReplacer = new PropReplacer();
            CommentRemover     commentRemover = new CommentRemover();
            DefinedReplacer    definedReplacer = new DefinedReplacer();
            Parser             parser;
            bool               oldValue;

            // The reader is left at its end, so the line loop below reads nothing. The pipe scan
            // and its warnings still run over the copied text.
            if (noSubstitution)
            {
                // when this flag is set we just write the entire source to output with no substitution.
                result.Write(text.ReadToEnd());
            }

            // setup the replacers
            propReplacer.PropTable    = instanceProperties;
            // Both replacers get the instance's table, the same one ProcessDefine writes into.
            // DefineCommand shows a %%define becoming visible to the %%prop on the following line.
            definedReplacer.PropTable = instanceProperties;
            
            // This is the base entry. Balanced directives leave exactly this one entry on the
            // stack. The %%else and %%endif handlers treat an empty stack after a pop as an
            // unmatched directive, and a count above one at the end means an %%if was never
            // closed.
            doProcess.Push(true);

            // main loop to read the text template and process it.
            // this takes the raw text one line at a time and passes 
            // in the text to the replacements needed.
            // first we remove any inline comments (single line comments)
            // the text also goes through the replacing of properties that match
            // values defined in the xml for the design, it also replaces any
            // %%defined(var) constructs with true or false.  It also allows
            // the template to redefine any properties it wants with %%define(prop, value)
            // these user defined properties take precedence.
            while ((line = text.ReadLine()) != null)
            {
                // step one: remove comments
                commentRemover.Remove(line);
                // Comments are removed before anything else, so references inside them are never
                // substituted. SpecialComment expects no error even though an undefined %%prop
                // follows ## on one of its lines.
                line = commentRemover.Result;

                // step two: fill in all defined properties we may have
                propReplacer.Replace(line);

                // Substitution runs before the conditional state is consulted. An undefined %%prop
                // therefore aborts the whole run even inside a false %%if branch. The return also
                // skips the pipe scan and the unclosed %%if check.
                if (propReplacer.Error != PropReplacer.ErrorStatus.None)
                {
                    errors.WriteLine(string.Format("Error: {0}({1}) : {2}", templateName, lineCount, propReplacer.ErrorMessage));
                    numErrors++;
                    return;
                }

                line = propReplacer.Result;

                // step three: figure out if this variable is defined
                definedReplacer.Replace(line);
                // Same handling as for property errors: the message names the template and the
                // current line, and the run stops.
                if (definedReplacer.Error != DefinedReplacer.ErrorStatus.None)
                {
                    errors.WriteLine(string.Format("Error: {0}({1}) : {2}", templateName, lineCount, definedReplacer.ErrorMessage));
                    numErrors++;
                    return;
                }          

                line = definedReplacer.Result;

                // step four: find values the user has defined in the template
                parser = new Parser(line);
                // Plain text is written only when every level is true and the parser found neither
                // a directive nor an error. Every other line, including plain text in a suppressed
                // region, goes to the branch below, where the switch default drops it.
                if (OkToProcess() && parser.Command == Parser.CommandType.None && parser.Error == Parser.ErrorStatus.None)
                {
                    result.WriteLine(line);
                }
                else
                {
                    // Parse errors are reported even in suppressed regions. Nothing is pushed or
                    // popped, so a malformed %%if leaves the nesting unchanged; IfFail1 shows this
                    // by still emitting the following yes line.
                    if (parser.Error == Parser.ErrorStatus.Error)
                    {
                        errors.WriteLine(string.Format("{0}({1}) : {2}", templateName, lineCount, parser.Argument));
                        numErrors++;
                        continue;
                    }
                    switch (parser.Command)
                    {

                        case Parser.CommandType.If:
                            // Pushed even when an outer level is false, so the matching %%endif
                            // has an entry to pop. A nested condition's value only matters when
                            // every outer level is true.
                            doProcess.Push(EvaluateString(parser.Argument));
                            break;

                        case Parser.CommandType.Else:
                            // Replaces the innermost entry with its negation. For example, %%if(0)
                            // pushes false and %%else turns it into true, so the Else test emits
                            // line2. Outer levels are untouched, so an %%else inside a false outer
                            // block still emits nothing, and a second %%else in the same block
                            // flips the entry back.
                            oldValue = doProcess.Peek();
                            doProcess.Pop();
                            try
                            {
                                // Stack Peek throws InvalidOperationException on an empty stack.
                                // An empty stack here means the pop removed the base entry, so no
                                // %%if was open.
                                doProcess.Peek();
                            }
                            catch (InvalidOperationException)
                            {
                                // Returning leaves the stack empty and skips the end checks.
                                // UnexpectedElse2 therefore expects only the first of its three
                                // %%else lines to be reported.
                                errors.WriteLine(string.Format("{0}({1}) : {2}", templateName, lineCount, "unexpected %%else"));
                                numErrors++;
                                return;
                            }

                            doProcess.Push(!oldValue);
                            break;

                        case Parser.CommandType.Endif:
                            // Pops the innermost level. If only the base entry was left, the stack
                            // is now empty, and the Peek below detects it; UnexpectedEndif relies
                            // on this.
                            doProcess.Pop();
                            try
                            {
                                doProcess.Peek();
                            }
                            catch (InvalidOperationException)
                            {
                                errors.WriteLine(string.Format("{0}({1}) : {2}", templateName, lineCount, "unexpected %%endif"));
                                numErrors++;
                                return;
                            }
                            break;

                        case Parser.CommandType.Define:
                            // Definitions inside a false branch are ignored. DefineConditional2
                            // relies on this: DEBUG is 0, so bar ends up as 2 rather than 1.
                            if (OkToProcess())
                            {
                                ProcessDefine(parser.Argument, lineCount);
                            }
                            break;

                        // Other command types, and plain lines reaching this switch from
                        // suppressed regions, produce no output.
                        default:
                            break;
                    }
                }

                // Holds the 1-based number of the next line, which is the number used in messages
                // for the current one. After the loop it is one past the last line read.
                lineCount++;
            }

            // at this point we should have the final output in 'result'
            // we can do an analysis of this to help guard us against errors.
            // we can scan each line in result to see if a direct write to MC or MD occured
            // in the last line of the fir instruction template.
            string[] lines = result.ToString().Split('\n');
            // Emitted lines end with CRLF, so splitting on LF leaves a trailing CR on each piece
            // and an empty last piece; dot matches CR, so the patterns are unaffected. The two
            // markers start at different values so the equality test below cannot fire when no
            // store line exists.
            int lastLineStoreOp = -1;
            int lastLineLoadOp = -2;
            for (int i = 0; i < lines.Length; i++)
            {
                string aLine = lines[i];

                // keep track of the last line where we see what could be a direct store operation
                // the way we look for this operation is any line with 4 pipes separating the dsp lines
                if (Regex.IsMatch(aLine, @".+\|.+\|.+\|.+\|.+", RegexOptions.Compiled))
                {
                    lastLineStoreOp = i;
                }

                // keep track of the last lines where we see what could be a direct load operation.
                // the way we look for this op is to see if the last dst op is ST
                if (Regex.IsMatch(aLine, @".+\|.+\|.+\|.+\|.*ST\(.+\)", RegexOptions.IgnoreCase | RegexOptions.Compiled))
                {
                    lastLineLoadOp = i;
                }
            }

            // at this point we have found all of the lines with 4 pipes in the result
            // so we back up one line and see if it is the last line in the template
            // throw a warning if it is not.
            for (int i = lines.Length - 1; i >= 0; i--)
            {
                string aLine = lines[i];
                // Walking backward finds the last pipe line, at the same index as lastLineStoreOp.
                // Only that line goes through the MC and MD write checks.
                if (Regex.IsMatch(aLine, @".+\|.+\|.+\|.+\|.+", RegexOptions.Compiled))
                {
                    // passing in the string and the index we know it is the last one.
                    DoLastInstructionTest(aLine, i);
                    break;
                }
            }


            // if the last line with 4 pipes and ST is the last line we show warning
            if (lastLineLoadOp == lastLineStoreOp)
            {
                // For example, WarningTest1's single line sits at index 0 for both markers and
                // warns at position 1. In WarningTest4 a plain NOP line follows the ST line,
                // giving markers 2 and 1 and no warning. The number reported is the 1-based
                // position in the output, not in the template.
                numWarnings++;
                warnings.WriteLine("Warning: {0} ({1}) : {2}", templateName, lastLineLoadOp + 1, "Store to memory found in last instruction - possible Store/Load error");
            }

            // Runs only when the loop finished without an early return. Any number of unclosed
            // %%if levels counts as one error. Because lineCount is one past the last line,
            // MismatchedPair's one-line template is reported at 2.
            if (doProcess.Count > 1)
            {
                errors.WriteLine(string.Format("{0}({1}) : {2}", templateName, lineCount, "mismatched %%if/%%endif pair"));
                numErrors++;
            }
        }
        
        /// <summary>
        /// Applies three independent case-insensitive patterns and adds one warning for each
        /// pattern that matches. A single line can therefore collect several identical warnings.
        /// Returns whether any pattern matched. Since dot also matches a pipe, each pattern fixes
        /// only a minimum number of fields before and after its match.
        /// </summary>
        private bool DoLastInstructionTest(string line, int lineIdx)
        {
            bool foundInstruction = false;

            // see if the last line writes to MD or MC in the store part.
            if (Regex.IsMatch(line, @".+\|.*ADD(.+,.+,.+,.*(MC|MD).*).*\|.+\|.+\|.+", RegexOptions.IgnoreCase | RegexOptions.Compiled))
            {
                // The brackets after ADD form a regex group, not literal brackets. The pattern
                // needs ADD after at least one pipe, then MC or MD after at least three commas,
                // then three more pipe-separated fields. WarningTest7's ADD(BR, LR, NONE, MD)
                // matches, while WarningTest6's ADD(ACC,ZERO,NONE,B) does not.
                foundInstruction = true;
                numWarnings++;
                warnings.WriteLine("Warning: {0} ({1}) : {2}", templateName, lineIdx + 1, "Write to MC or MD found in last instruction");
            }

            // see if the last instruction writes to MC or MD in the load part.
            if (Regex.IsMatch(line, @".+\|.+\|.*(LD|LDC|LNC).*\(.+,.*(MD|MC).*\).*\|.+\|.+", RegexOptions.IgnoreCase | RegexOptions.Compiled))
            {
                // Catches a load after at least two pipes: LD, LDC or LNC, a literal opening
                // bracket, a comma, then MC or MD before a closing bracket, with two more fields
                // after it. WarningTest9's LD(51,MC) in the third field matches this pattern.
                foundInstruction = true;
                numWarnings++;
                warnings.WriteLine("Warning: {0} ({1}) : {2}", templateName, lineIdx + 1, "Write to MC or MD found in last instruction");
            }
            
            // see if the ins instruction uses op2 to do a write to MC or MD
            if (Regex.IsMatch(line, @".+\|.+\|.+\|.*(LD|LDC|LNC).*\(.+,.*(MD|MC).*\).*\|.+", RegexOptions.IgnoreCase | RegexOptions.Compiled))
            {
                // Same load shape after at least three pipes, with one field after it.
                // WarningTest11 matches it with LNC and extra spaces in the fourth field.
                foundInstruction = true;
                numWarnings++;
                warnings.WriteLine("Warning: {0} ({1}) : {2}", templateName, lineIdx + 1, "Write to MC or MD found in last instruction");
            }

            return foundInstruction;
        }




        private void ProcessDefine(string argument, int lineNumber)
        {
            // The argument is split on every comma, so a value that itself contains a comma is
            // rejected as too many arguments, as DefineTooManyArgs shows.
            string[] tokens = argument.Split(',');
            if (tokens.Length != 2)
            {
                errors.WriteLine(string.Format("{0}({1}) : {2}", templateName, lineNumber, "invalid number of arguments for %%define"));
                numErrors++;
                return;
            }
            
            if (!instanceProperties.ContainsKey(tokens[0].Trim()))
            {
                // With exactly two tokens, both sides are trimmed, so an argument like ' two    ,
                // 2  ' defines key two with value 2 (DefineCommand2).
                instanceProperties.Add(tokens[0].Trim(), tokens[1].Trim());
            }
            else
            {
                // An existing name is overwritten, which lets a template replace a node property
                // (DefinePrecedence does this for Awesomeness) or redefine its own value
                // (DefineDuplicate). Only the plain key changes; name:rate keys keep the node's
                // values.
                instanceProperties[tokens[0].Trim()] = tokens[1].Trim();
            }
        }



        #region Unit Test

        // NUnit Test Cases
        [TestFixture]
        public class TemplateInstantiatorTestFixture
        {
            private TemplateInstantiator ti;
            private StructureNode node;

            /// <summary>
            /// Runs before each test, so every test gets a fresh instantiator and node. Tests that
            /// never call Init run with an empty property table.
            /// </summary>
            [SetUp]
            public void Init()
            {
                Property prop1 = new Property(Property.PropType.String);
                prop1.Name = "Barney's friend";
                prop1.Value = "Fred Flintstone";

                Property prop2 = new Property(Property.PropType.DapShort);
                prop2.Name = "The meaning of life, the universe, and everything";
                prop2.Value = (42).ToString();

                // This property has no Default-rate value, so Init stores it per rate. The current
                // rate set below, Rate176, selects 50 under the plain name.
                Property prop3 = new Property(Property.PropType.DapShort);
                prop3.Name = "Awesomeness";
                prop3.SetValue(Property.SampleRate.Rate96, (1).ToString());
                prop3.SetValue(Property.SampleRate.Rate176, (50).ToString());

                node = new StructureNode();
                node.CurrentRate = Property.SampleRate.Rate176;
                node.DesignProperties.Add(prop1);
                node.DesignProperties.Add(prop2);
                node.RuntimeProperties.Add(prop3);

                ti = new TemplateInstantiator();
            }

            [Test]
            public void Match()
            {
                StringReader text = new StringReader("%%prop(Barney's friend)");
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("Fred Flintstone\r\n", ti.Result);
            }

            [Test]
            public void MatchRate()
            {
                StringReader text = new StringReader("%%prop(Awesomeness)");
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual("50\r\n", ti.Result);
                Assert.AreEqual(String.Empty, ti.Errors);
            }


            [Test]
            public void NoMatch()
            {
                StringReader text = new StringReader("%%prop(Barney's friend) + asdf");
                // A node with no properties gives a table holding only the rate and target keys,
                // so the %%prop reference fails and the run aborts before writing any output.
                StructureNode nullNode = new StructureNode();
                ti.TemplateName = "foo";
                ti.Init(nullNode);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Result);
                Assert.AreEqual("Error: foo(1) : undefined property : 'Barney's friend'\r\n", ti.Errors);
            }

            [Test]
            public void IfNotAndEndif1()
            {
                StringReader text = new StringReader("line1\r\n%%if(0)\r\nwe should not get this line\r\nor this line\r\n%%endif\r\nline2");
                ti.Instantiate(text);
                Assert.AreEqual("line1\r\nline2\r\n", ti.Result);
                Assert.AreEqual(String.Empty, ti.Errors);
            }

            [Test]
            public void IfFail1()
            {
                StringReader text = new StringReader("%%if (0\r\nyes");
                ti.TemplateName = "name.txt";
                ti.Instantiate(text);
                Assert.AreEqual("yes\r\n", ti.Result);
                Assert.AreEqual("name.txt(1) : unmatched parenthesis : missing ')'\r\n", ti.Errors);
            }

            [Test]
            public void IfFail2()
            {
                StringReader text = new StringReader("%%if\r\nyes");
                ti.TemplateName = "name.txt";
                ti.Instantiate(text);
                Assert.AreEqual("yes\r\n", ti.Result);
                Assert.AreEqual("name.txt(1) : invalid command format\r\n", ti.Errors);
            }

            [Test]
            public void IfNotAndEndif3()
            {
                StringReader text = new StringReader("line1\r\n%%if(0)\r\nThis tests whether endif is working\r\n %%endif //djkhf;ajlee\r\nline2");
                ti.Instantiate(text);
                Assert.AreEqual("line1\r\nline2\r\n", ti.Result);
                Assert.AreEqual(String.Empty, ti.Errors);
            }

            [Test]
            public void IfAndNoEndif()
            {
                // The template has two %%if lines and one %%endif, so one level stays open past
                // the fifth and last line. The error is reported at 6, and the unset template name
                // leaves the message starting with the bracket.
                StringReader text = new StringReader("line1\r\n%%if (1)\r\n%%if (0)\r\nline2\r\n%%endif");
                ti.Instantiate(text);
                Assert.AreEqual("line1\r\n", ti.Result);
                Assert.AreEqual("(6) : mismatched %%if/%%endif pair\r\n", ti.Errors);
            }

            [Test]
            public void Else()
            {
                StringReader text = new StringReader("line1\r\n%%if(0)\r\nThis tests whether endif is working\r\n%%else\r\nline2\r\n%%endif\r\nline3");
                ti.Instantiate(text);
                Assert.AreEqual("line1\r\nline2\r\nline3\r\n", ti.Result);
                Assert.AreEqual(String.Empty, ti.Errors);
            }

            [Test]
            public void IfAndProp()
            {
                StringReader text = new StringReader("%%if (12 ==12)\r\nyes\r\n%%prop(unknown)\r\n%%endif //\r\n%%prop(unknown)");
                ti.TemplateName = "name.txt";
                ti.Instantiate(text);
                Assert.AreEqual("yes\r\n", ti.Result);
                Assert.AreEqual("Error: name.txt(3) : undefined property : 'unknown'\r\n", ti.Errors);
            }

            [Test]
            public void UnexpectedEndif()
            {
                StringReader text = new StringReader("line1\r\n%%endif\r\nline2");
                ti.TemplateName = "name.txt";
                ti.Instantiate(text);
                Assert.AreEqual("name.txt(2) : unexpected %%endif\r\n", ti.Errors);
            }

            [Test]
            public void MismatchedPair()
            {
                StringReader text = new StringReader("%%if(1)\r\n");
                ti.TemplateName = "name.txt";
                ti.Instantiate(text);
                Assert.AreEqual("name.txt(2) : mismatched %%if/%%endif pair\r\n", ti.Errors);
            }

            [Test]
            public void UnexpectedElse()
            {
                StringReader text = new StringReader("line1\r\n%%else\r\nline2");
                ti.TemplateName = "name.txt";
                ti.Instantiate(text);
                Assert.AreEqual("name.txt(2) : unexpected %%else\r\n", ti.Errors);
            }

            [Test]
            public void UnexpectedElse2()
            {
                // Each of the three %%else lines would be an error, but the first one returns, so
                // exactly one message is expected.
                StringReader text = new StringReader("%%else\r\nline 2\r\n%%else\r\n%%else");
                ti.TemplateName = "name.txt";
                ti.Instantiate(text);
                Assert.AreEqual("name.txt(1) : unexpected %%else\r\n", ti.Errors);
            }


            [Test]
            public void DefineCommand()
            {
                StringReader text = new StringReader("%%define(test, 1)\r\n%%prop(test)");
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual("1\r\n", ti.Result);
                Assert.AreEqual(String.Empty, ti.Errors);
            }


            [Test]
            public void DefineCommand2()
            {
                StringReader text = new StringReader("%%define( two    ,    2  )\r\n%%prop(two)");
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("2\r\n", ti.Result);
            }


            [Test]
            public void DefineNotEnoughArgs()
            {
                StringReader text = new StringReader("%%define(DEBUG)");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text); 
                Assert.AreEqual(String.Empty, ti.Result);
                Assert.AreEqual("name.txt(1) : invalid number of arguments for %%define\r\n", ti.Errors);
            }


            [Test]
            public void DefineTooManyArgs()
            {
                StringReader text = new StringReader("%%define(DEBUG, 1, 43)");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual("name.txt(1) : invalid number of arguments for %%define\r\n", ti.Errors);
                Assert.AreEqual(String.Empty, ti.Result);
            }

            [Test]
            public void DefineMismatch()
            {
                StringReader text = new StringReader("%%define(DEBUG, 1");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual("name.txt(1) : unmatched parenthesis : missing ')'\r\n", ti.Errors);
                Assert.AreEqual(String.Empty, ti.Result);
            }

            [Test]
            public void DefineConditional()
            {
                StringReader text = new StringReader("%%define(DEBUG, 1)\r\n%%if (%%prop(DEBUG))\r\n%%define(bar, 1)\r\n%%endif\r\n%%if (%%prop(bar) == 1)\r\nbar was one\r\n%%else\r\nbar was not one\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("bar was one\r\n", ti.Result);
            }

            [Test]
            public void DefineConditional2()
            {
                StringReader text = new StringReader("%%define(DEBUG, 0)\r\n%%if (%%prop(DEBUG))\r\n%%define(bar, 1)\r\n%%else\r\n%%define(bar, 2)\r\n%%endif\r\n%%if (%%prop(bar) == 1)\r\nbar was one\r\n%%else\r\nbar was not one\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("bar was not one\r\n", ti.Result);
            }

            [Test]
            public void DefineConditional3()
            {
                // This %%if is nested in an %%else: DEBUG is 0, the %%else turns the false outer
                // level true, and the inner bar == 2 test then emits the line.
                StringReader text = new StringReader("%%define(DEBUG, 0)\r\n%%if (%%prop(DEBUG))\r\n%%define(bar, 1)\r\n%%else\r\n%%define(bar, 2)\r\n%%endif\r\n%%if (%%prop(bar) == 1)\r\nbar was one\r\n%%else\r\n%%if (%%prop(bar) == 2)\r\nbar is two!\r\n%%endif\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("bar is two!\r\n", ti.Result);
            }

            [Test]
            public void DefineDuplicate()
            {
                StringReader text = new StringReader("%%define(DEBUG, 1)\r\n%%define(DEBUG, 0)\r\n%%if (%%prop(DEBUG))\r\nDEBUG was 1!\r\n%%else\r\nDEBUG was 0!\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("DEBUG was 0!\r\n", ti.Result);
            }

            [Test]
            public void DefinePrecedence()
            {
                StringReader text = new StringReader("%%define(Awesomeness, 0)\r\n%%if (%%prop(Awesomeness) == 0)\r\ndefine overrides structure node definition!.\r\n%%endif");
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("define overrides structure node definition!.\r\n", ti.Result);
            }

            [Test]
            public void SpecialComment()
            {
                // The undefined jkskdk appears after ##. Comment removal must strip it before
                // substitution for the expected empty error text to hold.
                StringReader text = new StringReader("%%define(DEBUG, 0)\r\n%%if (%%prop(DEBUG)) ## %%prop(jkskdk)\r\n%%define(bar, 1)\r\n%%else\r\n%%define(bar, 2)\r\n%%endif\r\n%%if (%%prop(bar) == 1)## aaa\r\nbar was one\r\n%%else\r\n%%if (%%prop(bar) == 2)\r\nbar is two!\r\n%%endif\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("bar is two!\r\n", ti.Result);
            }

            [Test]
            public void DuplicateDesignProperty()
            {
                // Calls only Init. The second Alpha stops it after exactly one error message.
                StructureNode prot = new StructureNode();
                prot.ComponentId = "Comp ID";
                Property prop1 = new Property(Property.PropType.String);
                prop1.Name = "Alpha";
                prop1.Value = "1";

                Property prop2 = new Property(Property.PropType.String);
                prop2.Name = "Alpha";
                prop2.Value = "1";

                prot.DesignProperties.Add(prop1);
                prot.DesignProperties.Add(prop2);
                ti.Init(prot);
                Assert.AreEqual("Duplicate property (Alpha) given in Comp ID structure node...aborting.\r\n", ti.Errors);
            }


            [Test]
            public void DuplicateRuntimeProperty()
            {
                StructureNode prot = new StructureNode();
                prot.ComponentId = "Comp ID";
                Property prop1 = new Property(Property.PropType.String);
                prop1.Name = "Alpha";
                prop1.Value = "1";

                Property prop2 = new Property(Property.PropType.String);
                prop2.Name = "Alpha";
                prop2.Value = "1";

                prot.RuntimeProperties.Add(prop1);
                prot.RuntimeProperties.Add(prop2);
                ti.Init(prot);
                Assert.AreEqual("Duplicate property (Alpha) given in Comp ID structure node...aborting.\r\n", ti.Errors);
            }

            [Test]
            public void ReplacingEnum()
            {
                // Test if the property value gets replaced with the corresponding enum integer value
                Property prop = new Property(Property.PropType.Enum);
                prop.Name = "MuxSelect";
                prop.AddEnumItem("Ch1", 1);
                prop.Value = "Ch1";

                StructureNode prot = new StructureNode();
                prot.ComponentId = "Comp ID";
                prot.DesignProperties.Add(prop);
                ti.Init(prot);

                StringReader sr = new StringReader("%%prop(MuxSelect)");
                ti.Instantiate(sr);
                Assert.AreEqual("1\r\n", ti.Result);
            }


            [Test]
            public void DefinedCommand()
            {
                // %%defined(DEBUG) is replaced before parsing. DEBUG defined as 0 still counts as
                // defined, so bar becomes 1.
                StringReader text = new StringReader("%%define(DEBUG, 0)\r\n%%if (%%defined(DEBUG) == true)\r\n%%define(bar, 1)\r\n%%endif\r\n%%if (%%prop(bar) == 1)\r\nbar was one\r\n%%else\r\nbar was not one\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("bar was one\r\n", ti.Result);
            }

            [Test]
            public void DefinedCommand2()
            {
                StringReader text = new StringReader("%%if (%%defined(DEBUG) == true)\r\n%%define(bar, 1)\r\n%%else\r\n%%define(bar, 2)\r\n%%endif\r\n%%if (%%prop(bar) == 1)\r\nbar was one\r\n%%else\r\nbar was not one\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("bar was not one\r\n", ti.Result);
            }

            [Test]
            public void DefinedCommand3()
            {
                StringReader text = new StringReader("%%if (%%defined(DEBUG) == 0)\r\n%%define(DEBUG, 1)\r\n%%endif\r\n%%if (%%defined(DEBUG) == 1)\r\n%%define(DEBUG, 0)\r\n%%endif\r\n%%if (%%prop(DEBUG) == 0)\r\nDEBUG was zero\r\n%%else\r\nDEBUG was not zero\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("DEBUG was zero\r\n", ti.Result);
            }

            [Test]
            public void DefinedCommand4()
            {
                StringReader text = new StringReader("%%define(DEBUG, 0)\r\n%%if (%%defined(DEBUG))\r\n%%define(bar, 1)\r\n%%endif\r\n%%if (%%prop(bar) == 1)\r\nbar was one\r\n%%else\r\nbar was not one\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("bar was one\r\n", ti.Result);
            }

            [Test]
            public void DefinedCommand5()
            {
                StringReader text = new StringReader("%%if (%%defined(DEBUG))\r\n%%define(bar, 1)\r\n%%else\r\n%%define(bar, 2)\r\n%%endif\r\n%%if (%%prop(bar) == 1)\r\nbar was one\r\n%%else\r\nbar was not one\r\n%%endif");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Errors);
                Assert.AreEqual("bar was not one\r\n", ti.Result);
            }

            [Test]
            public void WarningTest1()
            {
                StringReader text = new StringReader("NOP | NOP | NOP | NOP | ST(L,DATA,AD)");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.Greater(ti.NumWarnings, 0);
            }

            [Test]
            public void WarningTest2()
            {
                // Expects the first branch, where a plain NOP line follows the ST line. The last
                // pipe line is then not a store, so no warning is written.
                StringReader text = new StringReader("%%define (DEBUG,0)\r\n%%if (%%defined(DEBUG))\r\n%%define(bar, 1)\r\n%%else\r\n%%define(bar, 2)\r\n%%endif\r\n%%if (%%prop(bar) == 1)\r\nNOP | NOP | NOP | NOP | ST(L,DATA,AD)\r\nNOP | NOP | NOP | NOP | NOP\r\n%%else\r\nNOP | NOP | NOP | NOP | ST(L,DATA,AD)\r\n%%endif\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Warnings);
            }

            [Test]
            public void WarningTest3()
            {
                // bar is 2, so the ST line is the last line emitted and the store warning must
                // appear.
                StringReader text = new StringReader("\r\n%%define(bar, 2)\r\n%%if (%%prop(bar) == 1)\r\nNOP | NOP | NOP | NOP | NOP\r\n%%else\r\nNOP | NOP | NOP | NOP | ST(L,DATA,AD)\r\n%%endif\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreNotEqual(String.Empty, ti.Warnings);
            }

            // SPECIAL CASE:
            // WHEN THE INNOP IS OTHER THAN THE LAST LINE, WE DON'T DO THE PROPER CHECK.
            [Test]
            public void WarningTest4()
            {
                StringReader text = new StringReader("\r\n%%define(bar, 2)\r\n%%if (%%prop(bar) == 1)\r\nNOP | NOP | NOP | NOP | NOP\r\n%%else\r\nNOP | NOP | NOP | NOP | ST(L,DATA,AD)\r\n%%endif\r\nNOP | NOP | NOP | NOP | NOP\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Warnings);
            }

            // SPECIAL CASE:
            // WHEN THE OP2 IS WRITING TO MC OR MD WE DON'T DO THE PROPER CHECK.
            [Test]
            public void WarningTest5()
            {
                // The ADD writing MD is emitted, but a NOP pipe line follows it. Only the last
                // pipe line is checked, so no warning is expected.
                StringReader text = new StringReader("\r\n%%define(bar, 1)\r\n%%if (%%prop(bar) == 1)\r\nNOP | ADD(ACC,LR,NONE,MD) | NOP | NOP | NOP\r\n%%else\r\nNOP | ADD(ACC,ZERO, NONE, B) | NOP | NOP | NOP\r\n%%endif\r\nNOP | NOP | NOP | NOP | NOP\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Warnings);
            }
            // WHEN ADDER WRITES TO ACC WE DON'T DO PROPER CHECK.  USUALLY TO CLEAR LAST ADDS RESULT
            [Test]
            public void WarningTest6()
            {
                StringReader text = new StringReader("\r\nNOP | ADD(ACC,ZERO,NONE,B) | NOP | NOP | NOP\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Warnings);
            }

            [Test]
            public void WarningTest7()
            {
                StringReader text = new StringReader("\r\nNOP | ADD(BR, LR, NONE, MD) | NOP | NOP | NOP\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreNotEqual(String.Empty, ti.Warnings);
            }

            [Test]
            public void WarningTest8()
            {
                StringReader text = new StringReader("\r\nNOP|ADD(BR,LR,NONE,MC)|NOP|NOP|NOP\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreNotEqual(String.Empty, ti.Warnings);
            }

            [Test]
            public void WarningTest9()
            {
                StringReader text = new StringReader("\r\nNOP|NOP|LD(51,MC)|NOP | NOP\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreNotEqual(String.Empty, ti.Warnings);
            }

            [Test]
            public void WarningTest10()
            {
                StringReader text = new StringReader("\r\nNOP|NOP|LNC(51,MD)|NOP | NOP\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreNotEqual(String.Empty, ti.Warnings);
            }

            // TEST SPACING VARIANTS ALSO TRAILING RETURNS
            [Test]
            public void WarningTest11()
            {
                // The trailing empty lines have no pipes, so the LNC line stays the last pipe line
                // and is checked.
                StringReader text = new StringReader("\r\nNOP|NOP|NOP   | LNC   (  51,   MC   )  | NOP\r\n\r\n\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreNotEqual(String.Empty, ti.Warnings);
            }

            [Test]
            public void WarningTest12()
            {
                // The emitted LNC line is followed by a NOP pipe line, so only the NOP line is
                // checked and no warning is expected.
                StringReader text = new StringReader("\r\n%%define(bar, 1)\r\n%%if (%%prop(bar) == 1)\r\nNOP|NOP|NOP   |LNC(51,MC)| NOP\r\n%%else\r\nNOP | NOP | LNC(51, MD) | NOP| NOP\r\n%%endif\r\nNOP|NOP|NOP|NOP|NOP\r\n");
                ti.TemplateName = "name.txt";
                ti.Init(node);
                ti.Instantiate(text);
                Assert.AreEqual(String.Empty, ti.Warnings);
            }
        }

        #endregion Unit Test
    }
}
