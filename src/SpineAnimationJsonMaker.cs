/*
 * Exports the layout of the Spine animation on this same object as a single JSON object, written
 * to rootPath, Path and JsonFileName joined with slashes.
 */
using System;
using System.IO;
using Entity;
using LitJson;
using UnityEngine;

public class SpineAnimationJsonMaker : MonoBehaviour {

    public  string JsonFileName;

    private string rootPath = "Assets/";
    public  string             Path = string.Empty;

    public SpineAnimationJsonMaker() {
    }


    public void makeJson()
    {

        SpineUIAnimation animation = new SpineUIAnimation();

        // Without a SkeletonGraphic, a default SpineUIAnimation with all fields unset is still
        // written.
        if (this.GetComponent<SkeletonGraphic>() != null)
        {
            SkeletonGraphic graphic = this.GetComponent<SkeletonGraphic>();
            // The RectTransform on the same object supplies size, position, rotation and scale.
            RectTransform rectTransform = this.GetComponent<RectTransform>();

            if (graphic.skeletonDataAsset != null)
            {
                // E.g. "guitar_SkeletonData" becomes "guitar".
                animation.Path = graphic.skeletonDataAsset.name.Replace("_SkeletonData", "");
            }

            animation.mainAnimation = graphic.startingAnimation;
            animation.Size = new Size();
            animation.Size.width = rectTransform.sizeDelta.x;
            animation.Size.height = rectTransform.sizeDelta.y;

            animation.Position = new Position();
            animation.Position.x = rectTransform.localPosition.x;
            animation.Position.y = rectTransform.localPosition.y;

            animation.Rotation = new Position();
            animation.Rotation.x = rectTransform.localEulerAngles.x;
            animation.Rotation.y = rectTransform.localEulerAngles.y;
            animation.Rotation.z = rectTransform.localEulerAngles.z;

            animation.Color = new Entity.Color();
            animation.Color.setColorHex(graphic.color);
            animation.Color.alpha = graphic.color.a;
            // Only x and y of the position and the x scale are kept, as in AnimationForChildren.
            animation.Scale = rectTransform.localScale.x;
        }

        var lst = JsonMapper.ToJson(animation);
        StreamWriter writer = File.CreateText(rootPath + Path + "/" + JsonFileName);
        writer.WriteLine(lst);
        writer.Close();
    }

}
