// Stand-in for Gma.QrCodeNet.Encoding: the members the drawing code calls, with the encoding done by QRCoder.
using System.Collections;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }

    /// <summary>
    /// The dark (true) and light modules of a symbol, without quiet zone.
    /// </summary>
    public class BitMatrix
    {
        private readonly bool[,] modules;

        public BitMatrix(bool[,] modules)
        {
            this.modules = modules;
        }

        public int Width
        {
            get { return modules.GetLength(0); }
        }

        public bool this[int x, int y]
        {
            get { return modules[x, y]; }
        }
    }

    public class QrCode
    {
        public BitMatrix Matrix { get; private set; }

        public QrCode(BitMatrix matrix)
        {
            Matrix = matrix;
        }
    }

    public class QrEncoder
    {
        // QRCoder's module matrix carries a quiet zone of this many modules on each side.
        private const int QRCoderQuietZone = 4;

        private readonly ErrorCorrectionLevel level;

        public QrEncoder(ErrorCorrectionLevel level)
        {
            this.level = level;
        }

        public QrCode Encode(string content)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, (QRCodeGenerator.ECCLevel)level))
            {
                int size = data.ModuleMatrix.Count - 2 * QRCoderQuietZone;
                bool[,] modules = new bool[size, size];
                for (int y = 0; y < size; y++)
                {
                    BitArray row = data.ModuleMatrix[y + QRCoderQuietZone];
                    for (int x = 0; x < size; x++)
                    {
                        modules[x, y] = row[x + QRCoderQuietZone];
                    }
                }
                return new QrCode(new BitMatrix(modules));
            }
        }
    }
}
