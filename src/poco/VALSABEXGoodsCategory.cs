/*
 * A goods category of the shop.
 */
namespace BelleRel.poco
{
    class VALSABEXGoodsCategory
    {
        public string Name { get; set; }
    }
}
