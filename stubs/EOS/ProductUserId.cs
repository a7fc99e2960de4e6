// Stand-in for the Epic Online Services SDK (Epic.OnlineServices): the product user id type only.
namespace Epic.OnlineServices
{
    public sealed class ProductUserId { }
}
