/*
 * Lets the player choose a difficulty and one of the maps built by MapFactory, then start a game.
 * The constructor wires every button handler and creates one ImageBrush that CheckMapButtonsAndMap
 * reuses to show the current map's thumbnail. MapIndex is the shared cursor into Maps: back and
 * next move it, then CheckMapButtonsAndMap redraws. The four difficulty handlers write
 * Defaults.Difficulty and leave only their own button selected. Start loads the chosen map, hides
 * this control, resets GameState and then raises StartPushed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using SpriteLibrary;

namespace MedievalTowerDefense.Controls
{
    public partial class NewGameControl : UserControl
    {
        public NewGameControl()
        {
            InitializeComponent();
            // Easy is only shown as selected here; Defaults.Difficulty is not written until a
            // difficulty button is clicked.
            EasyButton.Select();
            EasyButton.ButtonClicked += new EventHandler<EventArgs>(EasyButton_ButtonClicked);
            MediumButton.ButtonClicked += new EventHandler<EventArgs>(MediumButton_ButtonClicked);
            HardButton.ButtonClicked += new EventHandler<EventArgs>(HardButton_ButtonClicked);
            InsaneButton.ButtonClicked += new EventHandler<EventArgs>(InsaneButton_ButtonClicked);
            nextButton.ButtonClicked += new EventHandler<EventArgs>(nextButton_ButtonClicked);
            backButton.ButtonClicked += new EventHandler<EventArgs>(backButton_ButtonClicked);
            this.StartButton.ButtonClicked += new EventHandler<EventArgs>(StartButton_ButtonClicked);
            // The brush must exist before CheckMapButtonsAndMap runs, because that method sets its
            // ImageSource.
            ImageBrush = new ImageBrush();
            ImageRectangle.Fill = ImageBrush;
            CheckMapButtonsAndMap();
        }

        void CheckMapButtonsAndMap()
        {
            // Maps must hold at least one entry, since Maps[MapIndex] is read below. With three
            // maps, index 0 disables back and index 2 disables next (2 >= 3 - 1); with one map
            // both stay disabled.
            if (MapIndex == 0)
                backButton.Disable(); else backButton.Enable();
            if (MapIndex >= Maps.Count - 1)
                nextButton.Disable(); else nextButton.Enable();
            ImageBrush.ImageSource = ImageSourceCache.GetImageSource(Maps[MapIndex].MapThumb);
            ImageBrush.Stretch = Stretch.UniformToFill;
            ImageRectangle.Fill = ImageBrush;
        }

        void StartButton_ButtonClicked(object sender, EventArgs e)
        {
            // load the selected map, hide this control
            Maps[MapIndex].Load();
            this.Visibility = Visibility.Collapsed;

            // tell the game state to reset itself and set the level
            GameState.Reset();
            GameState.SetLevel(null);

            // Raised last, so subscribers see the map already loaded and GameState already reset.
            if (StartPushed != null)
                StartPushed(this, new EventArgs());
        }

        void backButton_ButtonClicked(object sender, EventArgs e)
        {
            // This guard keeps the index at zero or above even if the handler runs while back is
            // disabled.
            if (MapIndex > 0) MapIndex--;
            CheckMapButtonsAndMap();
        }

        void nextButton_ButtonClicked(object sender, EventArgs e)
        {
            // Increments only while a later map exists: with 3 maps, index 1 becomes 2, but index
            // 2 stays 2.
            if (MapIndex <= Maps.Count - 2) MapIndex++;
            CheckMapButtonsAndMap();
        }

        public event EventHandler<EventArgs> StartPushed;

        void InsaneButton_ButtonClicked(object sender, EventArgs e)
        {
            // Each difficulty handler follows the same pattern: store the value, select its own
            // button and deselect the other three.
            Defaults.Difficulty = Difficulty.Insane;
            InsaneButton.Select();
            HardButton.Deselect();
            EasyButton.Deselect();
            MediumButton.Deselect();
        }

        void HardButton_ButtonClicked(object sender, EventArgs e)
        {
            Defaults.Difficulty = Difficulty.Hard;
            InsaneButton.Deselect();
            HardButton.Select();
            EasyButton.Deselect();
            MediumButton.Deselect();

        }

        void MediumButton_ButtonClicked(object sender, EventArgs e)
        {
            Defaults.Difficulty = Difficulty.Medium;
            InsaneButton.Deselect();
            HardButton.Deselect();
            EasyButton.Deselect();
            MediumButton.Select();

        }

        void EasyButton_ButtonClicked(object sender, EventArgs e)
        {
            Defaults.Difficulty = Difficulty.Easy;
            InsaneButton.Deselect();
            HardButton.Deselect();
            EasyButton.Select();
            MediumButton.Deselect();
        }

        int MapIndex = 0;
        /// <summary>
        /// Field initializers run before the constructor body, so Maps is filled when the
        /// constructor calls CheckMapButtonsAndMap.
        /// </summary>
        List<MapInfo> Maps = MapFactory.BuildMaps();
        ImageBrush ImageBrush;
    }
}
