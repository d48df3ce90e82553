/*
 * Plain data holder for a JSON error reply: result flag, message and status code.
 */
namespace BelleRel.lib
{
    class VALSABEXJsonException
    {
        public bool rs { get; set; }
        public string message { get; set; }

        public int status { get; set; }

        public VALSABEXJsonException()
        {
        }
    }
}
