/*
 * Holds a list of floats used as a utility direction, with length, unit-vector and
 * cosine-similarity helpers. The constructor keeps the passed array itself rather than copying it.
 */
using System;

namespace BehaviorLibrary.Components.Utility
{
    public class UtilityVector
    {

        public UtilityVector(params float[] values)
        {
            this.values = values;
        }

        public float[] values { get; set; }


        public float magnitude
        {
            get
            {
                float sum = 0.0f;
                for (int i = 0; i < values.Length; ++i)
                {
                    sum += values[i] * values[i];
                }
                return (float)Math.Sqrt(sum);
            }
        }

        /// <summary>
        /// Returns a new vector divided by the magnitude and leaves this one unchanged: (3,4) has
        /// magnitude 5 and becomes (0.6,0.8). An empty vector gives null.
        /// </summary>
        public UtilityVector normalize()
        {
            if (values.Length <= 0)
                return null;

            var norm_vector = new UtilityVector();

            norm_vector.values = new float[values.Length];

            values.CopyTo(norm_vector.values, 0);

            var mag = norm_vector.magnitude;


            for (int i = 0; i < norm_vector.values.Length; ++i)
            {
                norm_vector.values[i] = norm_vector.values[i] / mag;
            }
            return norm_vector;
        }

        /// <summary>
        /// Returns -2, which lies outside the cosine range, when either vector has zero length.
        /// Otherwise it sums normalized products over this vector's length, so the argument needs
        /// at least as many values.
        /// </summary>
        public float dot(UtilityVector vector)
        {
            if (this.magnitude == 0 || vector.magnitude == 0)
                return -2f;

            var norm_self = this.normalize();
            var norm_input = vector.normalize();


            float sum = 0.0f;
            for (int i = 0; i < values.Length; ++i)
            {
                sum += norm_self.values[i] * norm_input.values[i];
            }
            return sum;
        }
    }
}
