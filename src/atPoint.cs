using System;

namespace CalroRix
{
    /// <summary>
    /// One point of a series: its time and value.
    /// </summary>
    public struct atPoint
    {
        public DateTime XValue;
        public float YValue;
    }
}
