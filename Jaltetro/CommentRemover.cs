using System;
using System.Collections.Generic;
using NUnit.Framework;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// A class that holds a method to input a line of text and removes the part of the
    /// line that is annotated as a comment according to instantiator syntax.
    /// </summary>
    class CommentRemover
    {
        /// <summary>
        /// Holds the delimiter for a comment in template text.
        /// </summary>
        static string commentDelimiter = @"##";

        /// <summary>Stores the result of a remove comment call.</summary>
        private string result;

        /// <summary>
        /// Stores the result of a remove comment call.
        /// </summary>
        public string Result
        {
            get
            {
                return result;
            }
        }

        /// <summary>
        /// Initialize result to an empty string.
        /// </summary>
        public CommentRemover()
        {
            // Result stays empty until the first Remove call; each later call overwrites it rather
            // than appending.
            result = String.Empty;
        }

        /// <summary>
        /// Remove comment from the passed-in line of text.
        /// </summary>
        /// <param name="input">Line of text to remove a comment.</param>
        public void Remove(string input)
        {
            // Only the first '##' counts, so everything after it is dropped, including any further
            // '##'. A null input throws NullReferenceException here.
            int index = input.IndexOf(commentDelimiter);
            if (index < 0)
            {
                // A line with no delimiter is left unchanged, and that includes an empty line.
                result = input;
            }
            else
            {
                // Text before the delimiter is kept as is, trailing spaces included. 'This is a
                // test line ## x' gives 'This is a test line ', and 'Count##this.' gives 'Count'
                // (index 5).
                result = input.Substring(0, index);
            }


        }

        /// <summary>
        /// Each test builds its own remover, so no state carries between tests.
        /// </summary>
        [TestFixture]
        public class CommentRemoverTestFixture
        {
            /// <summary>
            /// Test method for a string line with a comment.
            /// </summary>
            [Test]
            public void Remover()
            {
                CommentRemover r = new CommentRemover();
                string input = "This is a test line ## and this shouldn't be here!";
                r.Remove(input);
                Assert.AreEqual("This is a test line ", r.Result);
            }

            /// <summary>
            /// Test method for a string line with a comment at the beginning.
            /// </summary>
            [Test]
            public void RemoverBeginLine()
            {
                CommentRemover r = new CommentRemover();
                string input = "## This is a test line ## and this shouldn't be here!";
                r.Remove(input);
                Assert.AreEqual("", r.Result);
            }

            /// <summary>
            /// Test method for a small string line with no comment.
            /// </summary>
            [Test]
            public void ShortInput()
            {
                CommentRemover r = new CommentRemover();
                string input = "";
                r.Remove(input);
                Assert.AreEqual("", r.Result);
            }
            /// <summary>
            /// Test method for a small string line with only a comment.
            /// </summary>
            [Test]
            public void JustComment()
            {
                CommentRemover r = new CommentRemover();
                string input = "##";
                r.Remove(input);
                Assert.AreEqual("", r.Result);
            }
            /// <summary>
            /// Test method for a regular string line with no comment.
            /// </summary>
            [Test]
            public void NoComment()
            {
                CommentRemover r = new CommentRemover();
                string input = "No comment here.";
                r.Remove(input);
                Assert.AreEqual("No comment here.", r.Result);
            }

            /// <summary>
            /// Test method for a string line with no spaces before and after the comment.
            /// </summary>
            [Test]
            public void NoSpaces()
            {
                CommentRemover r = new CommentRemover();
                string input = "Count##this.";
                r.Remove(input);
                Assert.AreEqual("Count", r.Result);
            }

            /// <summary>
            /// Test method for a string line with the end of a line
            /// as the beginning of the comment.
            /// </summary>
            [Test]
            public void EndOfLine()
            {
                CommentRemover r = new CommentRemover();
                string input = "end of line##";
                r.Remove(input);
                Assert.AreEqual("end of line", r.Result);
            }
        }
    }
}
