/*
 * Aspose.Words mail-merge callback that fills image merge fields with pictures. The picture bytes
 * come from a delegate passed as the field value. Text merge fields get no handling here. When the
 * field sits in a table cell or a text box, the image is scaled to that container with
 * ImageHelper.CalculateScaledSize before it is inserted.
 */
namespace Valrozo.ReqMan.Reporting
{
    using System;
    using System.Drawing;
    using System.IO;

    using Aspose.Words.Drawing;
    using Aspose.Words.Reporting;

    using Valrozo.ReqMan.Infrastructure;

    internal class HandleMergefields : IFieldMergingCallback
    {
        void IFieldMergingCallback.FieldMerging(FieldMergingArgs e)
        {        
        }

        void IFieldMergingCallback.ImageFieldMerging(ImageFieldMergingArgs e)
        {
            if (e.FieldValue != null)
            {
                // The field value is cast to Func<byte[]>, so any other non-null value throws
                // InvalidCastException. A null value inserts nothing.
                InsertImage(e.FieldName, (Func<byte[]>)e.FieldValue, new Aspose.Words.DocumentBuilder(e.Document));    
            }
        }

        /// <summary>
        /// Returns false when the name or builder is missing or the field cannot be found, and true
        /// otherwise.
        /// </summary>
        private static bool InsertImage(string mergeFieldName, Func<byte[]> getImageData, Aspose.Words.DocumentBuilder builder)
        {
            if (String.IsNullOrEmpty(mergeFieldName) || builder == null)
            {
                return false;
            }

            var imageData = getImageData();
            // Without image data, the builder is still moved to the field and true is returned
            // without inserting anything.
            if (imageData == null || imageData.Length == 0)
            {
                builder.MoveToMergeField(mergeFieldName);
                return true;
            }

            using (var imageStream = new MemoryStream(imageData))
            {
                if (builder.MoveToMergeField(mergeFieldName))
                {
                    double tableWidth = -1;
                    double tableHeight = -1;

                    using (var image = System.Drawing.Image.FromStream(imageStream))
                    {
                        // The image's own dimensions are kept when the field is in neither a cell
                        // nor a text box.
                        var size = new Size(image.Width, image.Height);

                        var cell = builder.CurrentParagraph.GetAncestor(typeof(Aspose.Words.Tables.Cell)) as Aspose.Words.Tables.Cell;

                        // In a cell, the usable area is the cell width minus left and right
                        // padding by the row height minus top and bottom padding. A width of 100
                        // with padding 5 on each side leaves 90.
                        if (cell != null)
                        {
                            cell.CellFormat.WrapText = false;
                            cell.CellFormat.FitText = true;

                            tableWidth = cell.CellFormat.Width - cell.CellFormat.LeftPadding - cell.CellFormat.RightPadding;
                            tableHeight = cell.ParentRow.RowFormat.Height - cell.CellFormat.TopPadding - cell.CellFormat.BottomPadding;

                            size = ImageHelper.CalculateScaledSize(image.Width, image.Height, tableWidth, tableHeight);
                        }

                        var shape = builder.CurrentParagraph.GetAncestor(typeof(Aspose.Words.Drawing.Shape)) as Shape;

                        // This check runs after the cell check, so a text box ancestor overrides
                        // any cell-based size. Margins are zeroed so the image can use the full
                        // shape width and height.
                        if (shape != null && shape.ShapeType == ShapeType.TextBox)
                        {
                            shape.TextBox.InternalMarginTop = 0;
                            shape.TextBox.InternalMarginLeft = 0;
                            shape.TextBox.InternalMarginBottom = 0;
                            shape.TextBox.InternalMarginRight = 0;

                            tableWidth = shape.Width;
                            tableHeight = shape.Height;

                            size = ImageHelper.CalculateScaledSize(image.Width, image.Height, tableWidth, tableHeight);
                        }

                        builder.InsertImage(image, (double)size.Width, (double)size.Height);
                    }

                    return true;
                }
            }

            return false;
        }
    }
}
