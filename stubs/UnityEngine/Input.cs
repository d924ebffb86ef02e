// Sostituto del CrossPlatformInputManager degli Standard Assets: assi con nome, in memoria
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> assi = new Dictionary<string, float>();

        public static float GetAxisRaw(string name) => assi.GetValueOrDefault(name);

        public static void SetAxis(string name, float value) => assi[name] = value;

        public static void SetAxisZero(string name) => assi[name] = 0;
    }
}
