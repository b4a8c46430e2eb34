/*
 * Visual and audio content of a concert's selection button: background, images, Spine animations
 * and preview audio.
 */
using System;
using System.Collections.Generic;

namespace Entity {
    [Serializable]
    public class ConcertButton
    {
        public Sprite                   ButtonBackground;
        public List<Sprite>             ButtonImages;
        public List<SpineUIAnimation>   ButtonAnimations;

        public Audio                    PreviewAudio;
    }
}
