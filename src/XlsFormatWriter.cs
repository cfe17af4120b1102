using System.Globalization;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace RenveVo
{
    /// <summary>
    /// Writes an .xls workbook through NPOI with CsvFormatWriter's layout, numbers as numeric
    /// cells. A full sheet continues on the next one.
    /// </summary>
    public class XlsFormatWriter : CsvFormatWriter
    {
        IWorkbook mWorkbook;
        ISheet mSheet;
        int mRow;

        public XlsFormatWriter(string filePath) : base(filePath)
        {
        }

        protected virtual IWorkbook CreateWorkbook()
        {
            return new HSSFWorkbook();
        }

        protected override void Open()
        {
            mWorkbook = CreateWorkbook();
            mSheet = mWorkbook.CreateSheet();
            mRow = 0;
        }

        protected override void WriteRow(object[] cells)
        {
            if (mRow == mWorkbook.SpreadsheetVersion.MaxRows)
            {
                mSheet = mWorkbook.CreateSheet();
                mRow = 0;
            }
            IRow row = mSheet.CreateRow(mRow++);
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i] is string)
                    row.CreateCell(i).SetCellValue((string)cells[i]);
                else if (cells[i] != null)
                    row.CreateCell(i).SetCellValue(double.Parse(Text(cells[i]), CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The raw text fields of ';', tab and space files: a ',' is the decimal separator, and a
        /// null field leaves its cell empty.
        /// </summary>
        public override void WriteBufferLocale(string[][] data)
        {
            for (int i = 0; i < data[0].Length; i++, mSample++)
            {
                object[] row = new object[data.Length + 1];
                row[0] = mSample / (double)mFs;
                for (int ch = 0; ch < data.Length; ch++)
                    if (data[ch][i] != null)
                        row[ch + 1] = Utilities.Utilities.EngineeringParse(data[ch][i].Trim().Replace(',', '.'));
                WriteRow(row);
            }
        }

        public override void EndWrite()
        {
            using (FileStream file = new FileStream(mFilePath, FileMode.Create, FileAccess.Write))
                mWorkbook.Write(file);
            mWorkbook.Close();
        }
    }
}
