/*
 * Opens a raster dataset for reading and copies one of its class tables into a DataTable shown in
 * dgGrc, while metaGrid lists the table's field definitions and RecordNumber shows its record
 * count. InitGrid first walks the fields to build the columns and to note, by column index, which
 * ones hold color. It then fills one row per record, writing color values as channel numbers and
 * adding an RGBColor text in the form GridColorConverter parses. The dataset is closed once the
 * copy is done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using System.Drawing;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public partial class ClassifiedTableUC : BaseControl
    {
        public ClassifiedTableUC()
        {
            InitializeComponent();
        }
        public ClassifiedTableUC(string filename, int fieldIndex = 0)
        {
            InitializeComponent();
            InitGrid(filename, fieldIndex);
        }
       
        private void InitGrid(string filename, int fieldIndex)
        {
            String fileName = filename;
            // Maps a column index to the data type name of each field that carries color; the
            // record loop checks it to decide how each value is written.
            Dictionary<int, string> columnNameList = new Dictionary<int, string>();
            DataTable wholeRecord = new DataTable();
            // Stays 0 unless some field has the RedGreenBlue or RedGreenBlueAlpha data type, in
            // which case it holds that enum value as an int.
            int isRGBC = 0;
            IRasterOpenArgs rasterOpenArgs = new RasterOpenArgs { CacheMode = RasterCacheMode.SmallMemoryReads, AccessMode = RasterAccessMode.Read };
            IRasterDataset rasterDataset = TeltaTro.RasterEngine.IO.RasterDatasetFactory.Open(fileName, rasterOpenArgs);

            Int32 colNum = 0;
            metaGrid.ItemsSource = rasterDataset.ClassTables[fieldIndex].Info.Fields;

            RecordNumber.Content = rasterDataset.ClassTables[fieldIndex].RecordCount.ToString();

            foreach (var curs in rasterDataset.ClassTables[fieldIndex].Info.Fields)
            {
                if (curs.FieldType == TableFieldType.ColorEncoded || curs.FieldType == TableFieldType.ColorRGB || curs.FieldType == TableFieldType.ColorCMYK || curs.FieldType == TableFieldType.ColorGray)
                {
                    columnNameList.Add(colNum, curs.DataType.ToString());
                }

                if (curs.DataType == RasterBandDataType.Red || curs.DataType == RasterBandDataType.Green || curs.DataType == RasterBandDataType.Blue || curs.DataType == RasterBandDataType.RedGreenBlue || curs.DataType == RasterBandDataType.RedGreenBlueAlpha)
                {
                    // One index can pass both tests, and Dictionary.Add throws on a duplicate key,
                    // hence the check.
                    if (!columnNameList.ContainsKey(colNum))
                    {
                        columnNameList.Add(colNum, curs.DataType.ToString());
                    }
                }

                if (curs.DataType == RasterBandDataType.RedGreenBlue || curs.DataType == RasterBandDataType.RedGreenBlueAlpha)
                {
                    isRGBC = (int)curs.DataType;
                }

                wholeRecord.Columns.Add(new DataColumn(String.Format("{0}", curs.Name)));
                colNum++;
            }

            // Extra last column that holds each row's color text; dgGrc_AutoGeneratingColumn hides
            // it.
            wholeRecord.Columns.Add(new DataColumn("RGBColor"));

            wholeRecord.AcceptChanges();
            foreach (ClassTableRecord tableSource in rasterDataset.ClassTables[fieldIndex].TableRecords)
            {
                DataRow dRow = wholeRecord.NewRow();
                int colCount = 0;
                string colorInfo = "";
                // Values are written by position, so RecordFields must follow the order of
                // Info.Fields; a color index whose type name matches no case below leaves its cell
                // unset.
                foreach (object o in tableSource.RecordFields)
                {
                    if (columnNameList.Keys.Contains(colCount))
                    {
                        if (columnNameList[colCount] == "Red")
                        {
                            // Each single-channel field stores one byte and appends its part,
                            // giving for example R=10,G=20,B=30 after all three are read.
                            dRow[colCount] = ((Color)o).R;
                            colorInfo = "R=" + ((Color)o).R.ToString();
                        }
                        if (columnNameList[colCount] == "Green")
                        {
                            dRow[colCount] = ((Color)o).G;
                            colorInfo = colorInfo + ",G=" + ((Color)o).G.ToString();
                        }
                        if (columnNameList[colCount] == "Blue")
                        {
                            dRow[colCount] = ((Color)o).B;
                            colorInfo = colorInfo + ",B=" + ((Color)o).B.ToString();
                        }
                        if (columnNameList[colCount] == "RedGreenBlue")
                        {
                            // A whole RGB value is written as read, both to its own column and to
                            // RGBColor.
                            dRow[colCount] = o;
                            dRow["RGBColor"] = o;
                        }
                        if (columnNameList[colCount] == "RedGreenBlueAlpha" || columnNameList[colCount] == "BlueGreenRedAlpha" || columnNameList[colCount] == "BlueGreenRedAlpha")
                        {
                            dRow[colCount] = o;
                            colorInfo = colorInfo + "A=" + ((Color)o).A.ToString();
                            colorInfo = colorInfo + ",R=" + ((Color)o).R.ToString();
                            colorInfo = colorInfo + ",G=" + ((Color)o).G.ToString();
                            colorInfo = colorInfo + ",B=" + ((Color)o).B.ToString();
                            dRow["RGBColor"] = "Color [" + colorInfo + "]";
                        }
                    }
                    else
                    {
                        dRow[colCount] = o;
                    }
                    colCount++;
                }
                // Runs while isRGBC is below 1 and builds RGBColor from the parts gathered above;
                // text without an alpha part gets A=255, so R=10,G=20,B=30 becomes Color
                // [A=255,R=10,G=20,B=30], and a record with no color parts gets Color [A=255,].
                if (isRGBC < 1)
                {
                    if (colorInfo.StartsWith("A"))
                    {
                        dRow["RGBColor"] = "Color [" + colorInfo + "]";
                    }
                    else
                    {
                        dRow["RGBColor"] = "Color [A=255," + colorInfo + "]";
                    }
                }
                wholeRecord.Rows.Add(dRow);
            }
            wholeRecord.AcceptChanges();
            // Every value is already copied into wholeRecord, so the dataset is closed before the
            // grid is bound.
            rasterDataset.Close(null);
            dgGrc.ItemsSource = wholeRecord.DefaultView;
        }
        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            System.Windows.Window container = Window.GetWindow(this);
            // Drags the host window by the thumb's offset; nothing moves when the window is
            // maximized or when the control has no window.
            if (container != null && container.WindowState != WindowState.Maximized)
            {
                container.Top = container.Top + e.VerticalChange;
                container.Left = container.Left + e.HorizontalChange;
            }
        }
        private void InfoPopupCloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Window container = Window.GetWindow(this);
            container?.Close();
        }

        public string FileName { get; set; }

        public int FieldIndex { get; set; }

        private void dgGrc_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Hides the helper column that InitGrid adds, so only the table's own fields show.
            if (e.Column.Header.ToString() == "RGBColor")
            {
                e.Column.Visibility = Visibility.Hidden; 
            }
        }
    }
}
