// Plain stand-in for the UnityEngine.Serialization namespace, which TextAlphaSineWave imports.
namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
