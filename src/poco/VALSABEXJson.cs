/*
 * The server's JSON reply: result flag, message, and data as a string.
 */
namespace BelleRel.poco
{
    class VALSABEXJson
    {
        public bool rs { get; set; }
        public string message { get; set; }
        public string data { get; set; }
    }
}
