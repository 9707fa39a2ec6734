// Stand-in for the BarcodeLib library (not served by any package registry): only the members the
// program calls. The bars come from ZXing.Net's writers; this class paints them, with the text
// as a label when asked, into a System.Drawing bitmap (Windows only).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;

namespace BarcodeLib
{
    /// <summary>The symbologies ZXing.Net can write that take any 8-digit number (the program's barcodes are UserIDs).</summary>
    public enum TYPE { CODE128, CODE39, CODE93, Codabar, ITF14, MSI, QRCode, DataMatrix, PDF417, Aztec }

    public enum SaveTypes { UNSPECIFIED, BMP, GIF, JPG, PNG, TIFF }

    public enum AlignmentPositions { CENTER, LEFT, RIGHT }

    public enum LabelPositions { TOPLEFT, TOPCENTER, TOPRIGHT, BOTTOMLEFT, BOTTOMCENTER, BOTTOMRIGHT }

    public class Barcode
    {
        private static readonly Dictionary<TYPE, BarcodeFormat> formats = new Dictionary<TYPE, BarcodeFormat>
        {
            { TYPE.CODE128, BarcodeFormat.CODE_128 }, { TYPE.CODE39, BarcodeFormat.CODE_39 },
            { TYPE.CODE93, BarcodeFormat.CODE_93 }, { TYPE.Codabar, BarcodeFormat.CODABAR },
            { TYPE.ITF14, BarcodeFormat.ITF }, { TYPE.MSI, BarcodeFormat.MSI },
            { TYPE.QRCode, BarcodeFormat.QR_CODE }, { TYPE.DataMatrix, BarcodeFormat.DATA_MATRIX },
            { TYPE.PDF417, BarcodeFormat.PDF_417 }, { TYPE.Aztec, BarcodeFormat.AZTEC },
        };

        private Image encodedImage;

        public AlignmentPositions Alignment { get; set; } = AlignmentPositions.CENTER;
        public bool IncludeLabel { get; set; }
        public LabelPositions LabelPosition { get; set; } = LabelPositions.BOTTOMCENTER;
        public Font LabelFont { get; set; } = new Font(FontFamily.GenericMonospace, 10);

        /// <summary>
        /// Draws _data as a barcode of _type in an image of at least _width x _height pixels (larger
        /// only when the code's modules do not fit), the label band taken from the height.
        /// </summary>
        public Image Encode(TYPE _type, string _data, Color _foreColor, Color _backColor, int _width, int _height)
        {
            // Smallest form: one pixel per module, no quiet zone; scaled up below.
            var hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } };
            BitMatrix matrix = new MultiFormatWriter().encode(_data, formats[_type], 0, 0, hints);
            bool oneDimensional = matrix.Height == 1;

            Size labelSize = Size.Empty;
            if (IncludeLabel)
            {
                using (var probe = new Bitmap(1, 1))
                using (Graphics measure = Graphics.FromImage(probe))
                    labelSize = Size.Ceiling(measure.MeasureString(_data, LabelFont));
            }
            int barsHeight = Math.Max(1, _height - labelSize.Height);
            int moduleWidth = Math.Max(1, _width / matrix.Width);
            int moduleHeight = oneDimensional ? barsHeight : Math.Max(1, barsHeight / matrix.Height);
            if (!oneDimensional)
                moduleWidth = moduleHeight = Math.Min(moduleWidth, moduleHeight);
            int codeWidth = matrix.Width * moduleWidth;
            int codeHeight = matrix.Height * moduleHeight;
            barsHeight = Math.Max(barsHeight, codeHeight);
            int imageWidth = Math.Max(_width, codeWidth);
            int imageHeight = Math.Max(_height, codeHeight + labelSize.Height);

            bool labelOnTop = LabelPosition <= LabelPositions.TOPRIGHT;
            int left = Alignment == AlignmentPositions.LEFT ? 0
                : Alignment == AlignmentPositions.RIGHT ? imageWidth - codeWidth
                : (imageWidth - codeWidth) / 2;
            int barsTop = labelOnTop ? imageHeight - barsHeight : 0;
            int top = barsTop + (barsHeight - codeHeight) / 2;

            var bitmap = new Bitmap(imageWidth, imageHeight);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var foreBrush = new SolidBrush(_foreColor))
            {
                graphics.Clear(_backColor);
                for (int y = 0; y < matrix.Height; y++)
                    for (int x = 0; x < matrix.Width; x++)
                        if (matrix[x, y])
                            graphics.FillRectangle(foreBrush, left + x * moduleWidth, top + y * moduleHeight, moduleWidth, moduleHeight);

                if (IncludeLabel)
                {
                    int labelTop = labelOnTop ? 0 : barsTop + barsHeight;
                    using (var format = new StringFormat { Alignment = LabelAlignment() })
                        graphics.DrawString(_data, LabelFont, foreBrush, new RectangleF(0, labelTop, imageWidth, labelSize.Height), format);
                }
            }
            encodedImage?.Dispose();
            encodedImage = bitmap;
            return bitmap;
        }

        /// <summary>Saves the image the last Encode made; UNSPECIFIED saves as PNG.</summary>
        public void SaveImage(string _fileName, SaveTypes _saveType)
        {
            if (encodedImage == null)
                throw new InvalidOperationException("SaveImage: nothing has been encoded yet.");
            ImageFormat format;
            switch (_saveType)
            {
                case SaveTypes.BMP: format = ImageFormat.Bmp; break;
                case SaveTypes.GIF: format = ImageFormat.Gif; break;
                case SaveTypes.JPG: format = ImageFormat.Jpeg; break;
                case SaveTypes.TIFF: format = ImageFormat.Tiff; break;
                default: format = ImageFormat.Png; break;
            }
            encodedImage.Save(_fileName, format);
        }

        private StringAlignment LabelAlignment()
        {
            switch (LabelPosition)
            {
                case LabelPositions.TOPLEFT:
                case LabelPositions.BOTTOMLEFT:
                    return StringAlignment.Near;
                case LabelPositions.TOPRIGHT:
                case LabelPositions.BOTTOMRIGHT:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Center;
            }
        }
    }
}
