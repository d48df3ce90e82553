// Stand-in for Gma.QrCodeNet.Encoding.Windows.Render: draws a module matrix at a fixed module size.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules
    {
        Zero = 0,
        Two = 2,
        Four = 4
    }

    public class FixedModuleSize
    {
        public int ModuleSize { get; private set; }

        public QuietZoneModules QuietZone { get; private set; }

        public FixedModuleSize(int moduleSize, QuietZoneModules quietZone)
        {
            ModuleSize = moduleSize;
            QuietZone = quietZone;
        }
    }

    public class GraphicsRenderer
    {
        private readonly FixedModuleSize size;
        private readonly Brush darkBrush;
        private readonly Brush lightBrush;

        public GraphicsRenderer(FixedModuleSize size, Brush darkBrush, Brush lightBrush)
        {
            this.size = size;
            this.darkBrush = darkBrush;
            this.lightBrush = lightBrush;
        }

        public void WriteToStream(BitMatrix matrix, ImageFormat format, Stream stream)
        {
            int module = size.ModuleSize;
            int quiet = (int)size.QuietZone;
            int pixels = (matrix.Width + 2 * quiet) * module;
            using (Bitmap bitmap = new Bitmap(pixels, pixels))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(lightBrush, 0, 0, pixels, pixels);
                for (int y = 0; y < matrix.Width; y++)
                {
                    for (int x = 0; x < matrix.Width; x++)
                    {
                        if (matrix[x, y])
                        {
                            g.FillRectangle(darkBrush, (x + quiet) * module, (y + quiet) * module, module, module);
                        }
                    }
                }
                bitmap.Save(stream, format);
            }
        }
    }
}
