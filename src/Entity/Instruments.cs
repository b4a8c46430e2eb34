/*
 * An instrument within a concert: background and menu visuals, its sounds, its levels and support
 * images.
 */
using System;
using System.Collections.Generic;

namespace Entity {
    [Serializable]
    public class Instruments {

        public string                   InstrumentName;
        public int                      InstrumentId;
        public Sprite                   BackgroundImage;

        public List<SpineUIAnimation>   MenuAnimations;
        public List<Sprite>             MenuImages;

        /// <summary>
        /// Global.retrieveSoundItem searches this list by Id and returns the first match.
        /// </summary>
        public List<SoundItem>          SoundsDictionary;
        public List<InstrumentLevel>    Levels;           

        public List<Sprite>             SupportImages;

    }
}
