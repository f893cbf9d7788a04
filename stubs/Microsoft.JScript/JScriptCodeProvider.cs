// Stand-in for JScript.NET's Microsoft.JScript.JScriptCodeProvider, which Mono does not ship.
// It "compiles" only the one kind of JScript source the program hands it: a package holding a
// class whose function returns eval() of its string argument. The compiled class is Evaluator
// below, which hands each expression to the Jint JavaScript interpreter (NuGet package Jint).
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Text.RegularExpressions;

namespace Microsoft.JScript
{
    public class JScriptCodeProvider : CodeDomProvider
    {
        [Obsolete]
        public override ICodeCompiler CreateCompiler()
        {
            return new EvalCompiler();
        }

        [Obsolete]
        public override ICodeGenerator CreateGenerator()
        {
            throw new NotSupportedException("The JScript stand-in generates no code.");
        }

        private class EvalCompiler : ICodeCompiler
        {
            // package <Name> { class <Name> { public function <Name>(<arg> : String) : String { return eval(<arg>); } } }
            private static readonly Regex evalClass = new Regex(
                @"^\s*package\s+Evaluator\s*\{\s*class\s+Evaluator\s*\{\s*public\s+function\s+Eval\s*\(\s*(\w+)\s*:\s*String\s*\)\s*:\s*String\s*\{\s*return\s+eval\s*\(\s*\1\s*\)\s*;\s*\}\s*\}\s*\}\s*$");

            public CompilerResults CompileAssemblyFromSource(CompilerParameters options, string source)
            {
                CompilerResults results = new CompilerResults(options.TempFiles);
                if (evalClass.IsMatch(source))
                    results.CompiledAssembly = typeof(global::Evaluator.Evaluator).Assembly;
                else
                    results.Errors.Add(new CompilerError(string.Empty, 1, 1, "JS0000", "The JScript stand-in compiles only the Evaluator.Evaluator eval class."));
                return results;
            }

            public CompilerResults CompileAssemblyFromSourceBatch(CompilerParameters options, string[] sources) { throw new NotSupportedException(); }
            public CompilerResults CompileAssemblyFromDom(CompilerParameters options, CodeCompileUnit compilationUnit) { throw new NotSupportedException(); }
            public CompilerResults CompileAssemblyFromDomBatch(CompilerParameters options, CodeCompileUnit[] compilationUnits) { throw new NotSupportedException(); }
            public CompilerResults CompileAssemblyFromFile(CompilerParameters options, string fileName) { throw new NotSupportedException(); }
            public CompilerResults CompileAssemblyFromFileBatch(CompilerParameters options, string[] fileNames) { throw new NotSupportedException(); }
        }
    }
}

namespace Evaluator
{
    /// <summary>
    /// The class the program's JScript source declares: Eval returns eval(expr) as a string.
    /// Each call runs in a fresh interpreter, as each JScript call of Eval ran in its own scope;
    /// "boolean" is JScript's conversion function. Errors (syntax, undefined names) throw.
    /// </summary>
    public class Evaluator
    {
        public string Eval(string expr)
        {
            Jint.Engine engine = new Jint.Engine();
            engine.Execute("function boolean(v) { return Boolean(v); }");
            return engine.Evaluate(expr).ToString();
        }
    }
}
