/*
 * Holds two floats, x and y. Its text rounds each to the nearest integer, so (3.4, 5.6) reads
 * "3x6".
 */
using System;

namespace MilaVia.Types
{
    public class MMImageRes
    {

        public float x;
        public float y;

        override public string ToString()
        {
            return Convert.ToInt32(x).ToString() + "x" + Convert.ToInt32(y).ToString();
        }

        public MMImageRes(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
