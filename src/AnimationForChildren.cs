/*
 * Exports the layout of the Spine animations placed under this object to a JSON file. makeJsonfile
 * turns each direct child with an enabled SkeletonGraphic into a SpineUIAnimation holding its
 * skeleton asset name, starting animation, size, position, rotation, colour and scale. It then
 * writes the whole list with LitJson to rootPath, Path and JsonFileName joined with slashes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Entity;
using LitJson;
using UnityEngine;

public class AnimationForChildren : MonoBehaviour {

    public  string JsonFileName;
    private string rootPath = "Assets/";
    public  string        Path = string.Empty;

    public AnimationForChildren() {
    }

    public void makeJsonfile()
    {
        List<SpineUIAnimation> listAnims = new List<SpineUIAnimation>();
       
        // Enumerating a Transform yields only its direct children, so deeper descendants are not
        // exported.
        foreach ( Transform imgObj in this.transform)
        {
            if(imgObj.GetComponent<SkeletonGraphic>() != null &&  imgObj.GetComponent<SkeletonGraphic>().enabled)
            {
                SpineUIAnimation animation = new SpineUIAnimation();
                SkeletonGraphic graphic =                   imgObj.GetComponent<SkeletonGraphic>();
                RectTransform rectTransform =               imgObj.GetComponent<RectTransform>();

                if (graphic.skeletonDataAsset != null) {
                    // The asset name loses its "_SkeletonData" part, e.g. "drummer_SkeletonData"
                    // becomes "drummer"; with no asset, Path stays null.
                    animation.Path = graphic.skeletonDataAsset.name.Replace("_SkeletonData", "");
                }

                animation.mainAnimation =   graphic.startingAnimation;
                animation.Size =            new Size();
                animation.Size.width =      rectTransform.sizeDelta.x;
                animation.Size.height =     rectTransform.sizeDelta.y;

                animation.Position =        new Position();
                // Only x and y of the local position are kept, so z reads back as 0.
                animation.Position.x =      rectTransform.localPosition.x;
                animation.Position.y =      rectTransform.localPosition.y;

                animation.Rotation =        new Position();
                animation.Rotation.x =      rectTransform.localEulerAngles.x;
                animation.Rotation.y =      rectTransform.localEulerAngles.y;
                animation.Rotation.z =      rectTransform.localEulerAngles.z;

                animation.Color =           new Entity.Color();
                animation.Color.setColorHex( graphic.color );
                animation.Color.alpha =     graphic.color.a;
                // Only the x scale is kept; loopMainAnimation is never set here and is written as
                // false.
                animation.Scale =           rectTransform.localScale.x;

                listAnims.Add(animation);
            }
        
        }

        var lst = JsonMapper.ToJson(listAnims);
        // With Path "Anims" and JsonFileName "a.json" the file is Assets/Anims/a.json;
        // File.CreateText replaces any existing file.
        StreamWriter writer = File.CreateText(rootPath + Path + "/" + JsonFileName);
        writer.WriteLine(lst);
        writer.Close();
    }
}
