namespace Infra.Core
{
    /// <summary>
    /// Key-value storage that outlives the app; a missing key reads as default(T).
    /// </summary>
    public interface ILocalStorage
    {
        T GetData<T>(string key);
        void SetData<T>(string key, T value);
    }
}
