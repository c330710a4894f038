// Stand-in for the store's extension types (namespace UnityEngine.Purchasing.Extension).
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }
}
