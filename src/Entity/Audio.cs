/*
 * Holds a Resources path for a sound and loads it on demand: Clip returns the AudioClip at that
 * path, or null with a logged warning when the path is empty or nothing is found there.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Entity {
    public class Audio {

        private string          path;
        private AudioClip       thisClip;

        public Audio() {
        }

        public string Path {
            get { return path; }
            set { path = value; }
        }

        public AudioClip Clip() {
            AudioClip result = null;

            if (path.Length > 0) {
                result = Resources.Load<AudioClip>(path);
                if(result == null) {
                    Debug.LogWarning("Audio " + path + " non trovato");
                }
            } else {
                Debug.LogWarning("Path Audio non specificato");
            }

            return result;
        } 

    }
}
