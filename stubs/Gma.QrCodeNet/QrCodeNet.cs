// Stand-in for Gma.QrCodeNet (not served): the encoder and the System.Drawing renderer that Operation's QR
// codes use, handing the encoding on to QRCoder.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel { L, M, Q, H }

    public class QrCode
    {
        /// <summary>QRCoder's module matrix, with its quiet zone of four modules round it.</summary>
        public QRCodeData Matrix { get; internal set; }
    }

    public class QrEncoder
    {
        readonly ErrorCorrectionLevel level;

        public QrEncoder(ErrorCorrectionLevel level)
        {
            this.level = level;
        }

        /// <summary>False when the text does not fit a QR code at this level.</summary>
        public bool TryEncode(string content, out QrCode qrCode)
        {
            qrCode = null;
            try
            {
                qrCode = new QrCode { Matrix = QRCodeGenerator.GenerateQrCode(content, (QRCodeGenerator.ECCLevel)(int)level) };
                return true;
            }
            catch (QRCoder.Exceptions.DataTooLongException)
            {
                return false;
            }
        }
    }
}

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules { Zero = 0, Two = 2, Four = 4 }

    public class FixedModuleSize
    {
        public readonly int ModuleSize;
        public readonly int QuietZone;

        public FixedModuleSize(int moduleSize, QuietZoneModules quietZone)
        {
            ModuleSize = moduleSize;
            QuietZone = (int)quietZone;
        }
    }

    public class GraphicsRenderer
    {
        readonly FixedModuleSize size;
        readonly Brush dark, light;

        public GraphicsRenderer(FixedModuleSize size, Brush darkBrush, Brush lightBrush)
        {
            this.size = size;
            dark = darkBrush;
            light = lightBrush;
        }

        /// <summary>Draws each module as a square of ModuleSize pixels inside a quiet zone of QuietZone modules.</summary>
        public void WriteToStream(QRCoder.QRCodeData matrix, ImageFormat format, Stream stream)
        {
            int skip = 4 - size.QuietZone, side = matrix.ModuleMatrix.Count - 2 * skip, px = size.ModuleSize;
            using (Bitmap bitmap = new Bitmap(side * px, side * px))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(light, 0, 0, side * px, side * px);
                for (int y = 0; y < side; y++)
                    for (int x = 0; x < side; x++)
                        if (matrix.ModuleMatrix[y + skip][x + skip])
                            g.FillRectangle(dark, x * px, y * px, px, px);
                bitmap.Save(stream, format);
            }
        }
    }
}
