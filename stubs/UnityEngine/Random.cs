// Stand-in for the Unity engine's Random, seedable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// A seed gives other numbers than it would in Unity.
        /// </summary>
        public static void InitState(int s) { rng = new System.Random(s); }

        /// <summary>
        /// Never 1 here, unlike Unity's value, which can return 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }

        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static Vector2 insideUnitCircle
        {
            get
            {
                var a = Range(0f, Mathf.PI * 2f);
                var r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                var z = Range(-1f, 1f);
                var a = Range(0f, Mathf.PI * 2f);
                var r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
    }
}
