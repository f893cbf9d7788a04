/*
 * Lists the files in a folder that match a search pattern. GetAllFiles stores both full paths and
 * bare file names in parallel arrays, with the count in nNumber.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using Microsoft.Win32;

namespace DRCGUI
{
    public class FilesAndPaths
    {
        public string strPath;
        public string strTok;
        public string[] strFileWithPaths;
        public string[] strFileWithoutPaths;
        public int nNumber;

        public void GetAllFiles(string strPathTmp,string strTokTmp)
        {
            strPath=strPathTmp;
            strTok=strTokTmp;
            if(Directory.Exists(strPathTmp)==false)
            {
                // -1 marks a missing folder, and the arrays keep their earlier values. A folder
                // with no matches gives 0 and empty arrays.
                nNumber=-1;
            }
            else
            {
                strFileWithPaths=Directory.GetFiles(strPathTmp,strTokTmp);
                nNumber=strFileWithPaths.Length;
                strFileWithoutPaths=new string[nNumber];
                for(int nIndex=0;nIndex<nNumber;nIndex++)
                {
                    strFileWithoutPaths.SetValue(Path.GetFileName(strFileWithPaths[nIndex]).ToString(),nIndex);
                }
            }
        }
    }
}
