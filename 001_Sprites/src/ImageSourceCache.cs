/*
 * Maps string keys to shared ImageSource objects for sprites, projectiles, traps, enemies and
 * maps. The static constructor fills one dictionary with BitmapImage objects built from relative
 * URIs. Depending on the ImagesAreInXap flag, it either adds the six castle maps and their
 * thumbnails to that dictionary too, or only records their URIs in a second dictionary.
 * GetImageSource is the lookup: it turns a recorded URI into a BitmapImage on the first request
 * and stores it with the preloaded images. It returns the image under "Error" when a key cannot be
 * resolved or the lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MedievalTowerDefense
{
    /// <summary>
    /// Cache of ImageSource
    /// </summary>
    public static class ImageSourceCache
    {
        /// <summary>
        /// Decides where the map images come from: when true the static constructor preloads
        /// Castle1 to Castle6 and their thumbnails from ../Images/Maps, otherwise it only registers
        /// /Maps URIs for loading on demand. The flag is read only inside the static constructor,
        /// so changing it after the class has initialized does not move any map key between the two
        /// dictionaries.
        /// </summary>
        public static bool ImagesAreInXap = true;
        /// <summary>
        /// Every image GetImageSource can return, keyed by name; it holds all preloaded images plus
        /// each on-demand image after its first request, and it holds the "Error" entry that the
        /// fallback in GetImageSource reads.
        /// </summary>
        private static Dictionary<string, ImageSource> ImageSources = new Dictionary<string, ImageSource>();
        /// <summary>
        /// Map keys paired with URIs that are not loaded until asked for; the shown code never
        /// removes entries, so a key stays here even after its BitmapImage has been cached in
        /// ImageSources, which is why GetImageSource checks ImageSources first.
        /// </summary>
        private static Dictionary<string, Uri> LoadOnDemandImageSources = new Dictionary<string, Uri>();

        /// <summary>
        /// Runs once, before the first use of the class, and registers every key. Dictionary.Add
        /// throws on a duplicate key, and an exception here makes every later use of the class
        /// fail, so each new key must be unique across all regions and the map branch.
        /// </summary>
        static ImageSourceCache()
        {
            // Added before everything else so the fallback in GetImageSource always has an entry
            // to return.
            ImageSources.Add("Error", new BitmapImage(new Uri("Images/Error.png", UriKind.Relative)));
            #region Unit Images
            // Animation frames are registered under a base name plus a 1-based index, e.g.
            // ArcherFrame1 to ArcherFrame8; code that builds keys from a frame number must stay
            // within each sequence's count, because asking for ArcherFrame9 returns the Error
            // image rather than throwing.
            ImageSources.Add("ArcherFrame1", new BitmapImage(new Uri("../Images/Archer/ArcherFrame1.png", UriKind.Relative)));
            ImageSources.Add("ArcherFrame2", new BitmapImage(new Uri("../Images/Archer/ArcherFrame2.png", UriKind.Relative)));
            ImageSources.Add("ArcherFrame3", new BitmapImage(new Uri("../Images/Archer/ArcherFrame3.png", UriKind.Relative)));
            ImageSources.Add("ArcherFrame4", new BitmapImage(new Uri("../Images/Archer/ArcherFrame4.png", UriKind.Relative)));
            ImageSources.Add("ArcherFrame5", new BitmapImage(new Uri("../Images/Archer/ArcherFrame5.png", UriKind.Relative)));
            ImageSources.Add("ArcherFrame6", new BitmapImage(new Uri("../Images/Archer/ArcherFrame6.png", UriKind.Relative)));
            ImageSources.Add("ArcherFrame7", new BitmapImage(new Uri("../Images/Archer/ArcherFrame7.png", UriKind.Relative)));
            ImageSources.Add("ArcherFrame8", new BitmapImage(new Uri("../Images/Archer/ArcherFrame8.png", UriKind.Relative)));
            ImageSources.Add("ArcherBlueAdornment", new BitmapImage(new Uri("../Images/Archer/ArcherBlueAdornment.png", UriKind.Relative)));
            ImageSources.Add("ArcherRedAdornment", new BitmapImage(new Uri("../Images/Archer/ArcherRedAdornment.png", UriKind.Relative)));
            ImageSources.Add("FireShotFrame1", new BitmapImage(new Uri("../Images/Archer/FireShotFrame1.png", UriKind.Relative)));
            ImageSources.Add("FireShotFrame2", new BitmapImage(new Uri("../Images/Archer/FireShotFrame2.png", UriKind.Relative)));
            ImageSources.Add("FireShotFrame3", new BitmapImage(new Uri("../Images/Archer/FireShotFrame3.png", UriKind.Relative)));
            ImageSources.Add("FireFrame1", new BitmapImage(new Uri("../Images/Archer/FireFrame1.png", UriKind.Relative)));
            ImageSources.Add("FireFrame2", new BitmapImage(new Uri("../Images/Archer/FireFrame2.png", UriKind.Relative)));
            ImageSources.Add("FireFrame3", new BitmapImage(new Uri("../Images/Archer/FireFrame3.png", UriKind.Relative)));
            ImageSources.Add("FireFrame4", new BitmapImage(new Uri("../Images/Archer/FireFrame4.png", UriKind.Relative)));

            // The keys say Knight while the files are named SpearKnight, so KnightFrame2 loads
            // SpearKnightFrame2.png; the adornment keys keep the SpearKnight prefix, so callers
            // must use both spellings.
            ImageSources.Add("KnightFrame1", new BitmapImage(new Uri("../Images/Knight/SpearKnightFrame1.png", UriKind.Relative)));
            ImageSources.Add("KnightFrame2", new BitmapImage(new Uri("../Images/Knight/SpearKnightFrame2.png", UriKind.Relative)));
            ImageSources.Add("KnightFrame3", new BitmapImage(new Uri("../Images/Knight/SpearKnightFrame3.png", UriKind.Relative)));
            ImageSources.Add("SpearKnightBlueAdornment", new BitmapImage(new Uri("../Images/Knight/SpearKnightBlueAdornment.png", UriKind.Relative)));
            ImageSources.Add("SpearKnightGreenAdornment", new BitmapImage(new Uri("../Images/Knight/SpearKnightGreenAdornment.png", UriKind.Relative)));

            // Paladin has eleven frames, PaladinFrame1 to PaladinFrame11, plus two colour
            // adornments keyed without an index.
            ImageSources.Add("PaladinFrame1", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame1.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame2", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame2.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame3", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame3.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame4", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame4.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame5", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame5.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame6", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame6.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame7", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame7.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame8", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame8.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame9", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame9.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame10", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame10.png", UriKind.Relative)));
            ImageSources.Add("PaladinFrame11", new BitmapImage(new Uri("../Images/Paladin/PaladinFrame11.png", UriKind.Relative)));
            ImageSources.Add("PaladinBlueAdornment", new BitmapImage(new Uri("../Images/Paladin/PaladinBlueAdornment.png", UriKind.Relative)));
            ImageSources.Add("PaladinWhiteAdornment", new BitmapImage(new Uri("../Images/Paladin/PaladinWhiteAdornment.png", UriKind.Relative)));

            // Besides the twelve numbered frames, Flail has three colour images and a button image
            // stored under their own keys without an index.
            ImageSources.Add("FlailRed", new BitmapImage(new Uri("../Images/Flail/FlailRed.png", UriKind.Relative)));
            ImageSources.Add("FlailGreen", new BitmapImage(new Uri("../Images/Flail/FlailGreen.png", UriKind.Relative)));
            ImageSources.Add("FlailBlue", new BitmapImage(new Uri("../Images/Flail/FlailBlue.png", UriKind.Relative)));
            ImageSources.Add("FlailButton", new BitmapImage(new Uri("../Images/Flail/FlailButton.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame1", new BitmapImage(new Uri("../Images/Flail/FlailFrame1.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame2", new BitmapImage(new Uri("../Images/Flail/FlailFrame2.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame3", new BitmapImage(new Uri("../Images/Flail/FlailFrame3.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame4", new BitmapImage(new Uri("../Images/Flail/FlailFrame4.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame5", new BitmapImage(new Uri("../Images/Flail/FlailFrame5.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame6", new BitmapImage(new Uri("../Images/Flail/FlailFrame6.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame7", new BitmapImage(new Uri("../Images/Flail/FlailFrame7.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame8", new BitmapImage(new Uri("../Images/Flail/FlailFrame8.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame9", new BitmapImage(new Uri("../Images/Flail/FlailFrame9.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame10", new BitmapImage(new Uri("../Images/Flail/FlailFrame10.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame11", new BitmapImage(new Uri("../Images/Flail/FlailFrame11.png", UriKind.Relative)));
            ImageSources.Add("FlailFrame12", new BitmapImage(new Uri("../Images/Flail/FlailFrame12.png", UriKind.Relative)));

            // The plain BolasThrower sequence has five frames; the thrown projectile is a single
            // image under Bolas.
            ImageSources.Add("BolasThrowerFrame1", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame1.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame2", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame2.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame3", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame3.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame4", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame4.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame5", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame5.png", UriKind.Relative)));
            // Each BolasThrower frame exists in three versions: the plain key, and the same key
            // with a Red or Blue suffix after the frame number, e.g. BolasThrowerFrame3Blue.
            ImageSources.Add("BolasThrowerFrame1Red", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame1Red.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame2Red", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame2Red.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame3Red", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame3Red.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame4Red", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame4Red.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame5Red", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame5Red.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame1Blue", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame1Blue.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame2Blue", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame2Blue.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame3Blue", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame3Blue.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame4Blue", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame4Blue.png", UriKind.Relative)));
            ImageSources.Add("BolasThrowerFrame5Blue", new BitmapImage(new Uri("../Images/BolasThrower/BolasThrowerFrame5Blue.png", UriKind.Relative)));

            ImageSources.Add("Bolas", new BitmapImage(new Uri("../Images/BolasThrower/Bolas.png", UriKind.Relative)));

            // The wooden and metal catapults each have five frames, and their projectiles are
            // keyed separately: MetalBall as a single image, RockFrame1 to RockFrame5 as an
            // animation.
            ImageSources.Add("CatapultFrame1", new BitmapImage(new Uri("../Images/Catapult/CatapultFrame1.png", UriKind.Relative)));
            ImageSources.Add("CatapultFrame2", new BitmapImage(new Uri("../Images/Catapult/CatapultFrame2.png", UriKind.Relative)));
            ImageSources.Add("CatapultFrame3", new BitmapImage(new Uri("../Images/Catapult/CatapultFrame3.png", UriKind.Relative)));
            ImageSources.Add("CatapultFrame4", new BitmapImage(new Uri("../Images/Catapult/CatapultFrame4.png", UriKind.Relative)));
            ImageSources.Add("CatapultFrame5", new BitmapImage(new Uri("../Images/Catapult/CatapultFrame5.png", UriKind.Relative)));

            ImageSources.Add("MetalCatapultFrame1", new BitmapImage(new Uri("../Images/Catapult/MetalCatapultFrame1.png", UriKind.Relative)));
            ImageSources.Add("MetalCatapultFrame2", new BitmapImage(new Uri("../Images/Catapult/MetalCatapultFrame2.png", UriKind.Relative)));
            ImageSources.Add("MetalCatapultFrame3", new BitmapImage(new Uri("../Images/Catapult/MetalCatapultFrame3.png", UriKind.Relative)));
            ImageSources.Add("MetalCatapultFrame4", new BitmapImage(new Uri("../Images/Catapult/MetalCatapultFrame4.png", UriKind.Relative)));
            ImageSources.Add("MetalCatapultFrame5", new BitmapImage(new Uri("../Images/Catapult/MetalCatapultFrame5.png", UriKind.Relative)));

            ImageSources.Add("MetalBall", new BitmapImage(new Uri("../Images/Catapult/MetalBall.png", UriKind.Relative)));

            ImageSources.Add("RockFrame1", new BitmapImage(new Uri("../Images/Catapult/RockFrame1.png", UriKind.Relative)));
            ImageSources.Add("RockFrame2", new BitmapImage(new Uri("../Images/Catapult/RockFrame2.png", UriKind.Relative)));
            ImageSources.Add("RockFrame3", new BitmapImage(new Uri("../Images/Catapult/RockFrame3.png", UriKind.Relative)));
            ImageSources.Add("RockFrame4", new BitmapImage(new Uri("../Images/Catapult/RockFrame4.png", UriKind.Relative)));
            ImageSources.Add("RockFrame5", new BitmapImage(new Uri("../Images/Catapult/RockFrame5.png", UriKind.Relative)));

            // Arrow and FireArrow are single projectile images, separate from the FireShotFrame
            // and FireFrame sequences registered with the archer.
            ImageSources.Add("Arrow", new BitmapImage(new Uri("../Images/Weapons/Arrow.png", UriKind.Relative)));
            ImageSources.Add("FireArrow", new BitmapImage(new Uri("../Images/Weapons/FireArrow.png", UriKind.Relative)));
            #endregion
            #region Trap Images
            // Six trap frames; the menu uses a separate still image under SnapTrapForMenu.
            ImageSources.Add("TrapFrame1", new BitmapImage(new Uri("../Images/Traps/TrapFrame1.png", UriKind.Relative)));
            ImageSources.Add("TrapFrame2", new BitmapImage(new Uri("../Images/Traps/TrapFrame2.png", UriKind.Relative)));
            ImageSources.Add("TrapFrame3", new BitmapImage(new Uri("../Images/Traps/TrapFrame3.png", UriKind.Relative)));
            ImageSources.Add("TrapFrame4", new BitmapImage(new Uri("../Images/Traps/TrapFrame4.png", UriKind.Relative)));
            ImageSources.Add("TrapFrame5", new BitmapImage(new Uri("../Images/Traps/TrapFrame5.png", UriKind.Relative)));
            ImageSources.Add("TrapFrame6", new BitmapImage(new Uri("../Images/Traps/TrapFrame6.png", UriKind.Relative)));

            ImageSources.Add("SnapTrapForMenu", new BitmapImage(new Uri("../Images/Traps/SnapTrapForMenu.png", UriKind.Relative)));
            #endregion
            #region Enemy Images
            // These enemy images are single stills with no frame index, while the explosion and
            // stars effects below are four-frame animations.
            ImageSources.Add("BoogerMonster", new BitmapImage(new Uri("../Images/Enemies/BoogerMonster.png", UriKind.Relative)));
            ImageSources.Add("Sharpy", new BitmapImage(new Uri("../Images/Enemies/Sharpy.png", UriKind.Relative)));
            ImageSources.Add("SnotRocket", new BitmapImage(new Uri("../Images/Enemies/SnotRocket.png", UriKind.Relative)));
            ImageSources.Add("Mummy", new BitmapImage(new Uri("../Images/Enemies/Mummy.png", UriKind.Relative)));
            ImageSources.Add("DinoBoogie", new BitmapImage(new Uri("../Images/Enemies/DinoBoogie.png", UriKind.Relative)));
            ImageSources.Add("PhlegmGolem", new BitmapImage(new Uri("../Images/Enemies/PhlegmGolem.png", UriKind.Relative)));
            ImageSources.Add("PhlegmGolemShield", new BitmapImage(new Uri("../Images/Enemies/PhlegmGolemShield.png", UriKind.Relative)));

            ImageSources.Add("BoogerExplosionFrame1", new BitmapImage(new Uri("../Images/Enemies/BoogerExplosionFrame1.png", UriKind.Relative)));
            ImageSources.Add("BoogerExplosionFrame2", new BitmapImage(new Uri("../Images/Enemies/BoogerExplosionFrame2.png", UriKind.Relative)));
            ImageSources.Add("BoogerExplosionFrame3", new BitmapImage(new Uri("../Images/Enemies/BoogerExplosionFrame3.png", UriKind.Relative)));
            ImageSources.Add("BoogerExplosionFrame4", new BitmapImage(new Uri("../Images/Enemies/BoogerExplosionFrame4.png", UriKind.Relative)));

            ImageSources.Add("StarsFrame1", new BitmapImage(new Uri("../Images/Enemies/StarsFrame1.png", UriKind.Relative)));
            ImageSources.Add("StarsFrame2", new BitmapImage(new Uri("../Images/Enemies/StarsFrame2.png", UriKind.Relative)));
            ImageSources.Add("StarsFrame3", new BitmapImage(new Uri("../Images/Enemies/StarsFrame3.png", UriKind.Relative)));
            ImageSources.Add("StarsFrame4", new BitmapImage(new Uri("../Images/Enemies/StarsFrame4.png", UriKind.Relative)));
            #endregion
            #region Maps
            // Both branches use the same keys, so callers ask for Castle1 or Castle1Thumb without
            // knowing which dictionary holds them; the preloaded branch uses ../Images/Maps paths
            // while the on-demand branch uses /Maps paths.
            if (ImagesAreInXap)
            {
                ImageSources.Add("Castle1", new BitmapImage(new Uri("../Images/Maps/Castle1.jpg", UriKind.Relative)));
                ImageSources.Add("Castle2", new BitmapImage(new Uri("../Images/Maps/Castle2.jpg", UriKind.Relative)));
                ImageSources.Add("Castle3", new BitmapImage(new Uri("../Images/Maps/Castle3.jpg", UriKind.Relative)));
                ImageSources.Add("Castle4", new BitmapImage(new Uri("../Images/Maps/Castle4.jpg", UriKind.Relative)));
                ImageSources.Add("Castle5", new BitmapImage(new Uri("../Images/Maps/Castle5.jpg", UriKind.Relative)));
                ImageSources.Add("Castle6", new BitmapImage(new Uri("../Images/Maps/Castle6.jpg", UriKind.Relative)));

                // Thumbnails use the map key plus a Thumb suffix, giving twelve map keys in each
                // branch.
                ImageSources.Add("Castle1Thumb", new BitmapImage(new Uri("../Images/Maps/Castle1Thumb.jpg", UriKind.Relative)));
                ImageSources.Add("Castle2Thumb", new BitmapImage(new Uri("../Images/Maps/Castle2Thumb.jpg", UriKind.Relative)));
                ImageSources.Add("Castle3Thumb", new BitmapImage(new Uri("../Images/Maps/Castle3Thumb.jpg", UriKind.Relative)));
                ImageSources.Add("Castle4Thumb", new BitmapImage(new Uri("../Images/Maps/Castle4Thumb.jpg", UriKind.Relative)));
                ImageSources.Add("Castle5Thumb", new BitmapImage(new Uri("../Images/Maps/Castle5Thumb.jpg", UriKind.Relative)));
                ImageSources.Add("Castle6Thumb", new BitmapImage(new Uri("../Images/Maps/Castle6Thumb.jpg", UriKind.Relative)));
            }
            else
            {
                // Only URIs are stored here, so no BitmapImage exists for a map until
                // GetImageSource is called with its key.
                LoadOnDemandImageSources.Add("Castle1", new Uri("/Maps/Castle1.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle2", new Uri("/Maps/Castle2.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle3", new Uri("/Maps/Castle3.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle4", new Uri("/Maps/Castle4.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle5", new Uri("/Maps/Castle5.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle6", new Uri("/Maps/Castle6.jpg", UriKind.Relative));

                LoadOnDemandImageSources.Add("Castle1Thumb", new Uri("/Maps/Castle1Thumb.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle2Thumb", new Uri("/Maps/Castle2Thumb.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle3Thumb", new Uri("/Maps/Castle3Thumb.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle4Thumb", new Uri("/Maps/Castle4Thumb.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle5Thumb", new Uri("/Maps/Castle5Thumb.jpg", UriKind.Relative));
                LoadOnDemandImageSources.Add("Castle6Thumb", new Uri("/Maps/Castle6Thumb.jpg", UriKind.Relative));
            }
            #endregion
        }

        /// <summary>
        /// Gets an ImageSource.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The ImageSource with that key.</returns>
        public static ImageSource GetImageSource(string key)
        {
            // Any exception inside the lookup is swallowed and answered with the Error image. This
            // includes ArgumentNullException from a null key, KeyNotFoundException from an unknown
            // key, and a failure while constructing an on-demand BitmapImage. Callers therefore
            // get an image rather than an exception and can spot a miss only by comparing the
            // result with the Error image.
            try
            {
                // The ImageSources check comes first so that an on-demand map created on an
                // earlier call is reused; e.g. with maps on demand, the first
                // GetImageSource("Castle2") builds a BitmapImage from /Maps/Castle2.jpg and stores
                // it, and the second call skips this block and returns that same object.
                if (!ImageSources.ContainsKey(key) && LoadOnDemandImageSources.ContainsKey(key))
                {
                    // Caching under the same key means a BitmapImage is created from a registered
                    // URI once per key at most, as long as creation succeeds.
                    ImageSources.Add(key, new BitmapImage(LoadOnDemandImageSources[key]));
                }
                // Returns the stored instance itself, so every caller asking for one key shares a
                // single ImageSource object; a key found in neither dictionary, such as Castle7,
                // throws KeyNotFoundException here and lands in the catch.
                return ImageSources[key];
            }
            catch
            {
                // The Error entry is added first in the static constructor and nothing shown
                // removes it, so this indexer lookup has a key to find.
                return ImageSources["Error"];
            }
        }
    }
}
