/*
 * Describes one concert: its identity, unlock cost in stars, preview media, button and audio
 * assets, its instruments and the content of its performance scene.
 */
using System;
using System.Collections.Generic;

namespace Entity {

    [Serializable]
    public class Concert {

        public int      ConcertId;
        public string   ConcertName;

        public List<string> paramInAppPurchase;

        public string   VideoPreview;
        public string   ImagePreview;
        public int      starsToUnlock;

        /// <summary>
        /// When set, Global.Init replaces this whole concert with the one parsed from
        /// JsonData/&lt;JsonFilename&gt;.
        /// </summary>
        public string   JsonFilename;

        public ConcertButton        ConcertButton;
        public Audio                BackgroundTrack;
        public Audio                IntroAudio;
        public Audio                PreviewAudio;

        public List<Instruments>    ListOfInstruments;

        public Sprite  ConcertPerformanceBackgroundImage;
        public List<SpineUIAnimation> ConcertPerformanceAnimations;

        public List<Sprite> ConcertPerformanceImages;
        public Audio                ConcertPerformanceAudio;

    }
}
