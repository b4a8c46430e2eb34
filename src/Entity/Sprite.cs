/*
 * Describes a UI image by Resources path plus layout, and builds it at runtime. Image loads the
 * sprite; FullObject creates a GameObject with a UI Image and applies slicing, colour, position,
 * rotation, size and scale from whichever fields are set.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Entity {

    public class Sprite : BaseEntity {

        public string Path;

        public Sprite() {
        }

        /// <summary>
        /// Loads from assetPath + Path, e.g. "Graphics/" + "bg/sky"; returns null with a warning
        /// when Path is empty or nothing is found.
        /// </summary>
        public UnityEngine.Sprite Image(string assetPath = "Graphics/") {
            
            UnityEngine.Sprite result = null;
            
            if (Path.Length > 0) {
                
                var path = assetPath + Path;
                result = Resources.Load<UnityEngine.Sprite>(path);
                if(result == null) {
                    Debug.LogWarning("Immagine " + Path + " non trovata");
                }
            } else {
                Debug.LogWarning("Path Immagine non specificato");
            }

            return result;
        }

        public GameObject FullObject(Transform parent, string name = "", string assetPath = "Graphics/") {

            GameObject result = new GameObject();
            if(Path == null) {
                // A null Path becomes empty, so the name lookup below works and Image warns and
                // returns null.
                Path = string.Empty;    
            }

            if (name.Length > 0) {
                result.name = name;
            } else {
                // Without a name the object takes the file name of Path, e.g. "bg/sky.png" gives
                // "sky".
                result.name = System.IO.Path.GetFileNameWithoutExtension(this.Path);        
            }
            if (parent != null) {
                // Parenting happens before the local values below are set, so those values are
                // taken relative to the parent.
                result.transform.SetParent(parent);    
            }

            UnityEngine.Sprite image = Image(assetPath);
            // Adding the Image also adds a RectTransform, which the later
            // GetComponent<RectTransform> calls rely on.
            result.AddComponent<UnityEngine.UI.Image>().sprite = image;

            // A sprite with any non-zero border is drawn sliced, so its edges keep their size.
            if(image != null && UnityEngine.Vector4.Distance(image.border, UnityEngine.Vector4.zero) > 0) {
                result.GetComponent<UnityEngine.UI.Image>().type = UnityEngine.UI.Image.Type.Sliced;
            }

            if(this.Color != null) {
                result.GetComponent<UnityEngine.UI.Image>().color = this.Color.thisColor();    
            }

            if(this.Position != null) {
                result.GetComponent<RectTransform>().localPosition = this.Position.localPosition();
            }

            if(this.Rotation != null) {
                result.GetComponent<RectTransform>().Rotate( this.Rotation.localRotation());
            }

            if(this.Size != null) {
                result.GetComponent<RectTransform>().sizeDelta = this.Size.sizeDelta();
            }

            // Scale is uniform; zero or negative falls back to 1.
            if(Scale > 0) {
                result.GetComponent<RectTransform>().localScale = Vector3.one * (float)Scale;   
            } else {
                result.GetComponent<RectTransform>().localScale = Vector3.one;
            }

            return result;
        }

    }
}
