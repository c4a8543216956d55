/*
 * Plain data holders filled by getbingbgi; HotSpots stays null when an archive entry has no
 * hotspots.
 */
using System.Collections.Generic;

namespace bingpaper
{
    internal class BingImage
    {
        public string date;
        public string uri;
        public string name;
        public List<HotSpot> HotSpots;
    }

    internal class HotSpot
    {
        public string desc;
        public string keyword;
        public int LocX, LocY;
    }
}
