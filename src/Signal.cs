using System;

namespace CalroRix
{
    /// <summary>
    /// One recorder parameter: its number and name from ai.sig, and its day files.
    /// </summary>
    public struct Signal
    {
        public UInt16 signum;
        public string signame;
        public DateTime[] sigdates;
        public string[] sigfiles;
        public string path;
    }
}
