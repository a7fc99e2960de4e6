// Stand-in for the Epic Online Services SDK (Epic.OnlineServices): the product user id type only.
namespace Epic.OnlineServices
{
    public sealed class ProductUserId
    {
        readonly string id;
        public ProductUserId(string id) { this.id = id; }
        public override string ToString() => id;
    }
}
