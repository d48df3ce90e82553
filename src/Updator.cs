/*
 * Declares a callback signature that receives a key and a host string.
 */
using System.Windows.Forms;


namespace BelleRel
{
    public delegate void UpdateEventHandler(string key,string host);
}
