using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace RenveVo
{
    /// <summary>
    /// Writes an .xlsx workbook; only the workbook differs from XlsFormatWriter.
    /// </summary>
    public class XlsxFormatWriter : XlsFormatWriter
    {
        public XlsxFormatWriter(string filePath) : base(filePath)
        {
        }

        protected override IWorkbook CreateWorkbook()
        {
            return new XSSFWorkbook();
        }
    }
}
