using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Microsoft.JScript;
using NUnit.Framework;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// This class holds methods that evaluate JScript expressions and logical statements using JScript.NET.
    /// </summary>
    public class Evaluator
    {
        /// <summary>Evaluator object.</summary>
        private static object evaluator;
        /// <summary>Evaluator type.</summary>
        private static Type evaluatorType;

        /// <summary>
        /// Use this JScript code to compile an assembly that allows us to evaluate
        /// expressions using eval().
        /// </summary>
        private static readonly string jscriptSource = @"package Evaluator
{
    class Evaluator
    {
        public function Eval(expr : String) : String
        {
            return eval(expr);
        }
    }
}";

        /// <summary>
        /// Create an evaluator object by compiling an assembly using the supplied Jscript.NET code.
        /// </summary>
        static Evaluator()
        {
            // This runs once, on first use of Evaluator. The JScript source is compiled a single
            // time and the resulting instance is shared by every call.
            ICodeCompiler compiler = new JScriptCodeProvider().CreateCompiler();

            CompilerParameters parameters = new CompilerParameters();
            // Keep the compiled assembly in memory so no file is written.
            parameters.GenerateInMemory = true;

            CompilerResults results;

            results = compiler.CompileAssemblyFromSource(parameters, jscriptSource);

            Assembly assembly = results.CompiledAssembly;
            // This name must match the package and class declared in jscriptSource.
            evaluatorType = assembly.GetType("Evaluator.Evaluator");

            evaluator = Activator.CreateInstance(evaluatorType);
        }

        /// <summary>
        /// Evaluate a statement and return an object.
        /// </summary>
        /// <param name="expression">Statement to evaluate.</param>
        /// <returns>Result of evaluation.</returns>
        private static object EvalToObject(string expression)
        { 
            object result;

            try
            {
                // The compiled type is only known at run time, so Eval is called by reflection. An
                // exception thrown inside eval arrives wrapped in TargetInvocationException and
                // becomes null, as for the undefined name 'blah_blah'. Other exceptions propagate.
                result = evaluatorType.InvokeMember("Eval",
                BindingFlags.InvokeMethod, null, evaluator, new object[] { expression });
            }
            catch (TargetInvocationException)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Evaluate a boolean statement and discard anything that is not 'true' or 'false'.
        /// </summary>
        /// <param name="expression">Boolean statement to evaluate.</param> 
        /// <returns>'true' or 'false'</returns>
        public static bool EvalToBool(string expression)
        {
            // Wrapping the text in boolean(...) applies JScript truthiness: '5 + 34' gives 39 and
            // so true, while '44 - 44' gives 0 and so false. Eval is declared to return a String,
            // so the value comes back as text for bool.Parse.
            object result = EvalToObject(String.Format("boolean({0})", expression));
            try
            {
                return bool.Parse(result.ToString());
            }
            catch (NullReferenceException)
            {
                // A null result means evaluation failed, which counts as false.
                return false;
            }
        }

        /// <summary>
        /// Evaluate a statment and return a string.
        /// </summary>
        /// <param name="expression">Statement to evaluate.</param>
        /// <returns>Result of evaluation.</returns>
        private static string EvalToString(string expression)
        {
            object object_result = EvalToObject(expression);

            try
            {
                string result = object_result.ToString();
                return result;
            }
            catch (NullReferenceException)
            {
                // A failed evaluation surfaces as null rather than as an exception.
                return null;
            }
        }

        /// <summary>
        /// Test fixture for the Evaluator class.
        /// </summary>
        [TestFixture]
        public class EvaluatorTestFixture
        {
            /// <summary>
            /// Make sure the evaluator can convert statments to boolean type.
            /// </summary>
            [Test]
            public void EvalToBool()
            {
                Assert.IsTrue(Evaluator.EvalToBool("7 < 8"));
                Assert.IsTrue(Evaluator.EvalToBool("5 + 34"));
                Assert.IsFalse(Evaluator.EvalToBool("1 == 0"));
                Assert.IsFalse(Evaluator.EvalToBool("jkfj jfkdg ajkl"));
                Assert.IsFalse(Evaluator.EvalToBool(""));
            }

            [Test]
            public void EvalToString()
            {
                // The nested fixture can call the private EvalToString because nested types see
                // the private members of their enclosing type.
                Assert.AreEqual("42", Evaluator.EvalToString("20 + 22"));
                Assert.AreEqual("donut", Evaluator.EvalToString("'do' + 'nut'"));
                Assert.IsNull(Evaluator.EvalToString("blah_blah"));
            }

            /// <summary>
            /// Make sure the evaluator can show alert boxes.  It doesn't
            /// open browsers or execute anything.
            /// </summary>
            [Test]
            public void Alert()
            {
                Assert.IsFalse(Evaluator.EvalToBool("alert('HelloWorld!');"));
            }

            /// <summary>
            /// Make sure the evaluator can compare strings properly using single quotes
            /// and double quotes.
            /// </summary>
            [Test]
            public void StringComparisons()
            {
                Assert.IsTrue(Evaluator.EvalToBool("'apple' == 'apple'"));
                Assert.IsTrue(Evaluator.EvalToBool("'apple' != 'orange'"));

                string expression = "\"pear\" == \"pineapple\"";
                Assert.IsFalse(Evaluator.EvalToBool(expression));
            }

            /// <summary>
            /// Make sure the evaluator can comprehend logical operators.
            /// </summary>
            [Test]
            public void Logical()
            {
                Assert.IsTrue(Evaluator.EvalToBool("12 || 0"));
                Assert.IsFalse(Evaluator.EvalToBool("1 && 'hello' && 0"));
                Assert.IsTrue(Evaluator.EvalToBool("1 && 'hello' || 0"));
                Assert.IsTrue(Evaluator.EvalToBool("5 >= 5"));
            }

            /// <summary>
            /// Make sure the evaluator can comprehend bitwise operators.
            /// </summary>
            [Test]
            public void Bitwise()
            {
                Assert.IsTrue(Evaluator.EvalToBool("~0x0"));
                Assert.IsFalse(Evaluator.EvalToBool("1 >> 1"));
                Assert.IsTrue(Evaluator.EvalToBool("1 ^ 0"));
                Assert.IsFalse(Evaluator.EvalToBool("1 ^ 1"));
            }

            /// <summary>
            /// Make sure the evaluator can comprehend arithmetic operators.
            /// </summary>
            [Test]
            public void Arithmetic()
            {
                Assert.IsTrue(Evaluator.EvalToBool("132 + 5"));
                Assert.IsFalse(Evaluator.EvalToBool("44 - 44"));
                Assert.IsTrue(Evaluator.EvalToBool("5 % 3"));
                Assert.IsFalse(Evaluator.EvalToBool("--1")); // False because it's not '=='
            }

        }
    }
}
