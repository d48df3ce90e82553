/*
 * Draws a print ticket from pipe-delimited row strings into an off-screen buffer, then copies it
 * onto the target graphics in one step. DoPrinting walks the page's content rows, an optional
 * bottom QR image and the footer rows, and keeps a running vertical position that each drawn row
 * pushes down. Text rows go through _drawText, which splits a row into percentage-width columns
 * and places each one through drawString. QR rows are encoded to image files on the fly, while the
 * bottom QR comes from QRFile scaled and cached by _getZoomQrFile. Layout values come from
 * configuration in the constructor, and DoPrinting resets the left padding from the page.
 */
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using BelleRel.poco;
using HongJuZi.FileSystem;
using HongJuZi.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
namespace BelleRel.lib
{
    class VALSABEXDrawCaiDan
    {
        /// <summary>
        /// Final graphics that receives the finished buffer; nothing is drawn on it directly.
        /// </summary>
        Graphics _targetG;

        /// <summary>
        /// Graphics the back buffer is allocated against, sized to _targetRectangle.
        /// </summary>
        Graphics _srcTargetG;
        Rectangle _targetRectangle;
        BufferedGraphicsContext _currentGC;
        /// <summary>
        /// Path of an existing QR image; empty means no bottom QR can be drawn.
        /// </summary>
        string _qrFile;
        private Pen p = new Pen(Color.Black, 2);
        private Pen p2 = new Pen(Color.Black, 3);
        private Font font3 = new Font("新宋体", 24, FontStyle.Regular);
        private Brush fontColor = Brushes.Black;
        StringFormat stringFormatCenter = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };
        StringFormat stringFormatRight = new StringFormat() { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };
        StringFormat stringFormatLeft = new StringFormat() { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };
        /// <summary>
        /// Only the value "4.0" turns on column layout in _drawText.
        /// </summary>
        String _version = "4.0";
        /// <summary>
        /// Width that column percentages and centring are measured against; it follows the target
        /// rectangle's width.
        /// </summary>
        int windowWidth = 414;
        int locX = 15;
        int locY = 15;
        int paddingLeft = 15;
        int paddingRight = 15;
        public VALSABEXDrawCaiDan(Graphics srcTarget, Graphics targetG, Rectangle targetRectangle, BufferedGraphicsContext current)
        {
            _targetG = targetG;
            _targetRectangle = targetRectangle;
            _currentGC = current;
            _srcTargetG = srcTarget;
            _qrFile = "";
            this.PageWidth = _targetRectangle.Width;
            this.PageHeight = _targetRectangle.Height;
            this.windowWidth = _targetRectangle.Width;
            // Each key must be present and numeric or int.Parse throws and construction fails.
            this.paddingRight = int.Parse(HConfigHelper.Read("VALSABEX_padding_RIGHT"));
            this.paddingLeft = int.Parse(HConfigHelper.Read("VALSABEX_padding_LEFT"));
            this.locY = int.Parse(HConfigHelper.Read("VALSABEX_locY"));
            // Usable width between the two paddings, e.g. 414 - 15 - 15 = 384; windowWidth must
            // already be set.
            this.locX = windowWidth - paddingRight - paddingLeft;
            this._version = HConfigHelper.Read("VALSABEX_STRING_TYPE");
        }
        public Graphics SrcTarget
        {
            get
            {
                return _srcTargetG;
            }

            set
            {
                _srcTargetG = value;
            }
        }

        public Graphics TargetGrahpics
        {
            get
            {
                return _targetG;
            }

            set
            {
                _targetG = value;
            }
        }

        public Rectangle TargetRect
        {
            get
            {
                return _targetRectangle;
            }

            // Unlike TargetRectangle, this setter also resizes PageWidth, PageHeight and
            // windowWidth.
            set
            {
                _targetRectangle = value;
                this.PageWidth = _targetRectangle.Width;
                this.PageHeight = _targetRectangle.Height;
                this.windowWidth = _targetRectangle.Width;
            }
        }

        public BufferedGraphicsContext BufferCurrent
        {
            get
            {
                return _currentGC;
            }

            set
            {
                _currentGC = value;
            }
        }

        /// <summary>
        /// Only the third entry is used, so the list needs at least three items; this font's height
        /// sets the first downward shift in DoPrinting.
        /// </summary>
        public void setFontSize(List<int> fontSizeList)
        {
            font3 = new Font("新宋体", fontSizeList[2], FontStyle.Regular);
        }
        private string _getZoomQrFile(double width, double height)
        {
            // A missing path or a non-positive width returns "", which DoPrinting reads as "no
            // bottom QR".
            if (this._qrFile == null || "".Equals(this._qrFile) || width <= 0)
            {
                return "";
            }
            FileInfo fileInfo = new FileInfo(_qrFile);
            if (!fileInfo.Exists)
            {
                return "";
            }
            // Each requested size gets its own cached file, e.g. "a.png" at 200x200 becomes
            // "a.png-200x200.png", reused when it already exists.
            String zoomFile = _qrFile + "-" + width + "x" + height + ".png";
            FileInfo zoomFileInfo = new FileInfo(zoomFile);
            if (!zoomFileInfo.Exists)
            {
                //对二维码进行缩放处理
                try
                {
                    HImage.ZoomAuto(File.OpenRead(_qrFile), zoomFile, width, height, "", "");
                }
                catch (Exception)
                {
                    // If scaling fails, the unscaled source image is used instead.
                    return this._qrFile;
                }
            }
            return zoomFile;
        }
        //开始处理打印
        public void DoPrinting(VALSABEXPrintPageByText page)
        {

            float pointY = page.PointY;
            float startX = page.StartX;
            // The page's start X replaces the configured left padding for this and all later
            // column layouts.
            paddingLeft = (int)startX;
            String qrImgFile = _getZoomQrFile(page.QrWidth, page.QrHeight);
            //处理流程
            DateTime currentTime = DateTime.Now;
            // Everything is drawn into this buffer and copied to _targetG only at the end, so the
            // target never shows a half-drawn ticket.
            BufferedGraphics backBuffer = _currentGC.Allocate(this._srcTargetG, this._targetRectangle);
            Graphics g = backBuffer.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.Clear(Color.White);
            //向下翻译
            g.TranslateTransform(0, this.font3.GetHeight(0));

            String type = "text";
            locY = int.Parse(HConfigHelper.Read("VALSABEX_locY"));

            //绘制头部
            foreach (string fl in page.Content)
            {
                // Row fields are text|font family|size|bold|kind|centre flag; the text field may
                // hold columns.
                String[] str = fl.Split('|');
                // A row with four or fewer fields keeps the kind of the previous content row.
                if (4 < str.Length)
                {
                    type = str[4];
                }
                switch (type)
                {
                    case "qrcode":
                        //绘制二维码
                        string code = _makeQrCodeFile(str[0]);
                        // If encoding fails the row is skipped and pointY does not move.
                        if (code == null) continue;
                        Image img = Image.FromFile(code);
                        // Centres the image and shifts it by half the start offset, e.g. (414 -
                        // 290) / 2 + 15 / 2 = 69.5.
                        float qrImgX = (this._targetRectangle.Width - img.Width) / 2 + startX / 2;
                        g.DrawImage(img, qrImgX, pointY);
                        pointY += img.Height + page.SubY;
                        img.Dispose();
                        break;
                    case "text":
                    default:
                        pointY = _drawText(page, pointY, startX, g, str);
                        break;
                }
            }
            // Extra gap between the content and the bottom QR or footer.
            pointY += page.LineHeight;
            //是否绘制底部二维码
            //0=都不绘制 1=绘制头部二维码2=绘制尾部二维码
            if (2 == page.HasQr && !"".Equals(qrImgFile))
            {
                Image img = Image.FromFile(qrImgFile);
                float qrImgX = (this._targetRectangle.Width - img.Width) / 2 + startX / 2;
                g.DrawImage(img, qrImgX, pointY);
                pointY += img.Height + page.SubY;
                img.Dispose();
            }
            //绘制底部
            foreach (string fl in page.Footer)
            {
                String[] str = fl.Split('|');
                // Footer rows reset to text each time, so only a row with a fifth field draws as a
                // QR code.
                type = "text";
                if (4 < str.Length)
                {
                    type = str[4];
                }
                switch (type)
                {
                    case "qrcode":
                        //绘制二维码
                        string code = _makeQrCodeFile(str[0]);
                        if (code == null) continue;
                        Image img = Image.FromFile(code);
                        float qrImgX = (this._targetRectangle.Width - img.Width) / 2 + startX / 2;
                        g.DrawImage(img, qrImgX, pointY);
                        pointY += img.Height + page.SubY;
                        img.Dispose();
                        break;
                    case "text":
                    default:
                        pointY = _drawText(page, pointY, startX, g, str);
                        break;
                }
            }
            // Copies the finished frame onto the target, after which the buffer and its graphics
            // are released.
            backBuffer.Render(_targetG);
            g.Dispose();
            backBuffer.Dispose();

            //end
            TimeSpan ts = DateTime.Now - currentTime;
            // Only logs a rate when the elapsed time is positive, avoiding a division by zero.
            if (0 < ts.TotalMilliseconds)
            {
                float prints = (float)(1000 / ts.TotalMilliseconds);
                Console.WriteLine("速度:" + prints + "帧/s");
            }
        }

        private float _drawText(VALSABEXPrintPageByText page, float pointY, float startX, Graphics g, String[] info)
        {
            Font font = null;
            // Rows are drawn at the current running position passed in as pointY.
            int locY = (int)pointY;
            // The size field must be an integer or parsing throws.
            int fontSize = int.Parse(info[2]);
                                              //是否字体加粗
            if (info[3].Equals("true") || info[3].Equals("2"))
                font = new Font(info[1], fontSize, FontStyle.Bold);
            else
                font = new Font(info[1], fontSize, FontStyle.Regular);
            // Any other version draws the whole raw text at startX with no column handling.
            if ("4.0".Equals(this._version))
            {
                //是否拆分版本
                //解析规则：4列变一行     1,1$一行创意模块$50,1$二行创意模块$50
                String[] strCols = info[0].Split(',');
                int drawLocX = paddingLeft;
                // In column mode the row needs a sixth field; "2" centres the entire raw text at
                // half the window width and ignores columns.
                if ("2".Equals(info[5]))
                {
                    drawLocX = (int)(this.windowWidth * 0.5);
                    drawString(g, info[0], locY, drawLocX, font, this.fontColor, "center", true);
                    pointY += font.Size + page.SubY;
                    font.Dispose();
                    return pointY;
                }
                for (int col = 0; col < strCols.Length; col++)
                {
                    String[] alginStr = strCols[col].Split('$');
                    // A full-width column: align "4" draws leftward from the column start, "2"
                    // rightward from it, anything else centres on the window middle.
                    if ("100".Equals(alginStr[0]))
                    {
                        String align = "center";
                        switch (alginStr[1])
                        {
                            case "4":
                                align = "left";
                                break;
                            case "2":
                                align = "right";
                                break;
                            default:
                                drawLocX = (int)(this.windowWidth * 0.5);
                                break;
                        }
                        drawString(g, alginStr[2], locY, drawLocX, font, this.fontColor, align);
                    }
                    //从中间绘制文字
                    else if (alginStr.Length < 2)
                    {
                        //旧版支持
                        int halfColumn = (this.windowWidth - this.paddingLeft - this.paddingRight) / 100 / 2;
                        drawString(g, alginStr[0], locY, drawLocX + halfColumn, font, this.fontColor, "center");
                    }
                    else
                    {
                        //绘制字符串前需要考虑左右边距
                        switch (alginStr[1])
                        {
                            // "1" draws from the column's left edge, "2" ends at the right padding
                            // whatever the column position, and any other value centres within the
                            // column.
                            case "1":
                                drawString(g, alginStr[2], locY, drawLocX, font, this.fontColor, "left", true);
                                break;
                            case "2":
                                drawString(g, alginStr[2], locY, this.windowWidth - this.paddingRight, font, this.fontColor, "right",true);
                                break;
                            default:
                                //从中间绘制文字
                                int halfColumn = (int)((this.windowWidth - this.paddingLeft - this.paddingRight) * double.Parse(alginStr[0]) / 100 / 2);
                                drawString(g, alginStr[2], locY, drawLocX + halfColumn, font, this.fontColor, "center");
                                break;
                        }
                    }
                    //窗口宽度/100*列宽度
                    if (alginStr.Length < 2)
                    {
                        drawLocX += (this.windowWidth * 100 / 100);
                    }
                    else
                    {
                        drawLocX += (int)(this.windowWidth * double.Parse(alginStr[0]) / 100);
                    }
                }

            }
            else
            {
                g.DrawString(info[0], font, fontColor, startX, pointY);
            }
            // The row height is the font size plus the page's gap, not a measured line height.
            pointY += font.Size + page.SubY;
            font.Dispose();
            return pointY;
        }

        private void drawString(Graphics g, String str, int locY, int locX, Font font, Brush defColor, String defAlign)
        {
            //指定逆向右顺左内容顺序输出，不确定的话需要在这里调试
            drawString(g, str, locY, locX, font, defColor, defAlign, false);
        }
        //绘制字符串 size=字体大小 align=对齐方式  defColor=默认字体颜色 str关键词
        private void drawString(Graphics g, String str, int locY, int locX, Font font, Brush defColor, String defAlign, bool defBlod)
        {
            //RightToLeftBottomTop/RightToLeftTopBottom   RightToLeftBottomTop＝向左|RightToLeftTopBottom＝向右
            StringFormat drawFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft);
            //Alignment =up/down  LineAlignment＝左/右/居中     
            drawFormat.LineAlignment = StringAlignment.Center;  //垂直对齐
            // Under right-to-left direction, Near is the right edge and Far the left, so the
            // mapping looks swapped here.
            switch (defAlign)
            {
                case "right":
                    drawFormat.Alignment = StringAlignment.Near; //右对齐
                    break;
                case "left":
                    drawFormat.Alignment = StringAlignment.Far;//左对齐 
                    break;
                default:
                    drawFormat.Alignment = StringAlignment.Center;//中间对齐 
                    break;
            }
            g.DrawString(str, font, this.fontColor, locX, locY, drawFormat);
        }
        //生成二维码文件
        String _makeQrCodeFile(String content)
        {
            try
            {
                // The file name comes from the current time, so two codes made in the same
                // millisecond share one file.
                String fileName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg";
                String file = _getQrDir() + fileName;
                // Highest error correction, 10-pixel modules and a two-module quiet zone set the
                // image size for the given content.
                QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode qrCode = qrEncoder.Encode(content);
                GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(10, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                using (MemoryStream ms = new MemoryStream())
                {
                    renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, ms);
                    // The PNG bytes are decoded from the start and saved to the relative QR folder.
                    ms.Position = 0;
                    using (Image image = Image.FromStream(ms))
                    {
                        image.Save(file);
                    }
                }
                return file;
            }
            catch (Exception)
            {
                // Any encoding or file failure yields null, which callers treat as "skip this
                // row".
                return null;
            }
        }
        String _getQrDir()
        {
            // The folder is relative to the process's working directory and is created on first
            // use.
            string dir = "./qr/";
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }
        public float PageWidth
        {
            get;
            set;
        }
        public float PageHeight
        {
            get;
            set;
        }
        public Graphics TargetG
        {
            get
            {
                return _targetG;
            }

            set
            {
                _targetG = value;
            }
        }
        /// <summary>
        /// Unlike TargetRect, this setter leaves PageWidth, PageHeight and windowWidth unchanged.
        /// </summary>
        public Rectangle TargetRectangle
        {
            get
            {
                return _targetRectangle;
            }

            set
            {
                _targetRectangle = value;
            }
        }
        public BufferedGraphicsContext CurrentGC
        {
            get
            {
                return _currentGC;
            }

            set
            {
                _currentGC = value;
            }
        }

        /// <summary>
        /// Source image for the bottom QR; DoPrinting scales it to the page's QR size.
        /// </summary>
        public string QRFile
        {
            get
            {
                return _qrFile;
            }

            set
            {
                _qrFile = value;
            }
        }

        public Graphics SourceG
        {
            get
            {
                return _srcTargetG;
            }

            set
            {
                _srcTargetG = value;
            }
        }

        /// <summary>
        /// DoPrinting takes its start position from the page object, not from these properties.
        /// </summary>
        public float PointY
        {
            get;
            set;
        }

        public float StartX
        {
            get;
            set;
        }

        public float PaddingRight
        {
            get;set;
        }
    }
}
