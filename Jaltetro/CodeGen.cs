/*
 * Turns a process-flow description read from XML into generated output files. CodeGenerate
 * deserializes the structure, BuildGraph links its nodes into predecessor and successor lists,
 * CheckForCycles rejects cyclic graphs, ProcessAllNodes generates code node by node in dependency
 * order through a template or an external tool, and GenerateLinks turns the .port declarations
 * found in that output into .data link lines. Every stage adds text to one OutputBuffer keyed by
 * output file name and adds failures to a shared error log. CodeGenerate stops after the first
 * stage that leaves any error, so files are written only when all stages succeed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Text;
using System.Reflection;
using System.Text.RegularExpressions;
using Common;
using CalteZa.Common;
using NUnit.Framework;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Collects generated text by output file name. The NameValueCollection keeps several values
    /// under one key, so each Add to an existing name appends another chunk instead of replacing
    /// it. Its default constructor compares keys without regard to case.
    /// </summary>
    public class OutputBuffer
    {
        private NameValueCollection bufferCollection;

        public NameValueCollection BufferCollection
        {
            get { return bufferCollection; }
        }

        public OutputBuffer()
        {
            bufferCollection = new NameValueCollection();
        }
    }

    public class CodeGenerator
    {
        /// <summary>
        /// Root folder of the component cache. Each component is looked up in a subfolder named by
        /// its ComponentId, both by ComponentFactory and by the two instantiators, so this must be
        /// set before ProcessAllNodes runs.
        /// </summary>
        private string cachePath;
        private OutputBuffer buf;

        /// <summary>
        /// Shared error log for every stage. Stages only append to it, so after a failure Errors
        /// holds every message logged so far, and NumErrors counts them.
        /// </summary>
        private StringBuilder errors = new StringBuilder();
        private int numErrors;
        /// <summary>
        /// Set by CycleCheck and never cleared in this class, so it stays true for the rest of the
        /// instance's life. CheckForCycles and ProcessAllNodes both stop as soon as it is set.
        /// </summary>
        private bool hasCycle = false;

        /// <summary>
        /// Finds '.port' declarations in generated text. For '.port in1 r5', param1 is 'in1' and
        /// param2 is 'r5', and GenerateLinks maps the first word to the second.
        /// IgnorePatternWhitespace is what lets the pattern carry the # notes.
        /// </summary>
        private static Regex portCommand = new Regex(@"
            \.port                          # literal '.port'
            \s*                             # whitespace
            (?<param1>\S+)                  # capture word and name it param1
            \s*                             # match whitespace
            (?<param2>\S+)                  # capture word and name it param2
            \s*                             # whitespace
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        public string CachePath
        {
            get { return cachePath; }
            set { cachePath = value; }
        }

        public OutputBuffer OutputBuffer
        {
            get { return buf; }
        }

        public string Errors
        {
            get { return errors.ToString(); }
        }

        public int NumErrors
        {
            get { return numErrors; }
        }

        public CodeGenerator()
        {
            buf = new OutputBuffer();
        }

        /////////////////////////////////////////////////////////////////////////
        //
        // BuildGraph - Takes a pair of nodes and if an edge is detected between
        // them, the node ids are added to each others adjacentNode collections
        //
        //
        /////////////////////////////////////////////////////////////////////////
        public static void BuildGraph(ref ProcessFlowStructure structure)
        {
            // error checking
            if (structure == null)
            {
                throw new ArgumentNullException("structure");
            }

            Dictionary<string, StructureNode> nodeTable;

            // Nodes are indexed by InstanceId because links name their ends by id. Dictionary.Add
            // throws ArgumentException if two nodes share an id.
            nodeTable = new Dictionary<string, StructureNode>(structure.SymbolNodes.Count);
            foreach (StructureNode node in structure.SymbolNodes)
            {
                nodeTable.Add(node.InstanceId, node);
            }

            // A link from A to B makes B a successor of A and A a predecessor of B. A link that
            // names an id absent from the table makes the indexer throw KeyNotFoundException.
            foreach (StructureLink link in structure.LinkNodes)
            {
                // Duplicates are detected by reference, so a repeated link between the same pair
                // adds no second edge, while two different nodes with the same label, or none,
                // each get their own.
                if (!nodeTable[link.FromSymbol].Successors.Exists(n => n == nodeTable[link.ToSymbol]))
                {
                    SDS_Debug.Print("Adding node {0} as successor of {1}", nodeTable[link.ToSymbol].LabelText, 
                        nodeTable[link.FromSymbol].LabelText);
                    nodeTable[link.FromSymbol].Successors.Add(nodeTable[link.ToSymbol]);
                }

                if (!nodeTable[link.ToSymbol].Predecessors.Exists(n => n == nodeTable[link.FromSymbol]))
                {
                    SDS_Debug.Print("Adding node {0} as predecessor of {1}", nodeTable[link.FromSymbol].LabelText,
                        nodeTable[link.ToSymbol].LabelText);
                    nodeTable[link.ToSymbol].Predecessors.Add(nodeTable[link.FromSymbol]);
                }
            }
        }

        /// <summary>
        /// Starts a dependency-ordered walk from each node that is still READY and skips nodes an
        /// earlier walk already finished. BuildGraph and CheckForCycles must run first, because
        /// ProcessNode recurses through predecessors and a cycle would make that recursion never
        /// end. Errors from a single node are logged and processing goes on with the next node.
        /// </summary>
        public void ProcessAllNodes(ref ProcessFlowStructure structure)
        {
            // error checking
            if (structure == null)
            {
                throw new ArgumentNullException("structure");
            }

            // Rate information is read from the first node only, so SymbolNodes must hold at least
            // one node. Calling this first also puts the rate lines ahead of every node listing in
            // ProcessFlowListing.txt.
            PrintRateInformation(structure.SymbolNodes[0]);

            foreach (StructureNode node in structure.SymbolNodes)
            {
                // Only READY nodes start a walk, but ProcessNode goes on to any predecessor or
                // successor that is not DONE, whatever its status.
                if (node.Status == StructureNode.CodeStatus.READY)
                {
                    try
                    {
                        ProcessNode(node);
                    }
                    catch (EncryptException e)
                    {
                        // Assumption: The only error the method will throw when reading the license file is
                        // due to the license file not being found, so abort processing
                        errors.AppendLine(String.Format("Error: {0}", e.Message));
                        ++numErrors;
                        return;
                    }

                    if (hasCycle)
                    {
                        // Close the cycle report with a right paren
                        errors.AppendLine(")");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lists the enabled sample rates in a fixed ascending order, each by its enum description.
        /// The ', ' separator is added only when the list already has text, so there is no leading
        /// comma. With Rate44 and Rate96 set, the line reads 'Enabled sample rates: &lt;44
        /// description&gt;, &lt;96 description&gt;'. With none set, the line ends after the colon
        /// and space.
        /// </summary>
        private void PrintRateInformation(StructureNode node)
        {
            string enabledRates = String.Empty;

            if (node.Rate32)
            {
                enabledRates = enabledRates +
                    SDS_TypeUtils.GetEnumDescription(Property.SampleRate.Rate32);
            }

            if (node.Rate44)
            {
                enabledRates = enabledRates + (enabledRates.Length == 0 ? String.Empty : ", ") + 
                    SDS_TypeUtils.GetEnumDescription(Property.SampleRate.Rate44);
            }

            if (node.Rate48)
            {
                enabledRates = enabledRates + (enabledRates.Length == 0 ? String.Empty : ", ") + 
                    SDS_TypeUtils.GetEnumDescription(Property.SampleRate.Rate48);
            }

            if (node.Rate88)
            {
                enabledRates = enabledRates + (enabledRates.Length == 0 ? String.Empty : ", ") +
                    SDS_TypeUtils.GetEnumDescription(Property.SampleRate.Rate88);
            }

            if (node.Rate96)
            {
                enabledRates = enabledRates + (enabledRates.Length == 0 ? String.Empty : ", ") +
                    SDS_TypeUtils.GetEnumDescription(Property.SampleRate.Rate96);
            }

            if (node.Rate176)
            {
                enabledRates = enabledRates + (enabledRates.Length == 0 ? String.Empty : ", ") +
                    SDS_TypeUtils.GetEnumDescription(Property.SampleRate.Rate176);
            }

            if (node.Rate192)
            {
                enabledRates = enabledRates + (enabledRates.Length == 0 ? String.Empty : ", ") +
                    SDS_TypeUtils.GetEnumDescription(Property.SampleRate.Rate192);
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(String.Format("Enabled sample rates: {0}", enabledRates));
            sb.AppendLine(String.Format("Current rate: {0}", SDS_TypeUtils.GetEnumDescription(node.CurrentRate)));

            // Added under the same key as the node listings, so it becomes the first chunk of that
            // file.
            buf.BufferCollection.Add("ProcessFlowListing.txt", sb.ToString());
        }

        /// <summary>
        /// Reports at most one cycle. It clears CycleChecked on all nodes and runs CycleCheck from
        /// each node in list order. At the first cycle found, it closes the report that CycleCheck
        /// left open and stops.
        /// </summary>
        public void CheckForCycles(ref ProcessFlowStructure structure)
        {
            // error checking
            if (structure == null)
            {
                throw new ArgumentNullException("structure");
            }

            // Set the cyclecheck flag to false
            foreach (StructureNode node in structure.SymbolNodes)
            {
                // Cleared so that a second call examines every node again. VisitLock is not reset
                // here.
                node.CycleChecked = false;
            }

            foreach (StructureNode node in structure.SymbolNodes)
            {
                CycleCheck(node);
                if (hasCycle)
                {
                    // Close the cycle report with a right paren
                    errors.AppendLine(")");
                    return;
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        //
        // CycleCheck
        //
        /////////////////////////////////////////////////////////////////////////
        private void CycleCheck(StructureNode node)
        {
            // Walks depth-first backwards along predecessor edges. VisitLock marks the nodes on
            // the current path, so reaching a locked node means the path has looped back.
            // CycleChecked marks nodes whose predecessors were all explored without finding a
            // cycle, so later walks skip them and each node is explored only once.
            Debug.Assert(node != null);

            SDS_Debug.Print("CycleCheck on {0}", node.LabelText);
            if (node.VisitLock == true)
            {
                // The report starts at the node that closed the loop. Each returning caller then
                // appends its own id, so the path is listed in link direction.
                errors.Append(String.Format("Error: a cycle was detected ({0}",node.InstanceId));
                ++numErrors;
                hasCycle = true;
            }
            else
            {
                // lock it so we don't visit again
                node.VisitLock = true;

                foreach (StructureNode pred in node.Predecessors)
                {
                    if (pred.CycleChecked == true)
                    {
                        continue;
                    }
                    SDS_Debug.Print("Checking predecessor {0} of {1}", pred.LabelText, node.LabelText);
                    CycleCheck(pred);
                    if (hasCycle)
                    {
                        // Continue building the cycle report
                        errors.Append(String.Format(" -> {0}", node.InstanceId)) ;
                        // Returning here skips the unlock below, so VisitLock stays set on every
                        // node of the reported path.
                        return;
                    }
                }
 
                // unlock it
                node.VisitLock = false;
                // mark it
                node.CycleChecked = true;

                SDS_Debug.Print("Done checking {0}", node.LabelText);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        //
        // ProcessNode
        //      first, walth through all predecessors and process them recursively
        //      next, process this node
        //      finally, process all successors recursively
        //
        /////////////////////////////////////////////////////////////////////////
        private void ProcessNode(StructureNode node)
        {
            // A node is generated only after all of its predecessors are DONE, and its successors
            // are visited after it. Code therefore comes out in dependency order from whichever
            // node the walk starts.
            Debug.Assert(node != null);

            if (node.Status == StructureNode.CodeStatus.DONE)
            {
                // no need to visit this node 
            }
            else
            {
                // go to predecessors first
                foreach (StructureNode pred in node.Predecessors)
                {
                    ProcessNode(pred);
                }

                // A predecessor's successor walk may already have generated this node. With nodes
                // listed as [B, A] and a link from A to B, the walk from B first processes A, and
                // A's successor loop generates B. Back here B is DONE, and without this return it
                // would be generated twice.
                if (node.Status == StructureNode.CodeStatus.DONE)
                {
                    // short circuit
                    return;
                }
                // now do current node
                GenerateCode(node);
                // Now do any printing of the procsessInfo for this node
                PrintNodeListing(node);
                // Set to DONE even when GenerateCode logged an error, so a failing node is not
                // retried. Setting it before the successor loop also stops a successor's
                // predecessor loop from entering this node again.
                node.Status = StructureNode.CodeStatus.DONE;

                // now process all successors
                foreach (StructureNode succ in node.Successors)
                {
                    ProcessNode(succ);
                }
            }
        }

        private void PrintNodeListing(StructureNode node)
        {
            // Node listings follow the order in which nodes are generated, after the rate lines.
            OutputBuffer.BufferCollection.Add("ProcessFlowListing.txt", node.PrintListing());
        }

        /////////////////////////////////////////////////////////////////////
        //
        // GenerateCode
        //
        /////////////////////////////////////////////////////////////////////
        private void GenerateCode(StructureNode node)
        {
            SDS_Debug.Print("Generate code for {0} ({1})", node.InstanceId, node.ComponentId);

            // A new factory is built for each node, rooted at CachePath. Build loads the component
            // named by ComponentId, and its Recipes drive the loop below.
            ComponentFactory compFactory = new ComponentFactory(CachePath);

            try 
            {
                compFactory.Build(node.ComponentId);
            }
            catch (InvalidOperationException e) 
            {
                // On a read failure the node runs no recipes. The cause from InnerException is
                // appended when there is one.
                string message = String.Format("Error: There was an error reading the {0} component XML file.", node.ComponentId);

                if (e.InnerException != null)
                {
                    message += String.Format(" ({0})", e.InnerException.Message);
                }

                errors.AppendLine(message);
                ++numErrors;
                return;
            }
            // Recipes run in list order, and each one adds its output under its own rcp.Output
            // key.
            foreach (InstantiationRecipe rcp in compFactory.Component.Recipes)
            {
                // The match is exact and case-sensitive. Any other name is started as a program.
                if (rcp.Instantiator == "TemplateInstantiator.exe")
                {
                    InternalInstantiator(node, rcp);
                }
                else
                    // Assume callout
                    ExternalInstantiator(node, rcp);
            }
        }

        /// <summary>
        /// Runs a recipe's instantiator as a child process in the component's cache folder with the
        /// recipe's argument string. It writes the node to the child's stdin as XML and buffers
        /// everything the child printed on stdout under the recipe's output name. The child's
        /// stderr text is copied to this process's stderr.
        /// </summary>
        private void ExternalInstantiator(StructureNode node, InstantiationRecipe rcp)
        {
                string outStream = "";
                string errStream = "";

                ProcessStartInfo startInfo = new ProcessStartInfo(rcp.Instantiator);
                // Stream redirection requires UseShellExecute to be false; with it true,
                // Process.Start throws InvalidOperationException.
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                startInfo.CreateNoWindow = true;
                startInfo.Arguments = rcp.Arguments;
                startInfo.WorkingDirectory = Path.Combine(CachePath, node.ComponentId);

                Process p = new Process();
                p.StartInfo = startInfo;

                try
                {
                    // If the program cannot be found or started, the handlers below log the error
                    // and return before anything is buffered.
                    p.Start();
                }
                catch (System.ComponentModel.Win32Exception win32Ex)
                {
                    errors.AppendLine(String.Format("Error: Error starting process {0} {1} while processing {2}. ({3})",
                        startInfo.FileName, startInfo.Arguments, node.InstanceName, win32Ex.Message));
                    ++numErrors;
                    return;
                }
                catch (System.InvalidOperationException ioEx)
                {
                    errors.AppendLine(String.Format("Error: Error calling external instantiator while processing {0}. ({1})",
                        node.InstanceName, ioEx.Message));
                    ++numErrors;
                    return;
                }

                // Serialize the xml and send it on stdIn to the external instantiator
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(StructureNode));
                StreamWriter stdIn = p.StandardInput;
                xmlSerializer.Serialize(stdIn, node);
                // Closing stdin marks the end of input, so a tool that reads until end of stream
                // can finish.
                stdIn.Close();

                // Both streams are read before WaitForExit, since waiting first could block when a
                // pipe buffer fills.
                SDS_ProcUtils.ReadProcOutStreams(p, ref outStream, ref errStream);
                Console.Error.Write(errStream);

                p.WaitForExit();
                // A tool that exits with a failure code fails the generation, so its output is
                // never written out.
                if (p.ExitCode != 0)
                {
                    errors.AppendLine(String.Format("Error: {0} {1} exited with code {2} while processing {3}.",
                        startInfo.FileName, startInfo.Arguments, p.ExitCode, node.InstanceName));
                    ++numErrors;
                }

                // Stdout is buffered whatever the exit code was.
                OutputBuffer.BufferCollection.Add(rcp.Output, outStream);

                p.Close();
        }

        /// <summary>
        /// Fills a template for the node in-process. The recipe's argument string is parsed into
        /// named options: 'input' names the template file, which is looked up under
        /// CachePath/ComponentId, and the presence of 'nosubstitution' alone turns substitution
        /// off. The template is read through EncryptedStreamReader, and the result is encrypted
        /// with EncryptedStreamWriter.EncryptString before it is buffered.
        /// </summary>
        private void InternalInstantiator(StructureNode node, InstantiationRecipe rcp)
        {
            TemplateInstantiator template_instantiator = new TemplateInstantiator();
            Arguments cmdLineArgs = new Arguments(new string[] { rcp.Arguments });

            template_instantiator.Init(node);
            // Init errors are code generation errors, so generation ends without writing output.
            if (template_instantiator.NumErrors > 0)
            {
                errors.AppendLine(String.Format("Error: Template errors while processing {0}:", node.InstanceName));
                errors.Append(template_instantiator.Errors);
                numErrors += template_instantiator.NumErrors;
            }
            else
            {
                template_instantiator.TemplateName = cmdLineArgs.Named["input"];
                template_instantiator.NoSubstitution = cmdLineArgs.Named.ContainsKey("nosubstitution");

                string fullPathComponentCache = Path.Combine(CachePath, node.ComponentId);
                // With CachePath 'C:\cache', ComponentId 'Gain' and input 'gain.tpl', this gives
                // 'C:\cache\Gain\gain.tpl'. If TemplateName is an absolute path, Path.Combine
                // returns it unchanged.
                string pathToTemplateFile = Path.Combine(fullPathComponentCache, template_instantiator.TemplateName);

                if (!File.Exists(pathToTemplateFile))
                {
                    errors.AppendLine(String.Format("Error: Cannot find the template file: {0}", cmdLineArgs.Named["input"]));
                    ++numErrors;
                }
                else
                {
                    // operate on the inputstream
                    EncryptedStreamReader esr = new EncryptedStreamReader(pathToTemplateFile);
                    // Template errors are code generation errors too. The result is stored, but with
                    // errors no output file is written.
                    template_instantiator.Instantiate(esr);
                    esr.Close();

                    if (template_instantiator.NumErrors > 0)
                    {
                        errors.AppendLine(String.Format("Error: Template errors while processing {0}:", node.InstanceName));
                        errors.Append(template_instantiator.Errors);
                        numErrors += template_instantiator.NumErrors;
                    }
                    // Warnings are shown but not counted, so they never stop generation.
                    if (template_instantiator.NumWarnings > 0)
                    {
                        System.Console.Error.Write(template_instantiator.Warnings);
                    }

                    OutputBuffer.BufferCollection.Add(rcp.Output, EncryptedStreamWriter.EncryptString(template_instantiator.Result));
                }
            }
        }

        /// <summary>
        /// Must run after ProcessAllNodes, because it reads the .port declarations from the
        /// buffered output under every key. Each link then becomes one '.data' line. DSP_links.asm
        /// is buffered only if the ports of every link were found.
        /// </summary>
        public void GenerateLinks(ProcessFlowStructure structure)
        {
            // error checking
            if (structure == null)
            {
                throw new ArgumentNullException("structure");
            }

            Dictionary<string, string> portDic = new Dictionary<string, string>();
            MatchCollection mc;

            foreach (string sectionKey in OutputBuffer.BufferCollection.Keys)
            {
                foreach (string line in OutputBuffer.BufferCollection.GetValues(sectionKey))
                {
                    mc = portCommand.Matches(line);
                    foreach (Match m in mc)
                    {
                        // Dictionary.Add throws ArgumentException if the same port name is
                        // declared twice anywhere in the buffer.
                        portDic.Add(m.Groups["param1"].ToString(), m.Groups["param2"].ToString());
                    }
                }
            }

            StringWriter sw = new StringWriter();

            string[] fromParts;
            string[] toParts;

            foreach(StructureLink link in structure.LinkNodes)
            {
                // A split count of 2 cuts only at the first dot, so 'Gain1.in.left' gives 'Gain1'
                // and 'in.left', and the lookup uses the part after the dot. A port with no dot
                // yields a single element, and indexing [1] then throws IndexOutOfRangeException.
                fromParts = link.FromPort.Split(new char[] { '.' },2);
                toParts = link.ToPort.Split(new char[] { '.' },2);

                if (portDic.ContainsKey(fromParts[1]) && portDic.ContainsKey(toParts[1]))
                {
                    // Given '.port out1 r7' and '.port in1 r5', a link from 'A.out1' to 'B.in1'
                    // writes '.data r7 @r5'.
                    sw.WriteLine(".data {0} @{1}", portDic[fromParts[1]], portDic[toParts[1]]);
                }
                else
                {
                    // Only one missing name is reported. If both are missing, only the from side
                    // appears. The return leaves later links unchecked and DSP_links.asm
                    // unbuffered.
                    if (!portDic.ContainsKey(fromParts[1]))
                    {
                        errors.AppendLine(String.Format("Error: No .port command found for {0}.",fromParts[1]));
                    ++numErrors;
                        return;
                    }
                    else if (!portDic.ContainsKey(toParts[1]))
                    {
                        errors.AppendLine(String.Format("Error: No .port command found for {0}.",toParts[1]));
                    ++numErrors;
                        return;
                    }
                }
            }
            
            OutputBuffer.BufferCollection.Add("DSP_links.asm", sw.ToString());
        }

        /// <summary>
        /// Runs the whole pipeline for one input file. Returns true only when no stage logged an
        /// error and every output file was written. A non-null componentCache overrides the
        /// component folder. Stage errors go to stdErr, and stdOut is only flushed.
        /// </summary>
        public bool CodeGenerate(string input, string componentCache, TextWriter stdOut, TextWriter stdErr)
        {
            // The calling assembly is the one whose code called CodeGenerate, so the default cache
            // folder is taken from the caller's location. CodeBase is a file URI, and LocalPath
            // turns it into a plain path.
            Assembly assem = Assembly.GetCallingAssembly();

            string executable = Path.GetDirectoryName(new Uri(assem.CodeBase).LocalPath);

            string defaultComponentCacheDir = Path.Combine(executable, "ComponentCache");

            string inputProcessFlowXML = input;

            string componentSchemaDirectory = componentCache;

            // The file is opened before the try, so a missing or locked file throws here instead
            // of being reported through stdErr.
            FileStream pfsFile = new FileStream(inputProcessFlowXML, FileMode.Open);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ProcessFlowStructure));
            ProcessFlowStructure pfs;

            try
            {
                XmlTextReader xmlReader = new XmlTextReader(pfsFile);
                // A null XmlResolver stops the reader from fetching any external DTD or entity
                // that the input references.
                xmlReader.XmlResolver = null;
                pfs = (ProcessFlowStructure)xmlSerializer.Deserialize(xmlReader);
            }
            catch (InvalidOperationException e)
            {
                string message = String.Format("There was an error reading {0}.", inputProcessFlowXML);

                if (e.InnerException != null)
                {
                    message += String.Format(" ({0})", e.InnerException.Message);
                }

                stdErr.WriteLine(message);
                pfsFile.Close();
                return false;
            }
            pfsFile.Close();

            CachePath = (componentSchemaDirectory == null) ? defaultComponentCacheDir : componentSchemaDirectory;

            BuildGraph(ref pfs);

            CheckForCycles(ref pfs);
            // Stopping here matters because ProcessAllNodes would recurse without end on a cyclic
            // graph.
            if (NumErrors > 0)
            {
                stdErr.Write(Errors);
                return false;
            }

            ProcessAllNodes(ref pfs);
            if (NumErrors > 0)
            {
                stdErr.Write(Errors);
                return false;
            }

            GenerateLinks(pfs);
            if (NumErrors > 0)
            {
                stdErr.Write(Errors);
                return false;
            }

            StringWriter sw;
            // Each key becomes one file whose text is its chunks in insertion order, each followed
            // by a line break.
            foreach (string key in OutputBuffer.BufferCollection.Keys)
            {
                sw = new StringWriter();
                SDS_Debug.Print("Output file: {0}", key);
                foreach (string s in OutputBuffer.BufferCollection.GetValues(key))
                {
                    sw.WriteLine(s);
                }
                // This comparison is case-sensitive, so only the exact listing key goes to
                // AppendToFile.
                if (string.Compare(key, "ProcessFlowListing.txt") == 0)
                    // Append the listing file
                    SDS_FileUtils.AppendToFile(key, sw.ToString());
                else
                    // Write all other files
                    SDS_FileUtils.WriteToFile(key, sw.ToString());

                // Stops at the first write failure and leaves later keys unwritten. Nothing is
                // written to stdErr here.
                if (SDS_FileUtils.IsError)
                {
                    return false;
                }
            }

     
            stdOut.Flush();
            stdErr.Flush();

            return true;
        }

        #region NUnit Test Fixtures
        /// <summary>
        /// Runs BuildGraph and CheckForCycles together on small graphs and checks the exact text of
        /// the cycle report.
        /// </summary>
        [TestFixture]
        public class CodeGeneratorFixture
        {
            ProcessFlowStructure pfs = new ProcessFlowStructure();

            [SetUp]
            public void Init()
            {
                // NUnit reuses one fixture instance for all its tests, so SetUp gives each test a
                // fresh structure.
                pfs = new ProcessFlowStructure();
            }

            /// <summary>
            /// A node linked to itself becomes its own predecessor. CycleCheck locks foo, reaches
            /// foo again through Predecessors and writes '(foo'. The returning frame adds ' -&gt;
            /// foo', and CheckForCycles adds ')' and a line break.
            /// </summary>
            [Test]
            public void SimpleCycleCheck()
            {
                StructureNode sn = new StructureNode();
                sn.InstanceId = "foo";

                StructureLink sl = new StructureLink();
                sl.FromSymbol = "foo";
                sl.ToSymbol = "foo";

                pfs.SymbolNodes.Add(sn);
                pfs.LinkNodes.Add(sl);

                CodeGenerator.BuildGraph(ref pfs);

                CodeGenerator cg = new CodeGenerator();
                cg.CheckForCycles(ref pfs);
                Assert.AreEqual(1, cg.NumErrors);
                Assert.AreEqual("Error: a cycle was detected (foo -> foo)" + Environment.NewLine, cg.Errors);
            }

            /// <summary>
            /// The links give A the predecessor C, C the predecessor B and B the predecessor A. The
            /// walk from A locks A, C and B, finds A locked and writes '(A'. Unwinding through B, C
            /// and A then appends ' -&gt; B', ' -&gt; C' and ' -&gt; A', so the report reads in
            /// link direction.
            /// </summary>
            [Test]
            public void ThreeNodes()
            {
                StructureNode snA = new StructureNode();
                snA.InstanceId = "A";

                StructureNode snB = new StructureNode();
                snB.InstanceId = "B";

                StructureNode snC = new StructureNode();
                snC.InstanceId = "C";

                StructureLink slAB = new StructureLink();
                slAB.FromSymbol = "A";
                slAB.ToSymbol = "B";

                StructureLink slBC = new StructureLink();
                slBC.FromSymbol = "B";
                slBC.ToSymbol = "C";

                StructureLink slCA = new StructureLink();
                slCA.FromSymbol = "C";
                slCA.ToSymbol = "A";


                pfs.SymbolNodes.Add(snA);
                pfs.SymbolNodes.Add(snB);
                pfs.SymbolNodes.Add(snC);

                pfs.LinkNodes.Add(slAB);
                pfs.LinkNodes.Add(slBC);
                pfs.LinkNodes.Add(slCA);

                CodeGenerator.BuildGraph(ref pfs);

                CodeGenerator cg = new CodeGenerator();
                cg.CheckForCycles(ref pfs);
                Assert.AreEqual(1, cg.NumErrors);
                Assert.AreEqual("Error: a cycle was detected (A -> B -> C -> A)" + Environment.NewLine, cg.Errors);
            }
        }
        #endregion
    }
}
