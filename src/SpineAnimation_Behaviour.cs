/*
 * Sets up a UI Spine skeleton from an Entity.SpineUIAnimation. Init loads the skeleton data from
 * Resources, names, parents and places the object, then builds the graphic frozen on the first
 * frame of the main animation. startMainAnimation later plays that animation from the start. Init
 * does nothing when entity is null, and it only logs a warning when the path is empty or the data
 * is not found.
 */
using UnityEngine;
using System.IO;

[RequireComponent(typeof(SkeletonGraphic))]
public class SpineAnimation_Behaviour : MonoBehaviour {
	[HideInInspector]    
	public Entity.SpineUIAnimation entity;



	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Init(string name = "", Transform parent = null, string assetPath = "Animations") {
		if(entity != null) {
			if(entity.Path != null && entity.Path.Length > 0) {
				string finalPath = assetPath + "/" + entity.Path;
				// With assetPath Animations and entity.Path Characters/Cat, this loads
				// Animations/Characters/Cat/Cat_SkeletonData.
				SkeletonDataAsset data = Resources.Load(finalPath + "/" + Path.GetFileNameWithoutExtension(entity.Path) + "_SkeletonData", typeof(SkeletonDataAsset)) as SkeletonDataAsset;
				if (data != null) {

					if(name.Length > 0) {
						gameObject.name = name;
					} else {
						gameObject.name = entity.Path;
					}

					if(parent != null) {
						gameObject.transform.SetParent(parent);
					}
					if(entity.Size != null && entity.Size.width * entity.Size.height > 0) {
						gameObject.GetComponent<RectTransform>().sizeDelta = entity.Size.sizeDelta();
					}
					// The pivot sits at bottom centre, so localPosition sets where the skeleton's
					// base sits.
					gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
					gameObject.transform.localScale = (Vector3.one) * (float)entity.Scale;
					gameObject.transform.localPosition = entity.Position.localPosition();
					gameObject.transform.localRotation = Quaternion.identity;
					if(entity.Rotation != null) {
						gameObject.transform.Rotate(entity.Rotation.localRotation());
					}

					SkeletonGraphic graphic = GetComponent<SkeletonGraphic>();
					graphic.skeletonDataAsset = data;

                    graphic.startingAnimation = entity.mainAnimation;
                    graphic.startingLoop = false;
                    graphic.freeze = false;
                    foreach(var atlasAsset in graphic.skeletonDataAsset.atlasAssets)
                    {
                        if(atlasAsset != null)
                        {
                            atlasAsset.Reset();
                        }
                    }
                    // Resetting the atlases and the data asset before Initialize(true) makes the
                    // graphic rebuild from the asset just assigned.
                    graphic.skeletonDataAsset.Reset();
                    graphic.Initialize(true);
                    // A TimeScale of 0 holds the main animation on its first frame until
                    // startMainAnimation sets a fresh entry on track 0.
                    graphic.AnimationState.SetAnimation(0, entity.mainAnimation, false).TimeScale = 0;
				} else {
					Debug.LogWarning("Animazione " + entity.Path + " non trovata");
				}
			} else {
				Debug.LogWarning("Path Animazione non specificato");
			}
		}
	}

    public void startMainAnimation(bool loop = false)
    {
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, entity.mainAnimation, loop);
    }
}
