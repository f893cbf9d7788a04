/*
 * Writes text lines to a newly created file, one line for each addLine call, and closes the
 * underlying stream on close or Dispose.
 */
using System;
using System.IO;

namespace TranslationBusiness
{
    public class FilterWriter : IDisposable  //  so we can wrap in a using clause
    {
        private StreamWriter streamWriter;

        public FilterWriter(String filename)
        {
            if (String.IsNullOrEmpty(filename))
            {
                throw new System.Exception("Filename can't be empty");
            }
            // CreateText creates or overwrites the file, so existing contents are lost.
            streamWriter = System.IO.File.CreateText(filename);
        }

        public void addLine(string str)
        {
            streamWriter.WriteLine(str);
        }

        public void close()
        {
            streamWriter.Close();
        }
        
        public void Dispose()
        {
         close();
        }
    }  // class     

}  // namespace
