using System;

namespace Eplan.QuariLio.PelveDor.Assets
{
    /// <summary>
    /// One part of the parts library: the region it is filed under and its catalogue entry.
    /// </summary>
    public class EPart
    {
        string _region;
        string _cat;

        public string region
        {
            set { _region = value; }
            get { return _region; }
        }
        public string cat
        {
            set { _cat = value; }
            get { return _cat; }
        }
    }
}
