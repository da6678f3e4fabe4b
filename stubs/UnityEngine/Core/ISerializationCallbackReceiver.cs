// Stand-in for Unity's ISerializationCallbackReceiver (UnityEngine): a script told before and after its fields are serialized.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
