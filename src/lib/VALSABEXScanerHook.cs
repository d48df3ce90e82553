/*
 * Listens for a barcode scanner, which types like a keyboard: the characters of a code arrive as
 * the program's own key messages and Enter ends the code. The keys still reach the rest of the
 * program.
 */
using System.Text;
using System.Windows.Forms;

namespace BelleRel.lib
{
    class VALSABEXScanerHook : IMessageFilter
    {
        private const int WM_CHAR = 0x102;

        public delegate void ScanerDelegate(ScanerCodes codes);

        public event ScanerDelegate ScanerEvent;

        private readonly StringBuilder keys = new StringBuilder();

        public class ScanerCodes
        {
            public string Result { get; set; }
        }

        public void Start()
        {
            Application.AddMessageFilter(this);
        }

        public void Stop()
        {
            Application.RemoveMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_CHAR)
            {
                return false;
            }
            char key = (char)m.WParam.ToInt32();
            if (key != '\r')
            {
                keys.Append(key);
                return false;
            }
            ScanerCodes codes = new ScanerCodes();
            codes.Result = keys.ToString();
            keys.Clear();
            if (this.ScanerEvent != null)
            {
                this.ScanerEvent(codes);
            }
            return false;
        }
    }
}
