/*
 * The shop's data that the index call hands back.
 */
namespace BelleRel.poco
{
    /// <summary>
    /// Json.NET leaves any property missing from the reply at its default, so a missing string
    /// stays null and a missing NeedUpdate stays 0.
    /// </summary>
    class VALSABEXMainInitData
    {
        public string ShopName { get; set; }
        public string ShopId { get; set; }
        public string QRFile { get; set; }
        public int NeedUpdate { get; set; }
        public string Version { get; set; }
        public string UpdateUrl { get; set; }
        public string[] CheckUrls { get; set; }
        public string APIDomain { get; set; }
        public string ShopDomain { get; set; }
        public string ShopAdminDomain { get; set; }
    }
}
