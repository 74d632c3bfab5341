// Stand-in for Microsoft.Office.Interop.Word (Word's COM interop assembly), for
// ClientUtil.Comm.ExcelFunction.WordToHtml. No Word exists here: Documents.Open finds the file,
// and Document.SaveAs cannot convert it and says so, so WordToHtml returns false.
using System;
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word.Application; Open, SaveAs and Quit are reached through reflection.
    /// </summary>
    public class ApplicationClass
    {
        public Documents Documents { get; } = new Documents();

        public void Quit()
        {
        }
    }

    public class Documents
    {
        public Document Open(object FileName, object ConfirmConversions, object ReadOnly)
        {
            string file = Convert.ToString(FileName);
            if (!File.Exists(file)) throw new FileNotFoundException("文件不存在", file);
            return new Document { FullName = file };
        }
    }

    public class Document
    {
        public string FullName { get; set; }

        public void SaveAs(object FileName, object FileFormat)
        {
            throw new NotSupportedException("Word is not installed: " + FullName + " cannot be saved as " + FileFormat);
        }
    }

    public enum WdSaveFormat
    {
        wdFormatHTML = 8
    }
}
