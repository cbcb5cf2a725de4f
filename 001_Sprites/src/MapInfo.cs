/*
 * Holds a map's settings as strings. Load applies them by setting the game surface background to
 * the cached image named by Map and passing the zone and path strings to PathAndZoneFactory. Load
 * does not use MapThumb or Difficulty.
 */
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;

namespace MedievalTowerDefense
{
    public class MapInfo
    {
        public string Map { get; set; }
        public string MapThumb { get; set; }
        public Difficulty Difficulty { get; set; }
        public string NoBuildZones { get; set; }
        public string BonusZones { get; set; }
        public string Path { get; set; }

        public void Load()
        {
            GameState.Surface.Background = new System.Windows.Media.ImageBrush { ImageSource = ImageSourceCache.GetImageSource(Map) };
            PathAndZoneFactory.SetCurrentBonusZones(BonusZones);
            PathAndZoneFactory.SetNoBuildZone(NoBuildZones);
            PathAndZoneFactory.SetCurrentPath(Path);

        }
    }
}
