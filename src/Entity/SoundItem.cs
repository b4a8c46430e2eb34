/*
 * A playable sound: id, audio file, keyboard key name, animation and sprites.
 */
using System;
using UnityEngine;

namespace Entity{
    [Serializable]
public class SoundItem {

    public string                  Id;
    public Audio                   SoundFile;
    public string                  KeyId;
    public SpineUIAnimation        Animation;
    public Sprite                  GameSprite;
    public Sprite                  Button;

        /// <summary>
        /// Converts KeyId by enum name, e.g. "Space" to KeyCode.Space; a name that is not a KeyCode
        /// member throws.
        /// </summary>
        public KeyCode KeyCode() {

            return (KeyCode)System.Enum.Parse(typeof(KeyCode), KeyId);
        }

	}
}
