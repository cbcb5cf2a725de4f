/*
 * Builds the fixed list of playable maps, all at Medium difficulty. Each entry is made from five
 * names: the map, its thumbnail, bonus zones, no-build zones and path. These are copied unchanged
 * into a MapInfo.
 */
using System.Collections.Generic;
using System.Windows;

namespace MedievalTowerDefense
{
    public static class MapFactory
    {
        public static List<MapInfo> BuildMaps()
        {
            // Maps are added from Castle6 down to Castle1, so index 0 is Castle6 and the last
            // entry is Castle1.
            List<MapInfo> mapInfo = new List<MapInfo>();

            mapInfo.Add(BuildMap(Difficulty.Medium,"Castle6","Castle6Thumb","BonusZones6","NoBuildZones6","CastlePath6"));
            mapInfo.Add(BuildMap(Difficulty.Medium, "Castle5", "Castle5Thumb", "BonusZones5", "NoBuildZones5", "CastlePath5"));
            mapInfo.Add(BuildMap(Difficulty.Medium, "Castle4", "Castle4Thumb", "BonusZones4", "NoBuildZones4", "CastlePath4"));
            mapInfo.Add(BuildMap(Difficulty.Medium, "Castle3", "Castle3Thumb", "BonusZones3", "NoBuildZones3", "CastlePath3"));
            mapInfo.Add(BuildMap(Difficulty.Medium, "Castle2", "Castle2Thumb", "BonusZones2", "NoBuildZones2", "CastlePath2"));
            mapInfo.Add(BuildMap(Difficulty.Medium, "Castle1", "Castle1Thumb", "BonusZones1", "NoBuildZones1", "CastlePath1"));

            return mapInfo;
        }

        /// <summary>
        /// Argument order is map, thumbnail, bonus zones, no-build zones, path; swapping two
        /// strings still compiles but pairs the wrong data.
        /// </summary>
        private static MapInfo BuildMap(Difficulty difficulty, string map, string mapThumb, string bonusZones, string noBuildZones, string path)
        {
            return new MapInfo()
            {
                Difficulty = difficulty,
                BonusZones = bonusZones,
                Map = map,
                MapThumb = mapThumb,
                NoBuildZones = noBuildZones,
                Path = path
            };
        }
    }

    
}
