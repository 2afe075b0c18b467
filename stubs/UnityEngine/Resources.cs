// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Resources, which holds nothing here.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object[] LoadAll(string path) { return new Object[0]; }
    }
}
