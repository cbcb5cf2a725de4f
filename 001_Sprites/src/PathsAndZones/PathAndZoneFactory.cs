using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Resources;

namespace MedievalTowerDefense.PathsAndZones
{
    /// <summary>
    /// Loads a path from a text file
    /// </summary>
    public static class PathAndZoneFactory
    {

        #region Static Properties

        /// <summary>
        /// A collection of zones on our board where nothing may be built
        /// </summary>
        public static List<Zone> CurrentNoBuildZones
        {
            get; private set;
        }

        /// <summary>
        /// Which no build zones are active
        /// </summary>
        public static string CurrentNoBuildZonesName
        {
            get; private set;
        }

        /// <summary>
        /// A collection of bonus zones on our board
        /// </summary>
        public static List<BonusZone> CurrentBonusPointZones
        {
            get; private set;
        }

        /// <summary>
        /// Which bonus zones are active
        /// </summary>
        public static string CurrentBonusPointZonesName
        {
            get; private set;
        }

        /// <summary>
        /// A collection of points defining the path our enemies should follow to their grave...
        /// </summary>
        public static List<Point3d> CurrentPath
        {
            get; private set;
        }

        /// <summary>
        /// Which path is active
        /// </summary>
        public static string CurrentPathName
        {
            get; private set;
        }

        #endregion // Static Properties

        #region Static Constructor

        /// <summary>
        /// The path and bonus zones start as empty lists. CurrentNoBuildZones stays null until
        /// SetNoBuildZone is called.
        /// </summary>
        static PathAndZoneFactory()
        {
            CurrentPath = new List<Point3d>();
            CurrentBonusPointZones = new List<BonusZone>();
        }

        #endregion // Static Constructor

        #region Public Methods

        /// <summary>
        /// Selects and loads the bonus zones...
        /// </summary>
        /// <param name="name">Which map should I choose?</param>
        public static void SetCurrentBonusZones(string name)
        {
            CurrentBonusPointZonesName = name;
            // The name is stored even when loading fails, and the list may then be empty or
            // partial.
            CurrentBonusPointZones = ReadBonusZones(name);
        }

        /// <summary>
        /// Selects a path from our internal list of paths...
        /// </summary>
        /// <param name="name">Which path should I choose?</param>
        public static void SetCurrentPath(string name)
        {
            CurrentPathName = name;
            CurrentPath = ReadPath(CurrentPathName);
        }

        /// <summary>
        /// Reads bonus zones from an embedded file...
        /// </summary>
        /// <param name="name">Which bonus zones should I choose?</param>
        public static List<BonusZone> ReadBonusZones(string name)
        {
            var bonusZones = new List<BonusZone>();

            // Attempt to read and parse these zones
            try
            {
                // Request an information on our zone file
                var pathFile = Application.GetResourceStream(new Uri("PathsAndZones/" + name + ".txt", UriKind.Relative));
                // A missing resource, an unreadable stream or a bad line ends up in the catch
                // below.
                using (TextReader reader = new StreamReader(pathFile.Stream))
                {
                    // Our packed zones
                    var result = reader.ReadToEnd();
                    // Read the file to completion and parse
                    var packedPath = result.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    // Blank lines are skipped. Each remaining line is one zone.
                    foreach (var line in packedPath)
                    {
                        // XML serialization is more elegant, but due to time contraints we'll try packed strings.
                        bonusZones.Add(BonusZone.Parse(line));
                    }
                    return bonusZones;
                }
            }
            // Not big whoop, just report it and continue.
            catch
            {
                // A catch-all: zones parsed before the failing line are kept, later ones are
                // dropped, and the user only sees a message box.
                MessageBox.Show("Can not load bonus zones: " + name);
            }
            // Never returns null, only an empty or partial list.
            return bonusZones;
        }

        /// <summary>
        /// Selects and loads the no build zones...
        /// </summary>
        /// <param name="name">Which map should I choose?</param>
        public static void SetNoBuildZone(string name)
        {
            CurrentNoBuildZonesName = name;
            // As with bonus zones, the name is recorded even if the read fails.
            CurrentNoBuildZones = ReadNoBuildZones(name);
        }

        /// <summary>
        /// Reads no build zones from an embedded file...
        /// </summary>
        /// <param name="name">Which no build zones should I choose?</param>
        public static List<Zone> ReadNoBuildZones(string name)
        {
            var noBuildZones = new List<Zone>();

            // Attempt to read and parse these zones
            try
            {
                // Request an information on our zone file
                var pathFile = Application.GetResourceStream(new Uri("PathsAndZones/" + name + ".txt", UriKind.Relative));
                using (TextReader reader = new StreamReader(pathFile.Stream))
                {
                    // Our packed zones
                    var result = reader.ReadToEnd();
                    // Read the file to completion and parse
                    var packedPath = result.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    // Blank lines are skipped. Each remaining line is parsed by Zone.ParseZone.
                    foreach (var line in packedPath)
                    {
                        // XML serialization is more elegant, but due to time contraints we'll try packed strings.
                        noBuildZones.Add(Zone.ParseZone(line));
                    }
                    return noBuildZones;
                }
            }
            // Not big whoop, just report it and continue.
            catch
            {
                MessageBox.Show("Can not load no build zones: " + name);
            }
            // Never null: an empty or partial list when reading fails.
            return noBuildZones;
        }

        #endregion // Public Methods

        /// <summary>
        /// Reads a path from an embedded file
        /// </summary>
        /// <param name="pathName">Path we are selecting</param>
        /// <returns>A collection of points along the path for our enemies to follow</returns>
        private static List<Point3d> ReadPath(string pathName)
        {
            var points = new List<Point3d>();

            // Attempt to read and parse these paths
            try
            {
                // Request an information on our path file
                var pathFile = Application.GetResourceStream(new Uri("PathsAndZones/" + pathName + ".txt", UriKind.Relative));
                using (TextReader reader = new StreamReader(pathFile.Stream))
                {
                    // Our packed path
                    var result = reader.ReadToEnd();
                    // Read the file to completion and parse
                    var packedPath = result.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
                    // Each line holds "x, y, z". Values after the third are ignored, and fewer
                    // than three, or a non-number, throws and stops the read.
                    foreach (var line in packedPath)
                    {
                        // XML serialization is more elegant, but due to time contraints we'll try packed strings.
                        var splitPath = line.Split(new[] { ',' });
                        // For example, "120, 45.5, 0" becomes Point3d(120, 45.5, 0).
                        var pathPoint = new Point3d(double.Parse(splitPath[0].Trim()), double.Parse(splitPath[1].Trim()), double.Parse(splitPath[2].Trim()));
                        points.Add(pathPoint);
                    }
                    return points;
                }
            }
            // Not big whoop, just report it and continue.
            catch
            {
                // Points read before the bad line stay in the returned path.
                MessageBox.Show("Can not load path: " + pathName);
            }
            return points;
        }
    }
}
